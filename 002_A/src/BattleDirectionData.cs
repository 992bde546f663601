/*
 * Holds per-combat-type camera and staging settings that the battle director loads from resources.
 * Inspector-set fields are exposed through read-only properties, and some of those properties
 * create an empty holder or list on first read so they never return null. After loading, AfterLoad
 * runs once so every effect holder can finish its setup, including the holder in each starting
 * camera setting. Camera profiles come from a CameraProfileList once it is initialized, and
 * otherwise from three single-profile fields. RageMode chooses which of the paired frame counts
 * applies.
 */
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SituationDirectionData {
	public bool ZoomWhenFlock;

	/// <summary>
	/// These are inspector-tuned zoom values. ZoomDefaultSize defaults to 120 and 150, which lie
	/// between the 90 zoom-in size and the 180 zoom-out size.
	/// </summary>
	public Vector2 ZoomInFactor = Vector2.one;
	public Vector2 ZoomOutFactor = Vector2.one;
	public int ZoomEaseInFrame = 20;

	public float ZoomInSize = 90f;
	public float ZoomOutSize = 180f;
	public Vector2 ZoomDefaultSize = new Vector2(120, 150);
}

[Serializable]
public class SlideDirectionData {
	/// <summary>
	/// Done is excluded from serialization, so it is false after every load and only carries
	/// runtime state.
	/// </summary>
	[NonSerialized] public bool Done;
	public bool SyncWithTimescale;
	public float SlideStartTime = 5.0f;
	public float SlideTime = 30.0f;
	public bool SlideUntilEndTime = true;
	public float SlideEndTime = 35.0f;
	/// <summary>
	/// Range only limits the inspector slider to 0..1; a value set from code is not clamped by it.
	/// </summary>
	[Range(0f, 1f)] public float SlideFactor = 1f;
	public bool Increase = true;
}

[Serializable]
public class BattleDirectionData : MonoBehaviour, ISerializableData {
  [SerializeField] string dataId;
  [SerializeField] string comment;

	[SerializeField] string _cameraHolderName;
	public string CameraHolderName { get { return _cameraHolderName; } }

	[SerializeField] CombatTypes _combatType;
	[SerializeField] int _heroId;	
	[SerializeField] List<CameraAnimationSetting> _startingCameraSettings;

	/// <summary>
	/// GetProfile and GetProfilesCount still read the three obsolete fields as their fallback when
	/// cameraProfiles is not initialized, so removing the fields changes results for any asset
	/// whose list was never initialized.
	/// </summary>
	[Obsolete("CameraProfileList로 대체")]
	[SerializeField] CameraProfile _readyCameraProfile;
	[Obsolete("CameraProfileList로 대체")]
	[SerializeField] CameraProfile _endingCameraProfile;
	[Obsolete("CameraProfileList로 대체")]
	[SerializeField] CameraProfile _imGameCameraProfile;
	[SerializeField] CameraProfileList cameraProfiles;

	[SerializeField] EffectDataHolder _closingEffects;
  [SerializeField] EffectDataHolder _focusOnEffects;
	[SerializeField] EffectDataHolder _startingEffects;

	/// <summary>
	/// The flag is stored negated, so the default false makes MoveEndingPosition report true.
	/// </summary>
	[SerializeField] bool _dontMoveEndingPosition;
	[SerializeField] bool _disableEndingCamera;
	[SerializeField] bool _disableWinningPose;
	[SerializeField] bool _disableDefeatedPose;
	[SerializeField] bool _willNotHideOthers;
	[SerializeField] bool _willNotResetActors;
	[SerializeField] bool _willNotCleanupEffects;
	[SerializeField] bool _willNotCleanupRightTeamConditionEffect;
	[SerializeField] bool _disableEndingIdleBehavior;
	[SerializeField] bool _dontShowHudsWhenStart;
	[SerializeField] bool _willStartingUIAnimation;
	[SerializeField] bool _willPlayIdleEffects;

	[SerializeField] EffectDataHolder _idleEffects;

