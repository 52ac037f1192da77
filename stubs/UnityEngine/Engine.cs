// The engine stand-in's host side (not Unity's API): the frame loop, object registry, messages, building and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Hooks set by the host.
		public static Action<string> sceneBuilder;
		public static Func<string, GameObject> prefabBuilder;
		public static string resourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
		public static string playerPrefsPath = DefaultPlayerPrefsPath();
		public static bool quitRequested;

		public const float FrameStep = 1f / 30f;

		// Every live GameObject and MonoBehaviour, in creation order (destroyed ones are dropped at the end of a frame).
		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static int creationCounter;

		static int buildDepth;
		static int assetDepth;
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

		struct DestroyEntry
		{
			public Object target;
			public float dueTime;
		}

		static List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
		static string pendingScene;
		internal static bool inFrame;

		static string DefaultPlayerPrefsPath()
		{
			string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		}

		// ---------------------------------------------------------------- host API

		// Runs one frame.
		public static void Step()
		{
			inFrame = true;
			try
			{
				Input.BeginFrame();
				// Every frame advances time by exactly FrameStep, whatever the real elapsed time;
				// Unity's deltaTime follows the real frame time.
				Time.Advance(FrameStep);
				RunStarts();
				// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times
				// per frame to keep pace with fixedDeltaTime.
				RunMessage("FixedUpdate");
				RunMessage("Update");
				RunInvokes();
				RunCoroutines(false);
				RunMessage("LateUpdate");
				// Trigger messages come after LateUpdate here; Unity sends them during the physics
				// step, after FixedUpdate and before Update.
				CheckTriggers();
				// OnGUI is called once per frame here; Unity calls it once per GUI event, often
				// several times a frame.
				RunMessage("OnGUI");
				RunCoroutines(true);
				ProcessDestroys();
				if (pendingScene != null)
				{
					string scene = pendingScene;
					pendingScene = null;
					LoadScene(scene);
				}
				Compact();
			}
			finally
			{
				inFrame = false;
			}
		}

		// Runs frames for the given simulated seconds (at least one frame), stopping early when the game quits.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames && !quitRequested; i++)
			{
				Step();
			}
		}

		// The device's pointer (mouse or one finger) for the next frame: screen position and whether it is pressed.
		public static void SetMouse(Vector3 position, bool down)
		{
			Input.SetMouse(position, down);
		}

		// A key (KeyCode.Escape is Android's back key) held or released from the next frame on.
		public static void SetKey(KeyCode key, bool down)
		{
			Input.SetKey(key, down);
		}

		// Sends OnApplicationPause(paused) to every live script, as the device does when the app goes to the background.
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		// Live scene roots, in creation order, for printing (those with HideFlags.HideInHierarchy left out).
		public static IEnumerable<GameObject> RootObjects()
		{
			foreach (GameObject go in SceneRoots())
			{
				if ((go.hideFlags & HideFlags.HideInHierarchy) == 0)
				{
					yield return go;
				}
			}
		}

		static IEnumerable<GameObject> SceneRoots()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && go.transform.parentTransform == null)
				{
					yield return go;
				}
			}
		}

		// Runs build with every new GameObject made an asset: outside the scene, never awoken or updated.
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			assetDepth++;
			try
			{
				return build();
			}
			finally
			{
				assetDepth--;
			}
		}

		// Destroys everything and clears caches, time and input: a fresh engine for the next test.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parentTransform == null)
				{
					DestroyNow(go);
				}
			}
			objects = new List<GameObject>();
			behaviours = new List<MonoBehaviour>();
			pendingAwake = new List<MonoBehaviour>();
			startQueue = new List<MonoBehaviour>();
			destroyQueue = new List<DestroyEntry>();
			invokes = new List<InvokeEntry>();
			coroutines = new List<Coroutine>();
			contacts = new Dictionary<long, Contact>();
			Physics2D.ResetLayers();
			buildDepth = 0;
			assetDepth = 0;
			pendingScene = null;
			quitRequested = false;
			Application.loadedLevelName = "";
			Time.ResetTime();
			Input.ResetState();
			Resources.ClearCache();
			PlayerPrefs.Unload();
		}

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject go)
		{
			go.creationOrder = creationCounter++;
			go.isAsset = assetDepth > 0;
			objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Add(mb);
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.destroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: can't add " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && go.GetComponent(req) == null && !req.IsAbstract)
					{
						AddComponent(go, req);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.isAsset)
			{
				if (buildDepth > 0)
				{
					pendingAwake.Add(mb);
				}
				else if (go.activeInHierarchy)
				{
					Activate(mb);
				}
			}
			return c;
		}

		// Scene objects, pre-order from the roots in creation order.
		internal static IEnumerable<GameObject> SceneGameObjects(bool includeInactive)
		{
			foreach (GameObject root in SceneRoots())
			{
				foreach (GameObject go in Subtree(root, includeInactive))
				{
					yield return go;
				}
			}
		}

		internal static List<GameObject> Subtree(GameObject root, bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.transform, includeInactive, list);
			return list;
		}

		static void AddSubtree(Transform t, bool includeInactive, List<GameObject> list)
		{
			if (!includeInactive && !t.gameObject.activeSelfFlag)
			{
				return;
			}
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray())
			{
				AddSubtree(c, includeInactive, list);
			}
		}

		internal static IEnumerable<Object> SceneObjectsOfType(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject go in SceneGameObjects(false))
				{
					yield return go;
				}
				yield break;
			}
			foreach (GameObject go in SceneGameObjects(false))
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				// Asked on an inactive object, Unity finds nothing, not even on the object itself.
				yield break;
			}
			foreach (GameObject g in Subtree(go, includeInactive))
			{
				foreach (Component c in g.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		// GameObject.Find: a name, or a path ("a/b/c", "/root/child"), among active scene objects.
		internal static GameObject FindGameObject(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in SceneGameObjects(false))
				{
					if (go.name == name)
					{
						return go;
					}
				}
				return null;
			}
			bool rooted = name[0] == '/';
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in SceneGameObjects(false))
			{
				if (go.name != parts[0])
				{
					continue;
				}
				if (rooted && go.transform.parentTransform != null)
				{
					continue;
				}
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					foreach (Transform c in t.children)
					{
						if (c.name == parts[i] && c.gameObject.activeSelfFlag)
						{
							next = c;
							break;
						}
					}
					t = next;
				}
				if (t != null)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		// A type by (full or short) name across every loaded assembly.
		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name, false);
				if (t != null)
				{
					found = t;
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = asm.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type t in types)
					{
						if (t != null && t.Name == name)
						{
							found = t;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
			}
			if (found != null)
			{
				typeCache[name] = found;
			}
			return found;
		}

		// ---------------------------------------------------------------- building

		internal static void BeginBuild()
		{
			buildDepth++;
		}

		internal static void EndBuild()
		{
			buildDepth--;
			if (buildDepth == 0)
			{
				FlushPendingAwake();
			}
		}

		// Awake/OnEnable of the components made during a build, in hierarchy order.
		static void FlushPendingAwake()
		{
			while (pendingAwake.Count > 0)
			{
				List<MonoBehaviour> pending = pendingAwake;
				pendingAwake = new List<MonoBehaviour>();
				HashSet<MonoBehaviour> pendingSet = new HashSet<MonoBehaviour>(pending);
				HashSet<GameObject> pendingObjects = new HashSet<GameObject>();
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.owner != null)
					{
						pendingObjects.Add(mb.owner);
					}
				}
				List<GameObject> tops = new List<GameObject>();
				foreach (GameObject go in pendingObjects)
				{
					Transform p = go.transform.parentTransform;
					if (p == null || !pendingObjects.Contains(p.gameObject))
					{
						tops.Add(go);
					}
				}
				tops.Sort((a, b) => a.creationOrder.CompareTo(b.creationOrder));
				List<MonoBehaviour> ordered = new List<MonoBehaviour>();
				foreach (GameObject top in tops)
				{
					foreach (GameObject go in Subtree(top, true))
					{
						foreach (Component c in go.components)
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if (mb != null && pendingSet.Remove(mb))
							{
								ordered.Add(mb);
							}
						}
					}
				}
				foreach (MonoBehaviour mb in ordered)
				{
					if (!mb.destroyed && !mb.owner.isAsset && mb.owner.activeInHierarchy)
					{
						Activate(mb);
					}
				}
			}
		}

		// Awake (once) and OnEnable of a component on an active object.
		static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledFlag && !mb.enableNotified && mb.owner.activeInHierarchy)
			{
				mb.enableNotified = true;
				if (!mb.started && !mb.startPending)
				{
					mb.startPending = true;
					startQueue.Add(mb);
				}
				CallMessage(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.enableNotified)
			{
				mb.enableNotified = false;
				CallMessage(mb, "OnDisable");
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelfFlag == value || go.destroyed)
			{
				go.activeSelfFlag = value;
				return;
			}
			bool was = go.activeInHierarchy;
			go.activeSelfFlag = value;
			bool now = go.activeInHierarchy;
			if (was != now)
			{
				ActivationChanged(go, now);
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (wasActive != now)
			{
				ActivationChanged(go, now);
			}
		}

		static void ActivationChanged(GameObject go, bool now)
		{
			if (go.isAsset)
			{
				return;
			}
			// The object itself and the descendants whose own flag is on: those changed state.
			List<GameObject> changed = new List<GameObject>();
			changed.Add(go);
			foreach (Transform c in go.transform.children.ToArray())
			{
				AddSubtree(c, false, changed);
			}
			foreach (GameObject g in changed)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed)
					{
						continue;
					}
					if (now)
					{
						if (!g.activeInHierarchy)
						{
							continue;
						}
						if (buildDepth > 0 && !mb.awoken)
						{
							if (!pendingAwake.Contains(mb))
							{
								pendingAwake.Add(mb);
							}
						}
						else
						{
							Activate(mb);
						}
					}
					else
					{
						Deactivate(mb);
						StopCoroutines(mb, co => true);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.owner == null || mb.owner.isAsset || !mb.awoken || !mb.owner.activeInHierarchy)
			{
				return;
			}
			if (mb.enabledFlag)
			{
				Activate(mb);
			}
			else
			{
				Deactivate(mb);
			}
		}

		// ---------------------------------------------------------------- destruction

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new DestroyEntry { target = obj, dueTime = Time.time + Math.Max(0f, t) });
		}

		static void ProcessDestroys()
		{
			bool any = true;
			while (any)
			{
				any = false;
				List<DestroyEntry> keep = new List<DestroyEntry>();
				List<DestroyEntry> due = new List<DestroyEntry>();
				foreach (DestroyEntry e in destroyQueue)
				{
					if (e.dueTime <= Time.time + 1e-5f)
					{
						due.Add(e);
					}
					else
					{
						keep.Add(e);
					}
				}
				destroyQueue = keep;
				foreach (DestroyEntry e in due)
				{
					any = true;
					if (!e.target.destroyed && !e.target.dying)
					{
						DestroyNow(e.target);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed || obj.dying)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = Subtree(go, true);
			foreach (GameObject g in all)
			{
				g.dying = true;
			}
			if (!go.isAsset && go.activeInHierarchy)
			{
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.destroyed)
						{
							Deactivate(mb);
						}
					}
				}
			}
			if (!go.isAsset)
			{
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && !mb.dying && !mb.destroyed)
						{
							mb.dying = true;
							CallMessage(mb, "OnDestroy");
						}
					}
				}
			}
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						ForgetBehaviour(mb);
					}
				}
			}
			Transform p = go.transform.parentTransform;
			if (p != null)
			{
				p.children.Remove(go.transform);
				go.transform.parentTransform = null;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of " + c.name);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.owner != null && !c.owner.isAsset)
			{
				mb.dying = true;
				Deactivate(mb);
				if (mb.awoken)
				{
					CallMessage(mb, "OnDestroy");
				}
				ForgetBehaviour(mb);
			}
			c.destroyed = true;
			if (c.owner != null)
			{
				c.owner.components.Remove(c);
			}
		}

		static void ForgetBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, co => true);
			CancelInvoke(mb, null);
		}

		static void Compact()
		{
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			startQueue.RemoveAll(mb => mb.destroyed);
		}

		// ---------------------------------------------------------------- scenes

		static int loadsDone;

		// The number of scene loads completed once the requested one is done.
		internal static int RequestLoad(string name)
		{
			pendingScene = name;
			return loadsDone + 1;
		}

		internal static int LoadsDone
		{
			get { return loadsDone; }
		}

		static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && !go.keepOnLoad && go.transform.parentTransform == null)
				{
					DestroyNow(go);
				}
			}
			Compact();
			Time.LevelLoaded();
			Application.loadedLevelName = name;
			Application.isLoadingLevel = true;
			BeginBuild();
			try
			{
				if (sceneBuilder != null)
				{
					sceneBuilder(name);
				}
				else
				{
					Debug.LogError("No scene builder for scene " + name);
				}
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				EndBuild();
				Application.isLoadingLevel = false;
				loadsDone++;
			}
		}

		// ---------------------------------------------------------------- frame phases

		static void RunStarts()
		{
			List<MonoBehaviour> queue = startQueue;
			startQueue = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in queue)
			{
				mb.startPending = false;
				if (mb.started || mb.destroyed)
				{
					continue;
				}
				if (!mb.enabledFlag || !mb.owner.activeInHierarchy)
				{
					continue;
				}
				mb.started = true;
				object result = CallMessage(mb, "Start");
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(mb, routine, null);
				}
			}
		}

		static void RunMessage(string message)
		{
			// Scripts get each message in the order their components were added; Unity leaves the
			// order between scripts unspecified unless an execution order is set.
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.started || !mb.enabledFlag || mb.owner.isAsset || !mb.owner.activeInHierarchy)
				{
					continue;
				}
				MethodInfo m = FindMessage(mb.GetType(), message);
				if (m != null && m.GetParameters().Length == 0)
				{
					Call(mb, m, null);
				}
			}
		}

		// OnApplicationPause / OnApplicationQuit and the like, to every live script.
		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.awoken && !mb.owner.isAsset)
				{
					MethodInfo m = FindMessage(mb.GetType(), message);
					if (m != null)
					{
						Call(mb, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
					}
				}
			}
		}

		// ---------------------------------------------------------------- messages

		static Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The most derived method of that name (private too) with at most one parameter.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!messageCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				messageCache[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						if (found == null || m.GetParameters().Length == 0)
						{
							found = m;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0)
			{
				return null;
			}
			return Call(mb, m, null);
		}

		// Calls a script's method; an exception is logged, as Unity does, and the frame goes on.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		// The exception and its stack down to the script, without the engine's reflection frames.
		internal static void LogException(Exception e)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(e.GetType().FullName).Append(": ").Append(e.Message);
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (line.Contains("System.Reflection.") || line.Contains("(wrapper managed-to-native)") || line.Trim().Length == 0)
				{
					continue;
				}
				sb.Append('\n').Append(line.TrimEnd('\r'));
			}
			Debug.LogError(sb.ToString());
		}

		// SendMessage to every script on one object; true when one had the method.
		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
				{
					continue;
				}
				MethodInfo m = FindMethodFor(mb.GetType(), methodName, value);
				if (m == null)
				{
					continue;
				}
				received = true;
				// A message method that is a coroutine runs as one, as in Unity.
				IEnumerator routine = Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(mb, routine, null);
				}
			}
			return received;
		}

		static MethodInfo FindMethodFor(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo noArgs = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					{
						return m;
					}
					if (ps.Length == 0)
					{
						noArgs = m;
					}
				}
				if (noArgs != null)
				{
					return noArgs;
				}
			}
			return null;
		}

		// The IEnumerator returned by a method called by name (StartCoroutine(string)).
		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = FindMethodFor(mb.GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
		}

		// Awake and OnEnable of a ScriptableObject, once it exists (and for a loaded asset, once it is filled).
		internal static void ScriptableCreated(ScriptableObject so)
		{
			foreach (string message in new string[] { "Awake", "OnEnable" })
			{
				MethodInfo m = FindMethodFor(so.GetType(), message, null);
				if (m != null && m.GetParameters().Length == 0)
				{
					Call(so, m, null);
				}
			}
		}
	}
}
