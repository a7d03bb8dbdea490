// Stand-in for DOTween's DOTween.To/ToAlpha/Sequence and the shortcut extensions src calls on
// Transform, Graphic (Image) and CanvasGroup.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
			new Tweener(duration, null, () =>
			{
				float a = getter();
				return f => setter(L(a, endValue, f));
			});

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
			new Tweener(duration, null, () =>
			{
				float a = getter().a;
				return f =>
				{
					var c = getter();
					c.a = L(a, endValue, f);
					setter(c);
				};
			});

		public static Sequence Sequence() => new Sequence();

		internal static float L(float a, float b, float f) => f >= 1 ? b : a + (b - a) * f;

		internal static Vector3 L(Vector3 a, Vector3 b, float f) => new Vector3(L(a.x, b.x, f), L(a.y, b.y, f), L(a.z, b.z, f));

		internal static Color L(Color a, Color b, float f) => new Color(L(a.r, b.r, f), L(a.g, b.g, f), L(a.b, b.b, f), L(a.a, b.a, f));

		internal static Quaternion Slerp(Quaternion a, Quaternion b, float f)
		{
			if (f >= 1) return b;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1, wa = 1 - f, wb = f;
			dot *= sign;
			if (dot < 0.9995f)
			{
				float th = MathF.Acos(dot), s = MathF.Sin(th);
				wa = MathF.Sin(wa * th) / s;
				wb = MathF.Sin(f * th) / s;
			}
			wb *= sign;
			float x = a.x * wa + b.x * wb, y = a.y * wa + b.y * wb, z = a.z * wa + b.z * wb, w = a.w * wa + b.w * wb;
			float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
			return new Quaternion(x / n, y / n, z / n, w / n);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => new Tweener(duration, t, () =>
		{
			var a = t.localPosition;
			return f => t.localPosition = DOTween.L(a, endValue, f);
		});

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => new Tweener(duration, t, () =>
		{
			float a = t.localPosition.y;
			return f =>
			{
				var p = t.localPosition;
				p.y = DOTween.L(a, endValue, f);
				t.localPosition = p;
			};
		});

		public static Tweener DOScale(this Transform t, float endValue, float duration) =>
			t.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => new Tweener(duration, t, () =>
		{
			var a = t.localScale;
			return f => t.localScale = DOTween.L(a, endValue, f);
		});

		// Euler angles from the current ones to endValue; Fast takes the shortest way on each axis.
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			new Tweener(duration, t, () =>
			{
				var a = t.localEulerAngles;
				var e = mode == RotateMode.Fast ? new Vector3(a.x + Wrap(endValue.x - a.x), a.y + Wrap(endValue.y - a.y), a.z + Wrap(endValue.z - a.z)) : endValue;
				return f => t.localEulerAngles = DOTween.L(a, e, f);
			});

		static float Wrap(float d)
		{
			d %= 360;
			return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
		}

		public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) => new Tweener(duration, t, () =>
		{
			var a = t.localRotation;
			return f => t.localRotation = DOTween.Slerp(a, endValue, f);
		});

		public static Tweener DOColor(this Graphic g, Color endValue, float duration) => new Tweener(duration, g, () =>
		{
			var a = g.color;
			return f => g.color = DOTween.L(a, endValue, f);
		});

		public static Tweener DOFade(this Graphic g, float endValue, float duration) => new Tweener(duration, g, () =>
		{
			float a = g.color.a;
			return f =>
			{
				var c = g.color;
				c.a = DOTween.L(a, endValue, f);
				g.color = c;
			};
		});

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => new Tweener(duration, g, () =>
		{
			float a = g.alpha;
			return f => g.alpha = DOTween.L(a, endValue, f);
		});
	}
}
