// Stand-in for UnityEngine.Events.UnityEventBase / UnityEvent / UnityEvent<T0>: listeners really called, in the order added.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		// Listeners in the order they were added. Invoke runs over a copy, so a listener that
		// adds or removes listeners while the event runs changes only the next Invoke. They are
		// kept outside the event object, so that Instantiate (which copies a component's fields)
		// does not carry them to the copy: runtime listeners are not copied in Unity either.
		private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		private List<Delegate> listeners
		{
			get { return s_Listeners.GetOrCreateValue(this); }
		}

		protected void Add(Delegate call)
		{
			if (call != null) listeners.Add(call);
		}

		protected void Remove(Delegate call)
		{
			if (call == null) return;
			int i = listeners.FindIndex(d => d.Equals(call));
			if (i >= 0) listeners.RemoveAt(i);
		}

		protected Delegate[] Snapshot()
		{
			return listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate d in Snapshot()) ((UnityAction)d)();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
