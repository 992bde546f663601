/*
 * Maps an EaseTypes value to an easing delegate that turns progress t into an eased value; any
 * type not listed yields null.
 */
using UnityEngine;

public class EaseFunction {
	public delegate float Func(float t, AnimationCurve curve = null);
	
	static public EaseFunction.Func GetFunction(EaseTypes easeType)
	{
		switch (easeType)
		{
		case EaseTypes.Linear:
			return LinearFunction;
			
		case EaseTypes.QuadOut:
			return QuadOutFunction;
			
		case EaseTypes.QuartOut:
			return QuartOutFunction;
			
		case EaseTypes.Curve:
			return CurveFunction;
		}
		
		return null;
	}
	
	static private float LinearFunction(float t, AnimationCurve curve = null)
	{
		return t;
	}
	
	/// <summary>
	/// At t = 0.5 this gives 1 - 0.25 = 0.75, while QuartOut below gives 1 - 0.0625 = 0.9375.
	/// </summary>
	static private float QuadOutFunction(float t, AnimationCurve curve = null)
	{
		return 1-(1-t)*(1-t);
	}

	static private float QuartOutFunction(float t, AnimationCurve curve = null)
	{
		return 1-(1-t)*(1-t)*(1-t)*(1-t);
	}
	
	/// <summary>
	/// Needs a non-null curve, and the Curve type is the only one that reads it.
	/// </summary>
	static private float CurveFunction(float t, AnimationCurve curve = null)
	{
		return curve.Evaluate(t);
	}
}
