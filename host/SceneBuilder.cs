using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds a scene from its table: the scene's root scripts and named objects, with every
	/// inspector field filled by a blank placeholder of the field's type, named after the field.
	/// </summary>
	public static class SceneBuilder
	{
		const int MaxDepth = 5;

		public static void Build(string sceneName)
		{
			SceneTable.Scene scene;
			if (!SceneTable.Scenes.TryGetValue(sceneName, out scene))
			{
				Debug.LogError("No scene named " + sceneName);
				return;
			}
			List<GameObject> roots = new List<GameObject>();
			List<Component> scripts = new List<Component>();
			foreach (string entry in scene.Roots)
			{
				string name = entry.TrimEnd('-');
				string[] parts = name.Split(':');
				// "Parent/Name" puts the object under a plain root of that name (a UI root).
				string[] under = parts[0].Split('/');
				GameObject go = new GameObject(under[under.Length - 1]);
				go.SetActive(false);
				if (under.Length > 1) go.transform.SetParent((roots.FirstOrDefault(r => r.name == under[0]) ?? new GameObject(under[0])).transform, false);
				string typeName = parts.Length > 1 ? parts[1] : go.name;
				Component first = null;
				foreach (string t in typeName.Split('+'))
				{
					Component c = t == "Transform" ? go.transform : go.AddComponent(FindType(t));
					scripts.Add(c);
					if (first == null) first = c;
					if (c is AudioSource) ((AudioSource)c).clip = new AudioClip { name = "BGM" };
					if (c is Collider && SceneTable.Triggers.Contains(parts[0])) ((Collider)c).isTrigger = true;
					if (c is BoxCollider && SceneTable.Colliders.ContainsKey(parts[0])) ((BoxCollider)c).size = SceneTable.Colliders[parts[0]];
				}
				if (SceneTable.Values.ContainsKey(parts[0])) SetValues(first, SceneTable.Values[parts[0]]);
				if (SceneTable.Positions.ContainsKey(parts[0])) go.transform.localPosition = SceneTable.Positions[parts[0]];
				roots.Add(go);
			}
			foreach (Component c in scripts.ToArray()) Fill(c, scripts, 0);
			for (int i = 0; i < roots.Count; i++)
				if (!scene.Roots[i].EndsWith("-")) roots[i].SetActive(true);
		}

		/// <summary>The game's own scripts get their fields filled; the stand-ins' components keep their defaults.</summary>
		static bool IsGameScript(Type t)
		{
			return t.Namespace != "UnityEngine" && t.Namespace != "Holoville.HOTween" && !t.Name.StartsWith("UI") && !t.Name.StartsWith("Tween")
				&& t != typeof(SpringPanel) && t != typeof(Localization);
		}

		public static Type FindType(string name)
		{
			Type t = typeof(GameBase).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
			if (t == null) throw new ArgumentException("No type " + name);
			return t;
		}

		static HashSet<Type> rootTypes;
		static HashSet<Type> RootTypes()
		{
			if (rootTypes == null)
				rootTypes = new HashSet<Type>(SceneTable.Scenes.Values.SelectMany(s => s.Roots)
					.Select(r => r.TrimEnd('-').Split(':').Last()).SelectMany(n => n.Split('+')).Select(FindType));
			return rootTypes;
		}

		static bool IsInspectorField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.GetCustomAttribute<HideInInspector>() != null) return false;
			return IsObjectType(ElementType(f.FieldType));
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return t;
		}

		static bool IsObjectType(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }

		static void Fill(Component owner, List<Component> scene, int depth)
		{
			Type ownerType = owner.GetType();
			if (!IsGameScript(ownerType) || depth > MaxDepth) return;
			for (Type x = ownerType; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
			{
				foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					string key = SceneTable.KeyFor(ownerType, f.Name);
					// An array of values (scales, offsets) gets the table's count of defaults.
					if (f.FieldType.IsArray && !IsObjectType(f.FieldType.GetElementType()) && SceneTable.Counts.ContainsKey(key) && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						f.SetValue(owner, Array.CreateInstance(f.FieldType.GetElementType(), SceneTable.CountFor(key)));
					if (!IsInspectorField(f)) continue;
					Type et = ElementType(f.FieldType);
					if (f.FieldType == et)
					{
						object existing = f.GetValue(owner);
						if (existing is UnityEngine.Object && (UnityEngine.Object)existing != null) continue;
						f.SetValue(owner, Make(owner, f.Name, key, et, scene, depth, -1));
						continue;
					}
					int count = SceneTable.CountFor(key);
					Array arr = Array.CreateInstance(et, count);
					for (int i = 0; i < count; i++) arr.SetValue(Make(owner, f.Name + i, key, et, scene, depth, i), i);
					if (f.FieldType.IsArray) f.SetValue(owner, arr);
					else
					{
						IList list = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object o in arr) list.Add(o);
						f.SetValue(owner, list);
					}
				}
			}
		}

		static object Make(Component owner, string name, string key, Type t, List<Component> scene, int depth, int index)
		{
			if (t == typeof(AudioClip)) return new AudioClip { name = name };
			if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			Func<int, string> naming;
			if (SceneTable.Names.TryGetValue(key, out naming)) name = naming(index);
			if (t == typeof(Material)) return new Material { name = name };
			if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return null;
			// A field naming a script the scene holds, or one on the way down to this field, is
			// joined to it.
			if (t != typeof(GameObject) && t != typeof(Transform) && typeof(MonoBehaviour).IsAssignableFrom(t) && !SceneTable.IsAsset(key, name))
			{
				Component found = scene.FirstOrDefault(c => t.IsInstanceOfType(c) && c.gameObject.transform.parent == null);
				if (found != null && index < 0) return found;
				// A page of another scene is not in this one.
				if (RootTypes().Any(r => t.IsAssignableFrom(r))) return null;
				for (Transform p = owner.transform; p != null; p = p.parent)
					foreach (Component c in p.GetComponents<Component>())
						if (t.IsInstanceOfType(c) && index < 0) return c;
			}
			// A GameObject field named after one of the scene's root objects (a page) is joined to it.
			GameObject root = t == typeof(GameObject) && index < 0 ? scene.Select(c => c.gameObject)
				.FirstOrDefault(g => g.transform.parent == null && string.Equals(g.name, SceneTable.Paths.ContainsKey(key) ? SceneTable.Paths[key] : name, StringComparison.OrdinalIgnoreCase)) : null;
			if (root != null) return root;
			// A placeholder with a path in the table sits under the ones named on its way (made when
			// missing); fields with the same path share one object.
			Transform parent = owner.transform;
			string itemKey = index < 0 ? key : key + "[" + index + "]";
			string path;
			// An array's entry without an index puts each element, numbered, under the same parents.
			if (!SceneTable.Paths.TryGetValue(itemKey, out path) && index >= 0 && SceneTable.Paths.TryGetValue(key, out path)) path += index;
			if (path != null)
			{
				string[] parts = path.Split('/');
				for (int i = 0; i < parts.Length - 1; i++) parent = Placeholder(parent, parts[i], true).transform;
				name = parts[parts.Length - 1];
			}
			GameObject go = Placeholder(parent, name, path != null);
			bool asset = SceneTable.IsAsset(key, name);
			go.SetActive(!asset && !SceneTable.Inactive.Contains(key) && !SceneTable.Inactive.Contains(itemKey));
			Vector3 pos;
			// An array's entry without an index places each element.
			if (SceneTable.Positions.TryGetValue(itemKey, out pos) || SceneTable.Positions.TryGetValue(key, out pos)) go.transform.localPosition = pos;
			if (SceneTable.Tags.ContainsKey(key)) go.tag = SceneTable.Tags[key];
			if (SceneTable.Triggers.Contains(key)) go.AddComponent<BoxCollider>().isTrigger = true;
			if (SceneTable.Colliders.ContainsKey(key)) go.AddComponent<BoxCollider>().size = SceneTable.Colliders[key];
			if (SceneTable.Faces.ContainsKey(key)) go.AddComponent<FaceLayout>().normals = SceneTable.Faces[key];
			if (SceneTable.Components.ContainsKey(key)) Fill(go.AddComponent(SceneTable.Components[key]), scene, depth + 1);
			Action<GameObject, int> setup;
			if (SceneTable.Setups.TryGetValue(key, out setup)) setup(go, index);
			string[] children;
			if (SceneTable.Children.TryGetValue(key, out children))
				foreach (string child in children) Fill(Child(go.transform, child.Split(':'), key), scene, depth + 1);
			Component made = t == typeof(GameObject) ? null : t == typeof(Transform) ? go.transform
				: go.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType) ?? go.AddComponent(t);
			string values;
			if (made != null && SceneTable.Values.TryGetValue(itemKey, out values)) SetValues(made, values);
			if (made is MonoBehaviour) Fill(made, scene, depth + 1);
			if (asset)
			{
				go.transform.SetParent(null, false);
				Engine.MakeAsset(go);
				// A prefab is active itself (its clones are), though never in the scene.
				go.SetActive(!SceneTable.Inactive.Contains(key));
			}
			return t == typeof(GameObject) ? (object)go : made;
		}

		/// <summary>
		/// A child from "name:Type[+Type][:x,y,z[:field=value,...]]": its scripts, position and values,
		/// and its collider's size from the table ("Class.field/name"); returns its first script.
		/// </summary>
		static Component Child(Transform parent, string[] spec, string key)
		{
			GameObject go = Placeholder(parent, spec[0], false);
			Component first = null;
			foreach (string t in spec[1].Split('+'))
			{
				Component c = go.AddComponent(FindType(t));
				if (first == null) first = c;
				if (c is BoxCollider && SceneTable.Colliders.ContainsKey(key + "/" + spec[0])) ((BoxCollider)c).size = SceneTable.Colliders[key + "/" + spec[0]];
			}
			if (spec.Length > 2)
			{
				float[] xyz = spec[2].Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				go.transform.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
			}
			if (spec.Length > 3) SetValues(first, spec[3]);
			return first;
		}

		/// <summary>Sets fields from "field=value,...": ".." names the object's parent, "x y" is a Vector2.</summary>
		static void SetValues(Component c, string values)
		{
			foreach (string v in values.Split(','))
			{
				FieldInfo f = c.GetType().GetField(v.Split('=')[0]);
				string value = v.Split('=')[1];
				float[] xy = f.FieldType == typeof(Vector2) ? value.Split(' ').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;
				f.SetValue(c, value == ".." ? (object)c.transform.parent.gameObject : xy != null ? new Vector2(xy[0], xy[1])
					: Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		static GameObject Placeholder(Transform parent, string name, bool shared)
		{
			if (shared)
				foreach (Transform c in parent) if (c.gameObject.name == name) return c.gameObject;
			GameObject go = new GameObject(name);
			go.isPlaceholder = true;
			go.transform.SetParent(parent, false);
			return go;
		}
	}

	/// <summary>A model's faces: the outward normal of each of its renderer's material slots.</summary>
	public class FaceLayout : Component
	{
		public Vector3[] normals;

		/// <summary>The slot of the face turned most towards the viewer (who looks along +z), or -1 when none is.</summary>
		public int Facing()
		{
			int best = -1;
			float most = 0;
			for (int k = 0; k < normals.Length; k++)
			{
				float towards = -(transform.rotation * normals[k]).z;
				if (towards > most) { most = towards; best = k; }
			}
			return best;
		}
	}
}
