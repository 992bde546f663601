/*
 * A battle HUD portrait for one hero actor. Initialize binds it to an actor, resets the per-hero
 * state, moves the status event subscription to the new actor and draws the fixed parts: texture,
 * grade frame, condition and ace marker. On each logic tick, ApplyLogicUpdate refreshes the hit
 * point bar, switches the danger tween and hides a timed crosshair once its frame has passed.
 * Status events switch the dead look and the crowd-control icon. A click either sends a target
 * message during card target selection or makes the camera follow the hero.
 */
using UnityEngine;
using System;
using System.Collections;

using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Character;
using System.Collections.Generic;

public class HeroPortrait : MonoBehaviour
{
    private const int MaxKillMarkCount = 5;

    /// <summary>
    /// Prefix for ResourceWrapper.Load paths; with a skin textureDir of "Knight" the portrait loads
    /// from "Textures/HeroUI/Knight/thumb".
    /// </summary>
    private static string heroPortraitPath = "Textures/HeroUI/";

    [SerializeField]
    protected UITexture Portrait;
    [SerializeField]
    private TweenColor PortraitDangerTween;
    [SerializeField]
    private Shader NormalShader;
    [SerializeField]
    protected Shader DeadShader;
    [SerializeField]
    private UIProgressBar HitPointBar;
    [SerializeField]
    protected UISprite Grade;
    [SerializeField]
    private UISprite Condition;
    [SerializeField]
    private UISprite Status;
    [SerializeField]
    private TweenScale StatusTween;
    [SerializeField]
    private UISprite KillCount;
    [SerializeField]
    private TweenScale KillCountTween;
    [SerializeField]
    private UISprite CrossHair;
    [SerializeField]
    private TweenScale CrossHairTween;
    [SerializeField]
    private UISprite AceMarker;
    [SerializeField]
    private UISprite Arrow;
    [SerializeField]
    private TweenPosition ArrowTween;
    [SerializeField]
    private UISprite Screen;

    public EntityId OwnerId { get; private set; }
    /// <summary>
    /// Set on every ApplyLogicUpdate rather than in Initialize; OnClick reads it for the target
    /// message and the camera follow.
    /// </summary>
    private HeroActor targetActor;

    private int killMarkCount;
    /// <summary>
    /// Lets UpdateDangerSignal call TurnOnDanger and TurnOffDanger only when the state changes, so
    /// the tween is not restarted every tick.
    /// </summary>
    private bool isDangerSignalOn;

    public bool IsDead;

    private SceneBattle ParentScene;
    /// <summary>
    /// Last status added; actor_StatusRemoved checks it and is not changed by removals, so it stays
    /// Dead after a revival until the next add.
    /// </summary>
    private HeroStatus currentShowingStatus;
    /// <summary>
    /// Frame after which ApplyLogicUpdate hides the crosshair; 0 means there is no timed hide.
    /// </summary>
    private int crossHairFinishFrame;
    /// <summary>
    /// Kept so a later Initialize can unsubscribe from the previous actor before subscribing to the
    /// new one.
    /// </summary>
    private HeroActor subscribedActor;

    void Awake()
    {
        // The portrait stays hidden until Initialize finishes and activates it.
        gameObject.SetActive(false);
        var portraitWidget = gameObject.GetComponent<UIWidget>();
        if (portraitWidget != null)
        {
            portraitWidget.depth = 22;
        }
    }


