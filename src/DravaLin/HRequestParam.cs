using System;

namespace DravaLin
{
	/// <summary>
	/// Where the game server is. It is a setting that points at this machine: GAME_SERVER_URL
	/// (a full base address) if set, otherwise http://127.0.0.1:GAME_SERVER_PORT/ (port 8765 by
	/// default). The server stand-in reads the same port setting.
	/// </summary>
	public static class HRequestParam
	{
		public const int DefaultPort = 8765;

		/// <summary>
		/// Base address of the *.php endpoints, ending with a slash.
		/// </summary>
		public static string GetUrl()
		{
			return GetFQDN();
		}

		/// <summary>
		/// Base address of the server. The secure form is the same address here: the stand-in
		/// serves plain HTTP on this machine.
		/// </summary>
		public static string GetFQDN(bool secure = false)
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(url))
			{
				url = "http://127.0.0.1:" + GetPort() + "/";
			}
			if (!url.EndsWith("/"))
			{
				url += "/";
			}
			return url;
		}

		public static int GetPort()
		{
			int port;
			string value = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out port))
			{
				return port;
			}
			return DefaultPort;
		}
	}
}
