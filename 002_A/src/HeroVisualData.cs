/*
 * Holds per-hero visual settings edited in the inspector: lists of skill, projectile, prop, status
 * and other effect visuals, plus hit bones, scale, offsets and ultimate-skill timing. Lookups
 * search these lists linearly with List.Find or FindAll, so they return the first match or null
 * when none fits. AfterLoad has to run once the lists are filled so each entry can do its own
 * post-load step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Character;

public class HeroVisualData : MonoBehaviour, IComparable<HeroVisualData> {

	
	
	[SerializeField]
	string	_heroName;


	
	


		
	/// <summary>
	/// A bone that hits land on, found by name with a position offset; new entries default to the
	/// name "Bip001" and a zero offset.
	/// </summary>
	[Serializable]
	public class TargetBone {
		public Transform  transform;
		[SerializeField]
		public string	  name		= "Bip001";
		[SerializeField]
		public Vector3 	  offset	= Vector3.zero;
	}


	[SerializeField]
	List<SkillVisualData>	_skillEffectDataList;	

	[SerializeField]
	List<ProjectileVisualData>		_projectileEffectDataList;	

	
	[SerializeField]
	List<PropVisualData>	_propEffectDataList;	

	[SerializeField]
	List<StatusVisualData>	_statusEffectDataList;	

	[SerializeField]
	List<EtcBehaviorVisualData>	_etcEffectDataList;		// 기타 이펙트 데이터

	/// <summary>
	/// Only UpdateVersion writes this field.
	/// </summary>
	[SerializeField]
	int						_version;				// 버젼 정보

	[SerializeField]
	float					_height;				// 캐릭터 키

	[SerializeField]
	float					_defaultScale = 1.0f;		// 기본 크기

	
	[SerializeField]
	bool					_isHitBone;				// 타격 지점 변경 여부

	[SerializeField]
	List<TargetBone>		_targetBones;			// 타격 본

	[SerializeField]
	Vector3					_defaultOffset = Vector3.zero;	// 기본 위치 Offset


	[SerializeField]
	bool					_hideSaucerAlways;		// 원형 그림자 를 감추기
	[SerializeField]
	bool					_hideHpBarAlways;		// hp 바 감추기

	[SerializeField]
	bool					_stopWhenUltimateSkill;	// 필살기 사용시 Ani 정지.

	[SerializeField]
	float					_ultimateSkillTimeScale = 0.7f;

	[SerializeField]
	int						_ultimateSkillFrame = 30;

	[SerializeField]
	HeroMainPoseData		_mainPose;				// 메인 화면 포즈

	public HeroVisualData() : this(null) {
	}

	/// <summary>
	/// Each effect list gets an empty list only if it is still null, so lookups and AfterLoad can
	/// iterate without a null check; _targetBones is not created here.
	/// </summary>
	public HeroVisualData(string heroName) {
		_heroName = heroName;
				
		if (_skillEffectDataList == null)
			_skillEffectDataList	= new List<SkillVisualData>();
		if (_statusEffectDataList == null)
			_statusEffectDataList 	= new List<StatusVisualData>();
		if (_projectileEffectDataList == null)
			_projectileEffectDataList = new List<ProjectileVisualData>();
		if (_propEffectDataList == null)
			_propEffectDataList		= new List<PropVisualData>();
		if (_etcEffectDataList == null)
			_etcEffectDataList		= new List<EtcBehaviorVisualData>();
	}

	public string  HeroName {
		get { return _heroName; }
		set { _heroName = value; }
	}

	public int Version {
		get { return _version; }
	}

	/// <summary>
	/// Raises the stored version by one per call, so 3 becomes 4.
	/// </summary>
	public void UpdateVersion() {
		++_version;
	}

	public float Height {
		get { return _height; }
		set { _height = value; }
	}

	/// <summary>
	/// Falls back to 1.0 whenever the stored scale is zero or negative, so 0 or -2 reads as 1.0
	/// while 1.5 passes through.
	/// </summary>
	public float DefaultScale {
		get { return _defaultScale > 0 ? _defaultScale : 1.0f; }
	}

	public bool 	  			IsHitBone {
		get { return _isHitBone; }
	}

	/// <summary>
	/// Returns the serialized list itself, not a copy, so callers that add or remove bones change
	/// this hero's data.
	/// </summary>
	public List<TargetBone> 	TargetBoneNames {
		get { return _targetBones; }
	}

	public Vector3				DefaultOffset {
		get { return _defaultOffset; }
	}

	public bool					HideSaucerAlways {
		get { return _hideSaucerAlways; }
	}

	public bool					HideHpBarAlways {
		get { return _hideHpBarAlways; }
	}

	public bool					StopWhenUltimateSkill {
		get { return _stopWhenUltimateSkill; }
	}


	public float				UltimateSkillTimeScale {
		get { return _ultimateSkillTimeScale; }
	}

	/// <summary>
	/// The frame count is stored as an int and widened to float here, so the default 30 reads as
	/// 30.0.
	/// </summary>
	public float				UltimateSkillFrame {
		get { return _ultimateSkillFrame; } 
	}


	public HeroMainPoseData		MainPose {
		get { return _mainPose; }
	}

	
	public SkillVisualData FindSkillEffectData(Predicate<SkillVisualData> match) {
		return _skillEffectDataList.Find(match);
	}

	public List<SkillVisualData> FindAllSkillEffectData( Predicate<SkillVisualData> match ) {
		return _skillEffectDataList.FindAll(match);
	}


	/// <summary>
	/// Matches on exact, case-sensitive name equality and returns the first hit, or null if no
	/// skill has that name.
	/// </summary>
	public SkillVisualData GetSkillEffectData(string skillName) {
		return _skillEffectDataList.Find(x => x.SkillName == skillName);
	}

	public SkillVisualData GetSkillEffectData(int skillId) {
		return _skillEffectDataList.Find(x => x.SkillId == skillId);
	}

	/// <summary>
	/// Unlike the single lookup, returns every entry sharing the id in list order, or an empty list
	/// when none does.
	/// </summary>
	public List<SkillVisualData> GetSkillEffectDataAll(int skillId) {
		return _skillEffectDataList.FindAll(x => x.SkillId == skillId);
	}


	/// <summary>
	/// Both type and state must match; the first such entry wins.
	/// </summary>
	public SkillVisualData GetSkillEffectData(BehaviorTypes skillType, ActionState skillState) {
		return _skillEffectDataList.Find(x=>x.SkillType == skillType && x.ActionState== skillState);
	}

	public IEnumerable<SkillVisualData> SkillEffectDataList {
		get { return _skillEffectDataList;}
	}

	/// <summary>
	/// Copies names in list order, keeping duplicates and null names.
	/// </summary>
	public string[] GetSkillEffectDataNames() {
		List<string>	names = new List<string>();

		foreach (SkillVisualData s in _skillEffectDataList)
			names.Add(s.SkillName);
		
		return names.ToArray();
	}

	public IEnumerator GetSkillEffectDataEnumerator() {
		return _skillEffectDataList.GetEnumerator();	
	}

	public List<string> GetProjectileNames() {
		List<string> names = new List<string>();

		_projectileEffectDataList.ForEach(p => names.Add(p.ProjectileName));
		return names;
	}

	/// <summary>
	/// Orders heroes by name with String.CompareTo, so a null name on this side throws.
	/// </summary>
	public int CompareTo(HeroVisualData other) {
		return this.HeroName.CompareTo(other.HeroName);
	}

	public ProjectileVisualData GetProjecitle(string projectileName) {
		return _projectileEffectDataList.Find(ed=>ed.ProjectileName == projectileName);
	}

	public List<string> GetPropNames() {
		List<string> names = new List<string>();

		_propEffectDataList.ForEach(p=> names.Add(p.PropName));
		return names;
	}

	public PropVisualData GetProp(string propName) {
		return _propEffectDataList.Find(e=>e.PropName == propName);
	}

	public StatusVisualData GetStatusEffectData(HeroStatus status) {
		return _statusEffectDataList.Find(ed=>ed.StatusType == status);
	}

	public EtcBehaviorVisualData GetEtcEffectData(EtcBehaviorTypes etcType) {
		return _etcEffectDataList.Find(ed=>ed.EtcType == etcType);
	}

	/// <summary>
	/// Forwards AfterLoad to every entry in the five effect lists, in the order skill, status,
	/// projectile, prop, then other; target bones and the main pose are not visited.
	/// </summary>
	public void AfterLoad() {
		foreach ( SkillVisualData ed in _skillEffectDataList )
			ed.AfterLoad();
		foreach ( StatusVisualData ed in _statusEffectDataList )
			ed.AfterLoad();
		foreach ( ProjectileVisualData ed in _projectileEffectDataList )
			ed.AfterLoad();
		foreach ( PropVisualData ed in _propEffectDataList )
			ed.AfterLoad();
		foreach ( EtcBehaviorVisualData ed in _etcEffectDataList )
			ed.AfterLoad();
	}
}