    public virtual void Initialize(HeroActor actor, SceneBattle parentScene, bool bAce = false)
    {
        // A null actor leaves every field and the visibility unchanged.
        if (actor == null)
        {
            return;
        }

        OwnerId = actor.EntityId;
        ParentScene = parentScene;

        // The same portrait can be reused for another actor, so the per-hero counters and flags
        // start fresh.
        killMarkCount = 0;
        isDangerSignalOn = false;
        IsDead = false;
        crossHairFinishFrame = 0;

        // Handlers of the previously shown actor are removed before the new actor is subscribed.
        if (subscribedActor != null)
        {
            subscribedActor.StatusAdded -= actor_StatusAdded;
            subscribedActor.StatusRemoved -= actor_StatusRemoved;
        }
        actor.StatusAdded += actor_StatusAdded;
        actor.StatusRemoved += actor_StatusRemoved;
        subscribedActor = actor;

        // Undoes a dead or exiled shader left over from the previous actor.
        Portrait.shader = NormalShader; 
        if( Screen != null )
        {
            Screen.gameObject.SetActive(false);
        }
        if( Grade != null )
        {
            Grade.gameObject.SetActive(true);
        }
        HideCrossHair();

        // DrawPortrait throws when the skin is unknown. The throw comes after the event
        // subscription but before the final SetActive(true), so the portrait stays hidden.
        DrawPortrait(actor);
        DrawGradeFrame(actor.Grade);
        DrawCondition(actor.Condition);
        DrawAceMarker(bAce);

        SetVisibleStatusIcon(false);
        InitKillMark();
        UpdateHitPointBar(actor.HitPointRate);

        if (PortraitDangerTween != null)
            PortraitDangerTween.enabled = false;

        gameObject.SetActive(true);
    }

    public void ApplyLogicUpdate(HeroActor actor, int curFrame)
    {
        // In ApplyLogicUpdate, the danger check turns on for rates strictly between 0 and 0.3. For
        // example, 0.25 turns it on, while 0.3 or 0 turn it off.
        UpdateHitPointBar(actor.HitPointRate);
        UpdateDangerSignal(actor.HitPointRate);
        targetActor = actor;

        // Strictly greater: after ShowCrossHair(100, 30) the finish frame is 130, and the
        // crosshair is hidden on the first update with frame 131.
        if( crossHairFinishFrame > 0 && curFrame > crossHairFinishFrame)
        {
            HideCrossHair();
        }
    }

    public void IncreaseKillCount()
    {
        // The count is reset only by Initialize. With a count of 3 the sprite is
        // "Battle_Icon/KillCount_03".
        ++killMarkCount;

        KillCount.gameObject.SetActive(true);
        string spriteName = "Battle_Icon/KillCount_0" + killMarkCount.ToString();
        NGUIService.SetUISprite("BattleUI", spriteName, KillCount);
        KillCount.MakePixelPerfect();

        // The tween restarts from the beginning so every kill replays the pop, even one that comes
        // mid-animation.
        KillCountTween.ResetToBeginning();
        KillCountTween.PlayForward();
    }

    public void OnClick()
    {
        // During card target selection, a message is sent only for a living hero whose collider is
        // enabled. The method returns in every case here, so the camera never moves in this state.
        if (ParentScene.BattleState == BattleState.CardTargetSelect)
        {
            if ( !IsDead && targetActor.gameObject.GetComponent<BoxCollider>().enabled )
            {
                MessagingSystem.Instance.TriggerMessage(new HeroPortraitClickedMessage(targetActor.EntityId));
            }
            return;
        }

        // The camera controller is looked up in the scene on each click; if none exists, the click
        // does nothing.
        var cameraController = FindObjectOfType<CameraController>();
        if (cameraController != null)
            cameraController.SetFollowTarget(targetActor);
    }


    private void DrawPortrait(HeroActor actor)
    {
        // The loaded texture is also stored on the actor, so other code can reuse the same
        // thumbnail.
        SkinClientCSV skin = SkinClientRepository.Instance.Find(actor.SkinId);
        if (null == skin)
        {
            throw new ArgumentException();
        }
        string portraitFile = skin.textureDir + "/thumb";

        Portrait.mainTexture = ResourceWrapper.Load(heroPortraitPath + portraitFile) as Texture;
        actor.PortraitTexture = Portrait.mainTexture;
    }

    protected virtual void DrawGradeFrame(int grade)
    {
        if (Grade != null)
        {
            // Grade 4 gives "Battle_Base/ItemGradeFrame_04".
            string spriteName = "Battle_Base/ItemGradeFrame_0" + grade.ToString();
            NGUIService.SetUISprite("BattleUI", spriteName, Grade);
        }
    }

