/*
 * Serializable container that keeps one serialized list per concrete EffectData subclass. Unity's
 * default serialization stores a field by its declared type, so typed lists keep each subclass's
 * data where a list of the abstract base would not. AfterLoad merges all typed lists, in a fixed
 * order, into one private list and drops null entries. FindAll, Exists and EffectDataList then
 * query only that merged list. The merged list is not rebuilt on access, so AfterLoad must run
 * after loading or after any typed list changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectDataHolder
{
    [SerializeField]
    private List<ShakeCameraEffectData> _shakeCameraEffectDataList = new List<ShakeCameraEffectData>();
    [SerializeField]
    private List<NormalEffectData> _normalEffectDataList = new List<NormalEffectData>();
    [SerializeField]
    private List<FadeScreenEffectData> _fadeScreenEffectDataList = new List<FadeScreenEffectData>();
    [SerializeField]
    private List<AudioEffectData> _audioEffectDataList = new List<AudioEffectData>();
    [SerializeField]
    private List<FireProjectileEffectData> _projectileEffectDataList = new List<FireProjectileEffectData>();
    [SerializeField]
    private List<TimeScaleEffectData> _timeScaleEffectDataList = new List<TimeScaleEffectData>();
    [SerializeField]
    private List<TargetCommonEffectData> _targetCommonEffectDataList = new List<TargetCommonEffectData>();
    [SerializeField]
    private List<ScaleEffectData> _scaleEffectDataList = new List<ScaleEffectData>();
    [SerializeField]
    private List<ConditionEffectData> _conditionEffectDataList = new List<ConditionEffectData>();
    [SerializeField]
    private List<BackgroundEffectData> _backgroundEffectDataList = new List<BackgroundEffectData>();
    [SerializeField]
    private List<TransitionEffectData> _transitionEffectDataList = new List<TransitionEffectData>();
    [SerializeField]
    private List<UIEffectData> _uiEffectDataList = new List<UIEffectData>();
    [SerializeField]
    private List<AttributeEffectData> _attribEffectDataList = new List<AttributeEffectData>();
    [SerializeField]
    private List<ExtraAnimationEffectData> _extraAnimationEffectDataList = new List<ExtraAnimationEffectData>();
    [SerializeField]
    private List<CameraEffectData> _cameraEffectDataList = new List<CameraEffectData>();
    [SerializeField]
    private List<ActivatePropEffectData> _propEffectDataList = new List<ActivatePropEffectData>();
    [SerializeField]
    private List<BoneEffectData> _boneEffectDataList = new List<BoneEffectData>();
    [SerializeField]
    private List<PolymorphEffectData> _polymorphEffectDataList = new List<PolymorphEffectData>();
    [SerializeField]
    private List<ObjectAnimationEffectData> _objectAnimationEffectDataList = new List<ObjectAnimationEffectData>();
    [SerializeField]
    private List<MaterialEffectData> _materialEffectDataList = new List<MaterialEffectData>();

    /// <summary>
    /// Private and without SerializeField, so Unity does not save it; it holds only what the last
    /// AfterLoad built, or stays empty.
    /// </summary>
    private List<EffectData> _effectDataList;

    public EffectDataHolder()
    {
        _effectDataList = new List<EffectData>();
    }

    /// <summary>
    /// Effect 찾기. AfterLoad()로 한번에 목록을 만들어 놓는다. 매번 새로 완성하지 않는다.
    /// </summary>
    public List<EffectData> EffectDataList
    {
        get
        {
            // Lazily replaces a null list with an empty one so callers never receive null; an
            // empty result can also mean AfterLoad has not run yet.
            if (null == _effectDataList)
                _effectDataList = new List<EffectData>();

            return _effectDataList;
        }
    }

	/// <summary>
	/// Searches the merged list only, so results reflect the typed lists as they stood at the last
	/// AfterLoad.
	/// </summary>
	public List<EffectData> FindAll(Predicate<EffectData> match)
	{
        return _effectDataList.FindAll(match);
	}

	public bool Exists(Predicate<EffectData> match)
	{
		return _effectDataList.Exists(match);
	}

    public void AfterLoad()
    {
        // Clearing instead of appending keeps repeated AfterLoad calls from duplicating entries.
        if (null == _effectDataList)
            _effectDataList = new List<EffectData>();
        else
            _effectDataList.Clear();

        // Attribute effects go in first; this merge order is the order callers see unless they
        // sort with CompareTo.
        foreach (var a in _attribEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _shakeCameraEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _normalEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _fadeScreenEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _audioEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _projectileEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _timeScaleEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _targetCommonEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _scaleEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _conditionEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _backgroundEffectDataList)
        {
            _effectDataList.Add(a);
        }

        // UI effects are merged before transition effects, the reverse of their field declaration
        // order.
        foreach (var a in _uiEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _transitionEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _extraAnimationEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _cameraEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _propEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _boneEffectDataList)
        {
            _effectDataList.Add(a);
        }
        foreach (var a in _polymorphEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _objectAnimationEffectDataList)
        {
            _effectDataList.Add(a);
        }

        foreach (var a in _materialEffectDataList)
        {
            _effectDataList.Add(a);
        }

        // Strips null slots left in any typed list, so code iterating the merged list can skip
        // null checks.
        _effectDataList.RemoveAll(e => e == null);
    }
}
