/*
 * Starts play.sh under bash with environment variables pointing at this instance's prefs file and
 * port, writes the given input to its standard input, then returns everything it printed once it
 * exits. Every Play call on one instance passes the same prefs path and port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

// Runs the program the way the README does (play.sh), with its own PlayerPrefs file and server port, feeding the
// player's standard input and returning what it printed.
public sealed class PlayRun
{
	public readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	public readonly int port = FreePort();

	public string Play(string input)
	{
		// Three levels up from the test binary's directory is taken as the folder holding play.sh.
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));
		var start = new ProcessStartInfo("bash", Path.Combine(root, "play.sh"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.EnvironmentVariables["PLAYERPREFS_PATH"] = prefsPath;
		start.EnvironmentVariables["GAME_SERVER_PORT"] = port.ToString();
		// The server log and data files are named after the prefs path, so each instance gets its
		// own pair.
		start.EnvironmentVariables["GAME_SERVER_LOG"] = prefsPath + ".server.log";
		start.EnvironmentVariables["GAME_SERVER_DATA"] = prefsPath + ".server.json";
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(input);
			// Closing standard input lets the program reach end of file after the given commands.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	internal static int FreePort()
	{
		// Port 0 makes the system pick an unused port, and stopping the listener releases it for
		// the server.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
