// Stand-in for the Unity engine's object model: objects, components, behaviours, game objects and
// transforms, with Unity's message order driven by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model. Objects, components, game objects and transforms keep Unity's
	/// destroyed-equals-null rule, its Awake, OnEnable, OnDisable and OnDestroy calls through
	/// Engine, and parent-relative transforms. Destroy only queues the object, and Engine removes
	/// it at the end of the frame. Instantiate rebuilds the whole child tree by reflection and
	/// copies field values across. A placeholder object quietly makes the components and children
	/// it is asked for.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum HideFlags { None, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The type argument is ignored, so AddComponent never adds the required components, unlike
	/// Unity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string s) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return id; }
		public override string ToString() { return name; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float delay)
		{
			if (o == null) return;
			if (delay > 0) { Engine.DestroyLater(o, delay); return; }
			Engine.MarkDestroy(o);
		}
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return ((GameObject)original).Clone(null);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = c.gameObject.Clone(null);
				return copy.GetComponent(c.GetType());
			}
			Object o = (Object)original.MemberwiseClone();
			return o;
		}
		/// <summary>
		/// Position and rotation are set only after the clone's Awake and OnEnable have run, so
		/// those calls see the original's transform. In Unity they see the new values.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject go in Engine.All())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		/// <summary>
		/// Only components are collected, so asking for GameObject returns an empty array here,
		/// while Unity returns the active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (GameObject go in Engine.All())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T) l.Add((T)(object)c);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessage(method, value, o); }
		public void SendMessage(string method, SendMessageOptions o) { go.SendMessage(method, null, o); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(method, value, o); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go != null && go.activeInHierarchy && this is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)this;
					if (!mb.awoken) { Engine.Awaken(mb); return; }
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
		internal bool rawEnabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal bool finished;
		internal MonoBehaviour owner;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public Coroutine StartCoroutine(string method)
		{
			MethodInfo m = Engine.FindMethod(GetType(), method, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines) if (c.routine == routine) c.finished = true;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.finished = true; }
		public void StopCoroutine(string method)
		{
			foreach (Coroutine c in coroutines)
				if (c.routine.GetType().Name.Contains("<" + method + ">")) c.finished = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.finished = true;
			coroutines.Clear();
		}
		public void Invoke(string method, float time) { invokes.Add(new KeyValuePair<string, float>(method, Time.time + time)); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string method) { invokes.RemoveAll(i => i.Key == method); }
		public bool IsInvoking(string method) { return invokes.Any(i => i.Key == method); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		// Set on objects that stand in for a scene's unwritten objects: GetComponent adds the
		// component a scene would have given them.
		public bool isPlaceholder;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent) if (!t.go.active || t.go.isAsset) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) { return AddComponent(t, true); }
		Component AddComponent(Type t, bool enabled)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			if (c is Behaviour) ((Behaviour)c).rawEnabled = enabled;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.Awaken((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			// Tweens a scene gives its objects wait until the code starts them.
			if (isPlaceholder && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)) return AddComponent(t, !t.Name.StartsWith("Tween"));
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			// A placeholder stands in for the object and its unwritten children alike.
			if (all.Length == 0 && isPlaceholder) return GetComponent<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(transform, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> l)
		{
			if (!includeInactive && !t.go.active) return;
			foreach (Component c in t.go.components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			foreach (Transform ch in t.children.ToArray()) Collect(ch, includeInactive, l);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Engine.Call(c, method, value);
			if (!any && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void SendMessage(string method, SendMessageOptions o) { SendMessage(method, null, o); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			// The options are ignored, so a missing receiver is never reported, while Unity logs
			// an error under RequireReceiver.
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) Engine.Call(mb, method, value);
		}
		/// <summary>
		/// Plain string comparison, so an undefined tag just gives false, while Unity logs an
		/// error.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in Engine.All())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
						if (parts.Length == 1) return go;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.All())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.All().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		// A copy with its components, field values and children, named "X(Clone)".
		internal GameObject Clone(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(parent, map);
			copy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map.ToArray())
				if (p.Key is Component)
				{
					Component src = (Component)p.Key, dst = (Component)p.Value;
					foreach (FieldInfo f in Engine.Fields(src.GetType()))
					{
						if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Transform) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour)) continue;
						// Every instance field of the component's own classes is copied, private
						// and unserialized ones included, while Unity copies only serialized
						// fields. Arrays of value types end up shared by the original and the
						// clone. Reference arrays and lists are copied one level deep only.
						object v = f.GetValue(src);
						Object mapped;
						if (v is Object && map.TryGetValue((Object)v, out mapped)) v = mapped;
						else if (v is Array && !f.FieldType.GetElementType().IsValueType) v = ((Array)v).Clone();
						else if (v != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(f.FieldType, v);
						f.SetValue(dst, v);
					}
					if (src is Behaviour) ((Behaviour)dst).rawEnabled = ((Behaviour)src).rawEnabled;
				}
			if (copy.activeInHierarchy) Engine.ActivationChanged(copy, true);
			return copy;
		}
		GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.active = active;
			copy.tag = tag;
			copy.layer = layer;
			copy.isPlaceholder = isPlaceholder;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.parentRaw = parent;
			if (parent != null) parent.children.Add(copy.transform);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.go = copy;
				copy.components.Add(d);
				map[c] = d;
			}
			foreach (Transform ch in transform.children.ToArray()) ch.go.CloneTree(copy.transform, map);
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentRaw == null || parentRaw.destroyed ? null : parentRaw; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			bool now = go.activeInHierarchy;
			if (was != now) Engine.ActivationChanged(go, now);
		}
		public Transform root { get { Transform t = this; while (t.parent != null) t = t.parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children) if (c.go.name == part && !c.destroyed) { found = c; break; }
				if (found == null)
				{
					if (!t.go.isPlaceholder) return null;
					// A placeholder stands for a scene object whose children are not written: the
					// named child is made the first time it is asked for.
					GameObject child = new GameObject(part);
					child.isPlaceholder = true;
					child.transform.SetParent(t, false);
					found = child.transform;
				}
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parent) if (t == p) return true; return false; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 lossyScale
		{
			// Scales are multiplied component by component and parent rotation is ignored. Under a
			// rotated parent with non-uniform scale, this result and TransformPoint differ from
			// Unity's full matrices.
			get { Vector3 s = localScale; for (Transform t = parent; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale); return s; }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Translate(Vector3 d) { Translate(d, Space.Self); }
		public void Translate(Vector3 d, Space s) { position += s == Space.Self ? rotation * d : d; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Space s) { Translate(new Vector3(x, y, z), s); }
		public void Rotate(Vector3 e) { Rotate(e, Space.Self); }
		public void Rotate(Vector3 e, Space s)
		{
			Quaternion q = Quaternion.Euler(e);
			if (s == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space s) { Rotate(new Vector3(x, y, z), s); }
		/// <summary>
		/// The axis times the angle is used as Euler angles, which matches Unity's rotation about
		/// an axis only for a single principal axis. For example, (1,1,0) and 90 gives a different
		/// turn.
		/// </summary>
		public void Rotate(Vector3 axis, float angle, Space s) { Rotate(axis * angle, s); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 target)
		{
			Vector3 d = (target - position).normalized;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, pitch = -Mathf.Asin(d.y) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0);
		}
		public void LookAt(Transform t) { LookAt(t.position); }
		public void SetAsLastSibling() { if (parent != null) { parent.children.Remove(this); parent.children.Add(this); } }
		/// <summary>
		/// A root object always reports 0 here, while Unity gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return parent == null ? 0 : parent.children.IndexOf(this); }
	}
}
