// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listeners added at run time,
// kept in a non-serialized list (so Instantiate does not copy them, as in Unity), invoked in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase<TAction> where TAction : Delegate
	{
		[NonSerialized] List<TAction> calls;

		public void AddListener(TAction call) => (calls ??= new List<TAction>()).Add(call);
		public void RemoveListener(TAction call) => calls?.Remove(call);
		// A snapshot, so a listener may add or remove listeners while the event runs.
		protected TAction[] Calls() => calls == null ? Array.Empty<TAction>() : calls.ToArray();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke()
		{
			foreach (var call in Calls()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls()) call(arg0);
		}
	}
}
