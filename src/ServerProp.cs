/*
 * A value holder that tells listeners when the server has supplied a value: Subscribe callbacks
 * run on every SetValueAndReady and at once if already ready, while Once callbacks run a single
 * time, before or on the next ready.
 */
using System;
using System.Collections.Generic;

public class ServerProp<T>
{
	List<Action<T>> oncers = new List<Action<T>>();
	event Action<T> onValue;
	bool ready;
	T value;

	public bool IsReady
	{
		get { return ready; }
	}

	public T Value
	{
		get { return value; }
		set
		{
			this.value = value;
			// Setting Value directly clears readiness and notifies nobody; only SetValueAndReady
			// notifies.
			ready = false;
		}
	}

	public void Subscribe(Action<T> getter)
	{
		if (ready)
		{
			getter(Value);
		}
		onValue += getter;
	}

	public void Unsubscribe(Action<T> getter)
	{
		onValue -= getter;
	}

	public void Once(Action<T> getter)
	{
		if (ready)
		{
			getter(Value);
		} else
		{
			oncers.Add(getter);
		}
	}

	public void SetValueAndReady(T value)
	{
		Value = value;
		Ready();
	}

	void Ready()
	{
		ready = true;
		if (onValue != null)
		{
			onValue(Value);
		}
		foreach (var o in oncers)
		{
			o(value);
		}
		oncers.Clear();
	}

	public void Clear()
	{
		// Keeps the stored value; only readiness is reset.
		ready = false;
	}
}
