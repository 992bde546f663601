/*
 * Serializable idle-pose settings for a hero: stand and action animation names, auto-play with
 * random start and repeat intervals, and touch sound names.
 */
using UnityEngine;

[System.Serializable]
public class HeroMainPoseData 
{
	#region Serialized Field
	
	[SerializeField]
	private bool isValid;
	
	[SerializeField]
	private bool inheritParent;
	
	[SerializeField]
	private string mainStandAnimationName;
	
	[SerializeField]
	private string mainActionAnimationName;
	
	[SerializeField]
	private bool autoPlay;
	
	[SerializeField]
    private Vector2 startInterval = new Vector2(1, 2);
	
	[SerializeField]
    private Vector2 nextInterval = new Vector2(5, 8);
	
	[SerializeField]
	private int touchTimeForSound;

	[SerializeField]
    private string touchSoundName = string.Empty;

	[SerializeField]
    private string multiTouchSoundName = string.Empty;
	
	#endregion Serialized Field
	
	#region Propery

	public bool IsValid 
	{
		get
		{
			// The flag alone is not enough; both animation names must also be non-empty.
			return isValid && !string.IsNullOrEmpty(mainStandAnimationName) && !string.IsNullOrEmpty(mainActionAnimationName); 		
		}
	}
	
	public bool InheritParent 
	{
		get
		{
			return inheritParent;
		}
	}
	
	public string MainStandAnimationName 
	{
		get
		{
			return mainStandAnimationName;
		}
	}
	
	public string MainActionAnimationName 
	{
		get
		{
			return mainActionAnimationName;
		}
	}
	
	public bool AutoPlay
	{
        get
        {
            return autoPlay;
        }
	}
	
	public int StartInterval
	{
		get
		{
			// Random.Range with ints excludes the max, so the +1 makes y inclusive. The default
			// (1,2) yields 1 or 2, and the casts truncate fractional bounds.
			return Random.Range((int)startInterval.x, (int)startInterval.y + 1);
		}
	}
	
	public int NextInterval
	{
		get
		{
            // This uses the same inclusive pick, so the default (5,8) yields 5 through 8, and each
            // read draws a new value.
            return Random.Range((int)nextInterval.x, (int)nextInterval.y + 1);
		}
	}
	
	public int TouchTimeForSound
    {
        get
        {
            return touchTimeForSound;
        }
    }

	public string TouchSoundName
	{
        get
		{
            return touchSoundName;
		}
    }

	public string MultiTouchSoundName
	{
        get
		{
            return multiTouchSoundName;
		}
    }
	#endregion Propery
}