    private void DrawCondition(HeroCondition condition)
    {
        if (Condition != null)
        {
            // The enum value is padded to two digits: 3 gives "Condition_03" and 12 gives
            // "Condition_12".
            string spriteName = "Battle_Icon/Condition_" + ((int)condition).ToString("D2");
            NGUIService.SetUISprite("BattleUI", spriteName, Condition);
        }
    }

    private void DrawAceMarker(bool bOn)
    {
        if( AceMarker != null )
        {
            AceMarker.gameObject.SetActive(bOn);
        }
    }

    private void InitKillMark()
    {
        if (KillCount != null)
        {
            KillCount.gameObject.SetActive(false);
        }
    }

    protected void actor_StatusAdded(object sender, Battle.StatusAddedEventArgs e)
    {
        // Recorded before branching, so a Dead entry here later makes actor_StatusRemoved skip
        // icon hiding for other statuses.
        currentShowingStatus = e.Status;

        if (e.Status == HeroStatus.Dead)
        {
            IsDead = true;
            // Danger goes off first, so the tween stops and the color returns to white before the
            // dead shader and screen are applied.
            if (isDangerSignalOn)
            {
                TurnOffDanger();
            }
            Portrait.shader = DeadShader;

            HideCrossHair();

            if( Screen != null )
            {
                Screen.gameObject.SetActive(true);
            }
            if( Status != null )
            {
                Status.gameObject.SetActive(false);
            }

            if( Grade != null )
            {
                Grade.gameObject.SetActive(false);
            }
        }
        else
        {
            // StartCoroutine needs an active object, so a non-dead status that arrives while the
            // portrait is hidden changes nothing on screen.
            if( gameObject.activeInHierarchy )
                StartCoroutine(SetVisibleIcon(e.Status, true));
        }
    }

    protected void actor_StatusRemoved(object sender, Battle.StatusChangedEventArgs e)
    {
        // Removing Dead reverses every change the Dead branch of actor_StatusAdded made, except
        // the danger tween, which ApplyLogicUpdate turns back on if needed.
        if (e.Status == HeroStatus.Dead)
        {
            IsDead = false;
            Portrait.shader = NormalShader;

            if( Screen != null )
            {
                Screen.gameObject.SetActive(false);
            }
            if( Status != null )
            {
                Status.gameObject.SetActive(true);
            }

            if( Grade != null )
            {
                Grade.gameObject.SetActive(true);
            }
        }

        // If the last added status was Dead, removing any other status does nothing, because the
        // icon is already hidden. Removing Dead hides the icon directly. Any other removal hides
        // it through the coroutine.
        if (currentShowingStatus == HeroStatus.Dead && e.Status != HeroStatus.Dead)
        {
            /* noop for dead icon remove. */
        }
        else if (e.Status == HeroStatus.Dead)
        {
            SetVisibleStatusIcon(false);
        }
        else
        {
            if( gameObject.activeInHierarchy )
                StartCoroutine(SetVisibleIcon(e.Status, false));
        }
    }

    private void UpdateDangerSignal(float hitPointRate)
    {
        if( hitPointRate < 0.3f && hitPointRate > 0 )
        {
            if (!isDangerSignalOn)
            {
                TurnOnDanger();
            }
        }
        else
        {
            if (isDangerSignalOn)
            {
                TurnOffDanger();
            }
        }
    }

    private void UpdateHitPointBar(float rate)
    {
        // The bar is written only when the value differs from the current one.
        if (HitPointBar != null && HitPointBar.value != rate)
        {
            HitPointBar.value = rate;
        }
    }

    private void TurnOnDanger()
    {
        // The tween is reset and enabled, so the flash always starts from its first color.
        PortraitDangerTween.ResetToBeginning();
        PortraitDangerTween.PlayForward();
        PortraitDangerTween.enabled = true;
        isDangerSignalOn = true;
    }

    private void TurnOffDanger()
    {
        PortraitDangerTween.enabled = false;
        // Disabling the tween can leave the portrait partway through its tint, so the color is set
        // back to white.
        Portrait.color = Color.white;
        isDangerSignalOn = false;
    }

    private void SetVisibleStatusIcon(bool turnOn)
    {
        if( Status != null )
        {
            Status.gameObject.SetActive(turnOn);
        }
    }

