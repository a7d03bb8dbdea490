/*
 * Wraps TouchScript gesture and pointer events as UniRx observables for other components on this
 * object. Tap and flick gestures are looked up on this GameObject at the first request and cached
 * in fields. The pointer streams attach to the TouchManager singleton read at call time. Each
 * observable adds its handler only when subscribed and removes it on dispose, so nothing listens
 * until a subscriber exists. The pointer streams are typed as EventArgs, so subscribers cast back
 * to PointerEventArgs to read the pointers.
 */
using System;
using UniRx;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class InputGesture : MonoBehaviour
    {
        /// <summary>
        /// Largest angle in degrees between a flick and the horizontal axis for the flick to still
        /// count as horizontal.
        /// </summary>
        public static readonly float HorizontalFlickThreshold = 36f;

        TouchScript.Gestures.TapGesture singleTapGesture;
        TouchScript.Gestures.FlickGesture flickGesture;

        public IObservable<EventPattern<EventArgs>> OnSingleTappedAsObservable()
        {
            if (singleTapGesture == null)
            {
                var tapGestures = GetComponents<TouchScript.Gestures.TapGesture>();
                // When several tap gestures require exactly one tap, the loop keeps overwriting
                // the field, so the last one found is kept.
                foreach (var tap in tapGestures)
                {
                    if (tap.NumberOfTapsRequired != 1)
                        continue;
                    singleTapGesture = tap;
                }
            }
            return Observable.FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                h => new EventHandler<EventArgs>(h),
                h => singleTapGesture.Tapped += h,
                h => singleTapGesture.Tapped -= h
            );
        }

        public IObservable<EventPattern<EventArgs>> OnFlickedAsObservable()
        {
            if (flickGesture == null)
            {
                flickGesture = GetComponent<TouchScript.Gestures.FlickGesture>();
            }
            return Observable.FromEventPattern<EventHandler<EventArgs>, EventArgs>(
                h => new EventHandler<EventArgs>(h),
                h => flickGesture.Flicked += h,
                h => flickGesture.Flicked -= h
            );
        }

        public IObservable<EventPattern<EventArgs>> OnPointerPressedAsObservable()
        {
            var touchManager = TouchScript.TouchManager.Instance;
            return Observable.FromEventPattern<EventHandler<TouchScript.PointerEventArgs>, EventArgs>(
                h => new EventHandler<TouchScript.PointerEventArgs>(h),
                h => touchManager.PointersPressed += h,
                h => touchManager.PointersPressed -= h
            );
        }

        public IObservable<EventPattern<EventArgs>> OnPointerUpdatedAsObservable()
        {
            var touchManager = TouchScript.TouchManager.Instance;
            return Observable.FromEventPattern<EventHandler<TouchScript.PointerEventArgs>, EventArgs>(
                h => new EventHandler<TouchScript.PointerEventArgs>(h),
                h => touchManager.PointersUpdated += h,
                h => touchManager.PointersUpdated -= h
            );
        }

        public IObservable<EventPattern<EventArgs>> OnPointerReleasedAsObservable()
        {
            var touchManager = TouchScript.TouchManager.Instance;
            return Observable.FromEventPattern<EventHandler<TouchScript.PointerEventArgs>, EventArgs>(
                h => new EventHandler<TouchScript.PointerEventArgs>(h),
                h => touchManager.PointersReleased += h,
                h => touchManager.PointersReleased -= h
            );
        }

        /// <summary>
        /// Compares the cosine of the flick's angle to the x axis with cos 36°, about 0.809, and
        /// Abs makes left and right flicks both count. For example, (1, 0.5) normalizes to a dot of
        /// about 0.894, which passes, while (1, 1) gives about 0.707 and fails.
        /// </summary>
        public static bool IsHorizontalFlick(Vector2 flickDir)
        {
            var precalc = Mathf.Cos(HorizontalFlickThreshold * Mathf.Deg2Rad);
            var scalar = Vector2.Dot(flickDir.normalized, Vector2.right);
            return Mathf.Abs(scalar) > precalc;
        }

        void Awake()
        {
            var touchManager = TouchScript.TouchManager.Instance;
        }
    }
}
