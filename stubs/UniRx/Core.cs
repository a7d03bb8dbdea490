// Stand-in for the UniRx library (no package here): Unit, EventPattern, disposables, ReactiveProperty,
// and the hidden frame dispatcher that drives the time-based operators, FromCoroutine and DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public struct Unit
	{
	}

	public class EventPattern<TEventArgs>
	{
		public EventPattern(object sender, TEventArgs e)
		{
			Sender = sender;
			EventArgs = e;
		}

		public object Sender { get; }
		public TEventArgs EventArgs { get; }
	}

	public class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> list = new List<IDisposable>();
		bool disposed;

		/// <summary>
		/// A null is stored while the container is not disposed and then throws in Clear. UniRx's
		/// Add throws ArgumentNullException at once.
		/// </summary>
		public void Add(IDisposable d)
		{
			if (disposed) d.Dispose();
			else list.Add(d);
		}

		public void Clear()
		{
			var all = list.ToArray();
			list.Clear();
			foreach (var d in all) d.Dispose();
		}

		public void Dispose()
		{
			disposed = true;
			Clear();
		}
	}

	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }
	}

	/// <summary>
	/// Unlike UniRx's ReactiveProperty, this one is not IDisposable, so nothing ever sends its
	/// observers OnCompleted.
	/// </summary>
	public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>
	{
		T value;
		readonly Hub<T> hub = new Hub<T>();

		public ReactiveProperty()
		{
		}

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (!EqualityComparer<T>.Default.Equals(this.value, value)) SetValueAndForceNotify(value);
			}
		}

		public void SetValueAndForceNotify(T v)
		{
			value = v;
			hub.Next(v);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observer.OnNext(value);
			return hub.Add(observer);
		}
	}

	/// <summary>
	/// UniRx's IntReactiveProperty also has a parameterless constructor, which is absent here.
	/// </summary>
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty(int initialValue) : base(initialValue)
		{
		}
	}

	// Observers of one source; an observer removed during an emission is not called afterwards.
	internal sealed class Hub<T>
	{
		readonly List<IObserver<T>> list = new List<IObserver<T>>();

		public IDisposable Add(IObserver<T> o)
		{
			list.Add(o);
			return new Disp(() => list.Remove(o));
		}

		public void Next(T v)
		{
			foreach (var o in list.ToArray()) if (list.Contains(o)) o.OnNext(v);
		}

		public void Done()
		{
			var all = list.ToArray();
			list.Clear();
			foreach (var o in all) o.OnCompleted();
		}
	}

	public static class Disposable
	{
		public static IDisposable Create(Action dispose) => new Disp(dispose);
	}

	internal sealed class Disp : IDisposable
	{
		readonly Action action;
		IDisposable inner;

		public Disp(Action action = null)
		{
			this.action = action;
		}

		public bool IsDisposed { get; private set; }

		public IDisposable Inner
		{
			set
			{
				if (IsDisposed) value.Dispose();
				else inner = value;
			}
		}

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			inner?.Dispose();
			action?.Invoke();
		}
	}

	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			this.subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> next;
		readonly Action<Exception> error;
		readonly Action done;

		public AnonymousObserver(Action<T> next, Action<Exception> error, Action done)
		{
			this.next = next;
			this.error = error;
			this.done = done;
		}

		public void OnNext(T value) => next(value);
		public void OnError(Exception e) => error(e);
		public void OnCompleted() => done();
	}

	// Hidden object whose Update runs the registered steps (timers, tweens) and whose coroutines run
	// FromCoroutine; made again on demand after it is destroyed (Engine.Reset destroys everything).
	internal sealed class FrameDispatcher : MonoBehaviour
	{
		static FrameDispatcher instance;
		readonly List<(int frame, Func<bool> step)> steps = new List<(int, Func<bool>)>();

		internal static FrameDispatcher Get()
		{
			if (instance == null)
			{
				var go = new GameObject("UniRxDispatcher");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FrameDispatcher>();
			}
			return instance;
		}

		// step runs once a frame from the next frame on, scaled time being Time.deltaTime, until it returns false.
		internal static void Every(Func<bool> step) => Get().steps.Add((Time.frameCount, step));

		void Update()
		{
			int frame = Time.frameCount;
			for (int i = 0; i < steps.Count; i++)
			{
				if (steps[i].frame >= frame) continue;
				bool keep;
				try
				{
					keep = steps[i].step();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					keep = false;
				}
				if (!keep) steps.RemoveAt(i--);
			}
		}
	}
}
