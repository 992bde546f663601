/*
 * Stores the visual data for one skill in one action state. This includes the animation and how it
 * is played and blended, frame numbers for the hit, the area start and moving toward the target,
 * movement settings, and an EffectDataHolder of effects. An instance is identified by the skill
 * type and action state passed to the constructor; these two also form SkillName. CompareTo orders
 * instances by that name so lists of them can be sorted. Effect queries and AfterLoad go through
 * Holder, which recreates an empty holder when serialization left it null.
 */
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Character;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillVisualData : IComparable<SkillVisualData>
{
    [SerializeField]
    private SkillSlots _skillSlot;
    
    [SerializeField]
    private bool _hasCustomSkillId = false;
    
    [SerializeField]
    private int _skillId = 0;
    
    [SerializeField]
    private BehaviorTypes _skillType;
    
    [SerializeField]
    private ActionState _actionState;
    
    [SerializeField]
    private bool _dontInheritCommon;
    
    [SerializeField]
    [Obsolete]
    private int _index;
    
    [SerializeField]
    private String _animationName;
    
    [SerializeField]
    private AnimationPlayType _animationPlayType;
    
    [SerializeField]
    private int _animationBlendFrameNumber;
    
    [SerializeField]
    private int _skillHitFrame;
    
    [SerializeField]
    private int _areaStartFrame;
    
    [SerializeField]
    private bool _moveToTarget;

    [SerializeField]
    private int _moveToTargetStartFrame;

    [SerializeField]
    private int _moveToTargetFrame;

    [SerializeField]
    private bool _isMovingAction;

    [SerializeField]
    private float _movingSpeed = 10.0f;

    [SerializeField]
    private bool _hasNextState;

    [SerializeField]
    private EffectDataHolder _holder;

    /// <summary>
    /// Only the type, the state and a new holder are set here. Every frame number starts at 0, the
    /// flags start false and MovingSpeed starts at 10.
    /// </summary>
    public SkillVisualData(BehaviorTypes skillType, ActionState skillState)
    {
        _skillType = skillType;
        _actionState = skillState;
        _holder = new EffectDataHolder();
    }
    
    public SkillSlots SkillSlot
    {
        get { return _skillSlot; }
        set { _skillSlot = value; }
    }
    
    public int SkillId
    {
        get { return _skillId; }
        set { _skillId = value; }
    }
    
    public BehaviorTypes SkillType
    {
        get { return _skillType; }
        set { _skillType = value; }
    }
    
    public ActionState ActionState
    {
        get { return _actionState; }
        set { _actionState = value; }
    }
    
    public bool DontInheritCommon
    {
        get { return _dontInheritCommon; }
        set { _dontInheritCommon = value; }
    }
    
    public String SkillName
    {
        // Joins the two enum names with a dot, so type X in state Y gives "X.Y". The name changes
        // whenever SkillType or ActionState is set, which can change where the instance sorts.
        get { return _skillType.ToString() + "." + _actionState.ToString(); }
    }

    public String AnimationName
    {
        get { return _animationName; }
        set { _animationName = value; }
    }

    public AnimationPlayType AnimationPlayType
    {
        get { return _animationPlayType; }
        set { _animationPlayType = value; }
    }
    
    public int AnimationBlendFrameNumber
    {
        get { return _animationBlendFrameNumber; }
        set { _animationBlendFrameNumber = value; }
    }

    public int SkillHitFrame
    {
        get { return _skillHitFrame; }
        set { _skillHitFrame = value; }
    }
    
    public int AreaStartFrame
    {
        get { return _areaStartFrame; }
        set { _areaStartFrame = value; }
    }
    
    public bool MoveToTarget
    {
        get { return _moveToTarget; }
        set { _moveToTarget = value; }
    }

    public int MoveToTargetStartFrame
    {
        get { return _moveToTargetStartFrame; }
        set { _moveToTargetStartFrame = value; }
    }

    public int MoveToTargetFrame
    {
        get { return _moveToTargetFrame; }
        set { _moveToTargetFrame = value; }
    }
    
    public bool IsMovingAction
    {
        get { return _isMovingAction; }
        set { _isMovingAction = value; }
    }

    public float MovingSpeed
    {
        get { return _movingSpeed; }
        set { _movingSpeed = value; }
    }

    public bool HasNextState
    {
        get { return _hasNextState; }
        set { _hasNextState = value; }
    }

    public EffectDataHolder Holder
    {
        get
        {
            if (_holder == null)
                _holder = new EffectDataHolder();

            return _holder;
        }
    }

    public List<EffectData> EffectDataList
    {
        get { return Holder.EffectDataList; }
    }

    public List<EffectData> FindAll(Predicate<EffectData> match)
    {
        return Holder.FindAll(match);
    }

    public bool Exists(Predicate<EffectData> match)
    {
        return Holder.Exists(match);
    }

    /// <summary>
    /// Uses string.CompareTo, which compares by the current culture rather than by raw character
    /// codes. Two instances with the same type and state compare as equal. A null other throws,
    /// because its SkillName is read.
    /// </summary>
    public int CompareTo(SkillVisualData other)
    {
        return SkillName.CompareTo(other.SkillName);
    }

    public void AfterLoad()
    {
        Holder.AfterLoad();
    }
}
