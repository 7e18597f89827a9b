// Stands in for the HOTween tweening library (Holoville.HOTween): HOTween.To and HOTween.Shake
// move named properties of a target (localPosition, localScale, localEulerAngles of a Transform,
// or any Vector3, Vector2, float or Color property or field) over a duration after a delay, on
// the engine clock (scaled game time). A hidden "HOTween" object, kept across scene loads, runs
// them each frame, as the library's own does.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutCubic,
		EaseOutElastic,
		EaseInOutElastic,
		EaseOutBack,
		EaseInOutBack,
		EaseInOutBounce,
	}

	/// <summary>What a tween does: the properties it moves and how.</summary>
	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float amplitude;
		internal float period;
		internal float delay;
		internal bool isFrom;

		/// <summary>Tweens the named property or field to the given value.</summary>
		public TweenParms Prop(string propName, object endVal)
		{
			props.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}
	}

	/// <summary>The library's clock: the component on the hidden "HOTween" object.</summary>
	public class HOTween : MonoBehaviour
	{
		static HOTween driver;
		static List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			Add(t);
			return t;
		}

		/// <summary>
		/// Jumps to the given value and springs back to the current one, overshooting with the given
		/// amplitude and period (seconds).
		/// </summary>
		public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period)
		{
			parms.easeType = EaseType.EaseOutElastic;
			parms.amplitude = amplitude;
			parms.period = period;
			parms.isFrom = true;
			return To(target, duration, parms);
		}

		/// <summary>Stops every tween where it is; returns how many were stopped.</summary>
		public static int Kill()
		{
			int count = tweens.Count;
			foreach (Tweener t in tweens) t.isDead = true;
			tweens.Clear();
			return count;
		}

		static void Add(Tweener t)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTween>();
			}
			tweens.Add(t);
		}

		void Update()
		{
			if (driver != this) return;
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.isDead) continue;
				if (!t.Update(Time.deltaTime)) t.isDead = true;
			}
			tweens.RemoveAll(t => t.isDead);
		}

		void OnDestroy() { if (driver == this) driver = null; }
	}
}
