// Stand-in for the Unity engine (UnityEngine): the running half. A frame loop on a simulated clock, the
// MonoBehaviour messages in Unity's order, coroutines, Invoke, Instantiate, Destroy and scene loading.
// The host (Program) drives it: it registers scene builders, then steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the game on a simulated clock from shared static lists of objects, behaviours, pending
	/// starts, coroutines, invokes and delayed destroys. The host registers scene builders and then
	/// calls Step or Run. Each Step does the following in order: it sends Start, runs fixed steps
	/// that each send FixedUpdate, simulate physics and resume WaitForFixedUpdate coroutines, and
	/// then advances Time. After that it sends Update, resumes ready coroutines, fires due invokes,
	/// sends LateUpdate and resumes end-of-frame coroutines. Last, it clears input, carries out due
	/// destroys, flushes prefs and loads any requested scene. Activation changes go through
	/// RefreshActive, which sends Awake, OnEnable or OnDisable, queues Start and stops the
	/// coroutines of objects that turned inactive.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// Each step adds this fixed slice, times timeScale and capped by maximumDeltaTime, instead
		/// of measured time as in Unity, so a run gives the same timings at any speed.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Behaviour> _toStart = new List<Behaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly List<string> _sceneOrder = new List<string>();
		private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static string _pendingScene;
		private static float _fixedAccumulator;
		private static bool _loading;

		/// <summary>Raised when Application.Quit is called.</summary>
		public static bool QuitRequested;

		private class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

		internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g._destroyed).ToArray(); }
		internal static List<GameObject> Objects { get { return _objects; } }
		public static IEnumerable<GameObject> AllObjects { get { return SceneObjects(); } }

		// ---- scenes ----

		public static void RegisterScene(string name, Action build)
		{
			_scenes[name] = build;
			if (!_sceneOrder.Contains(name)) _sceneOrder.Add(name);
		}

		public static string LoadedLevelName { get; private set; }
		/// <summary>
		/// This is the position in RegisterScene order, or -1 for a name never registered, rather
		/// than Unity's build index.
		/// </summary>
		public static int LoadedLevel { get { return _sceneOrder.IndexOf(LoadedLevelName); } }

		internal static void RequestLoad(string name) { _pendingScene = name; }
		internal static void RequestLoad(int index) { _pendingScene = _sceneOrder[index]; }

		/// <summary>Loads a scene now: destroys every object not kept, builds the scene, then wakes it.</summary>
		public static void LoadScene(string name)
		{
			_pendingScene = null;
			foreach (GameObject go in _objects.Where(g => g.transform.parent == null && !g._dontDestroy).ToArray()) DestroyNow(go);
			LoadedLevelName = name;
			_loading = true;
			try { _scenes[name](); }
			finally { _loading = false; }
			foreach (GameObject go in _objects.Where(g => g.transform.parent == null).ToArray()) RefreshActive(go);
			int level = LoadedLevel;
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b.gameObject.activeInHierarchy) Call(b, "OnLevelWasLoaded", level, false);
		}

		/// <summary>Builds a template ("prefab"): an object outside the scene that Instantiate copies.</summary>
		public static GameObject NewTemplate(string name)
		{
			GameObject go = new GameObject(name, false);
			go._template = true;
			return go;
		}

		// ---- registry and activation ----

		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static void Reparented(Transform t)
		{
			GameObject go = t.gameObject;
			bool template = t.parent != null && t.parent.gameObject._template;
			if (template == go._template) { if (!_loading) RefreshActive(go); return; }
			foreach (Transform d in t.Descendants())
			{
				d.gameObject._template = template;
				if (template) _objects.Remove(d.gameObject);
				else if (!_objects.Contains(d.gameObject)) _objects.Add(d.gameObject);
				foreach (Component c in d.gameObject._components)
				{
					if (c is MonoBehaviour && template) _behaviours.Remove((MonoBehaviour)c);
					else if (c is MonoBehaviour && !_behaviours.Contains((MonoBehaviour)c)) _behaviours.Add((MonoBehaviour)c);
				}
			}
			if (!_loading) RefreshActive(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c._gameObject._template) return;
			if (c is MonoBehaviour) _behaviours.Add((MonoBehaviour)c);
			if (!_loading && c._gameObject.activeInHierarchy) Wake(c);
		}

		private static void Wake(Component c)
		{
			if (!c._awoken)
			{
				c._awoken = true;
				if (c is MonoBehaviour) Call((MonoBehaviour)c, "Awake", null, false);
			}
			if (c is Behaviour && ((Behaviour)c).enabled && !c._destroyed)
			{
				if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnEnable", null, false);
				ScheduleStart((Behaviour)c);
			}
		}

		internal static void ScheduleStart(Behaviour b)
		{
			if (b is MonoBehaviour && !((MonoBehaviour)b)._started && !_toStart.Contains(b)) _toStart.Add(b);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable where an object's active state in the hierarchy changed.</summary>
		internal static void RefreshActive(GameObject root)
		{
			if (_loading || root._template) return;
			foreach (Transform t in root.transform.Descendants().ToArray())
			{
				GameObject go = t.gameObject;
				bool now = go.activeInHierarchy;
				if (now == go._wasActive) continue;
				go._wasActive = now;
				foreach (Component c in go._components.ToArray())
				{
					if (c._destroyed) continue;
					if (now) Wake(c);
					else if (c is MonoBehaviour && ((Behaviour)c).enabled && c._awoken) Call((MonoBehaviour)c, "OnDisable", null, false);
				}
				if (!now) StopCoroutines(null, co => co.owner.gameObject == go);
			}
		}

		// ---- messages ----

		private static MethodInfo FindMethod(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) break;
			}
			_methods[key] = m;
			return m;
		}

		internal static object Invoke(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) { Debug.LogError("No method " + name + " on " + b.GetType().Name); return null; }
			return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
		}

		/// <summary>Calls a message on a behaviour; a coroutine that it returns is started. Returns whether it had one.</summary>
		internal static bool Call(MonoBehaviour b, string name, object value, bool evenIfDisabled)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			try
			{
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					args = new[] { value != null && !pt.IsInstanceOfType(value) ? Convert.ChangeType(value, pt) : value };
				}
				IEnumerator routine = m.Invoke(b, args) as IEnumerator;
				if (routine != null) StartCoroutine(b, routine, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		private static void CallAll(string name)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (!b._destroyed && b.enabled && b._started && b.gameObject.activeInHierarchy) Call(b, name, null, false);
		}

		/// <summary>Sends a message to every active behaviour (OnApplicationPause, OnApplicationFocus...).</summary>
		public static void Broadcast(string name, object value)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (!b._destroyed && b.gameObject.activeInHierarchy) Call(b, name, value, false);
		}

		private static void RunStarts()
		{
			while (true)
			{
				Behaviour[] starting = _toStart.Where(b => b._destroyed || (b.enabled && b.gameObject.activeInHierarchy)).ToArray();
				if (starting.Length == 0) return;
				foreach (Behaviour b in starting)
				{
					_toStart.Remove(b);
					MonoBehaviour mb = b as MonoBehaviour;
					if (mb == null || mb._destroyed || mb._started) continue;
					mb._started = true;
					Call(mb, "Start", null, false);
				}
			}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { owner = owner, root = routine, method = method };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because " + owner.name + " is inactive");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			co.wait = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).done) continue;
				co.wait = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
			_coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if ((owner == null || co.owner == owner) && which(co)) { co.done = true; _coroutines.Remove(co); }
		}

		private static void TickCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.done || !_coroutines.Contains(co)) continue;
				if (co.owner._destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; _coroutines.Remove(co); continue; }
				if (ready(co)) Advance(co);
			}
		}

		private static bool ReadyInUpdate(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			if (w is Coroutine) return ((Coroutine)w).done;
			return Time.frameCount >= co.resumeFrame;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { _invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return _invokes.Any(i => i.owner == owner && i.method == method); }

		private static void TickInvokes()
		{
			foreach (InvokeEntry i in _invokes.ToArray())
			{
				if (i.owner._destroyed) { _invokes.Remove(i); continue; }
				if (Time.time < i.time || !i.owner.gameObject.activeInHierarchy) continue;
				if (i.repeat > 0) i.time += i.repeat; else _invokes.Remove(i);
				Call(i.owner, i.method, null, true);
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object o, float delay)
		{
			if (Object.IsNull(o)) return;
			_toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.Descendants().Reverse().ToArray()) DestroyComponents(t.gameObject);
				if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
				foreach (Transform t in go.transform.Descendants().ToArray()) { t.gameObject._destroyed = true; _objects.Remove(t.gameObject); }
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject._components.Remove(c);
				return;
			}
			o._destroyed = true;
		}

		private static void DestroyComponents(GameObject go)
		{
			foreach (Component c in go._components.ToArray()) DestroyComponent(c);
		}

		private static void DestroyComponent(Component c)
		{
			if (c._destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c._awoken)
			{
				if (mb.enabled && mb.gameObject._wasActive) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
			}
			c._destroyed = true;
			if (mb != null) { _behaviours.Remove(mb); StopCoroutines(mb, co => true); CancelInvoke(mb, null); }
		}

		private static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in _toDestroy.ToArray())
			{
				if (d.Value > Time.time) continue;
				_toDestroy.Remove(d);
				DestroyNow(d.Key);
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Transform> sources = source.transform.Descendants().ToList();
			bool wasLoading = _loading;
			_loading = true;
			try
			{
				foreach (Transform t in sources)
				{
					GameObject g = new GameObject(t.gameObject.name, true);
					g.layer = t.gameObject.layer; g.tag = t.gameObject.tag; g._activeSelf = t.gameObject._activeSelf;
					map[t.gameObject] = g;
					map[t] = g.transform;
					foreach (Component c in t.gameObject._components)
					{
						if (c is Transform || c._destroyed) continue;
						Component n = (Component)Activator.CreateInstance(c.GetType(), true);
						n._gameObject = g;
						g._components.Add(n);
						map[c] = n;
					}
				}
				foreach (Transform t in sources)
				{
					Transform n = (Transform)map[t];
					n.localPosition = t.localPosition; n.localRotation = t.localRotation; n.localScale = t.localScale;
					if (t != source.transform) { n._parent = (Transform)map[t.parent]; n._parent._children.Add(n); }
					foreach (Component c in t.gameObject._components)
					{
						if (c is Transform || c._destroyed) continue;
						Component copy = (Component)map[c];
						CopyFields(c, copy, map);
						if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
						if (copy is MonoBehaviour) _behaviours.Add((MonoBehaviour)copy);
					}
				}
			}
			finally { _loading = wasLoading; }
			GameObject root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			RefreshActive(root);
			return original is GameObject ? root : (Object)map[original];
		}

		private static bool IsEngineField(FieldInfo f)
		{
			Type d = f.DeclaringType;
			return d == typeof(Object) || d == typeof(Component) || d == typeof(Behaviour) || d == typeof(MonoBehaviour) || d == typeof(Transform);
		}

		// Unity copies the serialized fields: public or [SerializeField], not delegates. The engine's own stand-in
		// types keep all of their state.
		private static bool IsCopied(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || IsEngineField(f)) return false;
			if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return f.DeclaringType.Assembly == typeof(Object).Assembly;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsCopied(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		private static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object o in l) n.Add(CloneValue(o, map));
				return n;
			}
			if (!t.IsValueType && t.IsSerializable && !(v is Delegate) && t.GetConstructor(Type.EmptyTypes) != null && t.Namespace != "System")
			{
				object n = Activator.CreateInstance(t, true);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsStatic) f.SetValue(n, CloneValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		// ---- the frame ----

		/// <summary>Runs one frame of 1/60 s of game time, scaled by Time.timeScale.</summary>
		public static void Step()
		{
			Time.frameCount++;
			float dt = Math.Min(FrameTime * Time.timeScale, Time.maximumDeltaTime);
			Time.unscaledDeltaTime = FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.timeSinceLevelLoad += dt;

			RunStarts();
			_fixedAccumulator += dt;
			while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				TickCoroutines(co => co.wait is WaitForFixedUpdate);
			}
			Time.time += dt;
			Time.deltaTime = dt;

			RunStarts();
			CallAll("Update");
			TickCoroutines(ReadyInUpdate);
			TickInvokes();
			CallAll("LateUpdate");
			Renderer.UpdateVisibility();
			TickCoroutines(co => co.wait is WaitForEndOfFrame);
			Input.EndFrame();
			ProcessDestroys();
			// Changed prefs reach the file at the end of any frame that changed them, whereas
			// Unity writes them only on Save or on quit.
			PlayerPrefs.Flush();
			if (_away)
			{
				_away = false;
				Broadcast("OnApplicationPause", false);
				Broadcast("OnApplicationFocus", true);
			}
			if (_pendingScene != null) LoadScene(_pendingScene);
		}

		/// <summary>The app loses the screen to another (the home key, a store dialog) and has it back at the end of the next frame, as Android tells Unity.</summary>
		public static void Leave()
		{
			Broadcast("OnApplicationFocus", false);
			Broadcast("OnApplicationPause", true);
			_away = true;
		}

		// the app has left the screen and comes back at the end of this frame
		private static bool _away;

		/// <summary>Ends the program as the engine would: OnApplicationQuit, then every object is destroyed.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			foreach (GameObject go in _objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			PlayerPrefs.Flush();
		}

		/// <summary>Runs frames until the given game time has passed (or the program quits).</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}
	}
}
