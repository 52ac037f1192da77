// Stand-ins for Unity's UnityEngine.Screen (a 640x1136 portrait phone) and SystemInfo.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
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
	}
}
