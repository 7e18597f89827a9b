// Stand-in for the Unity engine's player loop: fixed frames of 1/60 s of game time, Unity's
// message order, coroutines, delayed destroys and scene loads handed to the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		static List<GameObject> objects = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static List<KeyValuePair<Object, float>> laterDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();

		/// <summary>Builds the named scene's objects; set by the host.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Called when the game quits (Application.Quit).</summary>
		public static Action QuitHandler;
		public static string CurrentScene { get; private set; }
		public static int FrameCount { get; private set; }

		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> All() { return objects.Where(o => !o.destroyed).ToArray(); }

		/// <summary>Removes every object, as at the start of a new run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear();
			toDestroy.Clear();
			laterDestroys.Clear();
			pendingLoads.Clear();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			AudioSource.Heard.Clear();
			CurrentScene = null;
			FrameCount = 0;
		}

		/// <summary>Unloads the current scene (all but DontDestroyOnLoad objects) and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			CurrentScene = name;
			Debug.Log("Loading scene " + name);
			BeginLoad();
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { EndLoad(); }
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			AsyncOperation op = new AsyncOperation();
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>Plays one frame.</summary>
		public static void Step()
		{
			FrameCount++;
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.enabled && mb.awoken)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Physics.Step();
			foreach (MonoBehaviour mb in Live()) if (mb.started && mb.enabled) Call(mb, "Update");
			foreach (MonoBehaviour mb in Live())
			{
				foreach (KeyValuePair<string, float> inv in mb.invokes.ToArray())
					if (Time.time >= inv.Value && mb.invokes.Remove(inv)) Call(mb, inv.Key);
				foreach (Coroutine c in mb.coroutines.ToArray()) if (Ready(c)) Advance(c);
				mb.coroutines.RemoveAll(c => c.finished);
			}
			foreach (MonoBehaviour mb in Live()) if (mb.started && mb.enabled) Call(mb, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in laterDestroys.ToArray())
				if (Time.time >= d.Value) { laterDestroys.Remove(d); MarkDestroy(d.Key); }
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = pendingLoads[0];
				pendingLoads.Clear();
				LoadScene(load.Key);
				load.Value.isDone = true;
				load.Value.progress = 1f;
			}
			objects.RemoveAll(o => o.destroyed);
		}

		/// <summary>Plays frames for the given game-independent seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameTime);
			for (int i = 0; i < frames; i++) Step();
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) l.Add((MonoBehaviour)c);
			return l;
		}

		static List<MonoBehaviour> deferred;

		/// <summary>Scene objects made between BeginLoad and EndLoad get Awake and OnEnable only at EndLoad, as in a loaded scene.</summary>
		public static void BeginLoad() { deferred = new List<MonoBehaviour>(); }
		public static void EndLoad()
		{
			List<MonoBehaviour> l = deferred;
			deferred = null;
			foreach (MonoBehaviour mb in l)
				if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) Awaken(mb);
		}

		/// <summary>Keeps the object out of the scene, as a prefab asset: only its clones live.</summary>
		public static void MakeAsset(GameObject go) { go.isAsset = true; }

		internal static void Awaken(MonoBehaviour mb)
		{
			if (deferred != null) { if (!mb.awoken) deferred.Add(mb); return; }
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			Collect(go.transform, all, true);
			foreach (MonoBehaviour mb in all)
			{
				if (mb.destroyed) continue;
				if (nowActive)
				{
					if (!mb.awoken || mb.enabled) Awaken(mb);
				}
				else
				{
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
					foreach (Coroutine c in mb.coroutines) c.finished = true;
					mb.coroutines.Clear();
				}
			}
		}
		static void Collect(Transform t, List<MonoBehaviour> l, bool changed = false)
		{
			// The object whose activation changed is visited even when it has just been deactivated.
			if (!t.go.active && !changed) return;
			foreach (Component c in t.go.components.ToArray()) if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			foreach (Transform ch in t.children.ToArray()) Collect(ch, l);
		}

		internal static void MarkDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		internal static void DestroyLater(Object o, float delay) { laterDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.go);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour)
					{
						MonoBehaviour mb = (MonoBehaviour)c;
						if (active && mb.awoken && mb.enabled) Call(mb, "OnDisable");
						foreach (Coroutine co in mb.coroutines) co.finished = true;
						if (mb.awoken) Call(mb, "OnDestroy");
					}
					c.destroyed = true;
				}
				go.destroyed = true;
				if (go.transform.parentRaw != null) go.transform.parentRaw.children.Remove(go.transform);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)c;
					if (c.go.activeInHierarchy && mb.awoken && mb.enabled) Call(mb, "OnDisable");
					foreach (Coroutine co in mb.coroutines) co.finished = true;
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			string key = t.FullName + "." + name + "/" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name, as SendMessage does; returns whether one was found.</summary>
		public static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = arg != null ? FindMethod(c.GetType(), name, 1) : null;
			object[] args = null;
			if (m != null) args = new object[] { arg };
			else
			{
				m = FindMethod(c.GetType(), name, 0);
				if (m == null && arg == null)
				{
					m = FindMethod(c.GetType(), name, 1);
					if (m != null) args = new object[] { m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null };
				}
			}
			if (m == null) return false;
			object r;
			try { r = m.Invoke(c, args); }
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			return true;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
				foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// ---- coroutines ----

		static bool Ready(Coroutine c)
		{
			if (c.finished) return false;
			object w = c.waitingOn;
			if (w == null) return true;
			// Any yield not tested here, WaitForEndOfFrame included, counts as ready at the next
			// coroutine pass, which runs before LateUpdate. Unity resumes WaitForEndOfFrame only
			// at the end of the frame. A coroutine that yields null from Update is also resumed in
			// this same frame's pass, while Unity waits for the next frame.
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).finished;
			return true;
		}

		internal static void Advance(Coroutine c)
		{
			while (!c.finished)
			{
				if (c.stack.Count == 0) { c.finished = true; return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				more = top.MoveNext();
				if (c.finished) return;
				if (!more) { c.stack.Pop(); c.waitingOn = null; continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitingOn = y;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		/// <summary>
		/// Ignored in this stub. A queued load always finishes at the end of the frame that asked
		/// for it. In Unity, false holds the load at 0.9 progress.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}
}
