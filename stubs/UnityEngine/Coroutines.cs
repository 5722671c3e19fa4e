// Stand-in for Unity's coroutine scheduler and yield instructions (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> Running = new List<Coroutine>();

		internal readonly MonoBehaviour Owner;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private int _resumeFrame;
		private float _resumeTime;
		private bool _endOfFrame;
		private Coroutine _waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			_stack.Push(routine);
		}

		internal bool Done { get; private set; }

		internal void Finish()
		{
			Done = true;
			Running.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			// Here a coroutine ends only when its owner is destroyed, while Unity also stops an
			// object's coroutines when that GameObject is deactivated.
			if (Owner == null)
			{
				// Coroutines end with their object.
				Finish();
				return false;
			}

			if (_waitFor != null)
				return _waitFor.Done;
			if (_endOfFrame)
				return endOfFrame;
			return Time.frameCount >= _resumeFrame && Time.time >= _resumeTime - 1e-4f;
		}

		/// <summary>
		/// Runs up to the next yield; a nested IEnumerator (CustomYieldInstruction included) runs
		/// inside this coroutine until it ends.
		/// </summary>
		internal void Step()
		{
			_waitFor = null;
			_endOfFrame = false;
			while (!Done)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}

				if (Done)
					return;
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0)
						Finish();
					continue;
				}

				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}

				if (current is Coroutine other && !other.Done)
					_waitFor = other;
				else if (current is WaitForEndOfFrame)
					_endOfFrame = true;
				_resumeFrame = Time.frameCount + 1;
				_resumeTime = current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
				if (current is Coroutine done && done.Done)
					continue;
				return;
			}
		}

		internal static void RunReady(bool endOfFrame)
		{
			foreach (Coroutine coroutine in Running.ToList())
			{
				if (!coroutine.Done && coroutine.Ready(endOfFrame))
					coroutine.Step();
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;

		public WaitWhile(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting => _predicate();
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting => !_predicate();
	}
}
