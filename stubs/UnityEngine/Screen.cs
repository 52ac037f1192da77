// Stand-ins for Unity's UnityEngine.Screen (a 640x1136 portrait phone) and SystemInfo.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get { return 326f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string env = System.Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
				return string.IsNullOrEmpty(env) ? "0123456789abcdef0123456789abcdef01234567" : env;
			}
		}

		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static string operatingSystem { get { return "Android OS 4.4"; } }
		public static int systemMemorySize { get { return 2048; } }
	}
}