	[SerializeField] bool _centerInterpolation = false;
	[SerializeField] bool _modifyViewportCenter = false;
	[SerializeField] bool _willFocusFinalOneToOneFocus = false;
	[SerializeField] FiducialTypes _fiducialType = FiducialTypes.Position;
	[SerializeField] bool _isEnabledThumbnailFocus = false;
	[SerializeField] bool _isEnabledDrag = false;
	[SerializeField] CameraEffectData _thumbnailCameraEffectData;
	[SerializeField] CameraEffectData _dragCameraEffectData;
	[SerializeField] bool _waitForAnimation;
	[SerializeField] bool _cleanUpCameraEffectsWhenTheBattleFinished = false;

	[SerializeField] CameraDirectionDataList _cameraDirections;
	[SerializeField] SituationDirectionData _situationDirection;

	[SerializeField] int _closingExtraFrames = 60;
	[SerializeField] TeamSide _endingTeam = TeamSide.Left;
	[SerializeField] Vector3 _endingPosition = Vector3.zero;
	[SerializeField] Vector3 _endingRotation = Vector3.zero;
	[SerializeField] int _endingFrames = 180;
	[SerializeField] int _endingWaitFrames = 60;
	[SerializeField] int _hudFrame = -1;
	[SerializeField] int _hudFrameRage = -1;
	[SerializeField] int _startingCameraExtraFrames = 5;
	[SerializeField] int _startingCameraExtraFramesForRage = 5;
	[SerializeField] int _waitingForBattleFrames = 5;
	[SerializeField] int _waitingForBattleFramesForRage = 5;

	[SerializeField] float _idleThresholdTime = 1.5f;

	[SerializeField] FocusTargetTypes _focusTarget = FocusTargetTypes.Anyone;
  [SerializeField] Vector3 _viewportCenter = new Vector3(0.5f, 0.5f, 1f);
  [SerializeField] Vector3 _fiducialPosition = Vector3.zero;

  public BattleDirectionData() {
  }

  /// <summary>
  /// Creates the four effect holders but leaves _startingCameraSettings null;
  /// StartingCameraSettings creates that list on its first read.
  /// </summary>
  public BattleDirectionData(CombatTypes combatType) {
    _combatType = combatType;
    _closingEffects = new EffectDataHolder();
    _focusOnEffects = new EffectDataHolder();
    _idleEffects = new EffectDataHolder();
    _startingEffects = new EffectDataHolder();
  }

  public string DataId {
    get {
      return dataId;
    }
    set {
      dataId = value;
    }
  }

  public string Comment {
    get {
      return comment;
    }
    set {
      comment = value;
    }
  }

  public CombatTypes CombatType {
    get {
      return _combatType;
    }
    set {
      _combatType = value;
    }
  }

  public int HeroId {
    get {
      return _heroId;
    }
    set {
      _heroId = value;
    }
  }
  
  public List<CameraAnimationSetting> StartingCameraSettings {
	get {
		// A null field, for example from an asset saved without the list, is replaced by an empty
		// list that is stored back, so later reads and additions share one list.
		if(_startingCameraSettings == null) {
			_startingCameraSettings = new List<CameraAnimationSetting>();
		}
		return _startingCameraSettings;
	}
  }

	public EffectDataHolder ClosingEffects {
		get {
			if(_closingEffects == null) {
				_closingEffects = new EffectDataHolder();
			}
			return _closingEffects;
		}
	}
	
	public EffectDataHolder FocusOnEffects {
		get {
			if(_focusOnEffects == null) {
				_focusOnEffects = new EffectDataHolder();
			}
			return _focusOnEffects;
		}
	}
	
	public EffectDataHolder StartingEffects {
		get {
			if(_startingEffects == null) {
				_startingEffects = new EffectDataHolder();
			}
			return _startingEffects;
		}
	}

	public int ClosingExtraFrames {
		get {
		  return _closingExtraFrames;
		}
	}

	public TeamSide EndingTeam {
		get {
		  return _endingTeam;
		}
	}

