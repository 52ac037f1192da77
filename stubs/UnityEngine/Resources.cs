// Stand-in for Unity's UnityEngine.Resources: JSON data assets, code-built prefabs and blank art placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// (1) <path>.json: a data asset; <path>.txt: a TextAsset. (2) A prefab from Engine.prefabBuilder.
		// (3) A blank placeholder for art and sound; null for anything else.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			Object asset = LoadFile(path);
			if (asset != null)
			{
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = LoadPrefab(path);
				if (prefab != null)
				{
					if (type == typeof(Object) || type == typeof(GameObject))
					{
						return prefab;
					}
					return prefab.GetComponent(type);
				}
			}
			// Unity's Resources.Load gives null for a path with no asset. This stub instead
			// returns a blank texture, sprite, clip or material for those types, the same object
			// each time for one type and path.
			return Placeholder(path, type);
		}

		internal static void ClearCache()
		{
			assets = new Dictionary<string, Object>();
			prefabs = new Dictionary<string, GameObject>();
			placeholders = new Dictionary<string, Object>();
		}

		static Object LoadFile(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset))
			{
				return asset;
			}
			string root = Engine.resourcesPath ?? "";
			string json = Path.Combine(root, path + ".json");
			string txt = Path.Combine(root, path + ".txt");
			if (File.Exists(json))
			{
				asset = LoadDataAsset(path, File.ReadAllText(json, Encoding.UTF8));
			}
			else if (File.Exists(txt))
			{
				TextAsset ta = new TextAsset();
				ta.content = File.ReadAllText(txt, Encoding.UTF8);
				asset = ta;
			}
			if (asset != null)
			{
				asset.name = AssetName(path);
				assets[path] = asset;
			}
			return asset;
		}

		static GameObject LoadPrefab(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab))
			{
				return prefab;
			}
			if (Engine.prefabBuilder != null)
			{
				try
				{
					prefab = Engine.BuildAsset(() => Engine.prefabBuilder(path));
				}
				catch (Exception e)
				{
					Engine.LogException(e);
					prefab = null;
				}
			}
			prefabs[path] = prefab;
			return prefab;
		}

		static Object Placeholder(string path, Type type)
		{
			Object placeholder = null;
			string key = type.FullName + ":" + path;
			if (placeholders.TryGetValue(key, out placeholder))
			{
				return placeholder;
			}
			if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D))
			{
				placeholder = new Texture2D(64, 64);
			}
			else if (type == typeof(Sprite))
			{
				placeholder = Sprite.Create(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
			}
			else if (type == typeof(AudioClip))
			{
				placeholder = new AudioClip();
			}
			else if (type == typeof(Material))
			{
				placeholder = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			if (placeholder != null)
			{
				placeholder.name = AssetName(path);
				placeholders[key] = placeholder;
			}
			return placeholder;
		}

		static string AssetName(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		// ---------------------------------------------------------------- data assets

		// A JSON object: "m_Script" names a ScriptableObject class, the other keys its serialized fields.
		static Object LoadDataAsset(string path, string text)
		{
			object parsed;
			try
			{
				parsed = new JsonReader(text).ReadDocument();
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: bad JSON in " + path + ": " + e.Message);
				return null;
			}
			Dictionary<string, object> obj = parsed as Dictionary<string, object>;
			object script;
			if (obj == null || !obj.TryGetValue("m_Script", out script) || !(script is string))
			{
				Debug.LogError("Resources: " + path + ".json has no m_Script");
				return null;
			}
			Type type = Engine.FindType((string)script);
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError("Resources: " + path + ".json: no ScriptableObject class " + script);
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Fill(so, obj, path);
			so.name = AssetName(path);
			Engine.ScriptableCreated(so);
			return so;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
			{
				return false;
			}
			return f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
					{
						yield return f;
					}
				}
			}
		}

		static void Fill(object target, Dictionary<string, object> obj, string where)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object value;
				if (obj.TryGetValue(f.Name, out value))
				{
					f.SetValue(target, Convert(value, f.FieldType, where + "." + f.Name));
				}
				else if (f.GetValue(target) == null && NeedsInstance(f.FieldType))
				{
					// Unity never leaves a serialized list, array or class empty-handed.
					f.SetValue(target, Convert(null, f.FieldType, where));
				}
			}
		}

		static bool NeedsInstance(Type t)
		{
			return t.IsArray || IsList(t) || (t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static object Convert(object value, Type type, string where)
		{
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				List<object> items = value as List<object> ?? new List<object>();
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(Convert(items[i], element, where), i);
				}
				return array;
			}
			if (IsList(type))
			{
				Type element = type.GetGenericArguments()[0];
				List<object> items = value as List<object> ?? new List<object>();
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in items)
				{
					list.Add(Convert(item, element, where));
				}
				return list;
			}
			if (type == typeof(string))
			{
				return value == null ? "" : value is string ? value : System.Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (type.IsEnum)
			{
				if (value is string)
				{
					try
					{
						return Enum.Parse(type, (string)value, true);
					}
					catch (ArgumentException)
					{
						Debug.LogError("Resources: " + where + ": no " + type.Name + "." + value);
						return Activator.CreateInstance(type);
					}
				}
				return value == null ? Activator.CreateInstance(type) : Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (type == typeof(bool))
			{
				return value is bool ? value : value != null && System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (value == null)
				{
					return Activator.CreateInstance(type);
				}
				if (value is string)
				{
					value = double.Parse((string)value, CultureInfo.InvariantCulture);
				}
				return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				// A reference to another asset, by its Resources path.
				return value is string ? Resources.Load((string)value, type) : null;
			}
			if (value == null && !type.IsValueType)
			{
				return Activator.CreateInstance(type, true);
			}
			Dictionary<string, object> obj = value as Dictionary<string, object>;
			object instance = Activator.CreateInstance(type, true);
			if (obj != null)
			{
				if (type.IsValueType)
				{
					// Structs (Vector3, Color...): their public fields by name.
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
					{
						object v;
						if (obj.TryGetValue(f.Name, out v))
						{
							f.SetValue(instance, Convert(v, f.FieldType, where + "." + f.Name));
						}
					}
				}
				else
				{
					Fill(instance, obj, where);
				}
			}
			return instance;
		}
	}
}
