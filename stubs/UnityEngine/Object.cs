// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, asset;
		Transform tf;

		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in its
		/// tag manager is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, while Unity keeps a layer within 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
			Engine.Created(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeInHierarchy
		{
			get { for (Transform t = tf; t != null; t = t.parentTf) if (!t.go.activeSelf) return false; return true; }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid class name '" + className + "'"); return null; }
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) l.Add((T)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> l = new List<T>();
			Collect(tf, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> l) where T : Component
		{
			if (!includeInactive && !t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components) if (!c.destroyed && c is T) l.Add((T)c);
			foreach (Transform ch in t.children) Collect(ch, includeInactive, l);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }

		public static GameObject Find(string name)
		{
			// Only whole names are compared here, so a name containing '/' is never read as a
			// path, while Unity's Find reads '/' as a path down the hierarchy.
			foreach (GameObject g in Engine.SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			foreach (GameObject g in Engine.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public GUIText guiText { get { return go.guiText; } }
		public Camera camera { get { return go.camera; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, awoken, started;
		// Creation order: Start runs in it, as Unity starts the components added earlier first.
		internal readonly int serial = ++created;
		static int created;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (awoken && go.activeInHierarchy) Engine.EnabledChanged(this, value);
			}
		}
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lpos, lrot, lscale);
				return parentTf == null ? m : parentTf.localToWorldMatrix * m;
			}
		}

		public Vector3 position
		{
			get { return parentTf == null ? lpos : parentTf.TransformPoint(lpos); }
			set { lpos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTf == null ? lrot : parentTf.rotation * lrot; }
			set { lrot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		/// <summary>
		/// Each axis is the product of the local scales up the parent chain, with rotation ignored,
		/// while Unity's lossyScale also accounts for a rotated parent's uneven scale.
		/// </summary>
		internal Vector3 lossyScale { get { return parentTf == null ? lscale : Vector3.Scale(parentTf.lossyScale, lscale); } }

		// iTween's RotateTo works in these
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		internal Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }

		public Transform parent
		{
			get { return parentTf; }
			set
			{
				// like Unity, the world position, rotation and scale are kept
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTf != null) parentTf.children.Remove(this);
				bool was = go.activeInHierarchy;
				parentTf = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				lscale = new Vector3(ps.x != 0f ? s.x / ps.x : s.x, ps.y != 0f ? s.y / ps.y : s.y, ps.z != 0f ? s.z / ps.z : s.z);
				if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
			}
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform ch in t.children) if (ch.go.name == part) { found = ch; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return localToWorldMatrix.inverse.MultiplyPoint3x4(p); }

		public void Translate(Vector3 v) { position += rotation * v; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lrot = lrot * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { lrot = lrot * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		// Unity 4's obsolete form takes its angle in radians
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
