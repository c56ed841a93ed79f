// Stand-in for the Unity engine (not the real engine): UnityEngine.Events (UnityAction, UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A list of listeners; Instantiate gives each clone its own copy.</summary>
	public abstract class UnityEventBase
	{
		List<Delegate> listeners = new List<Delegate>();

		protected void Add(Delegate call) => listeners.Add(call);
		protected void Remove(Delegate call) => listeners.Remove(call);
		protected Delegate[] Calls() => listeners.ToArray();
		public void RemoveAllListeners() => listeners.Clear();

		/// <summary>A copy for a clone; remap gives each listener's replacement (Instantiate retargets calls into the copied hierarchy).</summary>
		internal UnityEventBase Copy(Func<Delegate, Delegate> remap)
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.listeners = listeners.ConvertAll(d => remap(d));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);

		public void Invoke()
		{
			foreach (UnityAction call in Calls())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls())
			{
				call(arg0);
			}
		}
	}
}
