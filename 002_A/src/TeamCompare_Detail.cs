/*
 * Fills one condition gauge per team by comparing a team's skill-use count with condition applied
 * against the same count without it, and forwards graph calls to a TeamComparePanel_Graph. One of
 * the SetParameter overloads must run before Init. MatchType, OpponentId and the stored day, hour
 * and set numbers decide which team data every calculation reads. Own-team counts come from the
 * player's heroes; enemy counts come from league, PvE or arena data chosen by MatchType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class TeamCompare_Detail : MonoBehaviour
{
    /// <summary>
    /// Factor in the gauge divisor: a team shows full only when its conditioned count reaches 1.4
    /// times its unconditioned count.
    /// </summary>
    private const float ConditionFullConstant = 1.4f;

    [SerializeField]
    private TeamComparePanel_Graph GraphComponent;

    [SerializeField]
    private UISprite MyTeamCondition;

    [SerializeField]
    private UISprite EnemyTeamCondition;

    public MatchTypes MatchType { get; private set; }

    private int? OpponentId { get; set; }

    private int Day { get; set; }

    private int Hour { get; set; }

    private int SetNo { get; set; }

    public void SetParameter(MatchTypes matchType, int opponentId)
    {
        MatchType = matchType;
        OpponentId = opponentId;
    }

    /// <summary>
    /// This overload selects a league team by day and hour. It clears OpponentId, so Init skips the
    /// graph refresh and the parameterless RefreshGraph would throw on .Value.
    /// </summary>
    public void SetParameter(int day, int hour, int setNo)
    {
        MatchType = MatchTypes.League;
        OpponentId = null;
        Day = day;
        Hour = hour;
        SetNo = setNo;
    }

    /// <summary>
    /// Computes both gauges, refreshes the graph only when an opponent id is set, and always shows
    /// the plane graphs.
    /// </summary>
    public void Init()
    {
        SetConditionGauge(MyTeamCondition);
        SetConditionGauge(EnemyTeamCondition);

        if (OpponentId.HasValue)
        {
            RefreshGraph(MatchType, OpponentId.Value);
        }
        GraphComponent.ShowPlaneGraphs(true);
    }

    public void SetConditionGauge(bool isMine)
    {
        if (isMine)
        {
            SetConditionGauge(MyTeamCondition);
        }
        else
        {
            SetConditionGauge(EnemyTeamCondition);
        }
    }

    /// <summary>
    /// gauge is matched by reference against the two serialized sprites, and any other sprite is
    /// ignored. Fill is conditioned / (unconditioned * 1.4), clamped to 0..1, so unconditioned 10
    /// and conditioned 7 give 7 / 14 = 0.5. A zero unconditioned count gives an empty gauge instead
    /// of a division by zero.
    /// </summary>
    private void SetConditionGauge(UISprite gauge)
    {
        if (gauge == MyTeamCondition)
        {
            float maximumSkillUseCount = CalculateSkillUseCount(MatchType, false);
            float accountSkillUseCount = CalculateSkillUseCount(MatchType, true);

            if (maximumSkillUseCount != 0)
            {
                MyTeamCondition.fillAmount = Mathf.Clamp(accountSkillUseCount / (maximumSkillUseCount * ConditionFullConstant), 0.0f, 1.0f);
            }
            else
            {
                MyTeamCondition.fillAmount = 0.0f;
            }
        }
        else if (gauge == EnemyTeamCondition)
        {
            // Both counts start at 1, so a match type not handled below gets 1 / 1.4, about 0.71
            // fill.
            float maximumSkillUseCount = 1.0f;
            float accountSkillUseCount = 1.0f;

            if (MatchType == MatchTypes.League)
            {
                maximumSkillUseCount = CalculateSkillUseCountForLeagueTeam(false);
                accountSkillUseCount = CalculateSkillUseCountForLeagueTeam(true);
            }
            else if (MatchType == MatchTypes.PvE)
            {
                maximumSkillUseCount = CalculateSkillUseCountForPveTeam(false);
                accountSkillUseCount = CalculateSkillUseCountForPveTeam(true);
            }
            else if (MatchType == MatchTypes.Arena)
            {
                maximumSkillUseCount = CalculateSkillUseCountForArenaTeam(0, 0, false);
                accountSkillUseCount = CalculateSkillUseCountForArenaTeam(0, 0, true);
            }

            if (maximumSkillUseCount != 0)
            {
                EnemyTeamCondition.fillAmount = Mathf.Clamp(accountSkillUseCount / (maximumSkillUseCount * ConditionFullConstant), 0.0f, 1.0f);
            }
            else
            {
                EnemyTeamCondition.fillAmount = 0.0f;
            }
        }
    }

    /// <summary>
    /// Sums skill uses of the player's team for mode. Arena reads arena team 0. Chase reads the
    /// stage team keyed by OpponentId, whose values are hero indexes. Any other mode reads the
    /// first five entries of the stored team. Hero indexes with no owned hero add nothing.
    /// </summary>
    private float CalculateSkillUseCount(MatchTypes mode, bool applyCondition)
    {
        float useCount = 0;

        if (mode == MatchTypes.Arena)
        {
            IList<int> indexes;
            GamePlayer.Instance.ArenaComponent.TryGetTeamIndex(0, out indexes);
            for (int i = 0; i < indexes.Count; i++)
            {
                int heroIndex = indexes[i];
                PlayerHero hero;

                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
                {
                    useCount += CalculateSkillUseCountForHero(hero, applyCondition);
                }
            }
        }
        else if (mode == MatchTypes.Chase)
        {
            IDictionary<int, int> specterChaseTeamHeroIndex = GamePlayer.Instance.SpecterChaseComponent.GetStageTeamHeroIndex(OpponentId.Value);
            foreach (KeyValuePair<int, int> slotHeroIndex in specterChaseTeamHeroIndex)
            {
                int heroIndex = slotHeroIndex.Value;
                PlayerHero hero;

                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
                {
                    useCount += CalculateSkillUseCountForHero(hero, applyCondition);
                }
            }
        }
        else
        {
            int[] teamHeroIndex = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(mode);
            if (teamHeroIndex != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    int heroIndex = teamHeroIndex[i];
                    PlayerHero hero;

                    if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
                    {
                        useCount += CalculateSkillUseCountForHero(hero, applyCondition);
                    }
                }
            }
        }

        return useCount;
    }

    /// <summary>
    /// Without an OpponentId, as left by the day/hour overload, the team is found by Day and Hour;
    /// otherwise it is found by id.
    /// </summary>
    private float CalculateSkillUseCountForLeagueTeam(bool applyCondition)
    {
        float useCount = 0;

        LeagueTeamInfo teamInfo = null;
        if (OpponentId.HasValue == false)
        {
            teamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(Day, Hour);
        }
        else
        {
            teamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(OpponentId.Value);
        }

        List<HeroSetting> heroSettings = teamInfo.GetHeroSettings();

        foreach (var heroSetting in heroSettings)
        {
            useCount += CalculateSkillUseCountForHero(heroSetting, applyCondition);
        }

        return useCount;
    }

    /// <summary>
    /// Reads only wave 0 of the stage whose id is OpponentId and sums the non-null hero settings in
    /// the first five slots of its enemy set. A missing stage or set gives 0.
    /// </summary>
    private float CalculateSkillUseCountForPveTeam(bool applyCondition)
    {
        float useCount = 0;
        PVEStageTable stageData = PVEStageCSVRepository.Instance.Find(OpponentId.Value);
        int waveNum = 0;
        PVEEnemySetTable targetCSV = null;
        if (stageData != null)
        {
            PVEEnemySetTable temp = GameData.PVEEnemySetRepository.Instance.Find(stageData.teamId[waveNum]);
            if (temp != null && waveNum < stageData.teamId.Count)
                targetCSV = temp;
        }

        if (stageData != null && targetCSV != null)
        {
            for (int slot = 0; slot < 5; slot++)
            {
                if (slot < targetCSV.Heroes.Count && targetCSV.Heroes[slot] != null)
                {
                    var heroSetting = targetCSV.Heroes[slot];
                    useCount += CalculateSkillUseCountForHero(heroSetting, applyCondition);
                }
            }
        }

        return useCount;
    }

    private float CalculateSkillUseCountForArenaTeam(int accountNo, int teamIndex, bool applyCondition)
    {
        float useCount = 0;

        return useCount;
    }

    /// <summary>
    /// Adds the counts for Active01, Active02 and Ultimate, taking levels from SkillLevels 0, 1 and
    /// 2. It uses the hero's own ConditionStep when applyCondition is set and step 0 otherwise.
    /// </summary>
    private float CalculateSkillUseCountForHero(PlayerHero hero, bool applyCondition)
    {
        float useCount = 0;

        int conditionStep = applyCondition ? hero.ConditionStep : 0;

        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Active01, hero.SkillLevels[0], conditionStep);
        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Active02, hero.SkillLevels[1], conditionStep);
        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Ultimate, hero.SkillLevels[2], conditionStep);

        return useCount;
    }


    /// <summary>
    /// Same sum for a hero setting, but levels come from SkillLevelTable by slot and the condition
    /// step is fixed at 3 when applyCondition is set.
    /// </summary>
    private float CalculateSkillUseCountForHero(HeroSetting hero, bool applyCondition)
    {
        float useCount = 0;

        int conditionStep = applyCondition ? 3 : 0;

        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Active01, hero.SkillLevelTable[SkillSlots.Active01], conditionStep);
        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Active02, hero.SkillLevelTable[SkillSlots.Active02], conditionStep);
        useCount += SkillUseCountCalculator.CalculateSkillUseCount(hero.HeroId, SkillSlots.Ultimate, hero.SkillLevelTable[SkillSlots.Ultimate], conditionStep);

        return useCount;
    }

    private void SetColorForCondition(UISprite spr)
    {
        if (spr.fillAmount <= 0.2f)
        {
            spr.color = Color.red;
        }
        else if (spr.fillAmount > 0.2f && spr.fillAmount <= 0.6f)
        {
            spr.color = new Color(1f, 0.659f, 0.0f);
        }
        else if (spr.fillAmount > 0.6f)
        {
            spr.color = new Color(0.49f, 1f, 0.00f);
        }
    }

    public void ShowGraph(bool show)
    {
        GraphComponent.ShowPlaneGraphs(show);
    }

    public void RefreshGraph()
    {
        GraphComponent.RefreshGraph(MatchType, OpponentId.Value, false);
    }

    /// <summary>
    /// Passes mode and opponent straight through without changing the stored MatchType or
    /// OpponentId.
    /// </summary>
    public void RefreshGraph(MatchTypes mode, int opponent)
    {
        GraphComponent.RefreshGraph(mode, opponent, false);
    }
}
