// Stand-in for Unity's UnityEngine.Application: scene loading, quitting, paths, platform and language.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get; internal set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }

		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (!string.IsNullOrEmpty(env))
				{
					return env;
				}
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				return Path.Combine(Path.Combine(Path.Combine(home, ".local"), "share"), "unity-player");
			}
		}

		// Loads a scene at the end of the frame: the old scene's objects go, then the scene builder runs.
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}

		public static void Quit()
		{
			if (Engine.quitRequested)
			{
				return;
			}
			Engine.quitRequested = true;
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	// Done once the requested scene is loaded; a coroutine can wait for it with a loop on isDone.
	public class AsyncOperation : YieldInstruction
	{
		readonly int loadsWhenDone;

		internal AsyncOperation(int loadsWhenDone)
		{
			this.loadsWhenDone = loadsWhenDone;
		}

		public bool isDone
		{
			get { return Engine.LoadsDone >= loadsWhenDone; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public enum RuntimePlatform
	{
		Android = 11,
	}
}
