// Replacement for DG.Tweening (not the real DOTween), written for this project: the Ease names and their easing curves.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// This enum lacks the Flash, InFlash, OutFlash and InOutFlash members and the INTERNAL_
	/// members that DOTween's Ease has.
	/// </summary>
	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	/// <summary>Maps linear progress 0..1 to eased progress (Back and Elastic overshoot). Unset falls back to OutQuad.</summary>
	internal static class Easing
	{
		internal const float DefaultOvershoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t, float overshoot)
		{
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			double x = t, s = overshoot;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
				case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
				case Ease.InOutSine: return (float)((1 - Math.Cos(Math.PI * x)) / 2);
				case Ease.InQuad: return Power(x, 2, 0);
				case Ease.InOutQuad: return Power(x, 2, 2);
				case Ease.InCubic: return Power(x, 3, 0);
				case Ease.OutCubic: return Power(x, 3, 1);
				case Ease.InOutCubic: return Power(x, 3, 2);
				case Ease.InQuart: return Power(x, 4, 0);
				case Ease.OutQuart: return Power(x, 4, 1);
				case Ease.InOutQuart: return Power(x, 4, 2);
				case Ease.InQuint: return Power(x, 5, 0);
				case Ease.OutQuint: return Power(x, 5, 1);
				case Ease.InOutQuint: return Power(x, 5, 2);
				case Ease.InExpo: return (float)Math.Pow(2, 10 * x - 10);
				case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * x));
				case Ease.InOutExpo: return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, 10 - 20 * x)) / 2);
				case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
				case Ease.InOutCirc: return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (1 + Math.Sqrt(1 - (2 - 2 * x) * (2 - 2 * x))) / 2);
				// The Elastic eases here ignore overshoot and take no period, while DOTween shapes
				// them with its overshoot-or-amplitude and period values.
				case Ease.InElastic: return Mirror(OutElastic, x, 0);
				case Ease.OutElastic: return OutElastic(x);
				case Ease.InOutElastic: return Mirror(OutElastic, x, 2);
				case Ease.InBack: return (float)((s + 1) * x * x * x - s * x * x);
				case Ease.OutBack: return (float)(1 + (s + 1) * Math.Pow(x - 1, 3) + s * Math.Pow(x - 1, 2));
				case Ease.InOutBack:
					s *= 1.525;
					return (float)(x < 0.5 ? 2 * x * x * ((s + 1) * 2 * x - s) : 1 + 2 * (x - 1) * (x - 1) * ((s + 1) * (2 * x - 2) + s));
				case Ease.InBounce: return Mirror(OutBounce, x, 0);
				case Ease.OutBounce: return OutBounce(x);
				case Ease.InOutBounce: return Mirror(OutBounce, x, 2);
				default: return Power(x, 2, 1);
			}
		}

		/// <summary>Polynomial ease: kind 0 = In, 1 = Out, 2 = InOut.</summary>
		static float Power(double x, int p, int kind)
		{
			if (kind == 0) return (float)Math.Pow(x, p);
			if (kind == 1) return (float)(1 - Math.Pow(1 - x, p));
			return (float)(x < 0.5 ? Math.Pow(2 * x, p) / 2 : 1 - Math.Pow(2 - 2 * x, p) / 2);
		}

		/// <summary>Builds In (kind 0) or InOut (kind 2) from an Out curve.</summary>
		static float Mirror(Func<double, float> outCurve, double x, int kind)
		{
			if (kind == 0) return 1f - outCurve(1 - x);
			return x < 0.5 ? (1f - outCurve(1 - 2 * x)) / 2 : (1f + outCurve(2 * x - 1)) / 2;
		}

		static float OutElastic(double x)
		{
			return (float)(Math.Pow(2, -10 * x) * Math.Sin((10 * x - 0.75) * (2 * Math.PI / 3)) + 1);
		}

		static float OutBounce(double x)
		{
			const double n = 7.5625, d = 2.75;
			if (x < 1 / d) return (float)(n * x * x);
			if (x < 2 / d) return (float)(n * (x -= 1.5 / d) * x + 0.75);
			if (x < 2.5 / d) return (float)(n * (x -= 2.25 / d) * x + 0.9375);
			return (float)(n * (x -= 2.625 / d) * x + 0.984375);
		}
	}
}
