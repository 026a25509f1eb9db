// Stand-in of the Unity engine (Coroutine and the yield instructions), written for this project:
// a coroutine steps its enumerator (and nested ones) when the player loop reaches what it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Routine, Operation }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait wait;
		int resumeFrame;
		float resumeTime;
		Coroutine waitRoutine;
		AsyncOperation waitOperation;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
			EngineLoop.coroutines.Add(this);
		}

		internal bool IsDue(Wait phase)
		{
			if (done) return false;
			switch (wait) {
				case Wait.NextFrame: return phase == Wait.NextFrame && Time.frameCount >= resumeFrame;
				case Wait.Seconds: return phase == Wait.NextFrame && Time.time >= resumeTime && Time.frameCount >= resumeFrame;
				case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
				case Wait.FixedUpdate: return phase == Wait.FixedUpdate;
				case Wait.Routine: return phase == Wait.NextFrame && (waitRoutine == null || waitRoutine.done) && Time.frameCount >= resumeFrame;
				case Wait.Operation: return phase == Wait.NextFrame && (waitOperation == null || waitOperation.isDone);
				default: return false;
			}
		}

		internal void Step()
		{
			while (!done) {
				var top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				}
				catch (Exception e) {
					Debug.LogException(e, owner);
					Stop();
					return;
				}
				if (done) return;
				if (!moved) {
					stack.Pop();
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				var y = top.Current;
				switch (y) {
					case null:
						WaitFrame(); return;
					case WaitForSeconds s:
						wait = Wait.Seconds; resumeTime = Time.time + s.seconds; resumeFrame = Time.frameCount + 1; return;
					case WaitForEndOfFrame _:
						wait = Wait.EndOfFrame; return;
					case WaitForFixedUpdate _:
						wait = Wait.FixedUpdate; return;
					case Coroutine c:
						if (c.done) continue;
						wait = Wait.Routine; waitRoutine = c; resumeFrame = Time.frameCount; return;
					case AsyncOperation op:
						if (op.isDone) continue;
						wait = Wait.Operation; waitOperation = op; return;
					case IEnumerator nested:
						stack.Push(nested); continue;
					default:
						WaitFrame(); return;
				}
			}
		}

		void WaitFrame()
		{
			wait = Wait.NextFrame;
			resumeFrame = Time.frameCount + 1;
		}

		void Finish()
		{
			done = true;
			wait = Wait.None;
			owner?.coroutines.Remove(this);
			EngineLoop.coroutines.Remove(this);
		}

		internal void Stop() => Finish();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting {
			get {
				if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < until) return true;
				until = -1f;
				return false;
			}
		}
		public override void Reset() => until = -1f;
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
		bool _done;
		Action<AsyncOperation> _completed;
		public bool isDone => _done;
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed {
			add { if (_done) value(this); else _completed += value; }
			remove => _completed -= value;
		}
		internal void Complete()
		{
			if (_done) return;
			_done = true;
			progress = 1f;
			var c = _completed; _completed = null;
			c?.Invoke(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object loaded;
		public Object asset => loaded;
	}
}
