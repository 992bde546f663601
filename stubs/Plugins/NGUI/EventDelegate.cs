// Stand-in for NGUI's EventDelegate: a callback (a delegate, or a target's method found by name, with its parameters) that lists of handlers run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public object value;
		public Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(object val) { value = val; }
	}

	MonoBehaviour mTarget;
	string mMethodName;
	MethodInfo mMethod;
	Parameter[] mParameters;
	Callback mCallback;

	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	/// <summary>One slot for each parameter of the named method, filled by the caller before Execute.</summary>
	public Parameter[] parameters
	{
		get { return mParameters ?? (mParameters = new Parameter[0]); }
	}

	void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCallback = null;
		mMethod = null;
		// The most derived method of that name; one returning void before one that returns a value.
		for (Type t = target != null ? target.GetType() : null; t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
				if (mMethod == null || (m.ReturnType == typeof(void) && mMethod.ReturnType != typeof(void))) mMethod = m;
			}
		}
		if (mMethod == null)
		{
			if (target != null) Debug.LogError("EventDelegate: " + target.GetType() + " has no method " + methodName);
			mParameters = new Parameter[0];
			return;
		}
		ParameterInfo[] info = mMethod.GetParameters();
		mParameters = new Parameter[info.Length];
		for (int i = 0; i < info.Length; ++i) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
	}

	/// <summary>Runs the callback; false when there is nothing to run (no method, or its target is destroyed).</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			if (mCallback.Target is UnityEngine.Object && (UnityEngine.Object)mCallback.Target == null) return false;
			mCallback();
			return true;
		}
		if (mMethod == null || (!mMethod.IsStatic && mTarget == null)) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; ++i)
		{
			object v = mParameters[i].value;
			Type want = mParameters[i].expectedType;
			if (v == null && want.IsValueType) v = Activator.CreateInstance(want);
			args[i] = v;
		}
		try
		{
			mMethod.Invoke(mMethod.IsStatic ? null : mTarget, args);
		}
		catch (TargetInvocationException ex)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (ReferenceEquals(this, d)) return true;
		if (mCallback != null || d.mCallback != null) return Equals(mCallback, d.mCallback);
		return mTarget == d.mTarget && mMethodName == d.mMethodName;
	}

	public override int GetHashCode()
	{
		return mMethodName != null ? mMethodName.GetHashCode() : 0;
	}

	public override string ToString()
	{
		return (mTarget != null ? mTarget.GetType().Name + "/" : "") + mMethodName;
	}

	/// <summary>Runs each handler in the list in order; one-shot handlers are removed after they run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		foreach (EventDelegate del in copy)
		{
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
}
