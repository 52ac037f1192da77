// Stand-in for the game server: answers the game's *.php endpoints on 127.0.0.1, keeping every user in memory and in its data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServerStandIn
{
	/// <summary>
	/// Listens on http://127.0.0.1:PORT/ with PORT from the first argument, else GAME_SERVER_PORT,
	/// else 8765 (the game's default). Requests are answered one at a time until the process is
	/// stopped. The state is loaded from the data file (ServerStore) at start and written back
	/// after each request that changed it.
	/// </summary>
	public static class Program
	{
		public const int DefaultPort = 8765;

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
			{
				Console.Error.WriteLine("usage: mono Server.exe [port]");
				return 2;
			}

			var store = new ServerStore(ServerStore.DefaultPath());
			ServerState state;
			try
			{
				state = store.Load();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("cannot read the server data file " + store.path + ": " + e.Message);
				return 1;
			}
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			var server = new GameServer(
				state,
				File.ReadAllText(Path.Combine(folder, "Resources/MasterData/ItemCost.json")),
				File.ReadAllText(Path.Combine(folder, "Resources/MasterData/BoostMonster.json")),
				File.ReadAllText(Path.Combine(folder, "Resources/MasterData/BillingItem.json")),
				File.ReadAllText(Path.Combine(folder, "Resources/MasterData/BonusRoulette.json")),
				File.ReadAllText(Path.Combine(folder, "serials.json")),
				File.ReadAllText(Path.Combine(folder, "friends-progress.json")),
				ServerStore.ReceiptsPath());

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("game server stand-in listening on http://127.0.0.1:" + port + "/, data in " + store.path + " (" + state.users.Count + " users)");

			while (true)
			{
				var context = listener.GetContext();
				string endpoint = context.Request.Url.AbsolutePath.TrimStart('/');
				int status = 200;
				string answer;
				try
				{
					var form = ReadForm(context.Request);
					answer = server.Handle(endpoint, form);
					store.Save(server.State);
					if (answer == null)
					{
						status = 404;
						answer = "{\"serverStatus\":1}";
					}
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					status = 500;
					answer = "{\"serverStatus\":1}";
				}
				Console.WriteLine(context.Request.HttpMethod + " /" + endpoint + " -> " + status + " " + answer);
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// The posted fields, url-encoded or multipart as a WWWForm sends them.
		/// </summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			var form = new Dictionary<string, string>();
			if (!request.HasEntityBody)
			{
				return form;
			}
			string body;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string type = request.ContentType ?? string.Empty;
			int boundaryAt = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundaryAt >= 0)
			{
				string boundary = "--" + type.Substring(boundaryAt + 9).Trim('"');
				foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
				{
					int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					int nameAt = part.IndexOf("name=\"", StringComparison.Ordinal);
					if (split < 0 || nameAt < 0 || nameAt > split)
					{
						continue;
					}
					string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
					string value = part.Substring(split + 4);
					if (value.EndsWith("\r\n"))
					{
						value = value.Substring(0, value.Length - 2);
					}
					form[name] = value;
				}
				return form;
			}
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				form[Unescape(name)] = Unescape(value);
			}
			return form;
		}

		static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}
	}
}
