// Stand-in for Unity's engine (UnityEngine.Events): events keep and call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();

		public void RemoveAllListeners() => listeners.Clear();

		/// <summary>
		/// Listeners added or removed while the event runs take effect from its next Invoke.
		/// </summary>
		internal void Raise(Action<Delegate> call)
		{
			foreach (Delegate listener in listeners.ToArray())
			{
				call(listener);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);
		/// <summary>
		/// Removes only the first matching entry here, while Unity's RemoveListener drops every
		/// registration of that delegate.
		/// </summary>
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void Invoke() => Raise(l => ((UnityAction)l)());
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void Invoke(T0 arg0) => Raise(l => ((UnityAction<T0>)l)(arg0));
	}

	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => listeners.Remove(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise(l => ((UnityAction<T0, T1, T2>)l)(arg0, arg1, arg2));
	}
}
