// Stand-in for TouchScript.Gestures: Gesture, TapGesture and FlickGesture, recognised from the
// TouchManager stand-in's pointers while the gesture's object is active and enabled.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Idle,
			Possible,
			Ended,
		}

		protected const float MoveLimit = 30f; // pixels: less is a tap, more a flick
		Vector2 pressPos;
		float pressTime;

		public GestureState State { get; protected set; }

		void OnEnable()
		{
			TouchManager.Instance.PointersPressed += OnPressed;
			TouchManager.Instance.PointersReleased += OnReleased;
		}

		void OnDisable()
		{
			TouchManager.Instance.PointersPressed -= OnPressed;
			TouchManager.Instance.PointersReleased -= OnReleased;
		}

		void OnPressed(object sender, PointerEventArgs e)
		{
			pressPos = e.Pointers[0].Position;
			pressTime = Time.unscaledTime;
			State = GestureState.Possible;
		}

		void OnReleased(object sender, PointerEventArgs e)
		{
			if (State != GestureState.Possible) return;
			Recognize(e.Pointers[0].Position - pressPos, Time.unscaledTime - pressTime);
		}

		// move: release position minus press position; seconds: unscaled time held.
		protected abstract void Recognize(Vector2 move, float seconds);
	}

	public class FlickGesture : Gesture
	{
		const float FlickTime = 0.25f;

		public Vector2 ScreenFlickVector { get; private set; }

		public event EventHandler<EventArgs> Flicked;

		protected override void Recognize(Vector2 move, float seconds)
		{
			if (seconds > FlickTime || Vector2.Distance(Vector2.zero, move) <= MoveLimit)
			{
				State = GestureState.Idle;
				return;
			}
			ScreenFlickVector = move;
			State = GestureState.Ended;
			Flicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public class TapGesture : Gesture
	{
		const float TapInterval = 0.5f; // seconds allowed between taps of one gesture
		public int NumberOfTapsRequired = 1;
		int taps;
		float lastTap = float.NegativeInfinity;

		public event EventHandler<EventArgs> Tapped;

		protected override void Recognize(Vector2 move, float seconds)
		{
			if (Vector2.Distance(Vector2.zero, move) >= MoveLimit)
			{
				State = GestureState.Idle;
				taps = 0;
				return;
			}
			taps = Time.unscaledTime - lastTap <= TapInterval ? taps + 1 : 1;
			lastTap = Time.unscaledTime;
			if (taps < NumberOfTapsRequired) return;
			taps = 0;
			State = GestureState.Ended;
			Tapped?.Invoke(this, EventArgs.Empty);
		}
	}
}
