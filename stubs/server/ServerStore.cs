// Stand-in for the game server: its data file, read at start and rewritten after each change.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using LitJson;

namespace GameServerStandIn
{
	/// <summary>
	/// The file is GAME_SERVER_DATA, else server-data.json where the engine keeps PlayerPrefs
	/// (UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/unity-player).
	/// </summary>
	public class ServerStore
	{
		public const string FileName = "server-data.json";

		public readonly string path;
		string written;

		static ServerStore()
		{
			// Times keep their zone and fractions through the file.
			JsonMapper.RegisterExporter<DateTime>((time, writer) => writer.Write(time.ToString("o", CultureInfo.InvariantCulture)));
			JsonMapper.RegisterImporter<string, DateTime>(text => DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
		}

		public ServerStore(string path)
		{
			this.path = path;
		}

		public static string DefaultPath()
		{
			return Setting("GAME_SERVER_DATA", FileName);
		}

		/// <summary>
		/// The app-store stand-in's record of the receipts it issued, one a line:
		/// STORE_RECEIPTS_PATH, else store-receipts.txt in the same folder.
		/// </summary>
		public static string ReceiptsPath()
		{
			return Setting("STORE_RECEIPTS_PATH", "store-receipts.txt");
		}

		static string Setting(string name, string fileName)
		{
			string setting = Environment.GetEnvironmentVariable(name);
			if (!string.IsNullOrEmpty(setting))
			{
				return setting;
			}
			string folder = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(folder))
			{
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				folder = Path.Combine(Path.Combine(Path.Combine(home, ".local"), "share"), "unity-player");
			}
			return Path.Combine(folder, fileName);
		}

		/// <summary>
		/// The saved state; an empty one when the file is missing or empty. A file that does not
		/// parse throws, so nothing saved is overwritten.
		/// </summary>
		public ServerState Load()
		{
			if (!File.Exists(path))
			{
				return new ServerState();
			}
			string json = File.ReadAllText(path, Encoding.UTF8);
			if (json.Trim().Length == 0)
			{
				return new ServerState();
			}
			var state = JsonMapper.ToObject<ServerState>(json);
			written = JsonMapper.ToJson(state);
			return state;
		}

		/// <summary>
		/// Writes the state when it differs from what the file holds: to a file beside it first,
		/// then moved over it, so a stopped server never leaves half a file.
		/// </summary>
		public void Save(ServerState state)
		{
			string json = JsonMapper.ToJson(state);
			if (json == written)
			{
				return;
			}
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);
			string temp = path + ".tmp";
			File.WriteAllText(temp, json, new UTF8Encoding(false));
			if (File.Exists(path))
			{
				File.Replace(temp, path, null);
			}
			else
			{
				File.Move(temp, path);
			}
			written = json;
		}
	}
}