	/// <summary>
	/// Example: with _dontMoveEndingPosition set to true, this returns false.
	/// </summary>
	public bool MoveEndingPosition {
		get {
		  return !_dontMoveEndingPosition;
		}
	}
	
	public Vector3 EndingPosition {
		get {
		  return _endingPosition;
		}
	}
	
	public Vector3 EndingRotation {
		get {
		  return _endingRotation;
		}
	}
	
	public int EndingFrames {
		get {
		  return _endingFrames;
		}
	}
	
	public int EndingWaitFrames {
		get {
		  return _endingWaitFrames;
		}
	}
	
	public bool DisableEndingCamera {
	get {
		return _disableEndingCamera;
	  }
	}

  public bool DisableWinningPos {
    get {
      return _disableWinningPose;
    }
  }

  public bool DisableDefeatedPose {
    get {
      return _disableDefeatedPose;
    }
  }
  
  public bool WillNotHideOthers {
    get {
      return _willNotHideOthers;
    }
  }

  public bool WillNotResetActors {
    get {
      return _willNotResetActors;
    }
  }

	public bool WillNotCleanupEffects {
		get {
			return _willNotCleanupEffects;
		}
	}

	public bool WillNotCleanupRightTeamConditionEffect {
		get {
			return _willNotCleanupRightTeamConditionEffect;
		}
	}
	
  public bool DisableEndingIdleBehavior {
    get {
      return _disableEndingIdleBehavior;
    }
  }

  public bool DontShowHudsWhenStart {
    get {
      return _dontShowHudsWhenStart;
    }
  }

  public int HudFrame {
    get {
      return _hudFrame;
    }
  }

	public int HudFrameRage {
		get {
		return _hudFrameRage;
		}
	}

	/// <summary>
	/// RageMode is an auto-property, which Unity does not serialize, so it is false after load
	/// until runtime code sets it. HudFrame and HudFrameRage are separate properties that this flag
	/// does not switch.
	/// </summary>
	public bool RageMode { get; set; }
	public int StartingCameraExtraFrames {
		get {
			// Example: with RageMode true this returns _startingCameraExtraFramesForRage. Both
			// fields default to 5, so the switch has no effect until one of them is edited.
			return RageMode ? _startingCameraExtraFramesForRage : _startingCameraExtraFrames;
		}
	}
	public int WaitingForBattleFrames {
		get {
			return RageMode ? _waitingForBattleFramesForRage : _waitingForBattleFrames;
		}
	}

	public bool WillStartUIAnimation {
		get {
			return _willStartingUIAnimation;
		}
	}

	public bool WillPlayIdleEffects {
		get {
			return _willPlayIdleEffects;
		}
	}

	public EffectDataHolder IdleEffects {
		get {
			if(_idleEffects == null) {
				_idleEffects = new EffectDataHolder();
			}
			return _idleEffects;
		}
	}

	public float IdleThresholdTime {
		get {
			return _idleThresholdTime;
		}
	}

	public enum FocusTargetTypes {
		None,
		Anyone,
		LeftTeamAnyone,
		RightTeamAnyone,
		LeftTeamCenter,
		AliveHeroesCenter,
	}

	public FocusTargetTypes FocusTarget {
		get {
			return _focusTarget;
		}
	}

	public bool CenterInterpolation {
		get {
		  return _centerInterpolation;
		}
	}

	public bool ModifyViewportCenter {
		get {
			return _modifyViewportCenter;
		}
	}

	public Vector3 ViewportCenter {
		get {
		  return _viewportCenter;
		}
	}

	public bool WillFocusFinalOneToOneFocus {
		get {
			return _willFocusFinalOneToOneFocus;
		}
	}

  public enum FiducialTypes {
    Position,
    Target,
  }
  public FiducialTypes FiducialType {
    get {
      return _fiducialType;
    }
  }

  public Vector3 FiducialPosition {
    get {
      return _fiducialPosition;
    }
  }

