// Stand-in for Unity's MonoBehaviour, Coroutine and the yield instructions: coroutines and Invoke run by the Engine frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public MonoBehaviour()
		{
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (go == null || !go.live)
			{
				Engine.Report("error", "Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Resume();
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Engine.coroutines.ToArray())
				if (co.owner == this)
					co.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.timeD + time });
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// A running coroutine: its enumerator, what it waits for, and who waits for it.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int yieldFrame;
		internal double resumeAt;
		internal Coroutine waitFor;
		readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Resume()
		{
			if (done)
				return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				more = false;
			}
			if (done)
				return;
			if (!more)
			{
				Finish();
				return;
			}
			object y = routine.Current;
			yieldFrame = Time.frameCount;
			resumeAt = 0;
			var wait = y as WaitForSeconds;
			if (wait != null)
				resumeAt = Time.timeD + wait.seconds;
			Coroutine nested = y as Coroutine;
			if (nested == null && y is IEnumerator && !owner.destroyed)
			{
				nested = new Coroutine(owner, (IEnumerator)y);
				Engine.coroutines.Add(nested);
				nested.Resume();
			}
			if (nested != null && !nested.done)
			{
				waitFor = nested;
				nested.waiters.Add(this);
			}
		}

		void Finish()
		{
			done = true;
			Engine.coroutines.Remove(this);
			foreach (var w in waiters.ToArray())
				if (!w.done && w.waitFor == this)
				{
					w.waitFor = null;
					if (!w.owner.destroyed)
						w.Resume();
				}
			waiters.Clear();
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}
	}
}
