// Stand-in for TouchScript's TouchManager, Pointer and PointerEventArgs: a plain singleton whose pointers
// the host feeds with PressPointer/MovePointer/ReleasePointer, each raising its event at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript
{
	public class Pointer
	{
		public Vector2 Position { get; internal set; }
	}

	public class PointerEventArgs : EventArgs
	{
		internal PointerEventArgs(IList<Pointer> pointers)
		{
			Pointers = pointers;
		}

		public IList<Pointer> Pointers { get; }
	}

	public class TouchManager
	{
		public static TouchManager Instance { get; } = new TouchManager();

		readonly List<Pointer> pressed = new List<Pointer>();

		public IList<Pointer> PressedPointers => pressed;

		public event EventHandler<PointerEventArgs> PointersPressed, PointersUpdated, PointersReleased;

		public void PressPointer(Vector2 position)
		{
			var p = new Pointer { Position = position };
			pressed.Add(p);
			PointersPressed?.Invoke(this, new PointerEventArgs(new[] { p }));
		}

		/// <summary>
		/// Moves and releases here only ever reach the earliest pressed pointer. TouchScript's
		/// Pointer also carries an Id, which this one lacks.
		/// </summary>
		public void MovePointer(Vector2 position)
		{
			if (pressed.Count == 0) return;
			pressed[0].Position = position;
			PointersUpdated?.Invoke(this, new PointerEventArgs(new[] { pressed[0] }));
		}

		public void ReleasePointer()
		{
			if (pressed.Count == 0) return;
			var p = pressed[0];
			pressed.RemoveAt(0);
			PointersReleased?.Invoke(this, new PointerEventArgs(new[] { p }));
		}
	}
}
