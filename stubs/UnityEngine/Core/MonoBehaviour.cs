// Stand-in for UnityEngine.MonoBehaviour with its coroutines (and the yield instructions) and Invoke timers, all on game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Host.Method(GetType(), methodName, 1);
			IEnumerator routine = m == null ? null : Host.Invoke(this, m, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Run(routine, methodName);
		}

		Coroutine Run(IEnumerator routine, string method)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, method = method };
			co.stack.Push(routine);
			routines.Add(co);
			Host.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.stack.LastOrDefault() == routine); }
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopAllCoroutines() { Stop(c => true); }

		void Stop(Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in routines.Where(which).ToList())
			{
				c.done = true;
				routines.Remove(c);
			}
		}

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, at = Time.now + time, rate = -1 }); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, at = Time.now + time, rate = repeatRate }); }

		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }

		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Jumps straight from 0 to 1 when the load is done, unlike Unity, which reports fractional
		/// progress while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Stored but never read, so queued loads run in the order they were requested; Unity uses
		/// priority to order pending async operations.
		/// </summary>
		public int priority { get; set; }
	}

	// A yield that holds its coroutine while keepWaiting is true (WWW derives from it).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int nextFrame;
		internal double until;
		internal Func<bool> ready;

		internal bool CanResume(bool endPhase)
		{
			if (done || owner.destroyed || endOfFrame != endPhase || Time.frameCount < nextFrame)
				return false;
			return endPhase || (Time.now >= until - 1e-6 && (ready == null || ready()));
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						owner.routines.Remove(this);
					}
					continue;
				}
				object y = top.Current;
				nextFrame = Time.frameCount + 1;
				endOfFrame = false;
				until = 0;
				ready = null;
				if (y is WaitForSeconds)
					until = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame)
				{
					endOfFrame = true;
					if (Host.phase == 1)
						nextFrame--;
				}
				else if (y is Coroutine)
					ready = () => ((Coroutine)y).done;
				else if (y is AsyncOperation)
					ready = () => ((AsyncOperation)y).isDone;
				else if (y is CustomYieldInstruction)
					ready = () => !((CustomYieldInstruction)y).keepWaiting;
				else if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				return;
			}
		}
	}
}
