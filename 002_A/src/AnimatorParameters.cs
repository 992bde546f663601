/*
 * Keeps integer and boolean parameters for the Target animator in two dictionaries. SetInteger and
 * SetBool only record values; the values reach the animator when Apply runs, which OnEnable does
 * each time the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorParameters : MonoBehaviour
{
	public Animator		Target;
    public Dictionary<string, int> IntParams;
    public Dictionary<string, bool> BoolParams;
	
	void OnEnable()
	{
		Apply();
	}
	
	public void SetInteger(string k, int v)
	{
		if(IntParams == null)
			IntParams = new Dictionary<string, int>();
		
		// Setting the same key twice keeps only the latest value.
		if(IntParams.ContainsKey(k))
			IntParams[k] = v;
		else
			IntParams.Add(k, v);
	}
	
	public void SetBool(string k, bool v)
	{
		if(BoolParams == null)
			BoolParams = new Dictionary<string, bool>();
		
		if(BoolParams.ContainsKey(k))
			BoolParams[k] = v;
		else
			BoolParams.Add(k, v);
	}
	
	public void Apply()
	{
		if(Target != null)
		{
			if(IntParams != null)
			{
				foreach(string key in IntParams.Keys)
				{
					Target.SetInteger(key, IntParams[key]);
				}
			}
			
			if(BoolParams != null)
			{
                foreach (string key in BoolParams.Keys)
				{
					Target.SetBool(key, BoolParams[key]);
				}
			}
		}
	}
}
