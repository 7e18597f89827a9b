// Stands in for HOTween's easing equations (Robert Penner's), here giving the eased fraction
// (start 0, change 1) of a tween at `time` seconds of `duration`.
using System;

namespace Holoville.HOTween.Core
{
	static class Easing
	{
		const float TwoPi = (float)(Math.PI * 2);
		/// <summary>
		/// The Back eases always overshoot by this fixed amount and ignore the amplitude argument,
		/// whereas HOTween takes the overshoot as a tween setting, with this value as its default.
		/// </summary>
		const float Overshoot = 1.70158f;

		public static float Evaluate(EaseType ease, float time, float duration, float amplitude, float period)
		{
			float t;
			switch (ease)
			{
			case EaseType.Linear:
				return time / duration;
			case EaseType.EaseOutQuad:
				t = time / duration;
				return -t * (t - 2);
			case EaseType.EaseInOutQuad:
				t = time / (duration * 0.5f);
				if (t < 1) return 0.5f * t * t;
				t -= 1;
				return -0.5f * (t * (t - 2) - 1);
			case EaseType.EaseOutCubic:
				t = time / duration - 1;
				return t * t * t + 1;
			case EaseType.EaseOutBack:
				t = time / duration - 1;
				return t * t * ((Overshoot + 1) * t + Overshoot) + 1;
			case EaseType.EaseInOutBack:
			{
				float s = Overshoot * 1.525f;
				t = time / (duration * 0.5f);
				if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
				t -= 2;
				return 0.5f * (t * t * ((s + 1) * t + s) + 2);
			}
			case EaseType.EaseOutElastic:
				return ElasticOut(time, duration, amplitude, period);
			case EaseType.EaseInOutElastic:
				return ElasticInOut(time, duration, amplitude, period);
			case EaseType.EaseInOutBounce:
				if (time < duration * 0.5f) return (1 - BounceOut(duration - time * 2, duration)) * 0.5f;
				return BounceOut(time * 2 - duration, duration) * 0.5f + 0.5f;
			}
			return time / duration;
		}

		static float BounceOut(float time, float duration)
		{
			float t = time / duration;
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		// The change is 1, so an amplitude below 1 is taken as 1.
		static float ElasticOut(float time, float duration, float amplitude, float period)
		{
			if (time == 0) return 0;
			float t = time / duration;
			if (t == 1) return 1;
			if (period == 0) period = duration * 0.3f;
			float s;
			if (amplitude < 1) { amplitude = 1; s = period / 4; }
			else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
			return (float)(amplitude * Math.Pow(2, -10 * t) * Math.Sin((t * duration - s) * TwoPi / period) + 1);
		}

		static float ElasticInOut(float time, float duration, float amplitude, float period)
		{
			if (time == 0) return 0;
			float t = time / (duration * 0.5f);
			if (t == 2) return 1;
			if (period == 0) period = duration * (0.3f * 1.5f);
			float s;
			if (amplitude < 1) { amplitude = 1; s = period / 4; }
			else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
			t -= 1;
			if (t < 0) return (float)(-0.5f * (amplitude * Math.Pow(2, 10 * t) * Math.Sin((t * duration - s) * TwoPi / period)));
			return (float)(amplitude * Math.Pow(2, -10 * t) * Math.Sin((t * duration - s) * TwoPi / period) * 0.5f + 1);
		}
	}
}
