// Stand-ins for Unity's renderers, animation components and cameras: they hold their values; nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		Material own;

		// Like Unity, the first use of material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (own == null)
				{
					own = new Material(sharedMaterial);
				}
				return own;
			}
			set
			{
				own = value;
				shared = value;
			}
		}

		public Material sharedMaterial
		{
			// Unlike Unity, which returns null here, an unset material reads as a new Standard
			// one.
			get
			{
				if (shared == null)
				{
					shared = new Material(Shader.Find("Standard"));
				}
				return shared;
			}
			set { shared = value; }
		}

		public bool isVisible
		{
			// Unity's isVisible means a camera renders it; here it is just enabled and active.
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	// Plays nothing: a clip counts as playing for its length (1 s when unknown) of scaled time.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		string current;
		float endTime = -1f;

		public bool isPlaying
		{
			get { return current != null && (wrapMode == WrapMode.Loop || Time.time < endTime); }
		}

		public bool Play()
		{
			return Play(clip == null ? "" : clip.name);
		}

		/// <summary>
		/// Any name plays, timed by the default clip, and true is always returned; Unity returns
		/// false for an unknown name.
		/// </summary>
		public bool Play(string animation)
		{
			current = animation;
			endTime = Time.time + (clip != null && clip.length > 0f ? clip.length : 1f);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			current = null;
		}

		public bool IsPlaying(string name)
		{
			return isPlaying && current == name;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<object>().GetEnumerator();
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		/// <summary>
		/// Layer and normalizedTime are ignored.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
		}

		public string currentState { get; private set; }

		public void StopPlayback()
		{
			currentState = null;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		public float GetFloat(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
		}
	}

	// The camera maps screen points to world points one to one unless a caller needs more.
	public class Camera : Behaviour
	{
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneGameObjects(false))
				{
					if (go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera current
		{
			get { return main; }
		}

		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>(); }
		}

		public static int allCamerasCount
		{
			get { return allCameras.Length; }
		}

		public float pixelWidth
		{
			get { return Screen.width * rect.width; }
		}

		public float pixelHeight
		{
			get { return Screen.height * rect.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}
}
