/*
 * Serializable visual settings for one HeroStatus: an animation name, play type and blend frame
 * count, a flag for inheriting common data, and an EffectDataHolder whose list and search calls
 * this class forwards.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using UnityEngine;

[Serializable]
public class StatusVisualData {
	[SerializeField] private HeroStatus _statusType;

	[SerializeField] private string _animationName;
	[SerializeField] private AnimationPlayType _animationPlayType;
	[SerializeField] private int _animationBlendFrameNumber;
	/// <summary>
	/// There is no setter, so only serialized data changes this value.
	/// </summary>
	[SerializeField] private bool _inheritCommon = false;
	
	[SerializeField] private EffectDataHolder _holder;

	public StatusVisualData(HeroStatus statusType) {
		this._statusType = statusType;
		this._holder = new EffectDataHolder();
	}

	public HeroStatus StatusType {
		get { return _statusType; }
		set { _statusType = value; }
	}

	public string StatusName {
		// The name is the enum member's ToString text.
		get { return _statusType.ToString(); }
	}

	public string AnimationName {
		get { return _animationName; }
		set { _animationName = value; }
	}

	public AnimationPlayType AnimationPlayType {
		get { return _animationPlayType; }
		set { _animationPlayType = value; }
	}

	public int AnimationBlendFrameNumber {
		get { return _animationBlendFrameNumber; }
		set { _animationBlendFrameNumber = value; }
	}

	public bool InheritCommon {
		get { return _inheritCommon; }
	}

	public EffectDataHolder Holder {
		get {
			// Recreated on demand when the serialized field is null, so FindAll, Exists and
			// AfterLoad always get a holder.
			if (_holder == null) {
				_holder = new EffectDataHolder();
			}
			return _holder;
		}
	}

	public List<EffectData> EffectDataList {
		get { return _holder.EffectDataList; }
	}

	public List<EffectData> GetEffectDataListAll(Predicate<EffectData> match) {
		return Holder.FindAll(match);
	}

	public bool Exists(Predicate<EffectData> match) {
		return Holder.Exists(match);
	}

	/// <summary>
	/// Forwards post-load setup to the holder.
	/// </summary>
	public void AfterLoad() {
		Holder.AfterLoad();
	}
}
