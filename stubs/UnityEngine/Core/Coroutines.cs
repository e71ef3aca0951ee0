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
		/// <summary>
		/// Unlike Unity's CustomYieldInstruction, which is an IEnumerator stepped like any nested
		/// routine, this class is not an IEnumerator: Ready polls keepWaiting itself, first on the
		/// frame after the yield.
		/// </summary>
		public abstract bool keepWaiting { get; }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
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
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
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
}
