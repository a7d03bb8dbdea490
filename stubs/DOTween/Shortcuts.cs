// Stand-in for DOTween's DOTween.To/ToAlpha/Sequence and the shortcut extensions src calls on
// Transform, Graphic (Image) and CanvasGroup.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>
		/// Takes Func and Action, where DOTween's To takes its own DOGetter and DOSetter delegate
		/// types. A lambda fits both, but a variable typed for this stub won't fit the library.
		/// </summary>
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
			Make(null, getter, setter, endValue, duration, Lerp);

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
			Alpha(null, getter, setter, endValue, duration);

		public static Sequence Sequence() => new Sequence();

		// From the value get reads when the tween first plays to endValue.
		internal static Tweener Make<V>(object target, Func<V> get, Action<V> set, V endValue, float duration, Func<V, V, float, V> lerp) =>
			new Tweener(duration, target, () =>
			{
				var a = get();
				return f => set(lerp(a, endValue, f));
			});

		internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
			new Tweener(duration, target, () =>
			{
				float a = get().a;
				return f =>
				{
					var c = get();
					c.a = Lerp(a, endValue, f);
					set(c);
				};
			});

		internal static float Lerp(float a, float b, float f) => f >= 1 ? b : a + (b - a) * f;

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) => new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));

		internal static Color Lerp(Color a, Color b, float f) => new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// DOTween's DOLocalMove and DOLocalMoveY also take an optional snapping flag that rounds
		/// to whole values. These stubs have no such parameter.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
			DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, DOTween.Lerp);

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => DOTween.Make(t, () => t.localPosition.y, y =>
		{
			var p = t.localPosition;
			p.y = y;
			t.localPosition = p;
		}, endValue, duration, DOTween.Lerp);

		public static Tweener DOScale(this Transform t, float endValue, float duration) =>
			t.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, DOTween.Lerp);

		// Euler angles from the current ones to endValue; Fast takes the shortest way on each axis.
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			new Tweener(duration, t, () =>
			{
				var a = t.localEulerAngles;
				var e = mode == RotateMode.Fast ? new Vector3(a.x + Wrap(endValue.x - a.x), a.y + Wrap(endValue.y - a.y), a.z + Wrap(endValue.z - a.z)) : endValue;
				return f => t.localEulerAngles = DOTween.Lerp(a, e, f);
			});

		static float Wrap(float d)
		{
			d %= 360;
			return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
		}

		public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
			DOTween.Make(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, (a, b, f) => f >= 1 ? b : Quaternion.Slerp(a, b, f));

		public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
			DOTween.Make(g, () => g.color, c => g.color = c, endValue, duration, DOTween.Lerp);

		public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
			DOTween.Alpha(g, () => g.color, c => g.color = c, endValue, duration);

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
			DOTween.Make(g, () => g.alpha, v => g.alpha = v, endValue, duration, DOTween.Lerp);
	}
}
