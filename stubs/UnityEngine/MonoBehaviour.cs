// Stand-in for the Unity engine (not the real engine): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Messages (Awake, Start, Update, ...) are found by reflection and sent by Engine's frame loop.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			var method = Engine.FindMethod(GetType(), methodName, 0);
			return method == null ? null : Start((IEnumerator)method.Invoke(this, null), methodName);
		}

		/// <summary>Runs the routine to its first yield now; fails, as in Unity, on an inactive object.</summary>
		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (go == null || go.isPrefab || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(IEnumerator routine) => StopWhere(c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => StopWhere(c => c == routine);
		/// <summary>Stops only coroutines that were started by this method name.</summary>
		public void StopCoroutine(string methodName) => StopWhere(c => c.methodName == methodName);
		public void StopAllCoroutines() => StopWhere(c => true);

		void StopWhere(Func<Coroutine, bool> match)
		{
			foreach (var co in Engine.coroutines.Where(c => c.owner == (object)this && match(c)).ToArray())
			{
				co.Finish();
			}
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>Waits for game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Waits while keepWaiting is true, checked once a frame.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;

		public void Reset()
		{
		}
	}

	/// <summary>A running routine: a stack of nested IEnumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { Frame, Seconds, EndOfFrame, Routine, Poll }

		static readonly Dictionary<Type, PropertyInfo> keepWaitingProperties = new Dictionary<Type, PropertyInfo>();
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		Wait wait;
		int waitFrame;
		double waitUntil;
		object waitOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Finish()
		{
			done = true;
			stack.Clear();
		}

		/// <summary>Whether the wait is over, in the normal (after Update) or in the end-of-frame phase.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done || endOfFrame != (wait == Wait.EndOfFrame))
			{
				return false;
			}
			switch (wait)
			{
				case Wait.Frame:
					return Engine.frame > waitFrame;
				case Wait.Seconds:
					return Engine.time >= waitUntil - 1e-6;
				case Wait.Routine:
					return ((Coroutine)waitOn).done;
				case Wait.Poll:
					return !KeepWaiting(waitOn);
				default:
					return true;
			}
		}

		/// <summary>Runs the routine until its next yield and records what that yield waits for.</summary>
		internal void Step()
		{
			while (!done)
			{
				if (!owner)
				{
					Finish();
					return;
				}
				var top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					Finish();
					return;
				}
				if (done)
				{
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
					}
					continue;
				}
				var y = top.Current;
				wait = Wait.Frame;
				waitFrame = Engine.frame;
				waitOn = y;
				if (y is WaitForSeconds seconds)
				{
					wait = Wait.Seconds;
					waitUntil = Engine.time + seconds.seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
				}
				else if (y is Coroutine c)
				{
					wait = c.done ? Wait.Frame : Wait.Routine;
				}
				else if (y != null && (y is CustomYieldInstruction || KeepWaitingProperty(y.GetType()) != null))
				{
					if (!KeepWaiting(y))
					{
						continue;
					}
					wait = Wait.Poll;
				}
				else if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				return;
			}
		}

		/// <summary>A bool keepWaiting property of any yielded object (for instance a tween's YieldInstruction).</summary>
		static PropertyInfo KeepWaitingProperty(Type type)
		{
			if (!keepWaitingProperties.TryGetValue(type, out var property))
			{
				property = type.GetProperty("keepWaiting", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				keepWaitingProperties[type] = property = property?.PropertyType == typeof(bool) ? property : null;
			}
			return property;
		}

		static bool KeepWaiting(object y)
		{
			try
			{
				return y is CustomYieldInstruction c ? c.keepWaiting : (bool)KeepWaitingProperty(y.GetType()).GetValue(y);
			}
			catch (Exception e)
			{
				Engine.Report(e is TargetInvocationException t ? t.InnerException : e);
				return false;
			}
		}
	}
}
