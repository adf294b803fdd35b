// Stand-in for UnityEngine (the engine): MonoBehaviour (messages are sent by EngineLoop), coroutines and their
// yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started, startQueued;
		readonly List<KeyValuePair<string, Coroutine>> invokes = new List<KeyValuePair<string, Coroutine>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { EngineLoop.coroutines.ForEach(c => { if (c.routine == routine) c.done = true; }); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.RemoveAll(i => i.Value.done);
			// Invoke runs as a coroutine here, so on an inactive object it logs the coroutine
			// error and schedules nothing. Unity's Invoke is not a coroutine and logs no such
			// error.
			Coroutine c = StartCoroutine(Invoking(methodName, time, repeatRate));
			if (c != null) invokes.Add(new KeyValuePair<string, Coroutine>(methodName, c));
		}

		IEnumerator Invoking(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			do {
				EngineLoop.Send(this, methodName);
				if (repeatRate >= 0) yield return new WaitForSeconds(repeatRate);
			} while (repeatRate >= 0);
		}

		public void CancelInvoke() { invokes.ForEach(i => i.Value.done = true); invokes.Clear(); }

		public void CancelInvoke(string methodName)
		{
			invokes.ForEach(i => { if (i.Key == methodName) i.Value.done = true; });
			invokes.RemoveAll(i => i.Value.done);
		}

		public bool IsInvoking() { return invokes.Exists(i => !i.Value.done); }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.Key == methodName && !i.Value.done); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	// A running coroutine: a stack of IEnumerators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingFor;
		float resumeAt;
		int yieldFrame;
		bool yieldedAtEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waitingFor is WaitForEndOfFrame) return endOfFrame && !(yieldedAtEndOfFrame && yieldFrame == Time.frameCount);
			if (endOfFrame) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingFor is Coroutine c) return c.done;
			if (waitingFor is AsyncOperation op) return op.isDone;
			return yieldFrame < Time.frameCount;
		}

		internal void Advance(bool endOfFrame = false)
		{
			while (!done) {
				IEnumerator top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!moved) {
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested && !(yielded is Coroutine)) {
					stack.Push(nested);
					continue;
				}
				waitingFor = yielded;
				yieldFrame = Time.frameCount;
				yieldedAtEndOfFrame = endOfFrame;
				if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
