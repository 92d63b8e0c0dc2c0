/*
 * Easing curves that turn a time into progress. Evaluate picks a curve by ease type and calls it
 * with b=0, c=1, d=1, so the result is progress from 0 at the start to 1 at the end. Any type not
 * listed falls back to linear. Elastic and punch curves go below 0 or above 1 along the way.
 */
using UnityEngine;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Easing curves in the (t, b, c, d) form: time t of duration d, start value b, change c.
	/// </summary>
	public static class VelrilixAnimEase
	{
		/// <summary>
		/// The eased value of normalized time t (0..1) for the ease type.
		/// </summary>
		public static float Evaluate(VelrilixAnimEaseType type, float t)
		{
			switch (type)
			{
				case VelrilixAnimEaseType.EaseInQuad: return EaseInQuad(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseOutQuad: return EaseOutQuad(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInOutQuad: return EaseInOutQuad(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.BounceOut: return BounceOut(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.BounceIn: return BounceIn(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInExp: return EaseInExp(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseOutExp: return EaseOutExp(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInOutExp: return EaseInOutExp(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInCubic: return EaseInCubic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseOutCubic: return EaseOutCubic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInOutCubic: return EaseInOutCubic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInElastic: return EaseInElastic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseOutElastic: return EaseOutElastic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInOutElastic: return EaseInOutElastic(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.Punch: return Punch(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInSin: return EaseInSin(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseOutSin: return EaseOutSin(t, 0f, 1f, 1f);
				case VelrilixAnimEaseType.EaseInOutSin: return EaseInOutSin(t, 0f, 1f, 1f);
				default: return Linear(t, 0f, 1f, 1f);
			}
		}

		public static float Linear(float t, float b, float c, float d)
		{
			return c * t / d + b;
		}

		public static float EaseInQuad(float t, float b, float c, float d)
		{
			t /= d;
			return c * t * t + b;
		}

		public static float EaseOutQuad(float t, float b, float c, float d)
		{
			t /= d;
			return -c * t * (t - 2f) + b;
		}

		public static float EaseInOutQuad(float t, float b, float c, float d)
		{
			// Halving d makes t run from 0 to 2: the first half speeds up and the second half,
			// shifted by t−1, slows down. At normalized 0.5 both branches give c/2, so the curve
			// is continuous.
			t /= d / 2f;
			if (t < 1f)
			{
				return c / 2f * t * t + b;
			}
			t--;
			return -c / 2f * (t * (t - 2f) - 1f) + b;
		}

		public static float EaseInCubic(float t, float b, float c, float d)
		{
			t /= d;
			return c * t * t * t + b;
		}

		public static float EaseOutCubic(float t, float b, float c, float d)
		{
			// Shifting t into −1..0 makes t³+1 rise from 0 to 1 ever more slowly. For example,
			// t=0.5 gives −0.125+1 = 0.875.
			t = t / d - 1f;
			return c * (t * t * t + 1f) + b;
		}

		public static float EaseInOutCubic(float t, float b, float c, float d)
		{
			t /= d / 2f;
			if (t < 1f)
			{
				return c / 2f * t * t * t + b;
			}
			t -= 2f;
			return c / 2f * (t * t * t + 2f) + b;
		}

		public static float EaseInExp(float t, float b, float c, float d)
		{
			// Without the guard, t=0 would give 2^−10 ≈ 0.00098·c above b rather than exactly b.
			return (t <= 0f) ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
		}

		public static float EaseOutExp(float t, float b, float c, float d)
		{
			// At the end, the formula alone would give c·(1−2^−10), so t≥d returns b+c exactly.
			return (t >= d) ? b + c : c * (1f - Mathf.Pow(2f, -10f * t / d)) + b;
		}

		public static float EaseInOutExp(float t, float b, float c, float d)
		{
			if (t <= 0f)
			{
				return b;
			}
			if (t >= d)
			{
				return b + c;
			}
			t /= d / 2f;
			if (t < 1f)
			{
				return c / 2f * Mathf.Pow(2f, 10f * (t - 1f)) + b;
			}
			t--;
			return c / 2f * (2f - Mathf.Pow(2f, -10f * t)) + b;
		}

		public static float EaseInSin(float t, float b, float c, float d)
		{
			return -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
		}

		public static float EaseOutSin(float t, float b, float c, float d)
		{
			return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
		}

		public static float EaseInOutSin(float t, float b, float c, float d)
		{
			return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
		}

		public static float BounceOut(float t, float b, float c, float d)
		{
			t /= d;
			// Four parabola pieces are split at 1, 2 and 2.5 over 2.75. Since 7.5625 is 2.75², the
			// first piece reaches c exactly at t=1/2.75. The later pieces dip to 0.75, 0.9375 and
			// 0.984375 of c, giving smaller and smaller bounces.
			if (t < 1f / 2.75f)
			{
				return c * (7.5625f * t * t) + b;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return c * (7.5625f * t * t + 0.75f) + b;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return c * (7.5625f * t * t + 0.9375f) + b;
			}
			t -= 2.625f / 2.75f;
			return c * (7.5625f * t * t + 0.984375f) + b;
		}

		public static float BounceIn(float t, float b, float c, float d)
		{
			// Mirrors BounceOut in both time and value, so the bounces come at the start.
			return c - BounceOut(d - t, 0f, c, d) + b;
		}

		public static float EaseInElastic(float t, float b, float c, float d)
		{
			if (t <= 0f)
			{
				return b;
			}
			t /= d;
			if (t >= 1f)
			{
				return b + c;
			}
			// The period is 0.3·d, and the phase s=p/4 makes the sine argument −π/2 at t=0. That
			// is why EaseOutElastic gives exactly b there, and EaseInElastic gives b+c at the
			// shifted t=0.
			float p = d * 0.3f;
			float s = p / 4f;
			t -= 1f;
			return -(c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
		}

		public static float EaseOutElastic(float t, float b, float c, float d)
		{
			if (t <= 0f)
			{
				return b;
			}
			t /= d;
			if (t >= 1f)
			{
				return b + c;
			}
			float p = d * 0.3f;
			float s = p / 4f;
			return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
		}

		public static float EaseInOutElastic(float t, float b, float c, float d)
		{
			if (t <= 0f)
			{
				return b;
			}
			t /= d / 2f;
			if (t >= 2f)
			{
				return b + c;
			}
			// The in/out curve uses a 1.5× longer period and half amplitude on each side of the
			// midpoint.
			float p = d * (0.3f * 1.5f);
			float s = p / 4f;
			t -= 1f;
			if (t < 0f)
			{
				return -0.5f * (c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
			}
			return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) * 0.5f + c + b;
		}

		/// <summary>
		/// Overshoots to the end value and shakes back around it, settling there.
		/// </summary>
		public static float Punch(float t, float b, float c, float d)
		{
			// Just past t=0 the value is already about b+c, so the curve jumps from b and then
			// shakes around the end. At t=1/12 it gives b + c·(1 + 2^−0.83·0.5) ≈ b+1.28c; at
			// t=0.5 the sine is 0 and the value is b+c.
			t /= d;
			if (t <= 0f || t >= 1f)
			{
				return (t <= 0f) ? b : b + c;
			}
			return b + c * (1f + Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 6f * Mathf.PI) * 0.5f);
		}
	}
}