  public bool IsEnabledThumbnailFocus {
    get {
      return _isEnabledThumbnailFocus;
    }
  }

  public bool IsEnabledDrag {
    get {
      return _isEnabledDrag;
    }
  }

	public CameraEffectData ThumbnailCamearaEffectData {
		get {
			return _thumbnailCameraEffectData;
		}
	}

	public CameraEffectData DragCameraEffectData {
		get {
			return _dragCameraEffectData;
		}
	}

	public bool WaitForAnimation {
		get {
			return _waitForAnimation;
		}
	}

  public bool CleanUpCameraEffectsWhenTheBattleFinished {
    get {
      return _cleanUpCameraEffectsWhenTheBattleFinished;
    }
  }

  public CameraDirectionDataList CameraDirections {
	  get {
		  return _cameraDirections;
	  }
  }

  /// <summary>
  /// Returns null when no list is assigned; otherwise
  /// CameraDirectionDataList.GetCameraDirectionData decides which entry is returned.
  /// </summary>
  public CameraDirectionData CameraDirection {
	  get {
		  if(_cameraDirections != null) {
			return _cameraDirections.GetCameraDirectionData();
		  }
		  return null;
	  }
  }

  public SituationDirectionData SituationDirection {
	  get {
		  if(_situationDirection == null) {
			  _situationDirection = new SituationDirectionData();
		  }
		  return _situationDirection;
	  }
  }

	/// <summary>
	/// Returns null when the name is empty or when ResourceWrapper finds no GameObject under it.
	/// Otherwise each call instantiates a new copy of the prefab, and this class keeps no reference
	/// to it.
	/// </summary>
	public GameObject LoadCameraObject() {
		if(string.IsNullOrEmpty(_cameraHolderName)) {
			return null;
		}
		GameObject prefab = null;
		prefab = ResourceWrapper.Load<GameObject>(_cameraHolderName);
		if(prefab == null) {
			return null;
		}
		GameObject clone = Instantiate(prefab) as GameObject;
		return clone;
	}

	/// <summary>
	/// When cameraProfiles is initialized, index picks an entry from that state's list, and an
	/// index past the end yields null. Otherwise index is ignored: GetProfile(Ending, 3) returns
	/// _endingCameraProfile, and any state other than Ready, InBattle and Ending yields null.
	/// </summary>
	public CameraProfile GetProfile(CombatReplayState state, int index) {
		if(cameraProfiles.Initialized) {
			return cameraProfiles.GetProfile(state, index);
		}
		//Compatibility
		switch(state) {
			case CombatReplayState.Ready:
				return _readyCameraProfile;
			case CombatReplayState.InBattle:
				return _imGameCameraProfile;
			case CombatReplayState.Ending:
				return _endingCameraProfile;
			default: return null;
		}
	}

	/// <summary>
	/// The fallback count of 1 matches GetProfile ignoring index in fallback mode, so a loop from 0
	/// up to this count reads the single obsolete profile exactly once.
	/// </summary>
	public int GetProfilesCount(CombatReplayState state) {
		if(cameraProfiles.Initialized) {
			return cameraProfiles.GetProfilesCount(state);
		}
		//Compatibility
		return 1;
	}

	public void UpdateVersion() {
  }

  public void SetModified(bool modified) {
  }

  /// <summary>
  /// Uses the fields directly rather than the lazy properties, so the settings list and all four
  /// holders must be non-null when this runs. BattleDirector calls it once, right after loading the
  /// asset.
  /// </summary>
  public void AfterLoad() {
		foreach(CameraAnimationSetting setting in _startingCameraSettings) {
			setting.Holder.AfterLoad();
		}
		_startingEffects.AfterLoad();
		_closingEffects.AfterLoad();
		_focusOnEffects.AfterLoad();
		_idleEffects.AfterLoad();
  }

  public void BeforeSave() {
  }

  /// <summary>
  /// BattleDirector matches its cached entries against this id.
  /// </summary>
  public string GetDataId() {
    return DataId;
  }
}
