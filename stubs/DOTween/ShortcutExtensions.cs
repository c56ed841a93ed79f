// Replacement for DG.Tweening (not the real DOTween), written for this project: shortcut tweens on Transform, RectTransform, UI graphics and CanvasGroup.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>Shortcut tweens. Each plays at once, starts from the target's value when it first runs, and has the object it was called on as target.</summary>
	public static class ShortcutExtensions
	{
		// ---- Transform ----

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp); }

		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

		public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return To(target, () => target.localScale.y, v => target.localScale = With(target.localScale, 1, v), endValue, duration, Lerp); }

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) { return To(target, () => target.position, v => target.position = v, endValue, duration, Lerp); }

		public static Tweener DOMoveX(this Transform target, float endValue, float duration) { return To(target, () => target.position.x, v => target.position = With(target.position, 0, v), endValue, duration, Lerp); }

		public static Tweener DOMoveY(this Transform target, float endValue, float duration) { return To(target, () => target.position.y, v => target.position = With(target.position, 1, v), endValue, duration, Lerp); }

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return To(target, () => target.localPosition.x, v => target.localPosition = With(target.localPosition, 0, v), endValue, duration, Lerp); }

		/// <summary>Turns the rotation to the given euler angles (Fast: shortest way per axis; FastBeyond360: the plain difference), or by them (the AxisAdd modes).</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(target, false, endValue, duration, mode); }

		/// <summary>Shakes the local rotation by up to strength degrees per axis; ends where it started.</summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			Quaternion from = Quaternion.identity;
			Vector3 s = new Vector3(strength, strength, strength);
			return Wobble(target, duration, () => from = target.localRotation, p => target.localRotation = from * Quaternion.Euler(Vibration(s, p, vibrato, duration, fadeOut, true)));
		}

		// ---- RectTransform ----

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) { return To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp); }

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) { return To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp); }

		/// <summary>Pushes the anchored position towards anchoredPosition + punch and springs back to the start.</summary>
		public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			Vector2 from = Vector2.zero;
			Vector3 s = new Vector3(punch.x, punch.y, 0f);
			return Wobble(target, duration, () => from = target.anchoredPosition, p =>
			{
				Vector3 o = Vibration(s, p, vibrato, duration, true, false);
				target.anchoredPosition = new Vector2(from.x + o.x, from.y + o.y);
			});
		}

		// ---- UI graphics and CanvasGroup ----

		public static Tweener DOFade(this Graphic target, float endValue, float duration) { return To(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration, Lerp); }

		public static Tweener DOColor(this Graphic target, Color endValue, float duration) { return To(target, () => target.color, v => target.color = v, endValue, duration, Lerp); }

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) { return To(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp); }

		/// <summary>Types the new text in over the duration. With rich text the tags are kept whole, so only visible characters appear one by one.</summary>
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
		{
			string end = endValue ?? "";
			int visible;
			Visible(end, richTextEnabled, 0, out visible);
			return new Tweener(target, duration, () => { }, p =>
			{
				int n = (int)Math.Round(Math.Max(0f, Math.Min(1f, p)) * visible);
				target.text = n >= visible ? end : Visible(end, richTextEnabled, n, out _);
			});
		}

		// ---- helpers ----

		static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			T from = default(T);
			return new Tweener(target, duration, () => from = getter(), p => setter(lerp(from, endValue, p)));
		}

		static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
		{
			Quaternion from = Quaternion.identity;
			Vector3 fromEuler = Vector3.zero, delta = Vector3.zero;
			return new Tweener(target, duration, () =>
			{
				from = local ? target.localRotation : target.rotation;
				fromEuler = from.eulerAngles;
				delta = new Vector3(endValue.x - fromEuler.x, endValue.y - fromEuler.y, endValue.z - fromEuler.z);
				if (mode == RotateMode.Fast) delta = new Vector3(Shortest(delta.x), Shortest(delta.y), Shortest(delta.z));
			}, p =>
			{
				Quaternion q = mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(endValue * p)
					: mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(endValue * p) * from
					: Quaternion.Euler(fromEuler + delta * p);
				if (local) target.localRotation = q;
				else target.rotation = q;
			});
		}

		static float Shortest(float degrees)
		{
			degrees %= 360f;
			return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
		}

		static Tweener Wobble(object target, float duration, Action startup, Action<float> apply)
		{
			Tweener t = new Tweener(target, duration, startup, apply);
			t.ease = Ease.Linear;
			return t;
		}

		/// <summary>A swing along strength that fades out and is exactly zero at both ends; a shake turns to a pseudo-random direction each half swing.</summary>
		static Vector3 Vibration(Vector3 strength, float p, int vibrato, float duration, bool fadeOut, bool shake)
		{
			if (p <= 0f || p >= 1f) return Vector3.zero;
			float swings = Math.Max(1f, vibrato * duration);
			float amount = (float)Math.Sin(p * swings * 2 * Math.PI) * (fadeOut ? 1f - p : 1f);
			int k = shake ? (int)(p * swings * 2) * 3 + 3 : 0;
			return new Vector3(strength.x * Noise(k) * amount, strength.y * Noise(k + 1) * amount, strength.z * Noise(k + 2) * amount);
		}

		/// <summary>A fixed pseudo-random value in [-1, 1] for n &gt; 0; 1 for n = 0.</summary>
		static float Noise(int n)
		{
			if (n == 0) return 1f;
			n = (n << 13) ^ n;
			return 1f - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824f;
		}

		/// <summary>The first count visible characters, with every rich-text tag kept; total gets the number of visible characters.</summary>
		static string Visible(string s, bool richText, int count, out int total)
		{
			StringBuilder sb = new StringBuilder();
			total = 0;
			for (int i = 0; i < s.Length; i++)
			{
				int close = richText && s[i] == '<' ? s.IndexOf('>', i) : -1;
				if (close > i)
				{
					sb.Append(s, i, close - i + 1);
					i = close;
				}
				else if (total++ < count)
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		static Vector3 With(Vector3 v, int axis, float value) { return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, v.z); }

		static Color WithAlpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }

		static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }

		static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
	}
}
