#!/usr/bin/env bash
# Starts the game: builds it, starts the game-server stand-in on this machine and runs the player, which takes the
# device's input from standard input, one command a line (see stubs/Player/Player.cs). Arguments go to the
# player (a scene name to start from instead of "title").
set -euo pipefail
cd "$(dirname "$0")"
for project in stubs/Player/Player.csproj stubs/server/Server.csproj; do
	dotnet build "$project" -v q -nologo > /tmp/play-build.log 2>&1 || { cat /tmp/play-build.log >&2; exit 1; }
done
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-8765}"
mono stubs/server/bin/Debug/Server.exe "$GAME_SERVER_PORT" > "${GAME_SERVER_LOG:-/tmp/game-server.log}" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 50); do
	(exec 3<>"/dev/tcp/127.0.0.1/$GAME_SERVER_PORT") 2>/dev/null && break
	sleep 0.1
done
mono stubs/Player/bin/Debug/Player.exe "$@"