    /// <summary>
    /// Maps the eight crowd-control statuses to sprites "CrowdControl_01" to "_08". Any other
    /// status returns false and leaves the icon unchanged. A failed sprite set is only logged, and
    /// the method still returns true.
    /// </summary>
    private bool SetSpriteStatusIcon(HeroStatus status)
    {
        string spriteName = string.Empty;
        switch(status)
        {
            case HeroStatus.Stunned:
                {
                    spriteName = "Battle_Icon/CrowdControl_01";
                }
                break;
            case HeroStatus.Charmed:
                {
                    spriteName = "Battle_Icon/CrowdControl_02";
                }
                break;
            case HeroStatus.Silence:
                {
                    spriteName = "Battle_Icon/CrowdControl_03";
                }
                break;
            case HeroStatus.Stasis:
                {
                    spriteName = "Battle_Icon/CrowdControl_04";
                }
                break;
            case HeroStatus.Stoned:
                {
                    spriteName = "Battle_Icon/CrowdControl_05";
                }
                break;
            case HeroStatus.Entangle:
                {
                    spriteName = "Battle_Icon/CrowdControl_06";
                }
                break;
            case HeroStatus.Untargetable:
                {
                    spriteName = "Battle_Icon/CrowdControl_07";
                }
                break;
            case HeroStatus.FeebleMind:
                {
                    spriteName = "Battle_Icon/CrowdControl_08";
                }
                break;
        }

        // 상태이상 스프라이트가 없음!!!
        if (string.IsNullOrEmpty(spriteName))
        {
            return false;
        }

        if (!NGUIService.SetUISprite("BattleUI", spriteName, Status))
        {
            DebugTools.Log(string.Format("Set UI sprite failed: {0}", spriteName));
        }

        Status.MakePixelPerfect();

        return true;
    }

    /// <summary>
    /// All work runs at StartCoroutine before the single yield. Exiled reuses the dead shader
    /// instead of showing an icon, and an add shows the icon only when SetSpriteStatusIcon knows a
    /// sprite.
    /// </summary>
    IEnumerator SetVisibleIcon(HeroStatus status, bool turnOn)
    {
        if( status == HeroStatus.Exiled )
        {
            Portrait.shader = turnOn ? DeadShader : NormalShader;
        }
        else if( turnOn )
        {
            if( SetSpriteStatusIcon(status) )
            {
                SetVisibleStatusIcon(true);

                if( StatusTween != null)
                {
                    StatusTween.ResetToBeginning();
                    StatusTween.PlayForward();
                }
            }
        }
        else
        {
            SetVisibleStatusIcon(false);
        }
        yield return null;
    }

    /// <summary>
    /// Unlike ShowCrossHair, this does not touch crossHairFinishFrame, so any timed hide still
    /// applies.
    /// </summary>
    private void ShowCrossHairIcon(bool turnOn)
    {
        CrossHair.gameObject.SetActive(turnOn);
        if( turnOn && CrossHairTween != null )
        {
            CrossHairTween.ResetToBeginning();
            CrossHairTween.PlayForward();
        }
    }

    public void ShowTargetArrow(bool turnOn)
    {
        Arrow.gameObject.SetActive(turnOn);
        if (turnOn && ArrowTween != null)
        {
            ArrowTween.ResetToBeginning();
            ArrowTween.PlayForward();
        }
    }

    public void ShowAceMarker(bool turnOn)
    {
        AceMarker.gameObject.SetActive(turnOn);
    }

    public void ShowCrossHair(int startFrame = 0, int duration = 0)
    {
        CrossHair.gameObject.SetActive(true);
        // With the default arguments the finish frame is 0, so the crosshair stays until
        // HideCrossHair is called.
        crossHairFinishFrame = startFrame + duration;
        if (CrossHairTween != null)
        {
            CrossHairTween.ResetToBeginning();
            CrossHairTween.PlayForward();
        }
    }

    public void HideCrossHair()
    {
        // The crosshair is checked for null because Initialize and the death handler call this on
        // every portrait; the timer is cleared either way.
        if ( CrossHair != null )
        {
            CrossHair.gameObject.SetActive(false);
        }
        crossHairFinishFrame = 0;
    }
}
