// Part of the Unity engine stand-in: the frame loop that the player (stubs/Player) and the tests drive.
//
// EngineLoop plays the Unity player loop with a fixed time step, so runs repeat:
//   EngineLoop.Frame()            runs one frame: web answers -> FixedUpdate -> Start -> Update -> Invoke -> coroutines
//                                 -> animation events -> LateUpdate -> WaitForEndOfFrame -> destroys -> a requested scene load
//   EngineLoop.Run(seconds)       runs frames for that much game time
//   EngineLoop.StepSeconds        the fixed step (1/30 s)
//   EngineLoop.SceneComponents    the one hook: scene name -> the component types of its "UI Root" (set by the player)
//   EngineLoop.LoadScene(name)    loads a scene at once (SceneManager.LoadScene waits for the end of the frame)
//   EngineLoop.Reset()            forgets everything (tests call it first, and share xunit's [Collection("Engine")] so they never run at once)
// Web answers: a frame waits for the answers of requests still pending, so an answer always arrives
// on the frame after its request, whatever the network's speed.
// Placeholders: scene files and prefabs are not written; objects standing for them are marked isPlaceholder
// and fill their null serialized fields with blank objects (see FillPlaceholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal interface IPendingRequest
	{
		Task Pending { get; }
		void Complete();
	}

	public static class EngineLoop
	{
		public static float StepSeconds = 1f / 30f;
		public static Func<string, Type[]> SceneComponents;
		// Called with each component added to a placeholder, after its null fields are filled: the player gives it
		// what the scene or prefab file would (its view), before the component wakes.
		public static Action<Component> PlaceholderComponent;
		// Called with each blank prefab that Resources.Load gives (and each blank child, which may stand for a prefab's
		// instance): the player adds the components its prefab file would hold.
		// (a prefab's placeholder and its resource path: the folder tells two prefabs of one name apart)
		public static Action<GameObject, string> PlaceholderPrefab;
		// False for a component type that no scene or prefab file holds (the code adds it itself): GetComponent on a
		// placeholder then gives null instead of adding it.
		public static Func<Type, bool> PlaceholderHolds;
		// The kind of asset that an untyped Resources.Load of that name gives, when it is not a prefab (null: a prefab).
		public static Func<string, Type> AssetType;
		// the longest real time a frame waits for a pending web answer
		public static int RequestTimeoutMilliseconds = 60000;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		private static readonly List<IPendingRequest> requests = new List<IPendingRequest>();
		private static readonly List<SceneLoad> sceneLoads = new List<SceneLoad>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static string activeScene = string.Empty;
		// the components that the scene's placeholder was built with (its UIRoot and scene class)
		private static Component[] sceneRoot = new Component[0];
		private static int placeholderDepth;
		private static readonly HashSet<Type> fillingTypes = new HashSet<Type>();

		internal static double time;
		internal static double unscaledTime;
		internal static float deltaTime;
		internal static int frameCount;
		internal static bool quitRequested;

		private sealed class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public double At;
			public float Repeat;
		}

		private sealed class SceneLoad
		{
			public string Name;
			public AsyncOperation Operation;
			public int RequestedFrame;
		}

		public static string ActiveSceneName { get { return activeScene; } }
		public static int FrameCount { get { return frameCount; } }
		// true once Application.Quit was called
		public static bool QuitRequested { get { return quitRequested; } }

		// The live objects of the scene, in creation order.
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }
		public static IEnumerable<GameObject> RootObjects() { return SceneObjects().Where(o => o.transform.parentRef == null); }
		public static bool IsPlaceholder(GameObject go) { return go != null && go.isPlaceholder; }

		// Forgets every object, coroutine and timer and sets the clock to zero (for tests).
		// The cleared objects count as destroyed (== null), so statics holding them make new ones.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); startQueue.Clear();
			requests.Clear(); sceneLoads.Clear();
			time = unscaledTime = 0; deltaTime = 0f; frameCount = 0; activeScene = string.Empty; quitRequested = false;
			Time.timeScale = 1f;
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / StepSeconds));
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			deltaTime = StepSeconds * Time.timeScale;
			time += deltaTime;
			unscaledTime += StepSeconds;

			CompleteRequests();
			AdvanceSceneLoads();

			foreach (MonoBehaviour mb in ActiveBehaviours()) if (mb.started) CallIfExists(mb, "FixedUpdate");
			ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate);

			RunStarts();
			foreach (MonoBehaviour mb in ActiveBehaviours()) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallIfExists(mb, "Update");
			RunInvokes();
			ResumeCoroutines(c => !(c.Waiting is WaitForEndOfFrame) && !(c.Waiting is WaitForFixedUpdate));
			RunStarts();
			foreach (Behaviour b in SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => c is Animation || c is Animator).ToList())
				if (b.isActiveAndEnabled && b is Animation) ((Animation)b).FireEvents();
				else if (b.isActiveAndEnabled) ((Animator)b).FireEvents();
			foreach (MonoBehaviour mb in ActiveBehaviours()) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) CallIfExists(mb, "LateUpdate");
			ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame, true);

			RunDestroys();
			Input.EndFrame();
			foreach (SceneLoad l in sceneLoads.Where(l => l.Operation == null).ToList())
			{
				sceneLoads.Remove(l);
				LoadScene(l.Name);
			}
		}

		// Tells every behaviour that the application quits (OnApplicationQuit).
		public static void Quit()
		{
			foreach (MonoBehaviour mb in AllBehaviours()) CallIfExists(mb, "OnApplicationQuit");
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in AllBehaviours()) Send(mb, "OnApplicationPause", paused);
		}

		private static List<MonoBehaviour> AllBehaviours() { return SceneObjects().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList(); }
		private static List<MonoBehaviour> ActiveBehaviours()
		{
			return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(m => m.enabled).ToList();
		}

		// ---- objects and the life cycle ----

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

		internal static Component AddComponent(GameObject go, Type type, bool lifeCycle)
		{
			if (type == typeof(Transform)) return go.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type.FullName);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && !t.IsAbstract && go.components.All(c => !t.IsInstanceOfType(c))) AddComponent(go, t, lifeCycle);
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.gameObjectRef = go;
			go.components.Add(comp);
			if (go.isPlaceholder)
			{
				FillPlaceholders(comp);
				if (PlaceholderComponent != null) PlaceholderComponent(comp);
			}
			MonoBehaviour mb = comp as MonoBehaviour;
			if (lifeCycle && mb != null && !go.isAsset && go.activeInHierarchy && !comp.destroyed)
			{
				Awake(mb);
				if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
			}
			return comp;
		}

		private static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			CallIfExists(mb, "Awake");
		}

		private static void Enable(MonoBehaviour mb)
		{
			CallIfExists(mb, "OnEnable");
			if (!mb.started && !mb.startQueued)
			{
				mb.startQueued = true;
				startQueue.Add(mb);
			}
		}

		private static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				List<MonoBehaviour> batch = startQueue.ToList();
				startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.startQueued = false;
					if (mb.destroyed || mb.started) continue;
					if (!mb.isActiveAndEnabled) continue;
					mb.started = true;
					object r = Call(mb, "Start", null, false);
					IEnumerator routine = r as IEnumerator;
					if (routine != null && mb.isActiveAndEnabled) StartCoroutine(mb, routine, "Start");
				}
			}
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (GameObject o in Subtree(go, true))
			{
				foreach (Component c in o.components.ToList())
				{
					if (c is Animation && active && o.activeInHierarchy && ((Animation)c).enabled) ((Animation)c).Enabled();
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (active)
					{
						if (!o.activeInHierarchy) break;
						Awake(mb);
						if (mb.enabled && !mb.destroyed && o.activeInHierarchy) Enable(mb);
					}
					else
					{
						if (mb.enabled && mb.awoken) CallIfExists(mb, "OnDisable");
						StopCoroutines(mb, co => true);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) return;
			if (value)
			{
				Awake(mb);
				Enable(mb);
			}
			else if (mb.awoken) CallIfExists(mb, "OnDisable");
		}

		// go and the descendants whose own active flags are set (those whose activeInHierarchy follows go's)
		private static List<GameObject> Subtree(GameObject go, bool onlyActiveSelf)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(go, onlyActiveSelf, list);
			return list;
		}
		private static void Collect(GameObject go, bool onlyActiveSelf, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform c in go.transform.children.ToList())
				if (!onlyActiveSelf || c.gameObject.activeSelfFlag) Collect(c.gameObject, onlyActiveSelf, list);
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}

		private static void RunDestroys()
		{
			List<KeyValuePair<Object, double>> due = destroyQueue.Where(e => e.Value <= time + 1e-6).ToList();
			foreach (KeyValuePair<Object, double> e in due)
			{
				destroyQueue.Remove(e);
				DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				bool wasActive = go.activeInHierarchy && !go.isAsset;
				List<GameObject> all = Subtree(go, false);
				if (wasActive) ActivationChanged(go, false);
				foreach (GameObject o in all)
					foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
						if (mb.awoken) CallIfExists(mb, "OnDestroy");
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				go.transform.parentRef = null;
				foreach (GameObject o in all)
				{
					foreach (Component c in o.components) Forget(c);
					o.destroyed = true;
					objects.Remove(o);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					if (mb.isActiveAndEnabled && mb.awoken) CallIfExists(mb, "OnDisable");
					if (mb.awoken) CallIfExists(mb, "OnDestroy");
				}
				if (comp.gameObjectRef != null) comp.gameObjectRef.components.Remove(comp);
				Forget(comp);
				return;
			}
			obj.destroyed = true;
		}

		private static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			StopCoroutines(mb, co => true);
			invokes.RemoveAll(i => i.Target == mb);
		}

		// ---- messages ----

		private static MethodInfo FindMethod(Type type, string name, object arg, bool anyArgs)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "-" : arg.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || anyArgs : ps[0].ParameterType.IsInstanceOfType(arg))))
					{
						if (found == null || ps.Length == (arg == null ? 0 : 1)) found = m;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		private static void CallIfExists(MonoBehaviour mb, string name) { Call(mb, name, null, false); }

		// Calls a method by name (any visibility) with no argument or one; logs what it throws as Unity does.
		internal static object Call(MonoBehaviour mb, string name, object arg, bool logMissing)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg, false);
			if (m == null)
			{
				if (logMissing) Debug.LogError("Method " + name + " not found on " + mb.GetType().Name);
				return null;
			}
			return Invoke(mb, m, arg);
		}

		private static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
				return null;
			}
		}

		// SendMessage: calls the method on every MonoBehaviour of the object; a returned IEnumerator runs as a coroutine.
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				any |= Send(mb, name, arg);
			return any;
		}

		private static bool Send(MonoBehaviour mb, string name, object arg)
		{
			if (mb.destroyed) return false;
			MethodInfo m = FindMethod(mb.GetType(), name, arg, false);
			if (m == null) return false;
			IEnumerator routine = Invoke(mb, m, arg) as IEnumerator;
			if (routine != null && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, name);
			return true;
		}

		internal static void Invoke(MonoBehaviour mb, string name, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { Target = mb, Method = name, At = time + delay, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.Target == mb && (name == null || i.Method == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.Target == mb && (name == null || i.Method == name)); }

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.Where(i => i.At <= time + 1e-6).ToList())
			{
				if (!invokes.Contains(e)) continue;
				if (e.Target.destroyed) { invokes.Remove(e); continue; }
				if (e.Repeat > 0f) e.At += e.Repeat; else invokes.Remove(e);
				Call(e.Target, e.Method, null, true);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
			co.Stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.Owner == owner && !c.Done && which(c)).ToList())
			{
				co.Done = true;
				coroutines.Remove(co);
			}
		}

		private static void Step(Coroutine co)
		{
			co.Waiting = null;
			co.StepFrame = frameCount;
			while (!co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.Owner);
					co.Done = true;
					break;
				}
				if (co.Done) break;
				if (!more)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0) { co.Done = true; break; }
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null) { co.Stack.Push(nested); continue; }
				co.Waiting = current ?? NextFrame;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null) co.WaitUntilTime = time + wait.Seconds;
				return;
			}
			coroutines.Remove(co);
		}

		private static readonly object NextFrame = new object();

		private static void ResumeCoroutines(Func<Coroutine, bool> which, bool sameFrame = false)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.Done || !which(co) || (!sameFrame && co.StepFrame >= frameCount)) continue;
				if (co.Owner.destroyed) { co.Done = true; coroutines.Remove(co); continue; }
				object w = co.Waiting;
				if (w is WaitForSeconds && time + 1e-6 < co.WaitUntilTime) continue;
				if (w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
				if (w is Coroutine && !((Coroutine)w).Done) continue;
				Step(co);
			}
		}

		// ---- web requests ----

		internal static void AddRequest(IPendingRequest r) { requests.Add(r); }

		private static void CompleteRequests()
		{
			foreach (IPendingRequest r in requests.ToList())
			{
				requests.Remove(r);
				try { r.Pending.Wait(RequestTimeoutMilliseconds); } catch (Exception) { }
				r.Complete();
			}
		}

		// ---- scenes ----

		internal static AsyncOperation RequestScene(string name, bool async)
		{
			AsyncOperation op = async ? new AsyncOperation() : null;
			sceneLoads.Add(new SceneLoad { Name = name, Operation = op, RequestedFrame = frameCount });
			return op;
		}

		private static void AdvanceSceneLoads()
		{
			foreach (SceneLoad l in sceneLoads.Where(l => l.Operation != null && l.RequestedFrame < frameCount).ToList())
			{
				if (!l.Operation.allowSceneActivation) { l.Operation.progressValue = 0.9f; continue; }
				sceneLoads.Remove(l);
				LoadScene(l.Name);
				l.Operation.Finish();
			}
		}

		// Destroys what is not DontDestroyOnLoad and builds the scene's placeholder: a root "UI Root" carrying
		// the components that SceneComponents gives for the name.
		public static void LoadScene(string name)
		{
			foreach (GameObject root in RootObjects().Where(o => !o.dontDestroyOnLoad).ToList()) DestroyNow(root);
			destroyQueue.RemoveAll(e => e.Key == null);
			activeScene = name;
			Type[] types = SceneComponents != null ? SceneComponents(name) ?? new Type[0] : new Type[0];
			GameObject ui = new GameObject("UI Root");
			ui.isPlaceholder = true;
			ui.activeSelfFlag = false;
			sceneRoot = types.Select(t => AddComponent(ui, t, true)).ToArray();
			ui.SetActive(true);
		}

		// ---- placeholders ----

		internal static Transform PlaceholderChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.gameObject.isAsset);
			go.isPlaceholder = true;
			Register(go);
			go.transform.parentRef = parent;
			parent.children.Add(go.transform);
			// a blank child found by a prefab's name stands for that prefab's instance
			if (PlaceholderPrefab != null) PlaceholderPrefab(go, name);
			return go.transform;
		}

		internal static GameObject PlaceholderAsset(string name, string path)
		{
			GameObject go = new GameObject(name, true);
			go.isPlaceholder = true;
			if (PlaceholderPrefab != null) PlaceholderPrefab(go, path ?? name);
			return go;
		}

		// Gives the null serialized fields of a placeholder's component what a scene or prefab file would:
		// a component of the field's type on the same object, else blank objects for GameObject and Component
		// fields (children named after the field), empty strings,
		// arrays and lists, new serializable objects and blank assets.
		internal static void FillPlaceholders(Component comp)
		{
			// A component type already being filled further up (a type holding itself) is left blank, as is a chain deeper than 10.
			if (placeholderDepth >= 10 || fillingTypes.Contains(comp.GetType())) return;
			placeholderDepth++;
			fillingTypes.Add(comp.GetType());
			try
			{
				foreach (FieldInfo f in SerializedFields(comp.GetType()))
				{
					if (f.GetValue(comp) != null) continue;
					object value = Blank(comp, f);
					if (value != null) f.SetValue(comp, value);
				}
			}
			finally
			{
				placeholderDepth--;
				fillingTypes.Remove(comp.GetType());
			}
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		private static object Blank(Component owner, FieldInfo f)
		{
			Type t = f.FieldType;
			if (t == typeof(string)) return string.Empty;
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
			{
				// a component of that type on the same object or above it is the one a scene file would name
				// (SceneBase.uiRoot: the UI Root's UIRoot; a panel's handle on its scene class)
				for (Transform at = owner.transform; at != null; at = at.parentRef)
				{
					Component same = at.gameObject.components.FirstOrDefault(c => c != owner && t.IsInstanceOfType(c));
					if (same != null) return same;
				}
				// else the scene's own one (a prefab's handle on the scene class, set by the scene when it spawns the prefab)
				Component scene = sceneRoot.FirstOrDefault(c => c != null && !c.destroyed && t.IsInstanceOfType(c));
				if (scene != null) return scene;
			}
			if (t == typeof(GameObject) || t == typeof(Transform) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
			{
				Transform child = PlaceholderChild(owner.transform, f.Name);
				if (t == typeof(GameObject)) return child.gameObject;
				if (t == typeof(Transform)) return child;
				// a child named like a prefab holds that prefab's components (its view's "+ CLASS"): the field names the one there
				return child.gameObject.components.FirstOrDefault(c => t.IsInstanceOfType(c)) ?? AddComponent(child.gameObject, t, true);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
			if (t.IsClass && !t.IsAbstract && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
				return Activator.CreateInstance(t);
			return null;
		}

		// The scene's root holds its own scene class only: another scene class (one of the same base, such as SceneBattlePvE
		// asked of a league battle's _SceneHandler) is not there.
		internal static bool OtherSceneClass(GameObject go, Type type)
		{
			foreach (Component c in sceneRoot.Where(c => c != null && !c.destroyed && c.gameObject == go))
			{
				Type b = c.GetType();
				while (b.BaseType != null && b.BaseType != typeof(MonoBehaviour)) b = b.BaseType;
				if (b.BaseType == typeof(MonoBehaviour) && b != typeof(MonoBehaviour) && b.IsAssignableFrom(type) && !type.IsInstanceOfType(c)) return true;
			}
			return false;
		}

		// GameObject.Find: a name, or a path of names; under a placeholder a missing path gives blank placeholder children.
		internal static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			IEnumerable<GameObject> first = SceneObjects().Where(o => o.activeInHierarchy && o.name == parts[0]);
			if (fromRoot || parts.Length > 1) first = first.OrderBy(o => o.transform.parentRef == null ? 0 : 1);
			if (fromRoot) first = first.Where(o => o.transform.parentRef == null);
			// the scene files hold the scene class on an object named _SceneHandler: the scene placeholder's root stands for it
			if (parts.Length == 1) return first.FirstOrDefault() ?? (path == "_SceneHandler" && sceneRoot.Length > 0 && !sceneRoot[0].destroyed ? sceneRoot[0].gameObject : null);
			string rest = string.Join("/", parts.Skip(1));
			foreach (GameObject o in first.ToList())
			{
				Transform t = o.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
