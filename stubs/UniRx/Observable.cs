// Stand-in for UniRx's Observable factories and operators, its Subscribe extensions and AddTo,
// on the engine stand-in's frame clock (scaled time: they stand still while Time.timeScale is 0).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace UniRx
{
	public static class Observable
	{
		internal static IObservable<T> Make<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

		// onNext(downstream) builds the per-subscription handler of upstream values.
		static IObservable<R> Op<T, R>(IObservable<T> source, Func<IObserver<R>, Action<T>> onNext) =>
			Make<R>(o => source.Subscribe(new AnonymousObserver<T>(onNext(o), o.OnError, o.OnCompleted)));

		/// <summary>
		/// An exception from predicate here leaves through the source's OnNext call. The same holds
		/// for the selector of Select and the predicates of SkipWhile and TakeWhile. UniRx's
		/// operators catch it and pass it to the downstream OnError instead.
		/// </summary>
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
			Op<T, T>(source, o => x => { if (predicate(x)) o.OnNext(x); });

		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
			Op<T, R>(source, o => x => o.OnNext(selector(x)));

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Op<T, T>(source, o =>
		{
			bool has = false;
			T last = default;
			return x =>
			{
				if (has && EqualityComparer<T>.Default.Equals(last, x)) return;
				has = true;
				last = x;
				o.OnNext(x);
			};
		});

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Op<T, T>(source, o =>
		{
			int left = count;
			return x => { if (left > 0) left--; else o.OnNext(x); };
		});

		public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Op<T, T>(source, o =>
		{
			bool open = false;
			return x =>
			{
				if (!open && predicate(x)) return;
				open = true;
				o.OnNext(x);
			};
		});

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Make<T>(o =>
		{
			var d = new Disp();
			d.Inner = source.Subscribe(new AnonymousObserver<T>(x =>
			{
				if (d.IsDisposed) return;
				if (predicate(x))
				{
					o.OnNext(x);
					return;
				}
				d.Dispose();
				o.OnCompleted();
			}, o.OnError, o.OnCompleted));
			return d;
		});

		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Op<T, T>(source, o =>
		{
			bool closed = false;
			return x =>
			{
				if (closed) return;
				closed = true;
				Timer(dueTime).Subscribe(_ => closed = false);
				o.OnNext(x);
			};
		});

		public static IObservable<long> Interval(TimeSpan period) => Make<long>(o =>
		{
			var d = new Disp();
			float p = (float)period.TotalSeconds, acc = 0;
			long n = 0;
			FrameDispatcher.Every(() =>
			{
				if (d.IsDisposed) return false;
				acc += Time.deltaTime;
				if (acc >= p)
				{
					acc -= p;
					o.OnNext(n++);
				}
				return !d.IsDisposed;
			});
			return d;
		});

		public static IObservable<long> Timer(TimeSpan dueTime) => Make<long>(o =>
		{
			var d = new Disp();
			float left = (float)dueTime.TotalSeconds;
			FrameDispatcher.Every(() =>
			{
				if (d.IsDisposed) return false;
				left -= Time.deltaTime;
				if (left > 0) return true;
				o.OnNext(0);
				o.OnCompleted();
				return false;
			});
			return d;
		});

		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => FromCoroutine(_ => coroutine());

		public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine) => Make<Unit>(o =>
		{
			var d = new Disp();
			// The coroutine always gets CancellationToken.None, so it never sees a cancellation,
			// and disposing only stops the enumeration before its next step. UniRx's FromCoroutine
			// hands it a token that reports cancellation once the subscription is disposed.
			FrameDispatcher.Get().StartCoroutine(Run(coroutine(CancellationToken.None), o, d));
			return d;
		});

		static IEnumerator Run(IEnumerator e, IObserver<Unit> o, Disp d)
		{
			while (!d.IsDisposed && e.MoveNext()) yield return e.Current;
			if (d.IsDisposed) yield break;
			o.OnNext(default);
			o.OnCompleted();
		}

		public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler) => Make<Unit>(o =>
		{
			Action h = () => o.OnNext(default);
			addHandler(h);
			return new Disp(() => removeHandler(h));
		});

		public static IObservable<EventPattern<TEventArgs>> FromEventPattern<TDelegate, TEventArgs>(
			Func<EventHandler<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
			Make<EventPattern<TEventArgs>>(o =>
			{
				var h = conversion((sender, e) => o.OnNext(new EventPattern<TEventArgs>(sender, e)));
				addHandler(h);
				return new Disp(() => removeHandler(h));
			});

		public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) => WhenAll((IEnumerable<IObservable<Unit>>)sources);

		// One Unit once every source has completed.
		public static IObservable<Unit> WhenAll(IEnumerable<IObservable<Unit>> sources) => Make<Unit>(o =>
		{
			var all = sources.ToArray();
			var d = new CompositeDisposable();
			int left = all.Length;
			Action one = () =>
			{
				if (--left > 0) return;
				o.OnNext(default);
				o.OnCompleted();
			};
			left++;
			foreach (var s in all) d.Add(s.Subscribe(new AnonymousObserver<Unit>(_ => { }, o.OnError, one)));
			one();
			return d;
		});
	}

	public static class ObservableExtensions
	{
		static readonly Action<Exception> Rethrow = e => ExceptionDispatchInfo.Capture(e).Throw();

		public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(_ => { });

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
			source.Subscribe(new AnonymousObserver<T>(onNext, Rethrow, () => { }));
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable =>
			disposable.AddTo(component == null ? null : component.gameObject);

		// Disposed when the object is destroyed.
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			var trigger = gameObject.GetComponent<Triggers.ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
			trigger.disposables.Add(disposable);
			return disposable;
		}
	}
}
