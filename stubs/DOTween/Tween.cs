// Replacement for DG.Tweening (not the real DOTween), written for this project: Tween, Tweener and Sequence, run on the engine's clock.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>Base of every tween: timing, loops, state and callbacks. Set up through TweenSettingsExtensions, controlled through TweenExtensions.</summary>
	public abstract class Tween
	{
		const float Epsilon = 0.0001f;

		public object id;
		public object target;
		public float timeScale = 1f;

		internal float delay, duration, position, delayElapsed, overshoot = Easing.DefaultOvershoot;
		internal int loops = 1, completedLoops, version;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true, active = true, playing = true, started, complete;
		internal Sequence parent;
		internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

		internal Tween()
		{
			TweenManager.Add(this);
		}

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1); } }

		/// <summary>Captures the start values, the first time the tween runs.</summary>
		internal abstract void Startup();

		/// <summary>Shows the state at local seconds into loop number loop (local &lt; 0: the very start).</summary>
		internal abstract void ApplyAt(float local, int loop, bool callbacks);

		internal virtual void OnLoopWrap() { }

		internal virtual bool TargetLost
		{
			get
			{
				UnityEngine.Object o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		/// <summary>True when a callback killed, completed or restarted the tween since step v began.</summary>
		internal bool Aborted(int v) { return v != version || !active; }

		/// <summary>One frame of a root tween.</summary>
		internal void Tick(float dt)
		{
			if (active && DOTween.useSafeMode && TargetLost)
			{
				DoKill(false, false);
				return;
			}
			if (!active || !playing) return;
			dt *= timeScale;
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
				delayElapsed = delay;
			}
			Goto(position + dt, true);
		}

		/// <summary>Moves to a time of the whole timeline (loops included, delay not), firing callbacks on the way forward.</summary>
		internal void Goto(float to, bool callbacks)
		{
			if (!active) return;
			int v = ++version;
			if (!started)
			{
				started = true;
				Startup();
				Fire(onStart);
				if (Aborted(v)) return;
			}
			if (complete && to >= position) return;
			if (duration <= 0f)
			{
				ApplyAt(0f, 0, callbacks);
				if (Aborted(v)) return;
				completedLoops = Math.Max(loops, 1);
				Fire(onUpdate);
				Fire(onStepComplete);
				Finish(v);
				return;
			}
			to = Math.Max(0f, Math.Min(to, FullDuration));
			if (to < position)
			{
				SetBack(to);
				return;
			}
			while (true)
			{
				float loopStart = completedLoops * duration, loopEnd = loopStart + duration;
				if (to < loopEnd - Epsilon)
				{
					position = to;
					ApplyAt(to - loopStart, completedLoops, callbacks);
					if (!Aborted(v)) Fire(onUpdate);
					return;
				}
				position = loopEnd;
				ApplyAt(duration, completedLoops, callbacks);
				if (Aborted(v)) return;
				completedLoops++;
				Fire(onUpdate);
				Fire(onStepComplete);
				if (Aborted(v)) return;
				if (loops >= 0 && completedLoops >= Math.Max(loops, 1))
				{
					Finish(v);
					return;
				}
				OnLoopWrap();
				if (Aborted(v)) return;
			}
		}

		/// <summary>Moves back to an earlier time without callbacks; 0 shows the start values.</summary>
		internal void SetBack(float to)
		{
			position = to;
			complete = false;
			completedLoops = duration > 0f ? (int)(to / duration) : 0;
			if (loops >= 0) completedLoops = Math.Min(completedLoops, Math.Max(loops, 1) - 1);
			ApplyAt(to <= 0f ? -1f : to - completedLoops * duration, completedLoops, false);
		}

		void Finish(int v)
		{
			complete = true;
			position = FullDuration;
			Fire(onComplete);
			if (!Aborted(v) && parent == null && autoKill) DoKill(false);
		}

		internal void DoComplete(bool callbacks)
		{
			if (!active || complete || loops < 0 || parent != null) return;
			delayElapsed = delay;
			Goto(FullDuration, callbacks);
		}

		internal void DoKill(bool completeFirst, bool callbacks = true)
		{
			if (!active) return;
			if (completeFirst)
			{
				DoComplete(true);
				if (!active) return;
			}
			active = playing = false;
			version++;
			TweenManager.Remove(this);
			Sequence s = this as Sequence;
			if (s != null)
			{
				foreach (Sequence.Entry e in s.entries)
				{
					if (e.tween != null) e.tween.DoKill(false, callbacks);
				}
			}
			if (callbacks) Fire(onKill);
		}

		internal void DoRestart(bool includeDelay)
		{
			if (!active || parent != null) return;
			version++;
			delayElapsed = includeDelay ? 0f : delay;
			if (started) SetBack(0f);
			complete = false;
			completedLoops = 0;
			position = 0f;
			playing = true;
		}

		/// <summary>Runs a callback; in safe mode an exception is logged instead of thrown.</summary>
		internal static void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e) when (DOTween.useSafeMode)
			{
				Debug.LogWarning("DOTween replacement (safe mode): an exception in a tween callback was caught: " + e);
			}
		}
	}

	/// <summary>A tween that moves one value of a target from its start value (read when the tween starts) to an end value.</summary>
	public class Tweener : Tween
	{
		readonly Action startup;
		readonly Action<float> apply;
		bool broken;

		internal Tweener(object target, float duration, Action startup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
		}

		internal override bool TargetLost { get { return broken || base.TargetLost; } }

		internal override void Startup() { Guard(startup); }

		internal override void ApplyAt(float local, int loop, bool callbacks)
		{
			float t = local < 0f ? 0f : duration > 0f ? local / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			float e = Easing.Evaluate(ease, t, overshoot) + (loopType == LoopType.Incremental ? loop : 0);
			Guard(() => apply(e));
		}

		/// <summary>Leaves a destroyed target alone; in safe mode a throwing setter marks the tween for a silent kill.</summary>
		void Guard(Action action)
		{
			if (broken || base.TargetLost) return;
			try
			{
				action();
			}
			catch (Exception) when (DOTween.useSafeMode)
			{
				broken = true;
			}
		}
	}

	/// <summary>A timeline of tweens, intervals and callbacks, played as one tween.</summary>
	public sealed class Sequence : Tween
	{
		internal sealed class Entry
		{
			internal float start;
			internal Tween tween;
			internal TweenCallback callback;
			internal bool fired;

			internal float End { get { return tween == null ? start : start + tween.FullDuration; } }
		}

		internal readonly List<Entry> entries = new List<Entry>();
		internal float lastInsert;
		float seqPos;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal override void Startup() { }

		/// <summary>Places a tween or a callback at a time; entries stay sorted by time, then by insertion.</summary>
		internal void Add(float at, Tween tween, TweenCallback callback)
		{
			if (!active) return;
			if (tween != null)
			{
				if (!tween.active || tween.parent != null || tween == this) return;
				tween.parent = this;
				TweenManager.Remove(tween);
				lastInsert = at;
				at += tween.delay;
				tween.delay = 0f;
			}
			Entry e = new Entry { start = Math.Max(0f, at), tween = tween, callback = callback };
			int i = entries.Count;
			while (i > 0 && entries[i - 1].start > e.start) i--;
			entries.Insert(i, e);
			duration = Math.Max(duration, e.End);
		}

		internal void Shift(float by)
		{
			foreach (Entry e in entries) e.start += by;
			duration += by;
		}

		internal override void ApplyAt(float local, int loop, bool callbacks)
		{
			if (local < 0f)
			{
				MoveBack(0f);
				return;
			}
			float t = duration > 0f ? local / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			float time = duration * Easing.Evaluate(ease, t, overshoot);
			if (time < seqPos)
			{
				MoveBack(time);
				return;
			}
			// Forward: stop at every start and end on the way, so values and callbacks come in time order.
			int v = version;
			do
			{
				float next = time;
				foreach (Entry e in entries)
				{
					if (e.start > seqPos && e.start < next) next = e.start;
					if (e.End > seqPos && e.End < next) next = e.End;
				}
				seqPos = next;
				if (!Pass(next, callbacks, v)) return;
			}
			while (seqPos < time);
		}

		bool Pass(float now, bool callbacks, int v)
		{
			for (int i = 0; i < entries.Count && entries[i].start <= now; i++)
			{
				Entry e = entries[i];
				if (e.tween == null)
				{
					if (e.fired) continue;
					e.fired = true;
					if (callbacks) Fire(e.callback);
				}
				else
				{
					Tween c = e.tween;
					float local = Math.Min(now - e.start, c.FullDuration);
					if (!c.started || local > c.position || (local >= c.FullDuration && !c.complete)) c.Goto(local, callbacks);
				}
				if (Aborted(v)) return false;
			}
			return true;
		}

		/// <summary>Backward, without callbacks: later entries first, so the earliest tween of a property wins.</summary>
		void MoveBack(float time)
		{
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				Entry e = entries[i];
				Tween c = e.tween;
				if (c == null)
				{
					if (e.start > time || time <= 0f) e.fired = false;
				}
				else if (c.started)
				{
					float local = Math.Max(0f, Math.Min(time - e.start, c.FullDuration));
					if (local < c.position || (c.complete && (local < c.FullDuration || time <= e.start))) c.SetBack(local);
				}
			}
			seqPos = time;
		}

		internal override void OnLoopWrap()
		{
			if (loopType != LoopType.Yoyo) MoveBack(0f);
		}
	}

	/// <summary>The running root tweens, and the hidden object whose Update drives them.</summary>
	internal static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		internal static void Add(Tween t)
		{
			if (runner == null)
			{
				// A runner destroyed by an engine reset takes its old tweens with it.
				if (!ReferenceEquals(runner, null)) Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		internal static void Remove(Tween t) { tweens.Remove(t); }

		internal static Tween[] Roots() { return tweens.ToArray(); }

		internal static void Clear()
		{
			foreach (Tween t in Roots()) t.DoKill(false, false);
			tweens.Clear();
		}

		internal static void Update(DOTweenComponent from, float dt)
		{
			if (!ReferenceEquals(from, runner)) return;
			foreach (Tween t in Roots())
			{
				if (t.active && t.parent == null) t.Tick(dt);
			}
		}

		internal static void RunnerDestroyed(DOTweenComponent from)
		{
			if (!ReferenceEquals(from, runner)) return;
			Clear();
			runner = null;
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>Hidden component, on a DontDestroyOnLoad object, that advances every tween each frame by Time.deltaTime.</summary>
	public sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(this, Time.deltaTime);
		}

		void OnDestroy()
		{
			TweenManager.RunnerDestroyed(this);
		}
	}
}
