using System;
using System.Diagnostics;
using System.IO;
using DravaLin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game inside the test process as the player does: the engine reset, a PlayerPrefs file of its own, and
// the game-server stand-in (started once for the whole run on its own port) unless the test goes offline.
public sealed class GameRun
{
	static Process server;
	static readonly int port = PlayRun.FreePort();

	public readonly StringWriter output = new StringWriter();
	public readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	public GameRun(string scene = "title", bool online = true)
	{
		Restart(scene, online);
	}

	/// <summary>Starts the program, saves stages 1 to count (area 1) as won with the given stars and starts it again.</summary>
	public static GameRun WithStagesCleared(int count, int star)
	{
		var game = new GameRun();
		game.Do("wait 3\n");
		HStageData.list.Clear();
		for (int i = 1; i <= count; i++)
		{
			HStageData.list.Add(new HStage { stageId = "ST" + i.ToString("00"), areaId = "AR01", star = star });
		}
		HStageData.save();
		game.Restart();
		return game;
	}

	/// <summary>Carries out player commands (one a line) and returns what they printed.</summary>
	public string Do(string commands)
	{
		int start = output.GetStringBuilder().Length;
		Player.Run(new StringReader(commands), output);
		return output.ToString().Substring(start);
	}

	/// <summary>Quits and starts the program again on the same saved data, with or without the server.</summary>
	public void Restart(string scene = "title", bool online = true)
	{
		PlayerPrefs.Save();
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", online ? StartServer().ToString() : "1");
		Engine.Reset();
		Engine.playerPrefsPath = prefsPath;
		Player.Boot(scene);
	}

	static int StartServer()
	{
		if (server == null)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/server/bin/Debug/Server.exe");
			// The store stand-in in this process records the receipts it issues where the server checks them.
			Environment.SetEnvironmentVariable("STORE_RECEIPTS_PATH", Path.Combine(Path.GetTempPath(), "receipts-" + Guid.NewGuid().ToString("N") + ".txt"));
			var start = new ProcessStartInfo("mono", exe + " " + port) { UseShellExecute = false, RedirectStandardOutput = true };
			start.EnvironmentVariables["GAME_SERVER_DATA"] = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N") + ".json");
			server = Process.Start(start);
			server.OutputDataReceived += (sender, e) => { };
			server.BeginOutputReadLine();
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill();
			for (int i = 0; i < 50 && !Listening(); i++)
			{
				System.Threading.Thread.Sleep(100);
			}
		}
		return port;
	}

	static bool Listening()
	{
		try
		{
			using (new System.Net.Sockets.TcpClient("127.0.0.1", port))
			{
				return true;
			}
		}
		catch (System.Net.Sockets.SocketException)
		{
			return false;
		}
	}
}
