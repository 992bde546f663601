/*
 * Runs the raid battle HUD. After base initialization it binds the ally portraits to the left-team
 * actors, finds the boss squad entry and the boss hero, and sets up the boss HP slider, damage
 * label and ultimate gauge. Each logic update reads the boss actor's current HP to move the slider
 * and the total-damage label. UpdateTopPanel drains the ultimate gauge frame by frame against the
 * cooltime captured at setup. initialBossHP, bossEntityId and bossUltSkillCooltime are set in
 * Initialize and read later, so Initialize must run before the update and result methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class BattleRaidUIComponent : BattleUIComponent
{
    [SerializeField]
    private UISlider UI_RaidBossHP;
    [SerializeField]
    private UISlider UI_RaidUltSkillGauge;
    [SerializeField]
    private UILabel UI_RaidBossTotalDamage;
    [SerializeField]
    private HeroPortrait[] AllyPortraits;
    [SerializeField]
    private SceneCommonRaidComabatResult RaidBattleResult;

    /// <summary>
    /// Baseline for every damage figure, taken as current HP subtracted from this value. It comes
    /// from the squad setting's HitPoint, or from the boss's default max HP when that setting is
    /// zero or below.
    /// </summary>
    private long initialBossHP;
    private EntityId bossEntityId;
    /// <summary>
    /// Frame count over which the ultimate gauge drains from 1 to 0. It stays zero when any lookup
    /// in InitializeRaidBossUltSkillSlider fails, and zero turns off gauge updates in
    /// UpdateTopPanel.
    /// </summary>
    private int bossUltSkillCooltime;

    public override void Initialize(SceneBattle _parent, MatchSetting setting)
    {
        base.Initialize(_parent, setting);
        this.InitCardAnimator(_parent);

        // Portraits are paired with left-team actors by position, so AllyPortraits needs at least
        // as many entries as there are left actors.
        int i = 0;

        foreach (HeroActor actor in this.Parent.ActorComponent.LeftTeamActors)
        {
            this.AllyPortraits[i].Initialize(actor, _parent);
            i++;
        }

        // Both lookups can return null; FindBossSetting gives null when no squad entry matches the
        // raid boss mark, and later steps read bossSetting without checking.
        var bossSetting = this.FindBossSetting(setting.RightTeam.Squad);
        var bossHero = this.FindRaidBoss();

        this.bossEntityId = bossSetting.EntityId;
        this.InitializeRaidBossHpSlider(bossSetting, bossHero);
        this.InitializeRaidBossUltSkillSlider(bossSetting);
    }

    /// <summary>
    /// Returns the first squad entry marked as the raid boss, skipping null entries, or
    /// null when none match.
    /// </summary>
    private HeroSetting FindBossSetting(IEnumerable<HeroSetting> heroList)
    {
        foreach (HeroSetting setting in heroList)
        {
            if (setting == null)
            {
                continue;
            }

            if (setting.IsBoss)
            {
                return setting;
            }
        }

        return null;
    }

    /// <summary>
    /// Takes the first right-team member as the boss only when the match type has the Raid flag
    /// set; otherwise it returns null. LINQ First throws if the right team is empty.
    /// </summary>
    private Battle.Hero2 FindRaidBoss()
    {
        if ((Parent.LogicComponent.Battle.MatchType & MatchTypes.Raid) != 0)
        {
            return this.Parent.LogicComponent.Battle.RightTeam.Members.First();
        }
        return null;
    }

    private void InitializeRaidBossHpSlider(HeroSetting setting, Battle.Hero2 bossHero)
    {
        // Without a client CSV entry for the boss hero, the name, icon, HP and damage display are
        // all left as they were.
        HeroClientCSV hero = HeroClientCSVRepository.Instance.Find(setting.HeroId);

        if (hero == null)
        {
            return;
        }

        this.SetRaidBossName("Lv. " + setting.Level);

        if (bossHero != null)
        {
            // With setting.HitPoint 0 and a max of 50000, initialBossHP is 50000 and the slider
            // starts at 1.0; with setting.HitPoint 20000 it starts at 0.4, so the boss enters
            // already damaged.
            this.initialBossHP = setting.HitPoint <= 0 ? bossHero.DefaultStat.MaxHitPoint : setting.HitPoint;
            this.SetRaidBossIcon(this.GetIconName(setting.HeroId, bossHero.HasStatus(HeroStatus.Rage)));
            this.SetBossHP((float)this.initialBossHP / bossHero.DefaultStat.MaxHitPoint, false, 0);
            this.SetBossTotalDamage(0);
        }
        else
        {
            Debug.LogError("raid boss hero not found");
        }
    }

    /// <summary>
    /// Each early return below leaves bossUltSkillCooltime at zero, which keeps the gauge frozen
    /// for the whole battle.
    /// </summary>
    private void InitializeRaidBossUltSkillSlider(HeroSetting setting)
    {
        HeroData heroData = HeroDataRepository.Instance.Find(setting.HeroId);

        if (heroData == null)
        {
            return;
        }

        var skillActionDataDictionary = heroData.SkillTable;
        if (!skillActionDataDictionary.ContainsKey(SkillSlots.Ultimate))
        {
            return;
        }

        var skillActionData = skillActionDataDictionary[SkillSlots.Ultimate];

        var skillData = SkillDataRepository.Instance.Find(skillActionData.SkillId);

        if (skillData == null)
        {
            return;
        }

        // Builds the skill state at the boss's configured ultimate level only to read its start
        // cooltime; SkillLevelTable must hold an Ultimate entry.
        var skillLevelData = Battle.SkillState.Create(skillData, setting.SkillLevelTable[SkillSlots.Ultimate]);

        this.bossUltSkillCooltime = skillLevelData.StartCoolTime;
        // The gauge starts full and is drained by UpdateTopPanel.
        this.SetUltSkillGauge(1);

    }

    public override void ApplyLogicUpdate(Battle.FrameChanges fullSnapshot)
    {
        base.ApplyLogicUpdate(fullSnapshot);

        // The boss is looked up again on every update rather than cached, so a non-raid match
        // skips the HUD refresh.
        var bossHero = this.FindRaidBoss();

        if (bossHero != null)
        {
            HeroActor bossActor = this.Parent.ActorComponent.GetActor(bossHero.EntityId);

            if (bossActor != null)
            {
                // The slider follows HitPointRate with a 3-second animation. The damage label
                // shows the baseline minus current HP, for example 50000 - 32000 = 18000.
                this.SetBossHP(bossActor.HitPointRate, true, 3f);
                this.SetBossTotalDamage(this.initialBossHP - bossActor.CurrentHitPoint);
            }
        }
    }

    /// <summary>
    /// Searches only ally portraits by OwnerId and returns null for any other id, enemies included.
    /// </summary>
    internal override HeroPortrait FindPortrait(EntityId id)
    {
        for (int i = 0; i < this.AllyPortraits.Length; i++)
        {
            if ((this.AllyPortraits[i].OwnerId == id))
            {
                return this.AllyPortraits[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The path uses the boss's default skin texture folder, and rage picks the berserk thumbnail.
    /// When the skin is missing it returns an empty string.
    /// </summary>
    private string GetIconName(int heroId, bool isRage)
    {
        var skinData = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(heroId));
        if (skinData != null)
        {
            return string.Format("Textures/HeroUI/{0}/{1}", skinData.textureDir, isRage ? "battle_berserk_thumb" : "battle_thumb");
        }
        return string.Empty;
    }

    /// <summary>
    /// Looks up the label child by name and does nothing when that child is absent; SetRaidBossIcon
    /// does the same for the icon.
    /// </summary>
    private void SetRaidBossName(string name)
    {
        if (this.UI_RaidBossHP.transform.FindChild("Name_Boss") != null)
        {
            this.UI_RaidBossHP.transform.FindChild("Name_Boss").GetComponent<UILabel>().text = name;
        }
    }

    private void SetRaidBossIcon(string iconPathName)
    { 
        if (this.UI_RaidBossHP.transform.FindChild("Icon_Boss") != null)
        {
            this.UI_RaidBossHP.transform.FindChild("Icon_Boss").GetComponent<UITexture>().mainTexture = ResourceWrapper.Load(iconPathName, typeof(Texture)) as Texture;
        }
    }

    /// <summary>
    /// With no raid info for the selected raid number, it returns to the previous scene without
    /// showing results.
    /// </summary>
    public override void ShowResultPopup()
    {
        RaidBattleInfo currentRaidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(GamePlayer.Instance.selectedRaidNo);
        if (currentRaidInfo != null)
        {
            Battle.Hero2 bossUnit = this.Parent.LogicComponent.Battle.Logic.FindHero(bossEntityId);
            // Despite its name, remainHP is the damage dealt this battle. It is passed on both
            // alone and added to the player's earlier damage on this raid.
            long remainHP = this.initialBossHP - bossUnit.HitPoint;

            // The battle summary is passed to the result screen as a JSON string.
            string summary = Newtonsoft.Json.JsonConvert.SerializeObject(this.Parent.LogicComponent.Battle.BattleSummary);
            SceneManager.Instance.ShowRaidResult(
                remainHP,
                currentRaidInfo.MyDamage + remainHP,
                summary);
            this.HideAllHPs();
        }
        else
        {
            SceneManager.Instance.GoPrevScene();
        }
    }

    private void HideAllHPs()
    {
        this.HideAllHud(HudMode.Default); // 모든 UI 내리기

        // 내 유닛들의 HP 게이지를 숨김
        if (this.AllyPortraits != null && this.AllyPortraits.Length > 0)
        {
            for (int i = 0; i < this.AllyPortraits.Length; i++)
            {
                if (this.AllyPortraits[i] != null)
                {
                    this.AllyPortraits[i].gameObject.SetActive(false);
                }
            }
        }

        if (this.UI_RaidBossHP != null)
        {
            this.UI_RaidBossHP.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// value is the slider fraction, with 0 empty and 1 full; animationTime sets how long the bar
    /// takes to reach it.
    /// </summary>
    public void SetBossHP(float value, bool barAnimation = false, float animationTime = 0)
    {
        if (this.UI_RaidBossHP != null)
        {
            this.UI_RaidBossHP.barAnimation = true;
            this.UI_RaidBossHP.animationTime = animationTime;
            this.UI_RaidBossHP.value = value;
        }
    }

    public void SetUltSkillGauge(float value)
    {
        if (this.UI_RaidUltSkillGauge != null)
        {
            this.UI_RaidUltSkillGauge.value = value;
            // Forces the slider to redraw at once rather than waiting for its own update.
            this.UI_RaidUltSkillGauge.ForceUpdate();
        }
    }

    public void SetBossTotalDamage(long value)
    {
        if (this.UI_RaidBossTotalDamage != null)
        {
            this.UI_RaidBossTotalDamage.text = value.ToString();
        }
    }

    /// <summary>
    /// A kill effect starts only when both actors resolve, both have client CSV entries and the
    /// killer is on the right team; each such kill starts its own coroutine.
    /// </summary>
    public override void ProcessKillUI(IEnumerable<Battle.KillInfo> killSnapshots)
    {
        foreach (Battle.KillInfo kill in killSnapshots)
        {
            var heroKiller = this.Parent.ActorComponent.GetActor(kill.KillerId);
            var heroTarget = this.Parent.ActorComponent.GetActor(kill.TargetId);

            if (heroKiller != null && heroTarget != null)
            {
                var killerHero = HeroClientCSVRepository.Instance.Find(heroKiller.HeroId);
                var targetHero = HeroClientCSVRepository.Instance.Find(heroTarget.HeroId);

                if (killerHero != null && targetHero != null)
                {
                    if (heroKiller.Team == TeamSide.Right)
                    {
                        this.StartCoroutine(this.ShowRaidKillEffect(heroKiller.Team));
                    }
                }
            }
        }
    }

    private IEnumerator ShowRaidKillEffect(TeamSide teamSide)
    {
        // Places a copy of the first kill notification prefab under the UI root's Panel, shows it
        // for 2 seconds, then destroys it.
        Transform panelTf = Parent.trUIRoot.Find("Panel");
        var killPanel = NGUITools.AddChild(panelTf.gameObject, KillNotifyPanels[0]);
        killPanel.SetActive(true);

        yield return new WaitForSeconds(2);

        GameObject.DestroyImmediate(killPanel);
    }

    public override void UpdateTopPanel(int currentFrame)
    {
        base.UpdateTopPanel(currentFrame);

        if (this.bossUltSkillCooltime == 0)
        {
            return;
        }

        // With a cooltime of 600 frames, frame 150 gives 1 - 0.25 = 0.75 and frame 600 gives 0.
        var value = 1f - ((float)currentFrame / (float)this.bossUltSkillCooltime);
        this.SetUltSkillGauge(value);
    }

    /// <summary>
    /// An arrow shows on an ally portrait only when arrows are enabled, the target side is Ally and
    /// that hero is alive; every other case hides it.
    /// </summary>
    public override void ShowPortraitArrows(bool bEnable, TargetSide side)
    {
        for (int i = 0; i < this.AllyPortraits.Length; i++)
        {
            HeroPortrait p = this.AllyPortraits[i];
            if (p != null)
            {
                p.ShowTargetArrow(bEnable && side == TargetSide.Ally && !p.IsDead);
            }
        }
    }
}
