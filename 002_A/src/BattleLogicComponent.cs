/*
 * Owns the battle simulator of a battle scene and moves it forward. One Initialize method must run
 * first. It picks the simulator type (host, league, skill preset or chase) and sets the league and
 * team-swap flags. Until then, Battle is null and most members throw. Each UpdateBattle does three
 * things in order. First it applies any recorded control inputs for the current frame, then it
 * advances the simulator, then it mirrors that frame's history entry when a swapped league match
 * needs it. The other members read card cooldowns and team member ids, or pass target and card
 * commands on to the simulator.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using Assets.GameClient.Script.Data;
using A;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public partial class BattleLogicComponent : MonoBehaviour
{
    SceneBattle parent;
    /// <summary>
    /// Both flags are set by every Initialize method; isLeague is true only after InitializeLeague,
    /// which is the only case where frames get mirrored.
    /// </summary>
    bool isTeamSwapped;
    bool isLeague;
    BattleControlReplay loadedControlReplay;
    A.BattleSimulator battle;

    /// <summary>
    /// 전투 미리보기, 분석 기능 사용시 이전 프레임이 때로는 필요합니다.
    /// 경험상 15프레임(0.5초) 전이 최대 필요한 경우였습니다. 
    /// </summary>
    [HideInInspector]
    public int aheadFrameForAnalyzing = 15;

    [HideInInspector]
    public A.BattleSimulator Battle { get { return battle; } }
    [HideInInspector]
    public int FramePerSecond
    {
        // Falls back to 1 while no simulator exists.
        get { return Battle != null ? Battle.GameTime.FramePerSecond : 1; }
    }
    [HideInInspector]
    public int LastFrame
    {
        // int.MaxValue stands for no known end while there is no history yet; Battle itself must
        // already be set.
        get { return Battle.BattleHistory != null ? Battle.BattleHistory.LastFrame : int.MaxValue; }
    }
    [HideInInspector]
    public Battle.MatchResult Summary { get { return Battle.BattleSummary; } }
    [HideInInspector]
    public IEnumerable<Battle.Hero2> AllHeroes { get { return Battle.AllHeroes; } }

    /// <summary>
    /// 전장씬에서 리플레이를 재생중일 경우에만 유효
    /// </summary>
    [HideInInspector]
    public BattleControlReplay ControlReplay
    {
        get
        {
            // Only a HostBattleSimulator exposes a control replay; any other simulator type gives
            // null.
            var sim = battle as HostBattleSimulator;
            if (sim != null)
            {
                return sim.ControlReplay;
            }

            return null;
        }
    }

    /// <summary>
    /// 1:1 PvE 전장씬 초기화
    /// </summary>
    public void InitializePvE(SceneBattle _parent, MatchSetting matchSetting)
    {
        parent = _parent;
        battle = new HostBattleSimulator(matchSetting);
        isLeague = false;
        isTeamSwapped = false;
    }

    /// <summary>
    /// 리그 / 대난투 전장씬 초기화
    /// </summary>
    public void InitializeLeague(SceneBattle mainScene, MatchSetting setting)
    {
        parent = mainScene;
        battle = new LeagueBattleSimulator(setting);

        // The swap flag is copied once here, so later changes to GamePlayer.TeamSwapped do not
        // affect this battle.
        isTeamSwapped = GamePlayer.Instance.TeamSwapped;
        isLeague = true;
    }

    /// <summary>
    /// 1:1 PvE 레이드 전장씬 초기화
    /// </summary>
    public void InitializeRaid(SceneBattle mainScene, MatchSetting setting)
    {
        parent = mainScene;
        battle = new HostBattleSimulator(setting);

        isTeamSwapped = false;
        isLeague = false;
    }

    public void InitializeSkillPreset(SceneBattle mainScene, MatchSetting setting, SkillPreset preset)
    {
        parent = mainScene;
        var sim = new SkillPresetSimulator(setting);
        // The first load uses caster and target id 0 and BehaviorTypes.None; ReloadSkillPreset
        // later supplies real values.
        sim.ReloadPreset(setting, 0, 0, BehaviorTypes.None, 0);
        battle = sim;

        isTeamSwapped = false;
        isLeague = false;

    }

    public void InitializeChase(SceneBattle mainScene, MatchSetting setting)
    {
        parent = mainScene;
        battle = new ChaseBattleSimulator(setting);

        isLeague = false;
        isTeamSwapped = false;
    }

    /// <summary>
    /// 수정된 덱 세팅으로 재생하는 리플레이 처리
    /// </summary>
    public void InitializeControlReplay(SceneBattle _parent, BattleControlReplay battleControlReplay)
    {
        parent = _parent;
        battle = new HostBattleSimulator(battleControlReplay.MatchSetting);
        loadedControlReplay = battleControlReplay;

        isLeague = false;
        isTeamSwapped = GamePlayer.Instance.TeamSwapped;
    }

    public bool IsPresetCompleted()
    {
        var sim = battle as SkillPresetSimulator;

        if (sim == null)
        {
            DebugTools.LogError("Current simulator is not a preset simulator.");
            return false;
        }

        return sim.IsCompleted;
    }

    /// <summary>
    /// A null setting or preset is ignored, and so is a simulator that is not a
    /// SkillPresetSimulator. SpecialOnly is widened to All when the caster hero is on the field in
    /// metamorph form. One behavior is then picked at random from the slot's list: the int
    /// Random.Range excludes its upper bound, so a list of three gives an index from 0 to 2.
    /// </summary>
    public void ReloadSkillPreset(MatchSetting setting, SkillPreset preset)
    {
        if (setting == null)
        {
            return;
        }

        if (preset == null)
        {
            return;
        }

        var preset_sim = battle as SkillPresetSimulator;
        if (preset_sim == null)
        {
            // ERROR : current simulator is not a preset simulator
            DebugTools.LogError("Current simulator is not a preset simulator.");
            return;
        }

        var slot = preset.ActualSkillSlot;
        if (slot == SkillSlots.SpecialOnly)
        {
            var metamorphActor = parent.ActorComponent.FindActor((actor) => actor.HeroId == preset.CasterHeroId && actor.IsMetamorph);
            if (metamorphActor != null)
            {
                slot = SkillSlots.All;
            }
        }
        var skillList = new List<BehaviorTypes>(A.MyUtility.GetSkillSlotToBehaviorTypes(slot));
        var selectedBehavior = skillList[UnityEngine.Random.Range(0, skillList.Count)];
        preset_sim.ReloadPreset(setting, preset.CasterHeroId, preset.TargetHeroId, selectedBehavior, preset.ResetDelay);
    }

    /// <summary>
    /// Chase 모드에서 지속시키기 위해 쓰일 코드.
    /// </summary>
    public void ContinueChase()
    {
        var sim = battle as ChaseBattleSimulator;
        if (sim == null)
        {
            // ERROR : current simulator is not a chase simulator
            DebugTools.LogError("Current simulator is not a Chase simulator.");
            return;
        }

        sim.ChangeChaseHeroes();
    }

    public Battle.FrameChanges GetSnapshot(int frame)
    {
        return battle.OnGetSnapshot(frame);
    }

    /// <summary>
    /// Nothing happens once the game state is Finished. Control inputs are applied before Update so
    /// they act on the frame they were recorded for. The swap comes after Update so it changes the
    /// history entry that Update has just written.
    /// </summary>
    public void UpdateBattle()
    {
        if (battle.GameState == GameStates.Finished)
        {
            return;
        }

        this.ApplyBattleControlSnapshotIfNecessary();
        battle.Update();
        SwapSnapshotIfNecessary();
    }

    public void Clear()
    {
        Battle.Clear();
    }

    /// <summary>
    /// Returns early when there is no loaded replay, no snapshot key for this frame, a null
    /// snapshot, or a simulator that is not a HostBattleSimulator. Otherwise the target orders are
    /// applied before the hard-cast cards.
    /// </summary>
    void ApplyBattleControlSnapshotIfNecessary()
    {
        if (loadedControlReplay == null)
        {
            return;
        }

        if (!loadedControlReplay.ControlSnapshots.ContainsKey(battle.Frame))
        {
            return;
        }

        var controlSnapshot = loadedControlReplay.ControlSnapshots[battle.Frame];

        if (controlSnapshot == null)
        {
            return;
        }

        var battleLogic = battle as HostBattleSimulator;

        if (battleLogic == null)
        {
            return;
        }

        foreach (var st in controlSnapshot.SetTargets)
        {
            battleLogic.SetTarget(st.ToEntityTargets(), st.Duration);
        }

        foreach (var hs in controlSnapshot.HardCastCards)
        {
            battleLogic.HardCastCard(hs.CardId, hs.TargetId);
        }
    }

    void SwapSnapshotIfNecessary()
    {
        // Only the history entry at the current frame is mirrored, and only when one exists.
        if (isLeague && isTeamSwapped && battle.BattleHistory.Frames.Contains(battle.Frame))
        {
            battle.BattleHistory.Frames[battle.Frame].SwapLeftAndRight();
        }
    }

    /// <summary>
    /// 스킬카드의 TargetType.None으로 음성조작으로 사용한 스킬.
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="targetId"></param>
    public void HardCastCard(int cardId, EntityId targetId)
    {
        battle.HardCastCard(cardId, targetId);
    }

    /// <summary>
    /// Checks the left team's slots for the first card with this id that has a cooldown and returns
    /// its count. A matching card without a cooldown is skipped, and 0 is returned when nothing
    /// matches.
    /// </summary>
    public int GetWaitTimeInLogicFrame(int cardId)
    {
        foreach (Battle.Card card in battle.LeftTeam.Slots)
        {
            if (card.Id == cardId)
            {
                Battle.ICooldownCard aCard = card as Battle.ICooldownCard;
                if (aCard != null)
                {
                    return aCard.GetCount();
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Works by slot position instead of id: index 2 reads the third slot. An index past the end
    /// returns 0 at once, and a negative index never matches, so it also ends with 0.
    /// </summary>
    public int GetCardWaitFrame(int cardIndex)
    {
        if (cardIndex >= battle.LeftTeam.Slots.Count)
        {
            return 0;
        }

        int index = 0;
        foreach (Battle.Card card in battle.LeftTeam.Slots)
        {
            if (index == cardIndex)
            {
                Battle.ICooldownCard aCard = card as Battle.ICooldownCard;
                if (aCard != null)
                {
                    return aCard.GetCount();
                }
            }

            ++index;
        }

        return 0;
    }

    public void SetTargetForPvE(IDictionary<HeroActor, HeroActor> sourceTargetTable, int duration)
    {
        var sim = battle as HostBattleSimulator;

        if (sim != null)
        {
            // Actors are turned into their entity ids; Dictionary.Add throws if two source actors
            // share an EntityId. With a non-host simulator the call does nothing.
            var convertedCopy = new Dictionary<EntityId, EntityId>();
            foreach (var sourceTarget in sourceTargetTable)
            {
                convertedCopy.Add(sourceTarget.Key.EntityId, sourceTarget.Value.EntityId);
            }
            sim.SetTarget(convertedCopy, duration);
        }
    }

    public IList<EntityId> FindPvEEnemyIds()
    {
        // The PvE enemies are the right team's members, and the PvE allies below are the left
        // team's; each call returns a new list.
        return (from h in Battle.RightTeam.Members select h.EntityId).ToList();
    }

    public IList<EntityId> FindPvEAllyIds()
    {
        return (from h in Battle.LeftTeam.Members select h.EntityId).ToList();
    }
}
