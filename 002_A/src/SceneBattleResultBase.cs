/*
 * Builds the end-of-battle result screen from a Battle.MatchResult. Init must run first: it stores
 * the result, decides which side is the player's and disables the hero thumbnails. The SetupUI
 * coroutine then shows the screen and the first phase, unblocks touch after one second and calls
 * OnTouchBack on its own after 2.5 seconds. The first phase scores both teams through a fixed
 * chain of analysis steps that share per-hero dictionaries, passes the player's team data to the
 * team analysis widget, and marks best, worst and kill counts on the thumbnails. The back key is
 * handled only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.Core;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Services;


using UnityEngine;

public partial class SceneBattleResultBase : MonoBehaviour
{
    /// <summary>
    /// Null until Init runs; MatchElapsedTime checks for this, but the analysis methods read it
    /// without a check.
    /// </summary>
    protected Battle.MatchResult battleSummary;

    /// <summary>
    /// Clip names passed to SoundEffectManager; ShowFirstPhase picks the win or lose clip from the
    /// Win property.
    /// </summary>
    [SerializeField]
    private string WinSoundName = string.Empty;
    [SerializeField]
    private string LoseSoundName = string.Empty;
    /// <summary>
    /// Played only through PlaySecondPhaseSound.
    /// </summary>
    [SerializeField]
    private string SecondPhaseSoundName = string.Empty;

    /// <summary>
    /// Switched on at the start of SetupUI, after the first frame end.
    /// </summary>
    [SerializeField]
    private Transform trRoot;

    [SerializeField]
    protected Transform trHeroes;

    [SerializeField]
    protected CombatAnalysis_Team LeftTeamAnalysis;
    [SerializeField]
    protected Animator resultAnimator;

    [SerializeField]
    private Transform trWin;

    [SerializeField]
    protected Transform trWinSecond;

    [SerializeField]
    private Transform trLose;

    [SerializeField]
    protected Transform trLoseSecond;


    [SerializeField]
    protected Transform trButtons;

    /// <summary>
    /// Thumbnail i matches hero i in the player's team Heroes list, because DrawHeroUnits compares
    /// i with hero positions and reads killCount[i].
    /// </summary>
    [SerializeField]
    protected HeroThumb[] heroThumbs;

    [SerializeField] private UILabel timeLabel;
    /// <summary>
    /// Set true by Init and cleared by SetupUI one second after the first phase is shown.
    /// </summary>
    protected bool bTouchBlocked = true;

    /// <summary>
    /// The base class always reports a loss, so the lose clip plays unless a subclass overrides
    /// this.
    /// </summary>
    protected virtual bool Win
    {
        get { return false; }
    }

    /// <summary>
    /// The largest single physical or magic attack, or physical or magic damage reduced, of any
    /// hero on the player's team; SetupResultPage passes it to the team analysis widget.
    /// </summary>
    private float teamRecordMaxForAttackNDefence;
    /// <summary>
    /// Both minimums span the two teams, so a negative title can go to a hero on either side.
    /// </summary>
    private float worstAttackGivenRecordValue;
    private float worstDamageReducedRecordValue;

    /// <summary>
    /// Reset and refilled with the player's team sums on each AnalyzeTeamRecords call.
    /// </summary>
    private SceneCombatAnalysis.TeamRecordInfo myTeamRecordInfo = new SceneCombatAnalysis.TeamRecordInfo();

    /// <summary>
    /// Despite the "left" names, these dictionaries always hold the player's team, since they are
    /// filled from GetMyTeamSummary. Keys are hero InstanceUniqueId values, and scores start at
    /// zero.
    /// </summary>
    private Dictionary<int, int> leftTeamRecordScore = new Dictionary<int, int>();

    /// <summary>
    /// Per-hero lists of earned positive and negative titles; AnalyzeSummary seeds one empty list
    /// per hero.
    /// </summary>
    private Dictionary<int, List<BattleSummaryScoreCategory>> leftTeamPositiveNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>>();

    private Dictionary<int, List<BattleSummaryScoreCategory>> leftTeamNegativeNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>>();

    /// <summary>
    /// Per hero, maps each total-title category to its display title name. CalculateForTotalTitle
    /// rebuilds it from scratch.
    /// </summary>
    private Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> leftTeamTotalTitleList = new Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>>();

    /// <summary>
    /// The "right" dictionaries mirror the left ones for the enemy team, as returned by
    /// GetEnemyTeamSummary.
    /// </summary>
    private Dictionary<int, int> rightTeamRecordScore = new Dictionary<int, int>();

    private Dictionary<int, List<BattleSummaryScoreCategory>> rightTeamPositiveNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>>();

    private Dictionary<int, List<BattleSummaryScoreCategory>> rightTeamNegativeNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>>();

    private Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> rightTeamTotalTitleList = new Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>>();

    public TimeSpan MatchElapsedTime
    {
        // Converts the result's end logic frame into a duration. It returns TimeSpan.MaxValue when
        // no result has been set.
        get
        {
            if (null == battleSummary)
            {
                return TimeSpan.MaxValue;
            }

            int endFrame = battleSummary.EndFrame;
            return TimeService.LogicFrameToTimeSpan(endFrame);
        }
    }

    protected bool isLeftMyTeam = true;
    /// <summary>
    /// Earliest death frame over both teams. int.MaxValue means nobody died.
    /// </summary>
    private int firstKillFrame = int.MaxValue;

    /// <summary>
    /// Hides the analysis widget and blocks touch until SetupUI shows the first phase. Null entries
    /// in heroThumbs are skipped here.
    /// </summary>
    public virtual void Init(Battle.MatchResult summary)
    {
        LeftTeamAnalysis.gameObject.SetActive(false);
        this.bTouchBlocked = true;

        this.battleSummary = summary;

        DecideIsLeftMine();

        if (null != this.heroThumbs)
        {
            for (int i = 0; i < heroThumbs.Length; ++i)
            {
                if (null != heroThumbs[i])
                {
                    heroThumbs[i].EnableInteraction(false);
                }
            }
        }
    }

    /// <summary>
    /// Timeline after the frame ends: at 0 s the root, the time label and the first phase are shown
    /// and the auto-advance timer starts; at 1 s touch is unblocked; at 2.5 s the timer calls
    /// OnTouchBack.
    /// </summary>
    protected IEnumerator SetupUI(IEnumerable<CommonObjectInfo> rewards)
    {
        yield return new WaitForEndOfFrame();

        this.trRoot.gameObject.SetActive(true);
        if (null != timeLabel)
        {
            this.timeLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.BURN_THE_WITCH_WRITINGLABEL_RESULT_TIME,TimeService.GetMatchFormatTimeString(MatchElapsedTime));
        }
        this.ShowFirstPhase(this.Win, rewards);

        // Runs alongside this coroutine, so the 2.5 s timer starts before the 1 s wait below.
        StartCoroutine(ReserveSecondPhase());
        yield return new WaitForSeconds(1f);

        this.bTouchBlocked = false;
    }

    private IEnumerator ReserveSecondPhase()
    {
        //2차 연출의 시간을 계산하고 강제로 넘긴다.
        const float NECESSARY_READY_BY_SECOND = 2.5f;
        // When the wait ends, OnTouchBack runs without any user input. Subclasses override it to
        // move the screen on.
        yield return new WaitForSeconds(NECESSARY_READY_BY_SECOND);
        this.OnTouchBack();
    }

    /// <summary>
    /// The order matters: AnalyzeSummary fills the dictionaries that SetupResultPage hands to the
    /// widget, and the widget's best and worst ids are read only after that.
    /// </summary>
    protected virtual void ShowFirstPhase(bool bWin, IEnumerable<CommonObjectInfo> rewards)
    {
        this.LeftTeamAnalysis.gameObject.SetActive(true);
        this.trHeroes.gameObject.SetActive(true);

        using( new SectionProfiler( "ShowFirstPhase" ) )
        {

            // Failures are reported inside AnalyzeSummary, and this method goes on with whatever
            // the dictionaries hold.
            this.AnalyzeSummary();

            this.SetupResultPage();

            // These are InstanceUniqueId values, not positions. The loop below turns them into
            // positions in the player's Heroes list, and -1 stays when there is no match.
            int bestIndex = this.LeftTeamAnalysis.GetTeamBestHeroUniqueId();
            int worstIndex = this.LeftTeamAnalysis.GetTeamWorstHeroUniqueId();

            int realBestIndex = -1;
            int realWorstIndex = -1;
            // Kill counts indexed by the hero's position in the player's team.
            int[] killCount = new int[5];

            for (int ix = 0; ix < GetMyTeamSummary().Heroes.Count; ++ix)
            {
                // Because this is else-if, a hero whose id equals both the best and the worst id
                // is marked only as best, and realWorstIndex stays -1.
                if (bestIndex == GetMyTeamSummary().Heroes[ix].InstanceUniqueId)
                {
                    realBestIndex = ix;
                }
                else if (worstIndex == GetMyTeamSummary().Heroes[ix].InstanceUniqueId)
                {
                    realWorstIndex = ix;
                }
                killCount[ix] = GetMyTeamSummary().Heroes[ix].KillCount;
            }

            this.DrawHeroUnits(realBestIndex, realWorstIndex, killCount);
        }

        SoundEffectManager.Instance.PlayClip(bWin ? WinSoundName : LoseSoundName, true);
    }

    private void DecideIsLeftMine()
    {
        // When the player's team was swapped to the right side, the "my team" accessors read
        // RightTeam.
        isLeftMyTeam = !GamePlayer.Instance.TeamSwapped;
    }

    protected Battle.TeamBattleStats GetMyTeamSummary()
    {
        if (this.isLeftMyTeam)
        {
            return this.battleSummary.LeftTeam;
        }

        return this.battleSummary.RightTeam;
    }

    protected Battle.TeamBattleStats GetEnemyTeamSummary()
    {
        if (this.isLeftMyTeam)
        {
            return this.battleSummary.RightTeam;
        }

        return this.battleSummary.LeftTeam;
    }

    private void SetupResultPage()
    {
        this.LeftTeamAnalysis.SetCombatAnalysisTeam(GetMyTeamSummary(), this.teamRecordMaxForAttackNDefence, true, this.leftTeamRecordScore ,this.leftTeamPositiveNormalTitleList, this.leftTeamNegativeNormalTitleList, this.leftTeamTotalTitleList);
    }

    /// <summary>
    /// Rebuilds all per-hero scores and titles for both teams. Each hero gets a zero score and
    /// empty lists before the four steps run. The steps must run in this order:
    /// AnalyzeRecordNormalTitle sets the worst values and firstKillFrame that the normal titles
    /// compare against, and the total titles add to the scores the normal titles produced.
    /// </summary>
    private bool AnalyzeSummary()
    {
        try
        {
            leftTeamRecordScore.Clear();
            leftTeamPositiveNormalTitleList.Clear();
            leftTeamNegativeNormalTitleList.Clear();
            foreach (var hero in GetMyTeamSummary().Heroes)
            {
                // Seeding is needed because later steps update scores with the indexer's +=, which
                // throws for a missing key. A repeated InstanceUniqueId within one team makes Add
                // throw, which ends up in the catch below.
                leftTeamRecordScore.Add(hero.InstanceUniqueId, 0);
                leftTeamPositiveNormalTitleList.Add(hero.InstanceUniqueId, new List<BattleSummaryScoreCategory>());
                leftTeamNegativeNormalTitleList.Add(hero.InstanceUniqueId, new List<BattleSummaryScoreCategory>());
            }

            rightTeamRecordScore.Clear();
            rightTeamPositiveNormalTitleList.Clear();
            rightTeamNegativeNormalTitleList.Clear();
            foreach (var hero in GetEnemyTeamSummary().Heroes)
            {
                rightTeamRecordScore.Add(hero.InstanceUniqueId, 0);
                rightTeamPositiveNormalTitleList.Add(hero.InstanceUniqueId, new List<BattleSummaryScoreCategory>());
                rightTeamNegativeNormalTitleList.Add(hero.InstanceUniqueId, new List<BattleSummaryScoreCategory>());
            }

            AnalyzeTeamRecords();
            AnalyzeRecordNormalTitle();
            CalculateNormalTitleForAllTeam();
            CalculateTotalTitleForAllTeam();
            
            return true;
        }
        catch (Exception e)
        {
            // On any exception, a popup is shown and a log line is written, and false is returned
            // instead of rethrowing.
            SceneManager.Instance.ShowExceptionPopup("SceneBattleResultBase.AnalyzeSummary",e);
            DebugTools.Log("Analyze Summary Failed : " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Example: hero A with physical 300, magic 50, reduced 120 and 40, and hero B with physical
    /// 80, magic 200, reduced 500 and 0, give a maximum of 500.
    /// </summary>
    private void AnalyzeTeamRecords()
    {
        myTeamRecordInfo.InitValues();
        var maxAttackNDefenceRecord = 0f;
        foreach (var hero in GetMyTeamSummary().Heroes)
        {
            myTeamRecordInfo.PhysicalAttackRecordSum += hero.PhysicalAttack;
            myTeamRecordInfo.MagicAttackRecordSum += hero.MagicAttack;
            myTeamRecordInfo.PhysicalDamageReducedSum += hero.PhysicalDamageReduced;
            myTeamRecordInfo.MagicDamageReducedSum += hero.MagicDamageReduced;
            maxAttackNDefenceRecord = Math.Max(maxAttackNDefenceRecord, Math.Max(hero.PhysicalAttack, hero.MagicAttack));
            maxAttackNDefenceRecord = Math.Max(maxAttackNDefenceRecord, Math.Max(hero.PhysicalDamageReduced, hero.MagicDamageReduced));
            myTeamRecordInfo.HealSum += hero.HealGiven;
            myTeamRecordInfo.KillSum += hero.KillCount;
        }
        this.teamRecordMaxForAttackNDefence = maxAttackNDefenceRecord;
    }

    /// <summary>
    /// Example: player attack totals 400 and 150 with enemy totals 220 and 90 give a worst value of
    /// 90, so only that enemy hero gets the minimum-attack title. If a team has no heroes, its
    /// minimum stays float.MaxValue and the other team decides.
    /// </summary>
    private void AnalyzeRecordNormalTitle()
    {
        float worstMyAttackGiven = float.MaxValue;
        float worstMyDamageReduced = float.MaxValue;
        float worstEnemyAttackGiven = float.MaxValue;
        float worstEnemyDamageReduced = float.MaxValue;
        foreach (var hero in GetMyTeamSummary().Heroes)
        {
            worstMyAttackGiven = Math.Min((float)hero.TotalAttackGiven, worstMyAttackGiven);
            worstMyDamageReduced = Math.Min((float)hero.TotalDamageReduced, worstMyDamageReduced);
        }

        foreach (var hero in GetEnemyTeamSummary().Heroes)
        {
            worstEnemyAttackGiven = Math.Min((float)hero.TotalAttackGiven, worstEnemyAttackGiven);
            worstEnemyDamageReduced = Math.Min((float)hero.TotalDamageReduced, worstEnemyDamageReduced);
        }
        worstAttackGivenRecordValue = Math.Min(worstMyAttackGiven, worstEnemyAttackGiven);
        worstDamageReducedRecordValue = Math.Min(worstMyDamageReduced, worstEnemyDamageReduced);

        // Reset on every run so an earlier battle's frame cannot carry over.
        firstKillFrame = int.MaxValue;
        foreach (var hero in GetMyTeamSummary().Heroes)
        {
            // Only dead heroes count; the strict < keeps the first hero found when two died on the
            // same frame.
            if (hero.IsDead && hero.DeadLogicFrame < firstKillFrame)
            {
                firstKillFrame = hero.DeadLogicFrame;
            }
        }
        foreach (var hero in GetEnemyTeamSummary().Heroes)
        {
            if (hero.IsDead && hero.DeadLogicFrame < firstKillFrame)
            {
                firstKillFrame = hero.DeadLogicFrame;
            }
        }
    }

    private float GetTeamMaxTotalAttackGiven(Battle.TeamBattleStats teamSummary)
    {
        // Starting at 0 means a team whose heroes all have 0 returns 0. The > 0 checks in
        // CalculateForNormalTitle then give nobody that title.
        var maximum = 0f;
        foreach (var hero in teamSummary.Heroes)
        {
            maximum = Math.Max(hero.TotalAttackGiven, maximum);
        }
        return maximum;
    }

    private float GetTeamMaxTotalDamageReduced(Battle.TeamBattleStats teamSummary)
    {
        var maximum = 0f;
        foreach (var hero in teamSummary.Heroes)
        {
            maximum = Math.Max(hero.TotalDamageReduced, maximum);
        }
        return maximum;
    }

    private float GetTeamMaxHealGiven(Battle.TeamBattleStats teamSummary)
    {
        var maximum = 0f;
        foreach (var hero in teamSummary.Heroes)
        {
            maximum = Math.Max(hero.HealGiven, maximum);
        }
        return maximum;
    }

    private float GetTeamMaxTotalSkillSuccessExceptNormal(Battle.TeamBattleStats teamSummary)
    {
        var maximum = 0f;
        foreach (var hero in teamSummary.Heroes)
        {
            maximum = Math.Max(hero.SkillUseCount, maximum);
        }
        return maximum;
    }

    private void CalculateNormalTitleForAllTeam()
    {
        this.CalculateForNormalTitle(this.GetMyTeamSummary(), ref this.leftTeamPositiveNormalTitleList, ref this.leftTeamNegativeNormalTitleList, ref this.leftTeamRecordScore);
        this.CalculateForNormalTitle(this.GetEnemyTeamSummary(), ref this.rightTeamPositiveNormalTitleList, ref this.rightTeamNegativeNormalTitleList, ref this.rightTeamRecordScore);
    }

    /// <summary>
    /// Awards per-hero titles and adds each title's score, read as Value[0] from its score table.
    /// If a table is missing, the title is still added but scores nothing. Positive titles require
    /// reaching the team maximum with a value above zero, and ties all win. Example: attack totals
    /// 500, 500 and 200 give the title to both 500 heroes.
    /// </summary>
    private void CalculateForNormalTitle(Battle.TeamBattleStats teamSummary 
        , ref Dictionary<int, List<BattleSummaryScoreCategory>> teamPositiveNormalTitleList
        , ref Dictionary<int, List<BattleSummaryScoreCategory>> teamNegativeNormalTitleList
        , ref Dictionary<int, int> teamNormalTitleScore
        )
    {
        foreach (var hero in teamSummary.Heroes)
        {
            if (hero.TotalAttackGiven == this.GetTeamMaxTotalAttackGiven(teamSummary) && hero.TotalAttackGiven > 0)
            {
                teamPositiveNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MaxAttackGivenInTeam);
                BattleSummaryScoreTable maxAttackGivenInTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxAttackGivenInTeam);
                if (maxAttackGivenInTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += maxAttackGivenInTeamTable.Value[0];
                }
            }
            if (hero.TotalDamageReduced == this.GetTeamMaxTotalDamageReduced(teamSummary) && hero.TotalDamageReduced > 0)
            {
                teamPositiveNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MaxDamageReducedInTeam);
                BattleSummaryScoreTable maxDamageReducedInTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxDamageReducedInTeam);
                if (maxDamageReducedInTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += maxDamageReducedInTeamTable.Value[0];
                }
            }
            if (hero.HealGiven == this.GetTeamMaxHealGiven(teamSummary) && hero.HealGiven > 0)
            {
                teamPositiveNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MaxHealGivenInTeam);
                BattleSummaryScoreTable maxHealGivenInTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxHealGivenInTeam);
                if (maxHealGivenInTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += maxHealGivenInTeamTable.Value[0];
                }
            }
            if (hero.SkillUseCount == this.GetTeamMaxTotalSkillSuccessExceptNormal(teamSummary) && hero.SkillUseCount > 0)
            {
                teamPositiveNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MaxSpecialSkillUsedInTeam);
                BattleSummaryScoreTable MaxSpecialSkillUsedInTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxSpecialSkillUsedInTeam);
                if (MaxSpecialSkillUsedInTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += MaxSpecialSkillUsedInTeamTable.Value[0];
                }
            }

            // Treats the key of the hero's first kill-log entry as a frame. The title goes to
            // whichever hero's first kill happened on the earliest death frame of either team.
            if (hero.KillLog.Count > 0 && hero.KillLog[0].Key == this.firstKillFrame)
            {
                teamPositiveNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.FirstKillInBothTeam);
                BattleSummaryScoreTable firstKillInBothTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.FirstKillInBothTeam);
                if (firstKillInBothTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += firstKillInBothTeamTable.Value[0];
                }
            }

            // There is no > 0 check here, so a hero who dealt nothing gets this title when 0 is
            // the lowest value across both teams. All tied heroes get it.
            if (hero.TotalAttackGiven == this.worstAttackGivenRecordValue)
            {
                teamNegativeNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MinAttackGivenInBothTeam);
                BattleSummaryScoreTable minAttackGivenInBothTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MinAttackGivenInBothTeam);
                if (minAttackGivenInBothTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += minAttackGivenInBothTeamTable.Value[0];
                }
            }
            if (hero.TotalDamageReduced == this.worstDamageReducedRecordValue)
            {
                teamNegativeNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.MinDamageReducedInBothTeam);
                BattleSummaryScoreTable minDamageReducedInBothTeamTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MinDamageReducedInBothTeam);
                if (minDamageReducedInBothTeamTable != null)
                {
                    teamNormalTitleScore[hero.InstanceUniqueId] += minDamageReducedInBothTeamTable.Value[0];
                }
            }

            // Value[0] is a time in seconds, turned into a frame limit. Example: 30 s at 30 frames
            // per second gives 900, so a hero who died on frame 600 gets the negative title. The
            // score comes from a separate table.
            BattleSummaryScoreTable shamedDeadTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.ShamedDeadTimeLimitInSecond);
            if (null != shamedDeadTable)
            {
                if (hero.IsDead && hero.DeadLogicFrame < shamedDeadTable.Value[0] * battleSummary.FramePerSecond)
                {
                    teamNegativeNormalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.KilledBeforeShamedDeadTimeLimit);
                    BattleSummaryScoreTable killedBeforeShamedDeadTimeLimitTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KilledBeforeShamedDeadTimeLimit);
                    if (killedBeforeShamedDeadTimeLimitTable != null)
                    {
                        teamNormalTitleScore[hero.InstanceUniqueId] += killedBeforeShamedDeadTimeLimitTable.Value[0];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears and rebuilds the title map. Every hero gets an entry, even one with no total titles.
    /// Living heroes get the survival score and title. Heroes at or above the kill-count start
    /// constant get the kill title selected by their kill count minus that constant.
    /// </summary>
    private void CalculateForTotalTitle(Battle.TeamBattleStats teamSummary
        , Dictionary<int, List<BattleSummaryScoreCategory>> teamNormalPosTitleList
        , Dictionary<int, List<BattleSummaryScoreCategory>> teamNormalNegTitleList
        , Dictionary<int, int> teamScore
        , Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> totalTitleList)
    {
        totalTitleList.Clear();

        foreach (var hero in teamSummary.Heroes)
        {
            if (totalTitleList.ContainsKey(hero.InstanceUniqueId) == false)
            {
                totalTitleList.Add(hero.InstanceUniqueId, new Dictionary<BattleSummaryScoreCategory, string>());
            }

            BattleSummaryScoreTable survivalInformation = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.Survival);
            if (null != survivalInformation && hero.IsDead == false)
            {
                // Adds when the hero was seeded by AnalyzeSummary, and otherwise creates the
                // entry.
                if (teamScore.ContainsKey(hero.InstanceUniqueId))
                {
                    teamScore[hero.InstanceUniqueId] += survivalInformation.Value[0];
                }
                else
                {
                    teamScore[hero.InstanceUniqueId] = survivalInformation.Value[0];
                }
                totalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.Survival, survivalInformation.TitleName[0]);
            }

            BattleSummaryScoreTable killConstant = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScoreStartConstant);
            BattleSummaryScoreTable killCount = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScore);
            if (killConstant != null && killCount != null)
            {
                // Example: a constant of 3 and a KillCount of 5 give an offset of 2, so the hero
                // gets Value[2] and TitleName[2]. The checks require Value to be longer than the
                // constant and TitleName to be longer than the offset.
                int constantValue = killConstant.Value[0];
                if (hero.KillCount >= constantValue &&
                    //배열 범위 검사
                    killCount.Value.Count > constantValue)
                {
                    int updatedKill = hero.KillCount - constantValue;
                    if (killCount.TitleName.Count > updatedKill)
                    {
                        teamScore[hero.InstanceUniqueId] += killCount.Value[updatedKill];
                        // Each hero's map is new on every call, so each category is added at most
                        // once per hero.
                        totalTitleList[hero.InstanceUniqueId].Add(BattleSummaryScoreCategory.KillCountScore, killCount.TitleName[updatedKill]);
                    }
                }
            }
        }
    }

    private void CalculateTotalTitleForAllTeam()
    {
        this.CalculateForTotalTitle(this.GetMyTeamSummary(), this.leftTeamPositiveNormalTitleList, this.leftTeamNegativeNormalTitleList, this.leftTeamRecordScore, this.leftTeamTotalTitleList);
        this.CalculateForTotalTitle(this.GetEnemyTeamSummary(), this.rightTeamPositiveNormalTitleList, this.rightTeamNegativeNormalTitleList, this.rightTeamRecordScore, this.rightTeamTotalTitleList);
    }

    /// <summary>
    /// The best and worst icons are on only for the thumbnail whose position matches, so -1 hides
    /// both. The kill sprite name is built by appending the count, so 3 becomes
    /// "CBT_Icon/KillCount_03". A count of 0 hides the sprite.
    /// </summary>
    protected virtual void DrawHeroUnits(int bestIndex, int worstIndex, int[] killCount)
    {
        for (int i = 0; i < heroThumbs.Length; ++i)
        {
            Transform worstTr = heroThumbs[i].transform.Find("icon_worst");
            if (null != worstTr)
            {
                worstTr.gameObject.SetActive(i == worstIndex);
            }

            Transform bestTr = heroThumbs[i].transform.Find("icon_best");
            if (null != bestTr)
            {
                bestTr.gameObject.SetActive(i == bestIndex);
            }

            UISprite killedBackgroundSprite = heroThumbs[i].transform.Find("kill_count").GetComponent<UISprite>();
            if (killCount[i] > 0)
            {                
                if (null != killedBackgroundSprite)
                {
                    string atlasName = "CBT_Icon/KillCount_0" + killCount[i];
                    NGUIService.SetUISprite("NewGameUI", atlasName, killedBackgroundSprite, false);
                    killedBackgroundSprite.MakePixelPerfect();
                    killedBackgroundSprite.gameObject.SetActive(true);
                }
            }
            else if (null != killedBackgroundSprite)
            {
                killedBackgroundSprite.gameObject.SetActive(false);
            }
        }
    }

    public void PlaySecondPhaseSound()
    {
        SoundEffectManager.Instance.PlayClip(this.SecondPhaseSoundName, true);
    }

    public virtual void OnTouchBack()
    {
        // Stops the pending auto-advance timer by name, then subclasses carry out the actual
        // transition.
        this.StopCoroutine("ReserveSecondPhase");
    }

    public virtual void OnClickReplay()
    {
        // The base class only plays a click sound here; subclasses add the behavior.
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
    }

    public virtual void OnClickMain()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movescene", true);
        SceneManager.Instance.ChangeScene("SceneMain", false);
    }

    public virtual void OnClickExit()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movescene", true);
    }

    protected void OnBackButtonPressed()
    {
        OnTouchBack();
    }

    /// <summary>
    /// Activation only happens when the component is not already active and enabled; it triggers
    /// OnEnable, which subscribes to the back key.
    /// </summary>
    public void Show()
    {
        if (false == this.isActiveAndEnabled)
        {
            gameObject.SetActive(true);
        }
    }

    protected virtual void OnEnable()
    {
        // Paired with OnDisable so the handler is attached only while enabled. Overrides must call
        // base to keep the subscription balanced.
        InputNotifier.Instance.BackKeyPressed += Instance_BackKeyPressed;
    }

    protected virtual void OnDisable()
    {
        InputNotifier.Instance.BackKeyPressed -= Instance_BackKeyPressed;
    }

    void Instance_BackKeyPressed(object sender, EventArgs e)
    {
        // The back key is acted on only when no panel is open and neither a tutorial nor a story
        // is running, meaning both ids are 0 or less.
        if (null == SceneManager.Instance.TopPanel &&
            0 >= TutorialManager.Instance.GetCurrentTutorialId() &&
            0 >= StoryManager.Instance.GetCurrentStoryId())
        {
            this.OnBackButtonPressed();
        }
    }
}
