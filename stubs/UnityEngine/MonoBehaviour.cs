// Part of the Unity engine stand-in: MonoBehaviour (coroutines, Invoke), the yield instructions and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// life-cycle bookkeeping used by EngineLoop
		internal bool awoken;
		internal bool started;
		internal bool startQueued;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (gameObjectRef == null || !gameObjectRef.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineLoop.Call(this, methodName, value, true) as IEnumerator;
			if (routine == null) return null;
			// On an inactive object this overload returns null without logging anything, while the
			// IEnumerator overload above logs an error; Unity reports the inactive object for both
			// overloads.
			if (gameObjectRef == null || !gameObjectRef.activeInHierarchy) return null;
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.Routine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.MethodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	// A running coroutine: a stack of enumerators (nested IEnumerators run inside their caller).
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal double WaitUntilTime;
		internal int StepFrame;
		internal bool Done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		internal Action onActivate;

		public bool isDone { get { return done; } }
		public float progress { get { return progressValue; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			done = true;
			progressValue = 1f;
			if (completed != null) completed(this);
		}
	}
}
