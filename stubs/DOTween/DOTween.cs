// Replacement for DG.Tweening (not the real DOTween), written for this project: the static DOTween entry point, enums, delegates and TweenParams.
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	/// <summary>Static entry point: creates sequences and controls running tweens by id or target.</summary>
	public static class DOTween
	{
		/// <summary>When true, callback exceptions are logged instead of thrown, and a tween whose target was destroyed is killed silently.</summary>
		public static bool useSafeMode = true;

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>Kills the tweens whose id or target is targetOrId (completing them first if asked); returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			List<Tween> found = Matching(targetOrId);
			foreach (Tween t in found)
			{
				t.DoKill(complete);
			}
			return found.Count;
		}

		/// <summary>Completes the tweens whose id or target is targetOrId; returns how many.</summary>
		public static int Complete(object targetOrId, bool withCallbacks = true)
		{
			int count = 0;
			foreach (Tween t in Matching(targetOrId))
			{
				if (t.active && !t.complete && t.loops >= 0)
				{
					t.DoComplete(withCallbacks);
					count++;
				}
			}
			return count;
		}

		public static int KillAll(bool complete = false)
		{
			Tween[] all = TweenManager.Roots();
			foreach (Tween t in all)
			{
				t.DoKill(complete);
			}
			return all.Length;
		}

		static List<Tween> Matching(object targetOrId)
		{
			List<Tween> found = new List<Tween>();
			foreach (Tween t in TweenManager.Roots())
			{
				if (targetOrId != null && t.active && (Equals(targetOrId, t.id) || Equals(targetOrId, t.target)))
				{
					found.Add(t);
				}
			}
			return found;
		}
	}

	/// <summary>Settings that SetAs copies onto a tween.</summary>
	public class TweenParams
	{
		object id;
		float? delay;

		public TweenParams SetId(object id) { this.id = id; return this; }

		public TweenParams SetDelay(float delay) { this.delay = delay; return this; }

		internal void ApplyTo(Tween t)
		{
			if (id != null) t.id = id;
			if (delay.HasValue) t.SetDelay(delay.Value);
		}
	}
}
