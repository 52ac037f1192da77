// Stand-ins for Unity's art and sound assets: a texture, material, shader, sprite or clip is just its name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		/// <summary>
		/// Unity fits the textures within maximumAtlasSize and copies their pixels; this stub
		/// copies none, ignores that limit and lays them in one row: 10x20 and 30x5 with padding 2
		/// give a 44x20 atlas, rects starting at x 0 and 12/44.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			int w = 0;
			int h = 0;
			foreach (Texture2D t in textures)
			{
				int tw = t == null ? 0 : t.width;
				int th = t == null ? 0 : t.height;
				w += tw + padding;
				h = System.Math.Max(h, th);
			}
			width = System.Math.Max(1, w);
			height = System.Math.Max(1, h);
			Rect[] rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				int tw = t == null ? 0 : t.width;
				int th = t == null ? 0 : t.height;
				rects[i] = new Rect((float)x / width, 0f, (float)tw / width, (float)th / height);
				x += tw + padding;
			}
			return rects;
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	public enum TextureWrapMode
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader here, the same one each call, where Unity's Shader.Find gives
		/// null for an unknown one.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public int renderQueue { get; set; } = 3000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			renderQueue = source.renderQueue;
			name = source.name;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.name = texture == null ? "" : texture.name;
			return s;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class TextAsset : Object
	{
		internal string content = "";

		public string text
		{
			get { return content; }
		}

		public byte[] bytes
		{
			get { return System.Text.Encoding.UTF8.GetBytes(content); }
		}

		public override string ToString()
		{
			return content;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(System.Type type)
		{
			ScriptableObject so = (ScriptableObject)System.Activator.CreateInstance(type, true);
			so.name = "";
			Engine.ScriptableCreated(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
