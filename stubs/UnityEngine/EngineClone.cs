// The engine stand-in's host side: Instantiate's cloning of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation, bool worldSpace)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				// A plain asset (ScriptableObject, material, texture...): a memberwise copy.
				Object copy = (Object)CopyObject(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone;
			BeginBuild();
			try
			{
				clone = CloneObject(source, map, pairs);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Component, Component> p in pairs)
				{
					CopyFields(p.Key, p.Value, map);
				}
				Transform t = clone.transform;
				if (parent != null)
				{
					t.SetParent(parent, worldSpace);
				}
				if (placed)
				{
					t.position = position;
					t.rotation = rotation;
				}
			}
			finally
			{
				EndBuild();
			}
			if (original is Component)
			{
				object c;
				return map.TryGetValue(original, out c) ? (Object)c : null;
			}
			return clone;
		}

		static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			go.activeSelfFlag = source.activeSelfFlag;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform st = source.transform;
			Transform t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				Behaviour b = copy as Behaviour;
				if (b != null)
				{
					b.enabledFlag = ((Behaviour)c).enabledFlag;
				}
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null && !go.isAsset)
				{
					pendingAwake.Add(mb);
				}
			}
			foreach (Transform child in st.children)
			{
				if (child.gameObject.destroyed)
				{
					continue;
				}
				GameObject cc = CloneObject(child.gameObject, map, pairs);
				cc.transform.parentTransform = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		// Unity serializes public fields and [SerializeField] ones, but not delegates, dictionaries or [NonSerialized].
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly)
			{
				return false;
			}
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
			{
				return false;
			}
			Type ft = f.FieldType;
			if (typeof(Delegate).IsAssignableFrom(ft) || typeof(IDictionary).IsAssignableFrom(ft))
			{
				return false;
			}
			return true;
		}

		// Every field through the class hierarchy is copied, references into the cloned hierarchy pointed at the clone's
		// own objects. A field Unity doesn't serialize keeps the fresh object its initializer made (a new list, say).
		static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			CopyMembers(source, target, map, new List<object>());
		}

		// Serialized fields also deep-copy the [Serializable] plain class instances they hold; others stay shared.
		// 'open' holds the plain objects being copied: a cycle back into one of them gives null instead of looping.
		static void CopyMembers(object source, object target, Dictionary<object, object> map, List<object> open)
		{
			for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						// Handlers aimed at the original are not the clone's: Unity doesn't copy them either.
						continue;
					}
					object value = f.GetValue(source);
					bool serialized = IsSerialized(f);
					if (!serialized && !f.FieldType.IsValueType)
					{
						object fresh = f.GetValue(target);
						if (fresh != null && !(fresh is string))
						{
							continue;
						}
					}
					f.SetValue(target, Remap(value, map, serialized ? open : null));
				}
			}
		}

		// A user class Unity serializes by value: [Serializable], not an engine object, delegate or system type.
		static bool IsPlainSerializable(Type type)
		{
			return type.IsClass && !type.IsArray && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
				&& type.Assembly != typeof(object).Assembly && !type.IsGenericTypeDefinition;
		}

		// 'open' is null where plain objects are shared (a field Unity doesn't serialize), else they are deep-copied.
		static object Remap(object value, Dictionary<object, object> map, List<object> open)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
				{
					return array.Clone();
				}
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map, open), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, list.Count);
				foreach (object item in list)
				{
					copy.Add(Remap(item, map, open));
				}
				return copy;
			}
			if (open != null && IsPlainSerializable(type))
			{
				foreach (object o in open)
				{
					if (ReferenceEquals(o, value))
					{
						return null;
					}
				}
				// Like Unity: the default constructor runs (so unserialized fields get their initial values), then the
				// serialized fields are filled in.
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
				open.Add(value);
				CopyMembers(value, copy, map, open);
				open.RemoveAt(open.Count - 1);
				return copy;
			}
			return value;
		}

		static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CopyObject(Object original)
		{
			Object copy = (Object)memberwiseClone.Invoke(original, null);
			copy.instanceId = Object.NewId();
			copy.destroyed = false;
			copy.dying = false;
			return copy;
		}
	}
}
