// Stand-in for Unity's coroutine types (no engine here): Coroutine, YieldInstruction, CustomYieldInstruction,
// WaitForSeconds (scaled time), WaitUntil, WaitWhile, AsyncOperation; the Engine resumes them after the Updates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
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

		internal bool Ready => at < Time.frameCount && (wait switch
		{
			WaitForSeconds _ => Time.t >= until - 1e-6,
			Coroutine c => c.done,
			AsyncOperation a => a.isDone,
			_ => true,
		});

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
				else if (wait is WaitForSeconds w)
				{
					until = Time.t + w.seconds;
					return;
				}
				else if (wait == null || !(wait is Coroutine c ? c.done : wait is AsyncOperation a ? a.isDone : true)) return;
			}
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool unload, single;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
