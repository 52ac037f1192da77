// Stand-in for Unity's UnityEngine.Time: a fixed simulated step each frame, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * scale;
			unscaledTime += step;
			// Here realtimeSinceStartup advances by the simulated step each frame, unlike Unity,
			// where it follows the real clock.
			realtimeSinceStartup += step;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void LevelLoaded()
		{
			timeSinceLevelLoad = 0f;
		}

		internal static void ResetTime()
		{
			scale = 1f;
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			timeSinceLevelLoad = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
