/*
 * Holds the serialized settings for a transition effect: a movement vector, an optional target
 * position and angle with flags to use them, and whether logic placement is kept.
 * CreateEffectEntry wraps them in a TransitionEffectEntry.
 */
using System;
using UnityEngine;

[Serializable]
public class TransitionEffectData : EffectData
{
    [SerializeField]
    private bool _moveToPosition;
    
    [SerializeField]
    private bool _willRotate;

    [SerializeField]
    private bool _keepLogicPlacement;

    /// <summary>
    /// The default movement is one unit up the Y axis. Movement is the only value here with a
    /// setter, so runtime code can change it on this data object.
    /// </summary>
    [SerializeField]
    private Vector3 _movement = new Vector3(0.0f, 1.0f, 0.0f);
    
    [SerializeField]
    private Vector3 _position = Vector3.zero;

    [SerializeField]
    private Vector3 _angle = Vector3.zero;

    public TransitionEffectData() : base(EffectTypes.transition)
    {
    }
    
    public Vector3 Movement
    {
        get { return _movement; }
        set { _movement = value; }
    }

    public bool MoveToPosition
    {
        get { return _moveToPosition; }
    }
    
    public bool WillRotate
    {
        get { return _willRotate; }
    }
    
    public Vector3 Position
    {
        get { return _position; }
    }

    public Vector3 Angle
    {
        get { return _angle; }
    }

    public bool KeepLogicPlacement
    {
        get { return _keepLogicPlacement; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new TransitionEffectEntry(this, source, target, option);
    }
}
