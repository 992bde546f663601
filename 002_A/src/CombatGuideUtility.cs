/*
 * Picks a single recommendation for the player to see before a PvE battle, before a League match,
 * or after a PvE battle, or returns None when nothing applies. Each Decide method first checks a
 * battle power stored in client data and returns None when it equals the current team power.
 * Otherwise it asks the matching Get…PrimaryTargetTypes method for every condition that holds,
 * picks one at random, and falls back to the secondary list only when the primary list is empty.
 * The checks read the shared GamePlayer singleton and game data repositories. The post-battle
 * checks also read the counters and battle summary that SetPvEResultParam stores on this single
 * shared instance, so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Character;



using Assets.GameClient.Script.Base;

public partial class CombatGuideUtility
{
    /// <summary>
    /// Names the three guide contexts, matching the three Decide methods below.
    /// </summary>
    public enum GuideType
    {
        None,
        LeagueSetup,
        PvESetup,
        PvEResult,
    }

    /// <summary>
    /// Values DecidePvEResultGuideTargetType can return; the enemy-skill values come from tag
    /// checks on the right-hand team of the stored battle summary.
    /// </summary>
    public enum PvEResultGuideTargetType
    {
        None,               // 추천안내 항목 없음
        CardNotUsed,        // 카드를 사용하지 않음
        TargetingNotUsed,   // 표적 우선순위를 사용하지 않음
        FormationUpgradeRemain,         // 진형을 더 강화할 수 있음
        LowestConditionExist,           // 대원의 컨디션이 저하됨
        UnequipSlotFound,               // 미강화 장비 슬롯이 존재함
        NotMatchAttackType,             // 추천하는 장비가 착용되지 않음
        HeroGradeUpNotice,              // 대원 승급 요소가 있음
        DieTooFast,                     // 적의 유형별 대처할 수 있는 조언
        EnemyDefenceSkillExist,         // 방어적 스킬을 사용하는 적이 존재함
        EnemyThornSkillExist,           // 흡수적 스킬을 사용하는 적이 존재함
        EnemySummonSkillExist,          // 소환을 사용하는 적이 존재함
        SecondaryStart,                 // 기타 세컨더리 항목을 보여지기 시작하는 indicate value
        EnchantZeroFound,               // 강화수치가 0인 대원이 있음 (기획삭제로 미사용합니다.)
        CanMakeRune,                    // 문장 제작이 가능함
    }

    /// <summary>
    /// Values DecideLeagueSetupGuideTargetType can return; None also means the guide is suppressed
    /// because the team's battle power has not changed.
    /// </summary>
    public enum LeagueSetupGuideTargetType
    {
        None,               // 추천안내 항목 없음
        Win1Lose1,          // 1승1패 상대를 만남
        TooManyTargeting,               // 상대가 너무 많이 표적지정함
        FormationUpgradeRemain,         // 진형을 더 강화할 수 있음
        LowestConditionExist,           // 대원의 컨디션이 저하됨
        UnequipSlotFound,               // 미강화 장비 슬롯이 존재함
        NotMatchAttackType,             // 추천하는 장비가 착용되지 않음
        HeroGradeUpNotice,              // 대원 승급 요소가 있음
        CardNotSet,                     // 카드가 설정되지 않음
        TargetingNotSet,                // 표적 우선순위가 설정되지 않음
        SecondaryStart,                 // 기타 세컨더리 항목을 보여지기 시작하는 indicate value
        EnchantZeroFound,               // 강화수치가 0인 대원이 있음 (기획삭제로 미사용합니다.)
        CanMakeRune,                    // 문장 제작이 가능함
    }

    /// <summary>
    /// Values DecidePvESetupGuideTargetType can return; not every member is produced by the shown
    /// PvE setup checks.
    /// </summary>
    public enum PvESetupGuideTargetType
    {
        None,               // 추천안내 항목 없음
        CardNotSet,         // 카드가 설정되지 않음
        FormationUpgradeRemain,         // 진형을 더 강화할 수 있음
        LowestConditionExist,           // 대원의 컨디션이 저하됨
        UnequipSlotFound,               // 미강화 장비 슬롯이 존재함
        NotMatchAttackType,             // 추천하는 장비가 착용되지 않음
        HeroGradeUpNotice,              // 대원 승급 요소가 있음
        TooManyTargeting,               // 과다 타일럿
        SecondaryStart,                 // 기타 세컨더리 항목을 보여지기 시작하는 indicate value
        EnchantZeroFound,               // 강화수치가 0인 대원이 있음 (기획삭제로 미사용합니다.)
        CanMakeRune,                    // 문장 제작이 가능함
    }

    // 싱글톤

    private int RankForFormationCheckOnGuide = 5;
    /// <summary>
    /// These thresholds keep their defaults unless the constructor finds a positive value under the
    /// same key in the game constant table.
    /// </summary>
    private int PointForFormationCheckOnGuide = 3;
    private float BattlePowerCompareRatio = 0.2f;
    private int UnequipCheckCount = 5;

    /// <summary>
    /// Post-battle state, filled by SetPvEResultParam and kept until the next call, because the
    /// class has a single instance; zero counts make the "not used" checks true.
    /// </summary>
    private int CardUsedCount = 0;
    private int TargetingUsedCount = 0;
    /// <summary>
    /// Null until SetPvEResultParam is called; IsDeadTooFast and CheckEnemyClass then report false.
    /// </summary>
    private Battle.MatchResult battleSummary;

    /// <summary>
    /// Each constant overrides its default only when the stored value is greater than zero, so a
    /// missing key or zero keeps the default (for example, RankForFormationCheckOnGuide stays 5).
    /// Negative values are ignored in the same way.
    /// </summary>
    private CombatGuideUtility()
    {
        // GetInt is called once to test and again to read, so both reads must agree; the fallback
        // 0 makes a missing key fail the test.
        if (GameConstantSQLiteRepository.Instance.GetInt("RankForFormationCheckOnGuide", 0) > 0)
        {
            RankForFormationCheckOnGuide = GameConstantSQLiteRepository.Instance.GetInt("RankForFormationCheckOnGuide", 0);
        }
        if (GameConstantSQLiteRepository.Instance.GetInt("PointForFormationCheckOnGuide", 0) > 0)
        {
            PointForFormationCheckOnGuide = GameConstantSQLiteRepository.Instance.GetInt("PointForFormationCheckOnGuide", 0);
        }
        if (GameConstantSQLiteRepository.Instance.GetFloat("BattlePowerCompareRatio") > 0.0f)
        {
            BattlePowerCompareRatio = GameConstantSQLiteRepository.Instance.GetFloat("BattlePowerCompareRatio");
        }
        if (GameConstantSQLiteRepository.Instance.GetInt("UnequipCheckCount", 0) > 0)
        {
            UnequipCheckCount = GameConstantSQLiteRepository.Instance.GetInt("UnequipCheckCount", 0);
        }
    }

    /// <summary>
    /// Returns the one shared instance; the private constructor stops other code from creating
    /// more.
    /// </summary>
    public static CombatGuideUtility Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    /// <summary>
    /// The CLR runs a type's static initializer once, so the constructor and its database reads
    /// happen on first access to Nested and never again.
    /// </summary>
    private class Nested
    {
        internal static readonly CombatGuideUtility instance = new CombatGuideUtility();
    }

    /// <summary>
    /// Returns None when the saved power matches, otherwise a random primary type, otherwise a
    /// random secondary type, otherwise None; opponentId is only passed through to the list
    /// builders.
    /// </summary>
    public PvESetupGuideTargetType DecidePvESetupGuideTargetType(int opponentId)
    {
        PvESetupGuideTargetType type = PvESetupGuideTargetType.None;


        // Guide_PvE 값 파싱해서, 전투력이랑 비교해서, 일치하면 제외처리 시킨다.
        {
            // The client string holds a battle power as text; an empty, missing or non-numeric
            // value skips the suppression and the guide is evaluated.
            string status = GamePlayer.Instance.GetClientStringData("Guide_PvE");
            if (!string.IsNullOrEmpty(status))
            {
                int teamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE);
                int nPower;
                // For example, stored "12500" and a current PvE team power of 12500 returns None;
                // if the power is now 12600, the checks run.
                if (int.TryParse(status, out nPower))
                {
                    if (nPower == teamPower)
                    {
                        return type;
                    }
                }
            }
        }

        // Primary conditions always take priority: any single primary hit hides every secondary
        // item.
        List<PvESetupGuideTargetType> primaryList = GetPvESetupGuidePrimaryTargetTypes(opponentId);
        if (primaryList.Count > 0)
        {
            // The int overload of UnityEngine.Random.Range excludes its upper bound, so every
            // index from 0 to Count-1 is equally likely.
            type = primaryList[UnityEngine.Random.Range(0, primaryList.Count)];
            return type;
        }

        // Reached only when no primary condition holds; an empty secondary list leaves type at
        // None.
        List<PvESetupGuideTargetType> secondaryList = GetPvESetupGuideSecondaryTargetTypes(opponentId);
        if (secondaryList.Count > 0)
        {
            type = secondaryList[UnityEngine.Random.Range(0, secondaryList.Count)];
        }

        return type;
    }

    /// <summary>
    /// Collects every PvE setup condition that currently holds, in a fixed order; duplicates cannot
    /// occur because each check adds at most one value.
    /// </summary>
    public List<PvESetupGuideTargetType> GetPvESetupGuidePrimaryTargetTypes(int opponentId)
    {
        List<PvESetupGuideTargetType> list = new List<PvESetupGuideTargetType>();

        if (IsPvECardNotSet())
        {
            list.Add(PvESetupGuideTargetType.CardNotSet);
        }
        if (IsFormationUpgradeRemain(MatchTypes.PvE))
        {
            list.Add(PvESetupGuideTargetType.FormationUpgradeRemain);
        }
        if (IsTooManyUnequippedItems(MatchTypes.PvE, UnequipCheckCount))
        {
            list.Add(PvESetupGuideTargetType.UnequipSlotFound);
        }
        if (IsNotMatchAttackType(MatchTypes.PvE))
        {
            list.Add(PvESetupGuideTargetType.NotMatchAttackType);
        }
        if (HeroGradeUpCheck())
        {
            list.Add(PvESetupGuideTargetType.HeroGradeUpNotice);
        }

        return list;
    }

    /// <summary>
    /// Only rune crafting is checked as a secondary PvE setup item.
    /// </summary>
    public List<PvESetupGuideTargetType> GetPvESetupGuideSecondaryTargetTypes(int opponentId)
    {
        List<PvESetupGuideTargetType> list = new List<PvESetupGuideTargetType>();

        if (CanMakeRune(MatchTypes.PvE))
        {
            list.Add(PvESetupGuideTargetType.CanMakeRune);
        }

        return list;
    }

    /// <summary>
    /// Same flow as the PvE setup decision, but the suppression uses the "Guide_League" key
    /// compared against League team power.
    /// </summary>
    public LeagueSetupGuideTargetType DecideLeagueSetupGuideTargetType(int opponentId)
    {
        LeagueSetupGuideTargetType type = LeagueSetupGuideTargetType.None;

        // Guide_League 값 파싱해서, 전투력이랑 비교해서, 일치하면 제외처리 시킨다.
        {
            // This key is separate from "Guide_PvE", so League suppression does not affect PvE
            // guides.
            string status = GamePlayer.Instance.GetClientStringData("Guide_League");
            if (!string.IsNullOrEmpty(status))
            {
                int teamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.League);
                int nPower;
                if (int.TryParse(status, out nPower))
                {
                    if (nPower == teamPower)
                    {
                        return type;
                    }
                }
            }
        }

        // Nine League checks may contribute here, several of them looking up the schedule against
        // this opponent.
        List<LeagueSetupGuideTargetType> primaryList = GetLeagueSetupGuidePrimaryTargetTypes(opponentId);
        if (primaryList.Count > 0)
        {
            type = primaryList[UnityEngine.Random.Range(0, primaryList.Count)];
            return type;
        }

        List<LeagueSetupGuideTargetType> secondaryList = GetLeagueSetupGuideSecondaryTargetTypes(opponentId);
        if (secondaryList.Count > 0)
        {
            type = secondaryList[UnityEngine.Random.Range(0, secondaryList.Count)];
        }

        return type;
    }

    public List<LeagueSetupGuideTargetType> GetLeagueSetupGuidePrimaryTargetTypes(int opponentId)
    {
        List<LeagueSetupGuideTargetType> list = new List<LeagueSetupGuideTargetType>();

        if (IsLeagueEnemyWin1Lose1(opponentId))
        {
            list.Add(LeagueSetupGuideTargetType.Win1Lose1);
        }
        if (IsTooManyTargeting(MatchTypes.League, opponentId))
        {
            list.Add(LeagueSetupGuideTargetType.TooManyTargeting);
        }
        if (IsFormationUpgradeRemain(MatchTypes.League))
        {
            list.Add(LeagueSetupGuideTargetType.FormationUpgradeRemain);
        }
        if (IsLowestConditionExist(MatchTypes.League))
        {
            list.Add(LeagueSetupGuideTargetType.LowestConditionExist);
        }
        if (IsTooManyUnequippedItems(MatchTypes.League, UnequipCheckCount))
        {
            list.Add(LeagueSetupGuideTargetType.UnequipSlotFound);
        }
        if (IsNotMatchAttackType(MatchTypes.League))
        {
            list.Add(LeagueSetupGuideTargetType.NotMatchAttackType);
        }
        if (HeroGradeUpCheck())
        {
            list.Add(LeagueSetupGuideTargetType.HeroGradeUpNotice);
        }
        if (IsLeagueCardNotSet(opponentId))
        {
            list.Add(LeagueSetupGuideTargetType.CardNotSet);
        }
        if (IsLeagueTargetNotSet(opponentId))
        {
            list.Add(LeagueSetupGuideTargetType.TargetingNotSet);
        }

        return list;
    }

    public List<LeagueSetupGuideTargetType> GetLeagueSetupGuideSecondaryTargetTypes(int opponentId)
    {
        List<LeagueSetupGuideTargetType> list = new List<LeagueSetupGuideTargetType>();

        if (CanMakeRune(MatchTypes.League))
        {
            list.Add(LeagueSetupGuideTargetType.CanMakeRune);
        }

        return list;
    }

    /// <summary>
    /// Uses the same "Guide_PvE" suppression as the PvE setup decision, so matching power hides
    /// both. Call SetPvEResultParam first, or the card, targeting and battle-summary checks use
    /// stale or default values.
    /// </summary>
    public PvEResultGuideTargetType DecidePvEResultGuideTargetType(int opponentId)
    {
        PvEResultGuideTargetType type = PvEResultGuideTargetType.None;

        // Guide_PvE 값 파싱해서, 전투력이랑 비교해서, 일치하면 제외처리 시킨다.
        {
            // Shares the "Guide_PvE" key with DecidePvESetupGuideTargetType.
            string status = GamePlayer.Instance.GetClientStringData("Guide_PvE");
            if (!string.IsNullOrEmpty(status))
            {
                int teamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE);
                int nPower;
                if (int.TryParse(status, out nPower))
                {
                    if (nPower == teamPower)
                    {
                        return type;
                    }
                }
            }
        }

        // The primary list includes the post-battle checks that depend on SetPvEResultParam.
        List<PvEResultGuideTargetType> primaryList = GetPvEResultGuidePrimaryTargetTypes(opponentId);
        if (primaryList.Count > 0)
        {
            type = primaryList[UnityEngine.Random.Range(0, primaryList.Count)];
            return type;
        }

        List<PvEResultGuideTargetType> secondaryList = GetPvEResultGuideSecondaryTargetTypes(opponentId);
        if (secondaryList.Count > 0)
        {
            type = secondaryList[UnityEngine.Random.Range(0, secondaryList.Count)];
        }

        return type;
    }

    /// <summary>
    /// Builds the list of post-battle conditions; the last five entries come from the stored battle
    /// summary rather than from the player's current setup.
    /// </summary>
    public List<PvEResultGuideTargetType> GetPvEResultGuidePrimaryTargetTypes(int opponentId)
    {
        List<PvEResultGuideTargetType> list = new List<PvEResultGuideTargetType>();

        if (IsCardNotUsed())
        {
            list.Add(PvEResultGuideTargetType.CardNotUsed);
        }
        if (IsTargetingNotUsed())
        {
            list.Add(PvEResultGuideTargetType.TargetingNotUsed);
        }
        if (IsFormationUpgradeRemain(MatchTypes.PvE))
        {
            list.Add(PvEResultGuideTargetType.FormationUpgradeRemain);
        }
        if (IsLowestConditionExist(MatchTypes.PvE))
        {
            list.Add(PvEResultGuideTargetType.LowestConditionExist);
        }
        if (IsTooManyUnequippedItems(MatchTypes.PvE, UnequipCheckCount))
        {
            list.Add(PvEResultGuideTargetType.UnequipSlotFound);
        }
        if (IsNotMatchAttackType(MatchTypes.PvE))
        {
            list.Add(PvEResultGuideTargetType.NotMatchAttackType);
        }
        if (HeroGradeUpCheck())
        {
            list.Add(PvEResultGuideTargetType.HeroGradeUpNotice);
        }
        // Looks at the player's left-hand team in the battle summary.
        if (IsDeadTooFast())
        {
            list.Add(PvEResultGuideTargetType.DieTooFast);
        }

        // Each enemy-class check is independent, so a battle with several tagged enemy kinds can
        // add up to three entries.
        if (CheckEnemyClass("mon_hardskin"))
        {
            list.Add(PvEResultGuideTargetType.EnemyDefenceSkillExist);
        }
        if (CheckEnemyClass("mon_summon"))
        {
            list.Add(PvEResultGuideTargetType.EnemySummonSkillExist);
        }
        if (CheckEnemyClass("mon_thorn"))
        {
            list.Add(PvEResultGuideTargetType.EnemyThornSkillExist);
        }

        return list;
    }

    public List<PvEResultGuideTargetType> GetPvEResultGuideSecondaryTargetTypes(int opponentId)
    {
        List<PvEResultGuideTargetType> list = new List<PvEResultGuideTargetType>();


        if (CanMakeRune(MatchTypes.PvE))
        {
            list.Add(PvEResultGuideTargetType.CanMakeRune);
        }

        return list;
    }

    /// <summary>
    /// Must be called after a PvE battle and before DecidePvEResultGuideTargetType; the values
    /// replace any earlier battle's state.
    /// </summary>
    public void SetPvEResultParam(int cardUsedCount, int targetingUsedCount, Battle.MatchResult summary)
    {
        CardUsedCount = cardUsedCount;
        TargetingUsedCount = targetingUsedCount;

        battleSummary = summary;
    }

    /// <summary>
    /// True only when both stored PvE card slots are empty or absent; one set card is enough to
    /// return false.
    /// </summary>
    private bool IsPvECardNotSet()
    {
        return string.IsNullOrEmpty(GamePlayer.Instance.GetClientStringData("pvecard_0")) &&
            string.IsNullOrEmpty(GamePlayer.Instance.GetClientStringData("pvecard_1"));
    }

    /// <summary>
    /// Returns false below the configured player rank. Otherwise it finds the highest cost among
    /// the current formation buffs, then tests whether each buff's next level is unlocked by the
    /// total formation level and affordable with the current points.
    /// </summary>
    private bool IsFormationUpgradeRemain(MatchTypes matchType)
    {
        // For example, with the default 5, a rank 4 player never sees this guide.
        if (GamePlayer.Instance.PlayerRank < RankForFormationCheckOnGuide)
        {
            return false;
        }

        bool canUpgrade = false;

        // A first pass finds the highest CostAmount of the current buffs, so upgrading is judged
        // against the most expensive one, not the buff being tested.
        int maxCost = 0;
        IEnumerable<int> buffList = GamePlayer.Instance.TeamComponent.GetFormationBuffList(matchType);
        foreach (var buff in buffList)
        {
            var formationBuff = FormationBuffRepository.Instance.Find(buff);
            if (formationBuff == null)
            {
                continue;
            }

            maxCost = Math.Max(maxCost, formationBuff.CostAmount);
        }

        // canUpgrade is reassigned on each pass, so the returned value is the result for the last
        // buff that exists in the repository. A buff with no next level sets it to false.
        foreach (var buff in buffList)
        {
            var formationBuff = FormationBuffRepository.Instance.Find(buff);
            if (formationBuff == null)
            {
                continue;
            }

            var nextBuff = FormationBuffRepository.Instance.Find(formationBuff.NextId);
            if (nextBuff == null)
            {
                canUpgrade = false;
            }
            else
            {
                // All three must hold. For example, a next total level of 10 with the player's
                // total at 12, a max cost of 2 and 3 points gives true with the default point
                // threshold of 3.
                canUpgrade = (nextBuff.FormationTotalLevel <= GamePlayer.Instance.TotalFormationBuffLevel && maxCost <= GamePlayer.Instance.FormationBuffLevelUpPoint
                                && PointForFormationCheckOnGuide <= GamePlayer.Instance.FormationBuffLevelUpPoint);
            }
        }

        return canUpgrade;
    }

    /// <summary>
    /// Requires at least one usable item of kind 10. It then finds the first team hero in the Worst
    /// condition step and returns true only if some hero outside the team has a condition of Good
    /// or better.
    /// </summary>
    private bool IsLowestConditionExist(MatchTypes matchType)
    {
        // With no usable items of that kind the guide is pointless, so the method exits before
        // looking at heroes.
        int usableCnt = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemCountWithSameKind(10);
        if (usableCnt < 1)
        {
            return false;
        }

        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);
        // Except removes every team index, so the list holds only heroes who could replace a team
        // member.
        List<int> heroNotInMyTeam = GamePlayer.Instance.HeroesComponent.GetHeroIndexes().Except(heroIndexes).ToList();
        // Reads the first five team slots, so the array from GetPlayerTeamHeroIndexes must have at
        // least five entries.
        for (int i = 0; i < 5; i++)
        {
            int teamHeroIdx = heroIndexes[i];

            PlayerHero hero;
            if (!GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(teamHeroIdx, out hero))
                continue;

            // Only the exact Worst step qualifies; heroes with any other step are skipped.
            if (hero.ConditionStep != (int)VALMEBEX.GameLogic.Character.HeroCondition.Worst)
                continue;

            // 대원 조건
            // 1. 가장 컨디션이 낮음
            // 2. 다른 대원 중에서 컨디션이 Good이상인 대원 존재

            int nonMemberHeroIdx;
            PlayerHero nonMemberHero;

            int criteria = (int)VALMEBEX.GameLogic.Character.HeroCondition.Good;

            // ConditionStep is compared numerically, so steps with a larger value than Good also
            // satisfy the criterion.
            for (int j = 0; j < heroNotInMyTeam.Count; j++)
            {
                nonMemberHeroIdx = heroNotInMyTeam[j];
                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(nonMemberHeroIdx, out nonMemberHero))
                {
                    if (nonMemberHero.ConditionStep >= criteria)
                    {
                        return true;
                    }
                }
            }

            // The method decides on the first Worst hero found; later Worst heroes in the team are
            // not examined.
            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns true as soon as one team hero reaches the threshold; counts are not added up across
    /// heroes. A null team array yields false.
    /// </summary>
    private bool IsTooManyUnequippedItems(MatchTypes matchType, int count)
    {
        int myCondition = count;
        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);
        if (heroIndexes == null)
            return false;

        foreach (int i in heroIndexes)
        {
            int emptySlot = 0;
            PlayerHero hero;
            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(i, out hero))
            {
                // Walks every ItemSlot value from Weapon through Accessory, so the enum must keep
                // those slots in a contiguous range.
                for (ItemSlot slot = ItemSlot.Weapon; slot <= ItemSlot.Accessory; ++slot)
                {
                    if (hero.FindItemIndex(slot) == 0)
                    {
                        // For each empty slot, adds how many inventory items GetUpequipCount
                        // reports for that slot. For example, an empty weapon slot with 3 and an
                        // empty accessory slot with 2 gives 5, which meets the default threshold
                        // of 5.
                        emptySlot += GamePlayer.Instance.InvenEquipComponent.GetUpequipCount(slot);
                    }
                }
                // The threshold is the count parameter, which the callers pass as
                // UnequipCheckCount.
                if (emptySlot >= myCondition)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any of the first five team heroes has a non-armor equipped item whose default
    /// attack stat SortingService judges unsuitable for that hero.
    /// </summary>
    private bool IsNotMatchAttackType(MatchTypes matchType)
    {
        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);

        for (int i = 0; i < 5; i++)
        {
            int teamHeroIdx = heroIndexes[i];

            PlayerHero hero;
            if (!GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(teamHeroIdx, out hero))
                continue;

            PlayerEquipItem equipItem;
            foreach (int itemIdx in hero.ItemIndexList)
            {
                if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIdx, out equipItem))
                {
                    ItemData item = ItemDataRepository.Instance.Find(equipItem.ItemId);

                    // Armor is excluded, so only non-armor items are compared with the hero's
                    // attack type; unknown item ids are skipped.
                    if (item != null && !item.IsArmor && !SortingService.IsDefaultAttackStatGoodForHero(item, hero.HeroId))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false once the "guide_grade2hero" flag is set or if any PvE team hero is grade 2 or
    /// higher. Otherwise it returns true when any owned hero has exactly grade 2.
    /// </summary>
    private bool Grade2HeroCheck()
    {
        // Any non-empty value counts as already shown; the content is not parsed.
        string status = GamePlayer.Instance.GetClientStringData("guide_grade2hero");
        if (!string.IsNullOrEmpty(status))
        {
            return false;
        }

        // 팀에 2성 이상 대원이 있으면 가이드 패스..
        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.PvE);
        if (heroIndexes == null)
            return false;

        // Reads five slots from the PvE team array.
        for (int i = 0; i < 5; i++)
        {
            int teamHeroIdx = heroIndexes[i];

            PlayerHero hero;
            if (!GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(teamHeroIdx, out hero))
            {
                continue;
            }

            if (hero.Grade >= 2)
            {
                return false;
            }
        }

        // 2성 대원이 있는지 체크해 본다.
        Dictionary<int, PlayerHero> heroes = GamePlayer.Instance.HeroesComponent.GetHeroes();
        // Scans all owned heroes, including those outside the team, and stops at the first grade 2
        // hero.
        foreach (var item in heroes.Values)
        {
            if (item == null)
            {
                continue;
            }

            if (item.Grade == 2)
            {
                // 2성 대원이 1명이라도 있으면,,,
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes -1 to FindHeroIdxCanGradeUp and treats only a result greater than zero as a hero that
    /// can be promoted.
    /// </summary>
    private bool HeroGradeUpCheck()
    {
        if (GamePlayer.Instance.HeroesComponent.FindHeroIdxCanGradeUp(-1) > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Depends only on the player's MaxTargetedByEnemyCount; a value of 4 or more triggers it,
    /// whatever the match type and opponent.
    /// </summary>
    private bool IsTooManyTargeting(MatchTypes matchType, int opponentId)
    {
        return GamePlayer.Instance.MaxTargetedByEnemyCount >= 4;
    }

    /// <summary>
    /// True when a team hero has an empty rune slot and holds enough rune pieces of some grade and
    /// type to meet that grade's assemble cost. Heroes with all slots filled are skipped.
    /// </summary>
    private bool CanMakeRune(MatchTypes matchType)
    {
        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);

        for (int i = 0; i < 5; i++)
        {
            int teamHeroIdx = heroIndexes[i];
            PlayerHero hero;
            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(teamHeroIdx, out hero))
            {
                // The number of rune slots depends on the hero's grade; a count of zero means the
                // hero is skipped.
                int slotCnt = HeroGradeUpCsvRepository.Instance.FindHeroRuneSlotCount(hero.Grade);

                bool hasRuneEmptySlot = false;
                // Stops at the first slot whose rune index is 0, which marks the slot as empty.
                for (int iSlotIdx = 0; iSlotIdx < slotCnt; iSlotIdx++)
                {
                    int nRuneIndex = 0;
                    // Rune slots are numbered from 1, so loop index 0 asks for slot 1; nRuneIndex
                    // stays 0 if the lookup fails.
                    hero.TryGetRuneIndex(iSlotIdx + 1, out nRuneIndex);
                    if (nRuneIndex == 0)
                    {
                        hasRuneEmptySlot = true;
                        break;
                    }
                }

                if (hasRuneEmptySlot == false)
                    continue;

                // 시스템오브젝트 테이블중 오브젝트 타입이 문장조각인것을 가져온다.
                List<CommonObjectTableCSV> objList = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindAll((int)ObjectKind.KIND_RUNEPIECE);
                // Tries every rune-piece definition from the object table against the current
                // hero.
                for (int iobj = 0; iobj < objList.Count; iobj++)
                {
                    int nGrade = objList[iobj].Grade;
                    int nType = objList[iobj].Option1;
                    // The piece count is read from the hero, by the grade and the type taken from
                    // Option1.
                    int nItemAmount = hero.GetRunePieceCount(nGrade, nType);

                    // 해당 문장을 가져온다.
                    CommonObjectTableCSV sysObjTable = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece(nType, nGrade);
                    RuneCostCsv runeCost = RuneCostRepository.Instance.Find(RuneCostType.RuneAssemble, nGrade);

                    // For example, 12 pieces against a PriceAmount of 10 returns true for the
                    // whole team.
                    if (nItemAmount >= runeCost.PriceAmount)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // 상대 전투력이 내 전투력보다 높은지 확인한다.
    private bool IsMyBattlepowerLowerThanOpponent(MatchTypes matchType, int opponentId)
    {
        // 내 전투력
        int myTeamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(matchType);

        // 상대 전투력
        switch (matchType)
        {
            // The PvE opponent is the first enemy set and first formation of the stage; a missing
            // stage or enemy set breaks out and returns false.
            case MatchTypes.PvE:
                {
                    PVEStageTable pveData = PVEStageCSVRepository.Instance.Find(opponentId);
                    if (pveData == null)
                        break;
                    PVEEnemySetTable enemySet = GameData.PVEEnemySetRepository.Instance.Find(pveData.teamId[0]);

                    if (enemySet == null)
                        break;

                    var enemyTeam = GameDataUtility.GetEnemyTeam(enemySet, pveData.formations[0]);

                    // The enemy total is scaled by BattlePowerCompareRatio first. With the default
                    // 0.2 and an enemy total of 10000, this returns true only when my power is
                    // 2000 or less.
                    return enemyTeam.TotalEko * BattlePowerCompareRatio >= myTeamPower;
                }

            case MatchTypes.League:
                // League power is compared unscaled; an unknown opponent breaks out and returns
                // false.
                if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(opponentId))
                {
                    return GamePlayer.Instance.LeagueComponent.cLeagueTeams[opponentId].GetTeamBattlepower() >= myTeamPower;
                }

                break;
        }

        return false;
    }

    // 공격력이 약속이면 서포팅타입의 진영을 추천
    // 특정 진영에 대해 대응하기 쉬운 진영을 추천
    private bool IsMyTeamStatTypeNotGood(MatchTypes type, bool bOffense, int opponentId)
    {
        // Both arrays are indexed by TeamStatOrder, and each slot holds a team-wide sum of one
        // hero stat.
        float[] myTeamStat = new float[5];
        float[] enemyTeamStat = new float[5];
        for (int i = 0; i < 5; ++i)
        {
            myTeamStat[i] = 0.0f;
            enemyTeamStat[i] = 0.0f;
        }

        if (type == MatchTypes.League)
        {
            if (!GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(opponentId))
                return false;
        }
        else if (type == MatchTypes.PvE)
        {
            PVEStageTable pveData = PVEStageCSVRepository.Instance.Find(opponentId);
            if (pveData == null)
                return false;
        }

        // Without a team for this match type, my stats stay at zero, and ties at zero lead to
        // false below.
        if (GamePlayer.Instance.TeamComponent.HasTeam(type) == true)
        {
            var myTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(type);
            myTeamStat[(int)TeamStatOrder.TANKER] = GetHeroStat(HeroStatTypes.Armor, myTeam);
            myTeamStat[(int)TeamStatOrder.DAMEGER] = GetHeroStat(HeroStatTypes.PhysicalAttack, myTeam);
            myTeamStat[(int)TeamStatOrder.SUPPORTER] = GetHeroStat(HeroStatTypes.MOB_CONTROL_POWER, myTeam);
            myTeamStat[(int)TeamStatOrder.HEALER] = GetHeroStat(HeroStatTypes.MOB_REFLECT, myTeam);
            myTeamStat[(int)TeamStatOrder.BALANCER] = GetHeroStat(HeroStatTypes.MagicAttack, myTeam);
        }

        if (type == MatchTypes.League)
        {
            if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(opponentId))
            {
                LeagueTeamInfo teamInfo = GamePlayer.Instance.LeagueComponent.cLeagueTeams[opponentId];
                var enemyTeam = teamInfo.GetBattleTeam();
                SetEnemyTeamValues(enemyTeam, out enemyTeamStat);
            }
        }
        else if (type == MatchTypes.PvE)
        {
            PVEStageTable pveData = PVEStageCSVRepository.Instance.Find(opponentId);
            PVEEnemySetTable enemySet = null;
            if (pveData != null)
            {
                PVEEnemySetTable enemyTable = GameData.PVEEnemySetRepository.Instance.Find(pveData.teamId[0]);
                if (enemyTable != null)
                {
                    enemySet = enemyTable;
                    var enemyTeam = GameDataUtility.GetEnemyTeam(enemyTable, pveData.formations[0]);
                    SetEnemyTeamValues(enemyTeam, out enemyTeamStat);
                }
            }
        }
        else if ((type & MatchTypes.Raid) == type)
        {
            // An unknown raid number leaves the enemy stats at zero.
            RaidBattleInfo raidBattleInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(opponentId);
            if (raidBattleInfo != null)
            {
                DummyBattleTeam dummyRaidBattleTeam = new DummyBattleTeam("raid", RaidEnemyCSVRepository.Instance.GetEnemyTeamSetting(raidBattleInfo.RaidId));
                SetEnemyTeamValues(dummyRaidBattleTeam.dummyTeam, out enemyTeamStat);
            }
        }
        else if ((type & MatchTypes.Tournament) == type)
        {
            var enemyTeam = GameDataUtility.GetEnemyTeam(GamePlayer.Instance.TournamentComponent.GetOpponentTeamSetting());
            SetEnemyTeamValues(enemyTeam, out enemyTeamStat);
        }

        // Offense compares my physical and magic sums and then checks the enemy's control against
        // reflect, in the direction set by which attack sum is larger. Defense compares my control
        // and reflect sums and checks the enemy's physical against magic. Equal sums on my side
        // return false.
        if (bOffense)
        {
            if (myTeamStat[(int)TeamStatOrder.DAMEGER] > myTeamStat[(int)TeamStatOrder.BALANCER])
            {
                return enemyTeamStat[(int)TeamStatOrder.SUPPORTER] > enemyTeamStat[(int)TeamStatOrder.HEALER];
            }
            else if (myTeamStat[(int)TeamStatOrder.DAMEGER] < myTeamStat[(int)TeamStatOrder.BALANCER])
            {
                return enemyTeamStat[(int)TeamStatOrder.SUPPORTER] < enemyTeamStat[(int)TeamStatOrder.HEALER];
            }
        }
        else
        {
            if (myTeamStat[(int)TeamStatOrder.SUPPORTER] > myTeamStat[(int)TeamStatOrder.HEALER])
            {
                return enemyTeamStat[(int)TeamStatOrder.DAMEGER] < enemyTeamStat[(int)TeamStatOrder.BALANCER];
            }
            else if (myTeamStat[(int)TeamStatOrder.SUPPORTER] < myTeamStat[(int)TeamStatOrder.HEALER])
            {
                return enemyTeamStat[(int)TeamStatOrder.DAMEGER] > enemyTeamStat[(int)TeamStatOrder.BALANCER];
            }
        }

        return false;
    }

    // Win/Lose Record
    private bool IsLeagueEnemyWin1Lose1(int opponentId)
    {
        // Counts wins and losses over every scheduled match against this opponent; a null list
        // returns false.
        List<LeagueHour> records = GamePlayer.Instance.LeagueComponent.GetVsScheduleList(opponentId);
        if (records != null)
        {
            int win = records.Count(sch => sch.IsMatchWon());
            int lose = records.Count(sch => sch.IsMatchLost());

            // Exactly one of each is required. Two wins and one loss returns false, while one win,
            // one loss and any number of unplayed matches returns true.
            return (win == 1 && lose == 1);
        }

        return false;
    }

    private bool IsLeagueTargetNotSet(int opponentId)
    {
        // Uses the unfinished schedule, or else the last one, against this opponent; with none
        // found, the guide is not raised.
        LeagueHour targetSchedule = GamePlayer.Instance.LeagueComponent.GetScheduleNotFinishedOrLast(opponentId);
        if (targetSchedule != null)
        {
            // A target hero of 0 means no target priority has been chosen.
            return (targetSchedule.GetTeamTargetHero(1) == 0);
        }

        return false;
    }

    private bool IsLeagueCardNotSet(int opponentId)
    {
        LeagueHour targetSchedule = GamePlayer.Instance.LeagueComponent.GetScheduleNotFinishedOrLast(opponentId);
        if (targetSchedule != null)
        {
            // Checks the first two strategy card slots; if either resolves to real card data, a
            // card is considered set.
            for (int i = 0; i < 2; i++)
            {
                CardData data;
                if (CardDataRepository.Instance.TryGetValue(targetSchedule.GetLeagueSet(1).MY_STRATEGYCARD[i], out data))
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    // Status
    private bool IsCardNotUsed()
    {
        // Zero means no card was used in the battle last passed to SetPvEResultParam.
        return (CardUsedCount == 0);
    }

    private bool IsTargetingNotUsed()
    {
        return (TargetingUsedCount == 0);
    }

    // 특정 5초 이내에 죽은 대원이 1명이라도 있을 경우,, 대처하는 방법을 알려줌.
    private bool IsDeadTooFast()
    {
        // DeadLogicFrame must be above 0, so a value of 0 never counts as a death. A death at
        // frame 300 counts, but frame 301 does not.
        if (battleSummary != null)
        {
            foreach (Battle.HeroBattleStats heroInfo in battleSummary.LeftTeam.Heroes)
            {
                // Only the player's left-hand team is checked, and one qualifying hero is enough.
                if (heroInfo.DeadLogicFrame > 0 && heroInfo.DeadLogicFrame <= 300)
                    return true;
            }
        }

        return false;
    }

    // 특정 속성의 적이 있을 경우
    private bool CheckEnemyClass(string enemyStringId)
    {
        // Without a stored summary, no enemy class is reported.
        if (battleSummary != null)
        {
            foreach (Battle.HeroBattleStats heroInfo in battleSummary.RightTeam.Heroes)
            {
                // A hero is of the class when one of its tags has that unique name.
                HeroData heroData = HeroDataRepository.Instance.Find(heroInfo.HeroId);
                if (heroData != null && heroData.Tags.Any(tagId => { TagData tag = TagRepository.Instance.Find(tagId); return tag != null && tag.UniqueName == enemyStringId; }))
                    return true;
            }
        }
        return false;
    }

    // 대원들의 특정 스타 수치를 합산한 결과 리턴
    private float GetHeroStat(HeroStatTypes statType, Battle.Team team)
    {
        // Sums one stat across all non-null members; a null team gives 0. For example, armor
        // values of 30, 20 and 50 give 100.
        float stat = 0.0f;
        if (team == null)
            return stat;

        foreach (var hero in team.Members)
        {
            if (hero == null)
                continue;

            stat += hero.CurrentStat[statType];
        }
        return stat;
    }

    // 상대팀 대원들의 스타 수치를 획득
    private void SetEnemyTeamValues(Battle.Team enemyTeam, out float[] enemyTeamValues)
    {
        // Always assigns a fresh five-slot array; the mapping below must stay identical to the one
        // used for my team, or the stat comparisons would pair different stats.
        enemyTeamValues = new float[5];

        enemyTeamValues[(int)TeamStatOrder.TANKER] = GetHeroStat(HeroStatTypes.Armor, enemyTeam);
        enemyTeamValues[(int)TeamStatOrder.DAMEGER] = GetHeroStat(HeroStatTypes.PhysicalAttack, enemyTeam);
        enemyTeamValues[(int)TeamStatOrder.SUPPORTER] = GetHeroStat(HeroStatTypes.MOB_CONTROL_POWER, enemyTeam);
        enemyTeamValues[(int)TeamStatOrder.HEALER] = GetHeroStat(HeroStatTypes.MOB_REFLECT, enemyTeam);
        enemyTeamValues[(int)TeamStatOrder.BALANCER] = GetHeroStat(HeroStatTypes.MagicAttack, enemyTeam);
    }
}
