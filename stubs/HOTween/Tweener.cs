// Stands in for HOTween's Tweener and its base Core.ABSTweenComponent: one running tween.
using System;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		internal bool isDead;
	}
}

namespace Holoville.HOTween
{
	public class Tweener : Core.ABSTweenComponent
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly Property[] props;
		float elapsed;
		bool started;

		class Property
		{
			public Func<object> get;
			public Action<object> set;
			public object start, end;
		}

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			props = new Property[parms.props.Count];
			for (int i = 0; i < props.Length; i++)
			{
				string name = parms.props[i].Key;
				Property p = new Property { end = parms.props[i].Value };
				PropertyInfo pi = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (pi != null)
				{
					p.get = () => pi.GetValue(target);
					p.set = v => pi.SetValue(target, v);
				}
				else
				{
					FieldInfo fi = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (fi == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property " + name);
					p.get = () => fi.GetValue(target);
					p.set = v => fi.SetValue(target, v);
				}
				props[i] = p;
			}
			// A "from" tween shows its given value at once and goes back to the current one.
			if (parms.isFrom) Startup();
		}

		void Startup()
		{
			started = true;
			foreach (Property p in props)
			{
				if (parms.isFrom)
				{
					p.start = p.end;
					p.end = p.get();
					p.set(p.start);
				}
				else p.start = p.get();
			}
		}

		/// <summary>Advances by the given seconds; false once finished or its target is destroyed.</summary>
		internal bool Update(float delta)
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if ((object)unityTarget != null && unityTarget == null) return false;

			elapsed += delta;
			float time = elapsed - parms.delay;
			if (time < 0f) return true;
			if (!started) Startup();

			bool complete = time >= duration;
			float factor = complete ? 1f : Easing.Evaluate(parms.easeType, time, duration, parms.amplitude, parms.period);
			foreach (Property p in props) p.set(Interpolate(p.start, p.end, factor));
			return !complete;
		}

		/// <summary>
		/// Only Vector3, Vector2 and Color are blended component by component here, and any other
		/// value goes through Convert.ToSingle, so a Quaternion, Rect or string, which HOTween's
		/// own plug-ins tween, fails in this stub instead of moving.
		/// </summary>
		static object Interpolate(object a, object b, float t)
		{
			if (a is Vector3) return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
			if (a is Vector2)
			{
				Vector2 va = (Vector2)a, vb = (Vector2)b;
				return new Vector2(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t);
			}
			if (a is Color)
			{
				Color ca = (Color)a, cb = (Color)b;
				return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
			}
			float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
			return fa + (fb - fa) * t;
		}
	}
}
