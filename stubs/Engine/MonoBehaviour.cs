// Stand-in for the engine's MonoBehaviour and its coroutines: started by name or from an IEnumerator, waiting
// a frame (null or 0), WaitForSeconds in scaled time, or a nested coroutine; they stop
// when the GameObject is deactivated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(string _methodName)
		{
			IEnumerator routine = (IEnumerator)Host.Find(GetType(), _methodName).Invoke(this, null);
			Coroutine coroutine = StartCoroutine(routine);
			coroutine.methodName = _methodName;
			return coroutine;
		}

		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			Coroutine coroutine = new Coroutine { routine = _routine, owner = this };
			// An inactive object gets a plain log message and a Coroutine already marked done
			// here, while Unity logs this as an error and starts nothing.
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				coroutine.done = true;
				return coroutine;
			}
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(string _methodName)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == _methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float _seconds) { seconds = _seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		object waitingFor;
		float resumeAt;
		int lastFrame = -1;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (lastFrame == Time.frameCount) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
			return true;
		}

		internal void Step()
		{
			if (done) return;
			lastFrame = Time.frameCount;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Host.LogException(e);
				more = false;
			}
			if (!more)
			{
				Stop();
				return;
			}
			waitingFor = routine.Current;
			if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
		}
	}
}
