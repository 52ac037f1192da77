// Stand-ins for Unity's renderers, animation components and cameras: they hold their values; nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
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
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	// Plays nothing: a clip counts as playing for its length (1 s when unknown) of scaled time.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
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
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
		}

		public string currentState { get; private set; }

		public void SetTrigger(string name)
		{
			parameters[name] = true;
		}

		public void StopPlayback()
		{
			currentState = null;
		}

		public void ResetTrigger(string name)
		{
			parameters.Remove(name);
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is bool && (bool)v;
		}

		public void SetInteger(string name, int value)
		{
			parameters[name] = value;
		}

		public int GetInteger(string name)
		{
			object v;
			return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0;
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

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// The camera maps screen points to world points one to one unless a caller needs more.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0f, 0f, 0f, 1f);
		public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float aspect = (float)Screen.width / Screen.height;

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

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(ViewportToScreenPoint(position));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			return ScreenToViewportPoint(WorldToScreenPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3(position.x, position.y, -farClipPlane), new Vector3(0f, 0f, 1f));
		}

		public void Render()
		{
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
