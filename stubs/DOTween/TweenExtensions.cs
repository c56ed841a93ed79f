// Replacement for DG.Tweening (not the real DOTween), written for this project: chainable settings, Sequence building and tween control.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>Chainable settings and Sequence building. Each returns the tween it was called on; a null or killed tween is left alone.</summary>
	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween { return Set(t, x => x.id = id); }

		/// <summary>Only before the tween has started.</summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween { return Set(t, x => { if (!x.started) x.delay = delay; }); }

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return SetEase(t, ease, Easing.DefaultOvershoot); }

		/// <summary>The overshoot is used by the Back eases.</summary>
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { return Set(t, x => { x.ease = ease; x.overshoot = overshoot; }); }

		/// <summary>Number of loops, -1 for endless. Only before the tween has started.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			return Set(t, x =>
			{
				if (x.started) return;
				x.loops = loops == 0 ? 1 : loops;
				x.loopType = loopType;
			});
		}

		public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { return Set(t, x => x.autoKill = autoKill); }

		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { return Set(t, x => { if (tweenParams != null) tweenParams.ApplyTo(x); }); }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { return Set(t, x => x.onStart = action); }

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { return Set(t, x => x.onUpdate = action); }

		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { return Set(t, x => x.onStepComplete = action); }

		/// <summary>Sets the completion callback, replacing an earlier one.</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { return Set(t, x => x.onComplete = action); }

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { return Set(t, x => x.onKill = action); }

		/// <summary>Adds a tween at the end of the sequence.</summary>
		public static Sequence Append(this Sequence s, Tween t) { return Set(s, x => x.Add(x.duration, t, null)); }

		/// <summary>Adds a tween at the time of the last tween appended, joined or inserted.</summary>
		public static Sequence Join(this Sequence s, Tween t) { return Set(s, x => x.Add(x.lastInsert, t, null)); }

		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return Set(s, x => x.Add(atPosition, t, null)); }

		public static Sequence AppendInterval(this Sequence s, float interval) { return Set(s, x => x.duration += Math.Max(0f, interval)); }

		/// <summary>The callback fires once each time the timeline passes the end of what was added so far.</summary>
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return Set(s, x => x.Add(x.duration, null, callback)); }

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return Set(s, x => x.Add(atPosition, null, callback)); }

		static T Set<T>(T t, Action<T> change) where T : Tween
		{
			if (t != null && t.active) change(t);
			return t;
		}
	}

	/// <summary>Control and queries. A null or killed tween is a safe no-op; tweens inside a sequence are driven by it alone.</summary>
	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active && t.parent == null) t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null && t.active && t.parent == null) t.playing = false;
			return t;
		}

		/// <summary>Back to the start values, then plays again.</summary>
		public static void Restart(this Tween t, bool includeDelay = true)
		{
			if (t != null) t.DoRestart(includeDelay);
		}

		/// <summary>Stops the tween, firing only OnKill; with complete true it first completes it.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null && t.parent == null) t.DoKill(complete);
		}

		/// <summary>Jumps to the end and fires OnComplete; a sequence also sets its pending tweens' end values and fires its pending callbacks.</summary>
		public static void Complete(this Tween t)
		{
			Complete(t, true);
		}

		/// <summary>With withCallbacks false, a sequence's AppendCallback/InsertCallback entries are skipped.</summary>
		public static void Complete(this Tween t, bool withCallbacks)
		{
			if (t != null) t.DoComplete(withCallbacks);
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.active && t.playing && !t.complete;
		}

		/// <summary>Length without the delay; endless loops give PositiveInfinity.</summary>
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			if (t == null || !t.active) return 0f;
			return includeLoops ? t.FullDuration : t.duration;
		}

		/// <summary>For a coroutine's yield return: waits while the tween is alive and not complete.</summary>
		public static CustomYieldInstruction WaitForCompletion(this Tween t)
		{
			return new WaitForTween(t);
		}

		sealed class WaitForTween : CustomYieldInstruction
		{
			readonly Tween tween;

			internal WaitForTween(Tween tween)
			{
				this.tween = tween;
			}

			public override bool keepWaiting
			{
				get { return tween != null && tween.active && !tween.complete; }
			}
		}
	}
}
