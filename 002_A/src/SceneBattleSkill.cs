/*
 * Runs a battle that plays one hero's skill preset. Start reads the caster hero, skin and skill
 * slot from GamePlayer, finds the preset, and replaces the current match setting with one built
 * for that preset. It then runs base.Start and wires the logic, background, actor, camera and UI
 * components, plus the sub-scenes, starting in Preparing. Skill buttons route through
 * OnSkillPresetRequest, which swaps in another slot's preset only after the running one reports
 * completion. On finish the scene returns to the previous scene; on destroy it queues popups for
 * the next scene to open.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using A;

public class SceneBattleSkill : SceneBattle
{
    public override BattleUIComponent UIComponent { get { return uiComponent; } }

    private BattleSkillUIComponent uiComponent;
    private SkillPreset currentPreset;
    private MatchSetting currentMatchSetting;

    protected override void Awake()
    {
        base.Awake();
        this.uiComponent = this.gameObject.GetComponentInChildren<BattleSkillUIComponent>();
    }

    protected override void Start()
    {
        // If no preset matches the hero and slot, the exception is thrown before base.Start runs,
        // so the scene is never set up.
        int casterHeroId = GamePlayer.Instance.SkillPresetCasterHeroId;
        int casterSkinId = GamePlayer.Instance.SkillPresetCasterSkinId;
        SkillSlots slot = GamePlayer.Instance.SkillPresetCastingSkill;
        var preset = SkillPresetRepository.Instance.Find(casterHeroId, slot);

        if (preset == null)
        {
            throw new Exception(string.Format("cannot find skillpreset {0} / {1}", casterHeroId, slot));
        }

        // A skin id of 0 uses the overload without a skin; any other value is passed through.
        if (casterSkinId == 0)
        {
            GamePlayer.Instance.CurrentMatchSetting
                = GamePlayer.Instance.CurrentMatchSetting.CreateSkillMatchSetting(preset);
        }
        else
        {
            GamePlayer.Instance.CurrentMatchSetting
                = GamePlayer.Instance.CurrentMatchSetting.CreateSkillMatchSetting(preset, casterSkinId);
        }

        // base.Start runs only after GamePlayer's match setting has been replaced, and Initialize
        // then receives that replaced setting.
        base.Start();
        this.Initialize(preset, GamePlayer.Instance.CurrentMatchSetting);
    }

    protected override IEnumerator OnFinish(float seconds)
    {
        // Waits a fixed 0.3 seconds before going back to the previous scene.
        yield return new WaitForSeconds(0.3f);
        SceneManager.Instance.GoPrevScene();
    }

    private void Initialize(SkillPreset preset, MatchSetting setting)
    {
        this.currentPreset = preset;
        this.currentMatchSetting = setting;

        // Logic is initialized first because the camera below reads Battle.BattleGroundData from
        // the logic component.
        this.LogicComponent.InitializeSkillPreset(this, this.currentMatchSetting, this.currentPreset);
        this.BackgroundComponent.InitializeSkillPreset(this);
        this.ActorComponent.InitializeSkillPreset(this, this.currentMatchSetting);

        this.CameraComponent.Initialize(this, this.LogicComponent.Battle.BattleGroundData);

        this.uiComponent.Initialize(this, currentMatchSetting);

        // This table has no ShowCard entry, so only Preparing, InBattle, ShowEnding and None have
        // sub-scenes.
        this.subScenes = new Dictionary<BattleState, SubScene>();
        this.subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
        this.subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
        this.subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
        this.subScenes.Add(BattleState.None, new NullSubScene());

        this.BattleState = BattleState.Preparing;
    }

    public override string GetBackgroundId()
    {
        return GetDefaultBackgroundId(MatchTypes.SkillPreset);
    }

    public override string GetDirectionId()
    {
        return GetDefaultDirectionId(MatchTypes.SkillPreset);
    }

    public bool CanPlayNewSkillPreset
    {
        get
        {
            return this.LogicComponent.IsPresetCompleted();
        }
    }

    /// <summary>
    /// The request is silently dropped if the running preset is not completed, if the hero has no
    /// preset for the slot, or if a metamorphed caster asks for a special or ultimate slot.
    /// </summary>
    public void OnSkillPresetRequest(SkillSlots slot)
    {
        bool isCompleted = this.LogicComponent.IsPresetCompleted();

        if (!isCompleted)
        {
            return;
        }

        var newPreset = SkillPresetRepository.Instance.Find(this.currentPreset.CasterHeroId, slot);

        if (newPreset == null)
        {
            return;
        }

        if (!IsAffordableSkillPresetRequest(newPreset))
        {
            return;
        }
        
        // The skill name shown uses ActualSkillSlot, while the affordability check looks at
        // UISkillSlot.
        this.uiComponent.ShowSkillName(newPreset.ActualSkillSlot);
        this.currentPreset = newPreset;
        // The skin comes from the caster's actor on the field. If no such actor exists, the skin
        // id is 0.
        var actor = this.ActorComponent.FindActor(x => x.HeroId == newPreset.CasterHeroId);
        int casterSkinId;
        if (actor == null)
        {
            casterSkinId = 0;
        }
        else
        {
            casterSkinId = actor.SkinId;
        }

        // Only the scene's own setting field is replaced here; GamePlayer's CurrentMatchSetting
        // keeps the setting made in Start.
        this.currentMatchSetting
            = this.currentMatchSetting.CreateSkillMatchSetting(this.currentPreset, casterSkinId);

        this.LogicComponent.ReloadSkillPreset(this.currentMatchSetting, this.currentPreset);

        // Each reload resets hit points: every left-team actor goes to 0.99 of full and every
        // right-team actor to full.
        foreach (var leftActor in this.actorComponent.LeftTeamActors)
        {
            leftActor.SetHitPointByRateForSkillPreset(0.99f);
        }

        foreach (var rightActor in this.actorComponent.RightTeamActors)
        {
            rightActor.SetHitPointByRateForSkillPreset(1f);
        }
    }

    private bool IsAffordableSkillPresetRequest(SkillPreset preset)
    {
        // Only a metamorphed actor of the caster hero blocks the request. Special and ultimate
        // slots are refused for it, while basic and Ultimate2 stay allowed.
        var actor = this.ActorComponent.FindActor(x => x.HeroId == preset.CasterHeroId && x.IsMetamorph);
        if (actor != null)
        {
            if (preset.UISkillSlot == SkillSlots.SpecialSkill || preset.UISkillSlot == SkillSlots.Ultimate)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Maps button names to slots: Button_0 is basic, Button_1 special, Button_2 ultimate and
    /// Button_3 Ultimate2. Other names, or a missing touch target, do nothing.
    /// </summary>
    public void OnSkillButton()
    {
        if (UICamera.currentTouch.current == null)
        {
            return;
        }
        string btnName = UICamera.currentTouch.current.name;
        if (!CanPlayNewSkillPreset)
        {
            return;
        }
        if (btnName == "Button_0")
        {
            var slot = SkillSlots.BasicSkill;
            this.OnSkillPresetRequest(slot);
        }
        else if (btnName == "Button_1")
        {
            var slot = SkillSlots.SpecialSkill;
            this.OnSkillPresetRequest(slot);
        }
        else if (btnName == "Button_2")
        {
            var slot = SkillSlots.Ultimate;
            this.OnSkillPresetRequest(slot);
        }
        else if (btnName == "Button_3")
        {
            var slot = SkillSlots.Ultimate2;
            this.OnSkillPresetRequest(slot);
        }
    }

    public void GoToCollection()
    {
        GoToPrevScene();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs after base.OnDestroy and queues actions for whichever scene opens next.
        RegisterPopup();
    }

    void RegisterPopup()
    {
        // The collection popup is queued only when its flag is set, and it is always registered
        // ahead of the hero info popup.
        if (GamePlayer.Instance.SkillPresetIsCollectionPopupOpen)
        {
            SceneManager.Instance.RegisterNextSceneOpenAction(() =>
            {
                SceneManager.Instance.ShowPopup<SceneCollection>(PopupType.Collection, popup => {

                    popup.Show();
                    popup.OnTabHeroes();
                });
            });
        };

        SceneManager.Instance.RegisterNextSceneOpenAction(() =>
        {
            SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>(PopupType.CollectionHero, popup => {
                int casterSkinId = GamePlayer.Instance.SkillPresetCasterSkinId;
                popup.Show();
                // A skin id of 0 opens the hero's basic info tab; any other id opens the skin tab.
                if (casterSkinId == 0)
                {
                    popup.Init(GamePlayer.Instance.SkillPresetCasterHeroId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo, null);
                }
                else
                {
                    popup.Init(GamePlayer.Instance.SkillPresetCasterHeroId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin, null);
                }
            });
        });
    }
}
