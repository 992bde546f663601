/*
 * Serializable settings for one starting camera animation: a clip with its frame count, the frames
 * at which each team appears plus an allowed variation, an ordering flag and an effect holder.
 * BattleDirectionData.AfterLoad calls AfterLoad on each setting's Holder.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

[System.Serializable]
public class CameraAnimationSetting {
	[SerializeField] AnimationClip _cameraAnimationClip;
	[SerializeField] int _animationFrames;
	[SerializeField] int _leftTeamAppearanceFrame = 18;
	[SerializeField] int _rightTeamApperanceFrame = 38;
	[SerializeField] int _appearanceFrameVariation = 8;
	[SerializeField] bool _inSerialOrder;

	[SerializeField] EffectDataHolder _holder;
	
	public AnimationClip CameraAnimationClip {
		get { return _cameraAnimationClip; }
	}

	public int AnimationFrames {
		get { return _animationFrames; }
	}

	public int LeftTeamAppearanceFrame {
		get { return _leftTeamAppearanceFrame; }
	}

	public int RightTeamAppearanceFrame {
		get { return _rightTeamApperanceFrame; }
	}

	public int AppearanceFrameVariation {
		get { return _appearanceFrameVariation; }
	}

	public bool InSerialOrder {
		get { return _inSerialOrder; }
	}

	/// <summary>
	/// The holder is created on the first read if it is null, so this property never returns null.
	/// </summary>
	public EffectDataHolder Holder {
		get {
			if(_holder == null) {
				_holder = new EffectDataHolder();
			}
			return _holder;
		}
	}
}
