// Stand-in for Unity's coroutine types (no engine here): Coroutine, WaitForSeconds (scaled time), WaitUntil,
// WaitWhile, AsyncOperation; the Engine resumes them after the Updates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		double until;
		int at = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		bool Over => wait switch
		{
			WaitForSeconds _ => Time.seconds >= until - 1e-6,
			Coroutine c => c.done,
			AsyncOperation a => a.isDone,
			_ => true,
		};

		internal bool Ready => at < Time.frameCount && Over;

		// Runs until the routine yields something to wait for; nested enumerators run in place, as Unity does.
		internal void Run()
		{
			while (!done)
			{
				if (stack.Count == 0)
				{
					done = true;
					foreach (var c in Engine.running.ToArray()) if (c.wait == this && !c.done) c.Run();
					return;
				}
				var e = stack.Peek();
				try
				{
					if (!e.MoveNext())
					{
						stack.Pop();
						continue;
					}
				}
				catch (Exception x)
				{
					Engine.Report(x);
					done = true;
					return;
				}
				wait = e.Current;
				at = Time.frameCount;
				if (wait is IEnumerator n) stack.Push(n);
				else
				{
					if (wait is WaitForSeconds w) until = Time.seconds + w.seconds;
					if (wait == null || wait is WaitForSeconds || !Over) return;
				}
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Run in place as a nested routine: it yields null each frame until the predicate holds.
	public class WaitUntil : IEnumerator
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public object Current => null;
		public bool MoveNext() => !predicate();
		public void Reset() { }
	}

	public sealed class WaitWhile : WaitUntil
	{
		public WaitWhile(Func<bool> predicate) : base(() => !predicate()) { }
	}

	public class AsyncOperation
	{
		internal string scene;
		internal bool unload, single;
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1 : 0;
	}
}
