/*
 * Serializable visual settings for one EtcBehaviorTypes value: whether and how to play an
 * animation, its blend frames, an inherit flag and an EffectDataHolder. Effect lookups and the
 * post-load step go to the holder, which is created on demand if the field is null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EtcBehaviorVisualData
{
	#region Serialized Field
	
	[SerializeField]
	private EtcBehaviorTypes _etcType;
	
	[SerializeField]
	private bool _dontPlayAnimation;
	
	[SerializeField]
	private string _animationName;
	
	[SerializeField]
	private AnimationPlayType _animationPlayType;
	
	[SerializeField]
	private int _animationBlendFrameNumber;
	
	[SerializeField]
	private bool _inheritCommon;

	[SerializeField]
	private EffectDataHolder _holder;
	
	#endregion Serialized Field
	
	public EtcBehaviorVisualData(EtcBehaviorTypes etcType)
	{
		_etcType = etcType;
		_holder = new EffectDataHolder();
	}
	
	#region Propery
	
	public EtcBehaviorTypes EtcType 
	{
		get
		{
			return _etcType;
		}
		set
		{
			_etcType = value;
		}
	}
	
	public string EtcName
	{
		get
		{
			// The name comes from the enum member's ToString, so renaming a member changes it.
			return _etcType.ToString();
		}
	}
	
	public bool DontPlayAnimation 
	{
		get
		{
			return _dontPlayAnimation;
		}
	}
	
	public string AnimationName 
	{
		get
		{
			return _animationName;
		}
		set
		{
			_animationName = value;
		}
	}
	
	public AnimationPlayType AnimationPlayType 
	{
		get
		{
			return _animationPlayType;
		}
		set
		{
			_animationPlayType = value;
		}
	}
	
	public int AnimationBlendFrameNumber 
	{
		get
		{
			return _animationBlendFrameNumber;
		}
		set
		{
			_animationBlendFrameNumber = value;
		}
	}
	
	public bool InheritCommon 
	{
		get
		{
			return _inheritCommon;
		}
	}
	
	public EffectDataHolder Holder
	{
		get
		{
			// The constructor also creates a holder, but this covers any instance whose field ends
			// up null.
			if (_holder == null)
			{
				_holder = new EffectDataHolder();
			}
			
			return _holder;
		}
	}
	
	public List<EffectData> EffectDataList
	{
		get
		{
			return Holder.EffectDataList;
		}
	}
	
	#endregion Propery

	#region Method
	
	/// <summary>
	/// Returns whatever the holder's FindAll yields for the predicate.
	/// </summary>
	public List<EffectData> GetEffectDataListAll(System.Predicate<EffectData> match)
	{
		return Holder.FindAll(match);
	}
	
	public bool Exists(System.Predicate<EffectData> match)
	{
		return Holder.Exists(match);
	}
	
	/// <summary>
	/// Forwards AfterLoad to the holder, creating one first if needed.
	/// </summary>
	public void AfterLoad()
	{
		Holder.AfterLoad();
	}

	#endregion Method
}
