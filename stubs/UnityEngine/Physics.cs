// Stand-in for the Unity engine's physics: colliders are boxes around their transforms, cameras
// map screen points orthographically, and raycasts hit the nearest box. Triggers and collisions
// are not simulated; the host reports contacts through Physics.Touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	/// <summary>
	/// Bounds ignores radius, so a sphere is hit as the same scale-sized box as any collider,
	/// whereas Unity sizes it by radius.
	/// </summary>
	public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }
	public class MeshCollider : Collider { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

	/// <summary>Keeps its settings; forces move a non-kinematic body along a straight line.</summary>
	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// Acceleration falls to the last branch and is divided by mass, unlike Unity, where it
			// ignores mass; every mode also changes velocity at once rather than at the next
			// physics step.
			velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force / (mode == ForceMode.Impulse ? mass : 1f) : force / mass * Time.fixedDeltaTime;
		}
		/// <summary>
		/// Does nothing here; Unity changes angularVelocity.
		/// </summary>
		public void AddTorque(Vector3 torque) { }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static List<KeyValuePair<Collider, Collider>> contacts = new List<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { contacts.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		static Collider ColliderOf(GameObject go)
		{
			return go.GetComponent<Collider>() ?? go.AddComponent<BoxCollider>();
		}

		/// <summary>
		/// Reports that two objects met, as the physics engine would: triggers get OnTriggerEnter
		/// (and OnTriggerStay each frame while both stay active), solid bodies OnCollisionEnter.
		/// </summary>
		public static void Touch(GameObject a, GameObject b)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			if (ca.isTrigger || cb.isTrigger)
			{
				contacts.Add(new KeyValuePair<Collider, Collider>(ca, cb));
				a.SendMessage("OnTriggerEnter", cb, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnTriggerEnter", ca, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				a.SendMessage("OnCollisionEnter", new Collision { collider = cb }, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnCollisionEnter", new Collision { collider = ca }, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Ends a trigger contact: both get OnTriggerExit.</summary>
		public static void Separate(GameObject a, GameObject b)
		{
			foreach (KeyValuePair<Collider, Collider> p in contacts.ToArray())
				if ((p.Key.gameObject == a && p.Value.gameObject == b) || (p.Key.gameObject == b && p.Value.gameObject == a))
				{
					contacts.Remove(p);
					if (p.Key != null) p.Key.gameObject.SendMessage("OnTriggerExit", p.Value, SendMessageOptions.DontRequireReceiver);
					if (p.Value != null) p.Value.gameObject.SendMessage("OnTriggerExit", p.Key, SendMessageOptions.DontRequireReceiver);
				}
		}

		internal static void Step()
		{
			contacts.RemoveAll(p => p.Key == null || p.Value == null || !p.Key.gameObject.activeInHierarchy || !p.Value.gameObject.activeInHierarchy);
			foreach (KeyValuePair<Collider, Collider> p in contacts.ToArray())
			{
				if (p.Key == null || p.Value == null) continue;
				p.Key.gameObject.SendMessage("OnTriggerStay", p.Value, SendMessageOptions.DontRequireReceiver);
				if (p.Key == null || p.Value == null) continue;
				p.Value.gameObject.SendMessage("OnTriggerStay", p.Key, SendMessageOptions.DontRequireReceiver);
			}
			foreach (GameObject go in Engine.All())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Rigidbody rb = c as Rigidbody;
					if (rb == null || rb.destroyed || rb.isKinematic || rb.velocity == Vector3.zero) continue;
					// Moves by velocity alone: gravity, drag and collisions never act here,
					// whereas Unity pulls a useGravity body down.
					go.transform.position += rb.velocity * Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// A mask of -1 hits every layer, including Ignore Raycast, which Unity's default mask
		/// skips.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (GameObject go in Engine.All())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!c.enabled) continue;
					float d;
					if (Intersect(ray, c.bounds, out d) && d <= best)
					{
						best = d;
						found = true;
						hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
					}
				}
			}
			return found;
		}

		static bool Intersect(Ray r, Bounds b, out float dist)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < min[i] || o > max[i]) { dist = 0; return false; }
					continue;
				}
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
			}
			// A ray starting inside a box hits it at distance 0; Unity does not report colliders
			// that contain the ray's origin.
			dist = Math.Max(tmin, 0);
			return tmax >= tmin && tmax >= 0;
		}
	}

	/// <summary>
	/// An orthographic camera looking along +z: a screen point maps to the world around the camera's
	/// position, one world unit for each pixel times (2 * orthographicSize / Screen.height).
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.All())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				// Falls back to any camera, whereas Unity gives null when no enabled camera is
				// tagged MainCamera.
				return FindObjectOfType<Camera>();
			}
		}
		/// <summary>
		/// The orthographic flag and fieldOfView are ignored, and every camera maps as
		/// orthographic, although Unity defaults to perspective with an orthographicSize of 5.
		/// </summary>
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = Screen.height / 2f;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		float Scale { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / Scale + Screen.width / 2f, (w.y - c.y) / Scale + Screen.height / 2f, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			// From the near plane of NGUI's UI camera (-10), so the games' short rays (15) reach z 0.
			return new Ray(new Vector3(w.x, w.y, transform.position.z - 10f), Vector3.forward);
		}
	}
}
