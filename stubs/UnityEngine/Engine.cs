// Stand-in for the Unity engine: the host side (not a Unity class) that builds scenes, runs frames and prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesPath;
		public static string PlayerPrefsPath;
		public static string InputSettingsPath;
		public static TextWriter Out = Console.Out;

		enum Mode { Live, Scene, Prefab }

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> assets = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<double, Object>> timedDestroy = new List<KeyValuePair<double, Object>>();
		static readonly Dictionary<Type, Hooks> hooks = new Dictionary<Type, Hooks>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		static Mode mode = Mode.Live;
		static bool cloning, objectsDirty;
		static string pendingLevel;

		internal static double time, levelStart;
		internal static float deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static int frame;
		internal static string levelName = "";

		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

		// ---- scenes

		public static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentTf == null && !g.keep) DestroyNow(g);
			pendingDestroy.RemoveAll(o => o.destroyed);
			levelName = name;
			levelStart = time;
			Out.WriteLine("scene " + name);
			Action build;
			if (scenes.TryGetValue(name, out build)) {
				Mode was = mode;
				mode = Mode.Scene;
				try { build(); } finally { mode = was; }
			}
			if (mode == Mode.Live) AwakeAll(objects.ToArray());
		}

		internal static void LoadLevelAtFrameEnd(string name) { pendingLevel = name; }

		internal static GameObject LoadPrefab(string path)
		{
			GameObject p;
			if (prefabCache.TryGetValue(path, out p)) return p;
			Func<GameObject> build;
			if (!prefabs.TryGetValue(path, out build)) return null;
			Mode was = mode;
			mode = Mode.Prefab;
			try { p = build(); } finally { mode = was; }
			prefabCache[path] = p;
			return p;
		}

		// ---- frames

		public static void Frame(float seconds)
		{
			frame++;
			// deltaTime is never capped here, unlike Unity, which limits it by
			// Time.maximumDeltaTime.
			deltaTime = seconds * timeScale;
			time += deltaTime;
			Input.NewFrame();

			// Components that a Start creates start in the same pass, after the older ones.
			for (List<Behaviour> starting; (starting = Live().FindAll(b => !b.started)).Count > 0; ) {
				starting.Sort((a, c) => a.serial - c.serial);
				foreach (Behaviour b in starting) StartOnce(b);
			}
			// FixedUpdate runs exactly once per frame whatever fixedDeltaTime holds. Unity instead
			// runs it as many times as whole fixed steps fit into the elapsed time, which can be
			// zero or several.
			foreach (Behaviour b in Live()) if (b.started) Call(b, Hook(b).fixedUpdate);
			foreach (Behaviour b in Live()) {
				StartOnce(b);
				if (IsLive(b)) Call(b, Hook(b).update);
			}
			StepRoutines();
			foreach (Behaviour b in Live()) if (b.started) Call(b, Hook(b).lateUpdate);
			foreach (Behaviour b in Live()) {
				// OnGUI is called once per frame with no event. Unity calls it once for each GUI
				// event, at least a layout and a repaint pass per frame.
				if (b.started) Call(b, Hook(b).onGUI);
				if (b is Camera) ((Camera)b).Track(deltaTime);
			}

			for (int i = 0; i < timedDestroy.Count; i++) {
				if (timedDestroy[i].Key <= time) {
					pendingDestroy.Add(timedDestroy[i].Value);
					timedDestroy.RemoveAt(i--);
				}
			}
			while (pendingDestroy.Count > 0) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) if (!o.destroyed) DestroyNow(o);
			}
			if (pendingLevel != null) {
				string name = pendingLevel;
				pendingLevel = null;
				LoadScene(name);
			}
		}

		static List<Behaviour> Live()
		{
			List<Behaviour> l = new List<Behaviour>();
			foreach (GameObject g in SceneObjects().ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken && b.isEnabled && !b.destroyed) l.Add(b);
				}
			}
			return l;
		}

		static bool IsLive(Behaviour b) { return !b.destroyed && b.isEnabled && b.awoken && b.go.activeInHierarchy; }

		static void StartOnce(Behaviour b)
		{
			if (b.started || !IsLive(b)) return;
			b.started = true;
			object r = Call(b, Hook(b).start);
			if (r is IEnumerator && b is MonoBehaviour) StartRoutine((MonoBehaviour)b, (IEnumerator)r, null);
		}

		// ---- lifecycle

		class Hooks
		{
			public MethodInfo awake, start, update, lateUpdate, fixedUpdate, onEnable, onDisable, onDestroy, onGUI;
		}

		static Hooks Hook(Component c)
		{
			Hooks h;
			Type t = c.GetType();
			if (hooks.TryGetValue(t, out h)) return h;
			h = new Hooks();
			if (c is MonoBehaviour) {
				h.awake = FindMethod(t, "Awake", 0);
				h.start = FindMethod(t, "Start", 0);
				h.update = FindMethod(t, "Update", 0);
				h.lateUpdate = FindMethod(t, "LateUpdate", 0);
				h.fixedUpdate = FindMethod(t, "FixedUpdate", 0);
				h.onEnable = FindMethod(t, "OnEnable", 0);
				h.onDisable = FindMethod(t, "OnDisable", 0);
				h.onDestroy = FindMethod(t, "OnDestroy", 0);
				h.onGUI = FindMethod(t, "OnGUI", 0);
			}
			hooks[t] = h;
			return h;
		}

		internal static MethodInfo FindMethod(Type t, string name) { return FindMethod(t, name, -1); }

		static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (args < 0 ? n <= 1 : n == args) return m;
				}
			}
			return null;
		}

		static object Call(Object target, MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			} catch (Exception e) {
				Report(e);
			}
			return null;
		}

		// like Unity, a script's exception is logged and the frame goes on
		static void Report(Exception e)
		{
			Out.WriteLine("exception " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}

		static void Awake(Behaviour b)
		{
			b.awoken = true;
			Call(b, Hook(b).awake);
			if (b.isEnabled && !b.destroyed && b.go.activeInHierarchy) Call(b, Hook(b).onEnable);
		}

		static void AwakeAll(IEnumerable<GameObject> list)
		{
			foreach (GameObject g in list) {
				if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && !b.awoken && !b.destroyed && g.activeInHierarchy) Awake(b);
				}
			}
		}

		internal static void Created(GameObject g)
		{
			if (mode == Mode.Prefab) { g.asset = true; assets.Add(g); }
			else objects.Add(g);
		}

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && mode == Mode.Live && !cloning && !c.go.asset && c.go.activeInHierarchy) Awake(b);
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			Call(b, value ? Hook(b).onEnable : Hook(b).onDisable);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (g.asset) return;
			foreach (Component c in g.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (nowActive) {
					if (!b.awoken) { if (mode == Mode.Live) Awake(b); }
					else if (b.isEnabled) Call(b, Hook(b).onEnable);
				} else {
					if (b.awoken && b.isEnabled) Call(b, Hook(b).onDisable);
					if (b is MonoBehaviour) StopRoutines((MonoBehaviour)b, null);
				}
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.go.activeSelf) ActiveChanged(t.go, nowActive);
		}

		// ---- coroutines

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = name;
			c.resumeTime = -1;
			if (owner.destroyed || !owner.go.activeInHierarchy || owner.go.asset) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.go.name + "' is inactive!");
				c.done = true;
				return c;
			}
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = frame;
			c.waitFor = null;
			c.resumeTime = -1;
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				more = false;
			}
			if (!more || c.done) { c.done = true; return; }
			object y = c.routine.Current;
			if (y is WaitForSeconds) c.resumeTime = time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine) c.waitFor = (Coroutine)y;
			else if (y is IEnumerator) {
				Coroutine child = StartRoutine(c.owner, (IEnumerator)y, null);
				child.nested = true;
				c.waitFor = child;
			}
		}

		static void StepRoutines()
		{
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed) { Stop(c); continue; }
				if (c.steppedFrame == frame) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.resumeTime >= 0 && time < c.resumeTime) continue;
				Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.owner == (object)owner && (name == null || c.methodName == name)) Stop(c);
		}

		static void Stop(Coroutine c)
		{
			c.done = true;
			if (c.waitFor != null && c.waitFor.nested) Stop(c.waitFor);
		}

		// ---- destroying

		internal static void DestroyLater(Object o, float t)
		{
			if (t <= 0f) pendingDestroy.Add(o);
			else timedDestroy.Add(new KeyValuePair<double, Object>(time + t, o));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				Transform p = g.transform.parentTf;
				if (p != null) p.children.Remove(g.transform);
				DestroyTree(g);
				objectsDirty = true;
				return;
			}
			Component c = o as Component;
			// Destroying a Transform on its own does nothing here, while Unity refuses it and logs
			// an error.
			if (c is Transform) return;
			if (c != null) {
				DestroyComponent(c);
				c.go.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.go);
			foreach (Component c in g.components.ToArray()) DestroyComponent(c);
			g.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken) {
				if (b.isEnabled && b.go.activeInHierarchy) Call(b, Hook(b).onDisable);
				Call(b, Hook(b).onDestroy);
			}
			if (c is MonoBehaviour) StopRoutines((MonoBehaviour)c, null);
			c.destroyed = true;
		}

		internal static List<GameObject> SceneObjects()
		{
			if (objectsDirty) { objects.RemoveAll(g => g.destroyed); objectsDirty = false; }
			return objects;
		}

		// ---- Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			List<GameObject> made = new List<GameObject>();
			bool was = cloning;
			cloning = true;
			GameObject root;
			try {
				root = CloneTree(src, null, map, pairs, made);
			} finally { cloning = was; }
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = position.HasValue ? rotation : src.transform.rotation;
			if (mode == Mode.Live && !cloning) AwakeAll(made);
			return original is GameObject ? (Object)root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component[]> pairs, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name);
			made.Add(g);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelf = src.activeSelf;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) { t.parentTf = parent; parent.children.Add(t); }
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				if (c is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
				map[c] = n;
				pairs.Add(new Component[] { c, n });
				Added(n);
			}
			foreach (Transform ch in src.transform.children) CloneTree(ch.go, t, map, pairs, made);
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engine) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						object v = f.GetValue(src);
						object m;
						if (v != null && map.TryGetValue(v, out m)) v = m;
						f.SetValue(dst, v);
					} else if (Serialized(f)) {
						// Unity's serializer keeps no null list or array: it comes back empty
						object v = CopyValue(f.GetValue(src), map, 0);
						if (v == null && f.FieldType.IsArray) v = Array.CreateInstance(f.FieldType.GetElementType(), 0);
						else if (v == null && typeof(IList).IsAssignableFrom(f.FieldType)) v = Activator.CreateInstance(f.FieldType);
						f.SetValue(dst, v);
					}
				}
			}
		}

		// the fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			Type e = null;
			if (t.IsArray && t.GetArrayRank() == 1) e = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) e = t.GetGenericArguments()[0];
			if (e != null) return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && SerializableType(e);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && !t.IsInterface
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Array a = v as Array;
			if (a != null) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			IList l = v as IList;
			if (l != null) {
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in l) n.Add(CopyValue(o, map, depth));
				return n;
			}
			if (depth >= 7) return null;
			object c = RuntimeHelpers.GetUninitializedObject(v.GetType());
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (Serialized(f)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
			return c;
		}

		// ---- messages

		internal static void Send(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy) {
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = FindMessage(c.GetType(), name, value);
					if (m == null) continue;
					received = true;
					ParameterInfo[] ps = m.GetParameters();
					object arg = value;
					if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
					Call(c, m, ps.Length == 1 ? new object[] { arg } : new object[0]);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static MethodInfo FindMessage(Type t, string name, object value)
		{
			MethodInfo none = null;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) return m;
					if (ps.Length == 0 && none == null) none = m;
				}
			}
			return none;
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (typesByName.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types)
					if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)) t = x;
			}
			typesByName[name] = t;
			return t;
		}

		// ---- input

		public static void Press(string key) { Input.Press(key); }
		public static void Release(string key) { Input.Release(key); }

		// ---- printing

		public static void Show()
		{
			foreach (GameObject g in SceneObjects().ToArray())
				if (!g.destroyed && g.transform.parentTf == null) Show(g, g.name);
		}

		static void Show(GameObject g, string path)
		{
			if (!g.activeInHierarchy) return;
			List<string> names = new List<string>();
			foreach (Component c in g.components) if (!c.destroyed) names.Add(c.GetType().Name);
			Out.WriteLine(path + " " + g.transform.position + " " + string.Join(", ", names));
			foreach (Transform t in g.transform.children) Show(t.go, path + "/" + t.go.name);
		}

		// ---- tests

		public static void Reset()
		{
			foreach (GameObject g in objects) DestroySilently(g);
			foreach (GameObject g in assets) DestroySilently(g);
			objects.Clear();
			assets.Clear();
			routines.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
			prefabCache.Clear();
			pendingLevel = null;
			mode = Mode.Live;
			cloning = objectsDirty = false;
			time = levelStart = 0;
			deltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frame = 0;
			levelName = "";
			QuitRequested = false;
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.Reset();
			RenderSettings.Reset();
			GUI.matrix = Matrix4x4.identity;
		}

		static void DestroySilently(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
		}
	}
}
