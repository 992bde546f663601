/*
 * Serializable camera-effect settings in which the Action field chooses which camera entry type
 * CreateEffectEntry builds, while the other fields are options for those entries. GetTarget
 * resolves the transform to aim at from the chosen target type, searching either the effect's
 * object or the camera. ZoomFactors rewrites its own backing field when a component is zero, so
 * reading it can change stored state. CreateThumbnailFollowEffectData builds a preset instance in
 * code rather than from serialized data.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraEffectData : EffectData
{
	public enum Actions
	{
		None,
		Move,
		LookAt,
		Zoom,
		FoV,
		Animation,
		Blur,
		Shake,
		Slider,
	}

	public enum CameraTargetTypes
	{
		bone,
		cameraTarget,
		boneName,
		positionLayer,
	}

	/// <summary>
	/// Unity stores enum fields by their integer value, so the explicit numbers (6, then 10 to 12)
	/// must stay fixed or saved effects would map to other follow types; the values 5 and 7 to 9
	/// have no member.
	/// </summary>
	public enum FollowTypes
	{
		Source,
		Target,
		[Obsolete]
		SourceToTarget,
		Between,
		TargetPosition,
		StaticPosition = 6,
		LeftTeamCenter = 10,
		RightTeamCenter,
		AliveHeroesCenter,
	}

	[SerializeField]
	int
		_cameraId;

	public int CameraId { get { return _cameraId; } set { _cameraId = value; } }

	[SerializeField]
	CameraEffectData.Actions
		_action;

	public CameraEffectData.Actions Action { get { return _action; } set { _action = value; } }

	[SerializeField]
	int
		_cameraPriority;

	public int CameraPriority { get { return _cameraPriority; } set { _cameraPriority = value; } }

	[SerializeField]
	int
		_lowerPriorityInit;

	public int LowerPriorityInit { get { return _lowerPriorityInit; } }

	/// <summary>
	/// Not marked for serialization, so it is not filled from saved data and holds only what is
	/// assigned at run time.
	/// </summary>
	int
		_lowerPriority;

	public int LowerPriority { get { return _lowerPriority; } set { _lowerPriority = value; } }

	[SerializeField]
	bool
		_willPlayAnimation;

	public bool WillPlayAnimation { get { return _willPlayAnimation; } }

	/// <summary>
	/// Saved data is keyed on this field name, so renaming it drops stored values, while the public
	/// name WillLockTarget can change freely.
	/// </summary>
	[SerializeField]
	bool
		_lockCameraTaget;

	public bool WillLockTarget { get { return _lockCameraTaget; } }

	[SerializeField]
	bool
		_willShake = false;

	public bool WillShake { get { return _willShake; } }

	[SerializeField]
	bool
		_willMotionblur = false;

	public bool WillMotionBlur { get { return _willMotionblur; } }

	[SerializeField]
	bool
		_willFOVAnimation;

	public bool WillFOVAnimation { get { return _willFOVAnimation; } }

	[SerializeField]
	bool
		_willFollowTarget;

	public bool WillFollowTarget { get { return _willFollowTarget; } set{ _willFollowTarget = value; } }

	[SerializeField]
	bool
		_willMove;

	public bool WillMove { get { return _willMove; } set{ _willMove = value; } }

	[SerializeField]
	Vector3
		_staticPosition = Vector3.zero;

	public Vector3 StaticPosition { get { return _staticPosition; } set { _staticPosition = value; } }

	[SerializeField]
	float
		_betweenWeight = 0.5f;

	public float MiddleWeight { get { return _betweenWeight; } set { _betweenWeight = value; } }

	[SerializeField]
	bool
		_backToTheInGameCameraSetting = true;

	public bool BackToTheInGameCameraSetting { get { return _backToTheInGameCameraSetting; } set { _backToTheInGameCameraSetting = value; } }

	[SerializeField]
	bool
		_zoom = false;

	public bool Zoom { get { return _zoom; } }

	[SerializeField]
	bool
		_restoreZoomOnly = false;

	public bool RestoreZoomOnly { get { return _restoreZoomOnly; } set { _restoreZoomOnly = value; } }

	[SerializeField]
	bool
		_zoomScaled;

	public bool ZoomScaled { get { return _zoomScaled; } set{ _zoomScaled = value; } }

	[SerializeField]
	float
		_zoomFactor = 1f;

	public float ZoomFactor { get { return _zoomFactor; } }

	[SerializeField]
	Vector2
		_zoomFactors = Vector2.one;

	/// <summary>
	/// If either component is zero, both are replaced by _zoomFactor and written back; for example,
	/// (0, 2) with _zoomFactor 1.5 becomes (1.5, 1.5). Nonzero pairs such as (0.8, 0.8) come back
	/// unchanged.
	/// </summary>
	public Vector2 ZoomFactors { get { if (_zoomFactors.x == 0 || _zoomFactors.y == 0) _zoomFactors = new Vector2(_zoomFactor, _zoomFactor); return _zoomFactors; } set { _zoomFactors = value; } }

	[SerializeField]
	bool
		_zoomDistance = true;

	public bool ZoomDistance { get { return _zoomDistance; } set { _zoomDistance = value; } }

	[SerializeField]
	bool
		_zoomHeight = true;

	public bool ZoomHeight { get { return _zoomHeight; } set { _zoomHeight = value; } }

	[SerializeField]
	Vector3
		_startPos;
	public Vector3 StartPosition { get { return _startPos; } set { _startPos = value; } }

	[SerializeField]
	Vector3
		_endPos;
	public Vector3 EndPosition { get { return _endPos; } set { _endPos = value; } }

	[SerializeField]
	bool
		_disableCameraOffset;

	public bool DisableCameraOffset { get { return _disableCameraOffset; } }

	[SerializeField]
	bool
		_dontLockRotation;

	public bool DontLockRotation { get { return _dontLockRotation; } set { _dontLockRotation = value; } }

	[SerializeField]
	FollowTypes
		_followType;

	public FollowTypes FollowType { get { return _followType; } set{ _followType = value; } }

	[SerializeField]
	float
		_motionBlurAmount = 0.8f;

	public float MotionBlurAmount { get { return _motionBlurAmount; } set { _motionBlurAmount = value; } }

	[SerializeField]
	bool
		_restore;

	public bool Restore { get { return _restore; } set { _restore = value; } }

	[SerializeField]
	float
		_fov = 30;

	public float FoV { get { return _fov; } set { _fov = value;} }

	[SerializeField]
	bool
		_toDefaultZoom;

	public bool ToDefaultZoom { get { return _toDefaultZoom; } }

	/// <summary>
	/// With these defaults, GetTarget searches the camera's hierarchy for a transform named
	/// MainCamera_Target.
	/// </summary>
	[SerializeField]
	CameraTargetTypes
		_cameraTargetType = CameraTargetTypes.cameraTarget;

	public CameraTargetTypes CameraTargetType { get { return _cameraTargetType; } set { _cameraTargetType = value; } }

	[SerializeField]
	string
		_cameraTargetName = "MainCamera_Target";

	public string CameraTargetName { get{ return _cameraTargetName; } }

	[SerializeField]
	string
		_boneName;

	public string BoneName { get { return _boneName; } }

	[SerializeField]
	string
		_animationName;

	public string AnimationName { get { return _animationName; } }

	[SerializeField]
	bool
		_restoreCameraLocalProfile;

	/// <summary>
	/// As with _lockCameraTaget, the saved data depends on the field name
	/// _restoreCameraLocalProfile, not on this property's name.
	/// </summary>
	public bool RestoreCameraLocalTransform { get { return _restoreCameraLocalProfile; } }

	[SerializeField]
	float
		_tilt;

	public float Tilt { get { return _tilt; } }

	[SerializeField]
	bool
		_profileLocalPosition = true;

	public bool ProfileLocalPosition { get { return _profileLocalPosition; } set { _profileLocalPosition = value; } }

	[SerializeField]
	bool
		_profileFoV;

	public bool ProfileFoV { get { return _profileFoV; } set { _profileFoV = value; } }

	// slider
	[SerializeField, Range(0f, 1f)]
	float
		_sliderFactor;

	/// <summary>
	/// The Range attribute limits the value to 0..1 only in the Inspector; the getter itself does
	/// no clamping.
	/// </summary>
	public float SliderFactor { get { return _sliderFactor; } }

	public CameraEffectData() : base(EffectTypes.camera)
	{
	}

	/// <summary>
	/// Maps each Action to its entry class; None and Shake have no case of their own and fall to
	/// the default CameraNomoveEffectEntry, as would any unlisted value.
	/// </summary>
	public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
	{
		switch (_action)
		{
			case Actions.Move :
				return new CameraFollowEffectEntry(this, source, target, option);
			case Actions.Blur :
				return new CameraBlurEffectEntry(this, source, target, option);
			case Actions.Zoom :
				return new CameraZoomEffectEntry(this, source, target, option);
			case Actions.FoV :
				return new CameraFoVEffectEntry(this, source, target, option);
			case Actions.LookAt :
				return new CameraLookAtEffectEntry(this, source, target, option);
			case Actions.Animation :
				return new CameraAnimationEffectEntry(this, source, target, option);
			case Actions.Slider :
				return new CameraSliderEffectEntry(this, source, target, option);
			default :
				return new CameraNomoveEffectEntry(this, source, target, option);
		}
	}

	/// <summary>
	/// The bone and boneName types both search go's hierarchy for _boneName, and cameraTarget
	/// searches cam's hierarchy for _cameraTargetName. positionLayer, like any other value, returns
	/// null without touching either object.
	/// </summary>
	public Transform GetTarget(GameObject go, GameObject cam)
	{
		switch (_cameraTargetType)
		{
			case CameraTargetTypes.boneName :
			case CameraTargetTypes.bone :
				return EffectService.FindTransformByName(go.transform, _boneName);
			case CameraTargetTypes.cameraTarget :
				return EffectService.FindTransformByName(cam.transform, _cameraTargetName);
		}

		return null;
	}

	/// <summary>
	/// Only the listed members are set, so Action stays None and CreateEffectEntry on this preset
	/// yields a CameraNomoveEffectEntry; the 0.8 zoom pair is nonzero, so ZoomFactors keeps it.
	/// </summary>
	public static CameraEffectData CreateThumbnailFollowEffectData(int keepFrame)
	{
		return new CameraEffectData
		{
			EaseInFrame = 8,
			KeepFrame = keepFrame,
			CameraPriority = 59,

			WillFollowTarget = true,

			// avoid conflict
			BackToTheInGameCameraSetting = false,
			RestoreZoomOnly = true,

			ZoomFactors = new Vector2(0.8f, 0.8f),
			FollowType = FollowTypes.Source,
		};
	}
}
