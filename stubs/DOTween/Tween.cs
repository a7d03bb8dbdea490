// Stand-in for DOTween (DG.Tweening; no package here): tweens and sequences advanced every frame by the
// UniRx stand-in's hidden dispatcher with scaled delta time. A tween plays from the next frame unless
// paused, ends exactly on its end value, then calls OnComplete; a tween killed, or whose target was
// destroyed (DOTween's safe mode), stops.
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only five of DOTween's ease types exist here. Eval reaches OutQuad through its default
	/// branch.
	/// </summary>
	public enum Ease
	{
		Linear,
		InOutSine,
		OutQuad,
		OutCubic,
		OutQuart,
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360,
	}

	public abstract class Tween
	{
		internal float delay, duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal Action onStart, onPlay, onComplete;
		internal bool playing = true, started, done, nested, killed;

		protected Tween(float duration, Ease ease)
		{
			this.duration = duration;
			this.ease = ease;
			FrameDispatcher.Every(Step);
		}

		internal float Full => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

		bool Step()
		{
			if (nested || killed) return false;
			if (playing) Goto(elapsed + Time.deltaTime);
			return !done && !killed;
		}

		// Puts the tween at a time from its start (delay included).
		internal void Goto(float time)
		{
			elapsed = time;
			float t = time - delay;
			if (t < 0) return;
			if (!started)
			{
				started = true;
				onStart?.Invoke();
				onPlay?.Invoke();
			}
			bool end = time >= Full;
			int loop = 0;
			float f = 1;
			if (end) loop = loops - 1;
			else if (duration > 0)
			{
				loop = (int)(t / duration);
				f = (t - loop * duration) / duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
			Apply(Eval(f));
			if (end && !done)
			{
				done = true;
				onComplete?.Invoke();
			}
			else if (!end) done = false;
		}

		float Eval(float t)
		{
			if (t >= 1) return 1;
			float u = 1 - t;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
				case Ease.OutCubic: return 1 - u * u * u;
				case Ease.OutQuart: return 1 - u * u * u * u;
				default: return 1 - u * u;
			}
		}

		protected abstract void Apply(float f);

		public void Play()
		{
			if (playing) return;
			playing = true;
			if (started) onPlay?.Invoke();
		}

		public void Pause() => playing = false;

		/// <summary>
		/// Only sets a flag that the next Step or Apply reads. DOTween's Kill also takes an
		/// optional complete argument, which is absent here.
		/// </summary>
		public void Kill() => killed = true;

		/// <summary>
		/// With a delay above zero, Goto(0) returns before Apply, so the target keeps its current
		/// values until the delay has passed again. DOTween's Restart rewinds the target to its
		/// start at once, and its optional includeDelay argument is absent here.
		/// </summary>
		public void Restart()
		{
			done = false;
			playing = true;
			if (started) Goto(0);
			elapsed = 0;
		}
	}

	public class Tweener : Tween
	{
		readonly object target;
		readonly Func<Action<float>> startup;
		Action<float> apply;

		// startup reads the start value when the tween first plays and returns the setter for an eased 0..1.
		internal Tweener(float duration, object target, Func<Action<float>> startup) : base(duration, Ease.OutQuad)
		{
			this.target = target;
			this.startup = startup;
		}

		protected override void Apply(float f)
		{
			if (target is UnityEngine.Object o && o == null) killed = true;
			if (killed) return;
			try
			{
				if (apply == null) apply = startup();
				apply(f);
			}
			catch (Exception e)
			{
				Engine.Report(e);
				killed = true;
			}
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float pos;
			public Tween tween;
			public Action callback;
			public bool fired;
		}

		readonly List<Item> items = new List<Item>();
		float lastPos;

		internal Sequence() : base(0, Ease.Linear)
		{
		}

		public Sequence Append(Tween t)
		{
			lastPos = duration;
			return Add(lastPos, t);
		}

		public Sequence Join(Tween t) => Add(lastPos, t);

		public Sequence AppendCallback(Action callback)
		{
			items.Add(new Item { pos = duration, callback = callback });
			return this;
		}

		Sequence Add(float pos, Tween t)
		{
			t.nested = true;
			items.Add(new Item { pos = pos, tween = t });
			duration = Math.Max(duration, pos + t.Full);
			return this;
		}

		protected override void Apply(float f)
		{
			float time = f * duration;
			for (int i = items.Count - 1; i >= 0; i--)
			{
				var it = items[i];
				if (time >= it.pos) continue;
				it.fired = false;
				if (it.tween != null && it.tween.started) it.tween.Goto(0);
			}
			foreach (var it in items)
			{
				if (time < it.pos) continue;
				if (it.tween != null) it.tween.Goto(f >= 1 ? it.tween.Full : Math.Min(time - it.pos, it.tween.Full));
				else if (!it.fired)
				{
					it.fired = true;
					it.callback();
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T OnStart<T>(this T t, Action action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnPlay<T>(this T t, Action action) where T : Tween
		{
			t.onPlay = action;
			return t;
		}

		public static T OnComplete<T>(this T t, Action action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
