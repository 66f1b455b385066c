using System;
using System.Collections.Generic;

/// <summary>
/// Listeners by event name. DispatchEvent reaches the Action&lt;AppEvent&gt; listeners of a name,
/// DispatchEventWith reaches its Action&lt;AppEvent&lt;T&gt;&gt; listeners with the data.
/// </summary>
public class AppEventDispatcher
{
	private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public void AddEventListener<T>(string evt, Action<T> listener)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(evt, out list))
		{
			list = new List<Delegate>();
			listeners[evt] = list;
		}
		list.Add(listener);
	}

	public void RemoveEventListener<T>(string evt, Action<T> listener)
	{
		List<Delegate> list;
		if (listeners.TryGetValue(evt, out list))
		{
			list.Remove(listener);
		}
	}

	public void DispatchEvent(string evt)
	{
		Dispatch(evt, new AppEvent());
	}

	public void DispatchEventWith<T>(string evt, T data)
	{
		Dispatch(evt, new AppEvent<T>(data));
	}

	/// <summary>
	/// Calls the listeners that take this kind of event. It runs over a copy, so a listener may add
	/// or remove listeners; one removed during the dispatch is not called afterwards.
	/// </summary>
	private void Dispatch<E>(string evt, E appEvent)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(evt, out list))
		{
			return;
		}
		foreach (Delegate listener in list.ToArray())
		{
			Action<E> action = listener as Action<E>;
			if (action != null && list.Contains(listener))
			{
				action(appEvent);
			}
		}
	}
}
