// Stand-in for UniRx.Triggers: UpdateAsObservable (a trigger component's Update) and the destroy
// trigger that AddTo(GameObject/Component) uses.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		// Every Update of a trigger component on the object (so while it is active); completes on destroy.
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			var go = component.gameObject;
			var trigger = go.GetComponent<ObservableUpdateTrigger>();
			if (trigger == null) trigger = go.AddComponent<ObservableUpdateTrigger>();
			return Observable.Make<Unit>(trigger.hub.Add);
		}
	}

	internal sealed class ObservableUpdateTrigger : MonoBehaviour
	{
		internal readonly Hub<Unit> hub = new Hub<Unit>();

		void Update() => hub.Next(default);

		void OnDestroy() => hub.Done();
	}

	internal sealed class ObservableDestroyTrigger : MonoBehaviour
	{
		internal readonly CompositeDisposable disposables = new CompositeDisposable();

		void OnDestroy() => disposables.Dispose();
	}
}
