// Stands in for the engine's MonoBehaviour: lifecycle messages, coroutines and yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() => throw new NotSupportedException();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitOn, waiter, nested;
		internal CustomYieldInstruction until;

		internal bool Ready => resumeFrame <= Time.frameCount && resumeTime <= Time.timeD
			&& ((object)waitOn == null || waitOn.done) && (until == null || !until.keepWaiting);

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Fail(e); more = false; }
			if (done) return;
			if (!more) { Finish(); return; }
			waitOn = null; until = null; resumeTime = 0;
			resumeFrame = Time.frameCount + 1;
			switch (routine.Current)
			{
				case WaitForSeconds w: resumeTime = Time.timeD + w.seconds - 1e-4; break;
				// Resumes when a later coroutine pass in this same frame reaches it, as when it
				// yielded from Start or Update before the pass; otherwise it resumes in the next
				// frame's pass, before LateUpdate. Unity resumes it after the frame is rendered,
				// after LateUpdate.
				case WaitForEndOfFrame _: resumeFrame = Time.frameCount; break;
				case Coroutine c:
					if (!c.done) { waitOn = c; c.waiter = this; }
					break;
				case CustomYieldInstruction cy:
					if (cy.keepWaiting) until = cy;
					break;
				case IEnumerator e:
					Coroutine child = owner.Begin(e, null);
					if (!child.done) { nested = waitOn = child; child.waiter = this; }
					break;
			}
		}

		internal void Finish()
		{
			if (done) return;
			done = true;
			owner.routines.Remove(this);
			Coroutine w = waiter;
			if (w != null && !w.done && w.waitOn == this)
			{
				w.waitOn = null;
				if (w.nested == this) w.nested = null;
				if (w.Ready) w.Step();
			}
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			owner.routines.Remove(this);
			nested?.Stop();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> routines = new List<Coroutine>();
		internal Action update, lateUpdate;

		internal void ResetRuntime()
		{
			awoken = started = false;
			routines = new List<Coroutine>();
			update = lateUpdate = null;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (destroyed || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + go?.name + "' is inactive!");
				return null;
			}
			return Begin(routine, name);
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return r is IEnumerator e ? StartCoroutine(e, methodName) : null;
		}

		internal Coroutine Begin(IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = this, routine = routine, name = name };
			routines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.ToArray()) if (c.name == methodName) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in routines.ToArray()) if (c.routine == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (routine.owner == this) routine.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, time));
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
	}
}
