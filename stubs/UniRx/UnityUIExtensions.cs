// Stand-in for UniRx's UnityUI extensions: UI component events as observables (Toggle, Slider,
// Scrollbar and InputField value observables begin with the current value, as UniRx's do).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button) => Observable.Make<Unit>(o =>
		{
			UnityAction h = () => o.OnNext(default);
			button.onClick.AddListener(h);
			return new Disp(() => button.onClick.RemoveListener(h));
		});

		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => FromEvent(toggle.onValueChanged, () => toggle.isOn);

		public static IObservable<float> OnValueChangedAsObservable(this Slider slider) => FromEvent(slider.onValueChanged, () => slider.value);

		public static IObservable<float> OnValueChangedAsObservable(this Scrollbar scrollbar) => FromEvent(scrollbar.onValueChanged, () => scrollbar.value);

		public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect) => FromEvent(scrollRect.onValueChanged, null);

		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField) => FromEvent(inputField.onValueChanged, () => inputField.text);

		public static IObservable<string> OnEndEditAsObservable(this InputField inputField) => FromEvent(inputField.onEndEdit, null);

		static IObservable<T> FromEvent<T>(UnityEvent<T> e, Func<T> current) => Observable.Make<T>(o =>
		{
			if (current != null) o.OnNext(current());
			UnityAction<T> h = o.OnNext;
			e.AddListener(h);
			return new Disp(() => e.RemoveListener(h));
		});
	}
}
