// Stands in for Unity's coroutine scheduler and yield instructions (null, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed partial class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	// waits while keepWaiting is true, checked once a frame
	public abstract partial class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static void Reset() { running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running) if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
			running.RemoveAll(c => c.done);
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		// runs the coroutine until its next yield
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); c.done = true; break; }
				if (c.done) break;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
				if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.unscaledTime + wr.seconds;
				break;
			}
			if (c.done) running.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || c.yieldFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (w is WaitForSecondsRealtime) return Time.unscaledTime >= c.resumeAt - 1e-5f;
			if (w is Coroutine child) return child.done;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		internal static void Run(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; running.Remove(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}
	}

	internal static class Invokes
	{
		class Entry { public MonoBehaviour owner; public string method; public float due, rate; }
		static readonly List<Entry> entries = new List<Entry>();

		internal static void Reset() { entries.Clear(); }

		internal static void Add(MonoBehaviour owner, string method, float time, float rate)
		{
			entries.Add(new Entry { owner = owner, method = method, due = Time.time + time, rate = rate });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return entries.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static void Run()
		{
			foreach (Entry e in entries.ToArray())
			{
				if (!entries.Contains(e)) continue;
				if (e.owner == null) { entries.Remove(e); continue; }
				if (Time.time < e.due - 1e-5f) continue;
				if (e.rate >= 0f) e.due += Math.Max(e.rate, 1e-4f);
				else entries.Remove(e);
				Messages.Send(e.owner, e.method, null);
			}
		}
	}
}
