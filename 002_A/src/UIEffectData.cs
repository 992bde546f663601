/*
 * Holds the serialized settings for an effect that acts on the battle UI. These cover an icon
 * sprite with its corner rectangle, a gray thumbnail that can be scaled, HUD visibility with a
 * BattleUIComponent HUD mode, shadow hiding, balloon text and a UI animation event type. Most
 * options pair an on/off flag with a value. CreateEffectEntry hands the whole set to a
 * UIEffectEntry. Only the four HUD properties have setters, so they are the only values other code
 * can change after load.
 */
using System;
using UnityEngine;

[Serializable]
public class UIEffectData : EffectData
{
    /// <summary>
    /// The members carry explicit numbers with gaps: 3 and 5 to 9 are not used. Serialized data
    /// stores these numbers, so renumbering a member would change what existing data refers to.
    /// </summary>
    public enum UIAnimationEventTypes
    {
        None = 0,
        GameStart = 1,
        Kill = 2,
        UltraSkill = 4,
        BossWarning = 10,
        Thumbnail = 11,
    }

    [SerializeField]
    private bool _showIcon;
    
    /// <summary>
    /// LeftTop defaults to (0,0) and RightBottom to (1,1), which together span the full unit
    /// square.
    /// </summary>
    [SerializeField]
    private Vector2 _leftTop = Vector2.zero;
    
    [SerializeField]
    private Vector2 _rightBottom = Vector2.one;
    
    [SerializeField]
    private UISprite _iconSprite;
    
    [SerializeField]
    private bool _showGrayThumbnail;
    
    [SerializeField]
    private UISprite _grayThumbnailSprite;
    
    [SerializeField]
    private bool _isScalingThumbnail;
    
    [SerializeField]
    private float _scalingSize = 2.0f;
    
    [SerializeField]
    private bool _manageHud;
    
    [SerializeField]
    private bool _showHud;
    
    [SerializeField]
    private bool _toAllHud;
    
    [SerializeField]
    private BattleUIComponent.HudMode _instantHUDMode = BattleUIComponent.HudMode.Instant;

    [SerializeField]
    private bool _hideShadow;

    [SerializeField]
    private bool _hideShadowCircle;

    [SerializeField]
    private bool _hideShadowDark;

    [SerializeField]
    private bool _hasBalloontext;

    [SerializeField]
    private string _balloonText;

    [SerializeField]
    private bool _hasUIAnimation;

    /// <summary>
    /// A new instance starts at None, the 0 member, so no event type is chosen until one is set.
    /// </summary>
    [SerializeField]
    private UIAnimationEventTypes _uiAnimationEventType;
    
    public UIEffectData() : base(EffectTypes.ui)
    {
    }
    
    public bool ShowIcon
    {
        get { return _showIcon; }
    }
    
    public Vector2 LeftTop
    {
        get { return _leftTop; }
    }
    
    public Vector2 RightBottom
    {
        get { return _rightBottom; }
    }
    
    public UISprite IconSprite
    {
        get { return _iconSprite; }
    }
    
    public bool ShowGrayThumbnail
    {
        get { return _showGrayThumbnail; }
    }
    
    public UISprite GrayThumbnailSprite
    {
        get { return _grayThumbnailSprite; }
    }
    
    public bool IsScalingThumbnail
    {
        get { return _isScalingThumbnail; }
    }
    
    public float ScalingSize
    {
        get { return _scalingSize; }
    }

    public bool ManageHud
    {
        get { return _manageHud; }
        set { _manageHud = value;  }
    }

    public bool ShowHud
    {
        get { return _showHud; }
        set { _showHud = value; }
    }

    public bool ToAllHud
    {
        get { return _toAllHud; }
        set { _toAllHud = value; }
    }
    
    public BattleUIComponent.HudMode InstantHUDMode
    {
        get { return _instantHUDMode; }
        set { _instantHUDMode = value; }
    }

    public bool HideShadow
    {
        get { return _hideShadow; }
    }

    public bool HideShadowCircle
    {
        get { return _hideShadowCircle; }
    }

    public bool HideShadowDark
    {
        get { return _hideShadowDark; }
    }

    public bool HasBalloonText
    {
        get { return _hasBalloontext; }
    }

    public string BalloonText
    {
        get { return _balloonText; }
    }

    public bool HasUIAnimation
    {
        get { return _hasUIAnimation; }
    }

    public UIAnimationEventTypes UIAnimationEventType
    {
        get { return _uiAnimationEventType; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new UIEffectEntry(this, source, target, option);
    }
}
