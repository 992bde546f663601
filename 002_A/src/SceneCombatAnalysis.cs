/*
 * Builds a full-screen post-battle analysis panel from a Battle.MatchResult and pushes the results
 * into the team, MVP, graph and hero-info widgets. Each time the panel is enabled, InitScene runs
 * as a coroutine. It takes the summary either from its argument or from LoadCachedBattleSummary,
 * then runs AnalyzeSummary and then SetupUI. AnalyzeSummary fills paired left/right dictionaries
 * keyed by hero InstanceUniqueId: record scores, positive and negative "normal" titles, and
 * "total" titles. It also fills per-team HP logs, and every later lookup reads this shared state.
 * The isLeftMyTeam flag, set by the DecideIsLeftMine override, maps the left/right data onto the
 * "my team" and "enemy" widgets. Button clicks arrive as GameObject names through MsgClicked and
 * are dispatched by MsgHandler.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.Linq;


public class SceneCombatAnalysis : PanelBase
{
	/// <summary>
	/// Index of the last HP data point produced by AnalyzeHPLog; the HP logs hold this value plus
	/// one points, and the graphs receive it as their length.
	/// </summary>
	private int totalModifiedFrameToDisplay;
	/// <summary>
	/// Source data for every analysis step; it is set from the InitScene argument or by a
	/// LoadCachedBattleSummary override, and a null value skips analysis entirely.
	/// </summary>
	public Battle.MatchResult battleSummary;
	/// <summary>
	/// Largest single team sum of attack or defence across both teams, handed to both team widgets
	/// as a shared scale.
	/// </summary>
	private float teamRecordMaxForAttackNDefence;
	/// <summary>
	/// Lowest TotalAttackGiven of any hero on either team; a hero equal to it gets the
	/// MinAttackGivenInBothTeam title.
	/// </summary>
	private float worstAttackGivenRecordValue;
	/// <summary>
	/// Lowest TotalDamageReduced of any hero on either team; a hero equal to it gets the
	/// MinDamageReducedInBothTeam title.
	/// </summary>
	private float worstDamageReducedRecordValue;

	// Structure that supports sum of team to support ratio modulator for team record parameters
	public class TeamRecordInfo
	{
		/// <summary>
		/// Team totals accumulated by AnalyzeTeamRecords; InitValues must run before each
		/// accumulation because the sums only ever grow with +=.
		/// </summary>
		public float PhysicalAttackRecordSum;
		public float MagicAttackRecordSum;
		public float PhysicalDamageReducedSum;
		public float MagicDamageReducedSum;
		public float HealSum;
		public int KillSum;

		public TeamRecordInfo ()
		{
			InitValues ();
		}

		public void InitValues ()
		{
			PhysicalAttackRecordSum = 0.0f;
			MagicAttackRecordSum = 0.0f;
			PhysicalDamageReducedSum = 0.0f;
			MagicDamageReducedSum = 0.0f;
			HealSum = 0.0f;
			KillSum = 0;
		}

		public float GetAttackSum ()
		{
			return PhysicalAttackRecordSum + MagicAttackRecordSum;
		}

		/// <summary>
		/// Healing counts toward defence together with both kinds of reduced damage, so a
		/// healer-heavy team can set the defence side of the scale.
		/// </summary>
		public float GetDefenseSum ()
		{
			return PhysicalDamageReducedSum + MagicDamageReducedSum + HealSum;
		}

		/// <summary>
		/// Example: attack 1000 and defence 1200 gives 1200; AnalyzeTeamRecords then takes the
		/// larger of the two teams' values.
		/// </summary>
		public float GetRecordSumMax ()
		{
			return Math.Max (GetAttackSum (), GetDefenseSum ());
		}
	}

	private TeamRecordInfo leftTeamRecordInfo = new TeamRecordInfo ();
	private TeamRecordInfo rightTeamRecordInfo = new TeamRecordInfo ();

	// Format on data: {heroUniqueId, recordScore}
	private Dictionary<int, int> leftTeamRecordScore = new Dictionary<int, int> ();
	/// <summary>
	/// Per-hero lists of positive titles (team bests and first kill). Every hero of the team gets
	/// an empty list in AnalyzeSummary before any title is added, so title code can index it
	/// directly.
	/// </summary>
	private Dictionary<int, List<BattleSummaryScoreCategory>> leftTeamPositiveNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>> ();
	/// <summary>
	/// Per-hero lists of negative titles (worst in both teams, early death), seeded the same way as
	/// the positive lists.
	/// </summary>
	private Dictionary<int, List<BattleSummaryScoreCategory>> leftTeamNegativeNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>> ();
	/// <summary>
	/// Per-hero total titles mapped to their display names; a hero appears here only after earning
	/// Survival or a kill-count title, so lookups must check for the key.
	/// </summary>
	private Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> leftTeamTotalTitleList = new Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> ();

	private Dictionary<int, int> rightTeamRecordScore = new Dictionary<int, int> ();
	private Dictionary<int, List<BattleSummaryScoreCategory>> rightTeamPositiveNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>> ();
	private Dictionary<int, List<BattleSummaryScoreCategory>> rightTeamNegativeNormalTitleList = new Dictionary<int, List<BattleSummaryScoreCategory>> ();
	private Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> rightTeamTotalTitleList = new Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> ();
	/// <summary>
	/// Smallest DeadLogicFrame among dead heroes of both teams; it stays int.MaxValue when nobody
	/// died.
	/// </summary>
	private int firstKillFrame = int.MaxValue;

	/// <summary>
	/// Seconds of battle per HP graph point: AnalyzeHPLog multiplies it by FramePerSecond to get
	/// the frame step, and the graphs receive it too.
	/// </summary>
	private int frameModifyingConstant = 3;

	/// <summary>
	/// Defaults to the left side; a DecideIsLeftMine override can flip it before analysis, and
	/// every my/enemy helper branches on it.
	/// </summary>
	public bool isLeftMyTeam = true;

	public Transform panelButtons;
	public Transform panelCommonInfo;
	public Transform panelHeroInfo;

	/// <summary>
	/// HP graph points, where x is the data point index and y is the team HP at that point
	/// converted to float.
	/// </summary>
	private List<Vector2> leftTeamHPLog = new List<Vector2> ();
	private List<Vector2> rightTeamHPLog = new List<Vector2> ();

	/// <summary>
	/// Both widgets are resolved by name in InitMembers; LeftTeam always displays my team and
	/// RightTeam the enemy, whatever side isLeftMyTeam names.
	/// </summary>
	private CombatAnalysis_Team LeftTeam;
	private CombatAnalysis_Team RightTeam;
	private CombatAnalysis_MVP MVP;
	public CombatAnalysis_Graph TimeHPGraph_Small;
	public CombatAnalysis_DetailedGraph DetailedGraphPanel;

	private bool bStart;

	/// <summary>
	/// Re-runs the whole analysis on every enable. Unity calls Start after the first OnEnable but
	/// before that frame ends, so InitScene's end-of-frame wait lets InitMembers resolve the
	/// widgets before SetupUI uses them.
	/// </summary>
	protected override void OnEnable ()
	{
		base.OnEnable ();

		bStart = false;
		StartCoroutine (InitScene ());

		// Listen for "Combat Analysis -> Hero Info" Event
		MessagingSystem.Instance.AttachListener(typeof(CombatAnalysisHeroSelectMessage), HandleCombatAnalysisHeroSelectMessage);
	}

	/// <summary>
	/// Detaches only when IsAlive reports the messaging system still exists, so teardown order
	/// during shutdown does not matter here.
	/// </summary>
	protected override void OnDisable ()
	{
		base.OnDisable ();

		// Unregistering message event
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(CombatAnalysisHeroSelectMessage), HandleCombatAnalysisHeroSelectMessage);
		}
	}

	/// <summary>
	/// Returns true only when the message is a CombatAnalysisHeroSelectMessage, and then forwards
	/// its side flag and hero id to ShowSelectedHero.
	/// </summary>
	bool HandleCombatAnalysisHeroSelectMessage(BaseMessage msg)
	{
		CombatAnalysisHeroSelectMessage selectMsg = msg as CombatAnalysisHeroSelectMessage;

		if (selectMsg != null)
		{
			ShowSelectedHero(selectMsg.IsLeftTeam, selectMsg.HeroId);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs once, after the first OnEnable. It resolves child widgets and starts with the hero-info
	/// panel and the detailed graph hidden.
	/// </summary>
	private void Start ()
	{
		panelType = PanelType.FullScreen;

		bStart = false;

		InitMembers ();

		ShowHeroInfo (false);

		if (DetailedGraphPanel) { DetailedGraphPanel.HideDetailedGraph (); }
	}

	/// <summary>
	/// Closes the innermost open layer first: hero info, then the detailed graph, and only then the
	/// whole panel. Each case goes through MsgHandler with a null sender, which these three
	/// messages do not read.
	/// </summary>
	protected override void OnBackButtonPressed ()
	{
		// in case of HeroInfoPanel is opened
		if (panelHeroInfo.gameObject.activeSelf)
		{
			MsgHandler (null, "ButtonCloseHeroInfo");
		}
		// in case of DetailedGraphPanel is opened
		else if (DetailedGraphPanel && DetailedGraphPanel.isActiveAndEnabled)
		{
			MsgHandler (null, "ButtonCloseDetailedGraph");
		}
		else
		{
			MsgHandler (null, "ButtonClose");
		}
	}

	/// <summary>
	/// Waits one frame end, takes or loads the summary, then analyzes it and builds the UI. If
	/// analysis fails, the panel is hidden and confirm popup 10800 is shown. Show() is then called
	/// on every path, including after that Hide() and when no summary is available.
	/// </summary>
	public IEnumerator InitScene (Battle.MatchResult summary = null)
	{
		yield return new WaitForEndOfFrame ();

		if (summary == null)
		{
			LoadCachedBattleSummary ();
		}
		else
		{
			battleSummary = summary;
		}

		if (battleSummary != null)
		{
			// AnalyzeSummary reports failure instead of throwing, so an error in the data turns
			// into the popup branch rather than ending the coroutine.
			if (AnalyzeSummary ())
			{
				SetupUI ();
			}
			else
			{
				Hide ();

				SceneManager.Instance.ShowConfirmPopup (10800, string.Empty, string.Empty, null);
			}
		}

		Show ();
	}

	public virtual void LoadCachedBattleSummary ()
	{
	}

	/// <summary>
	/// Resets and seeds every per-hero dictionary, then runs the analysis steps in order. Record
	/// sums come first, then the worst values and first-kill frame that the normal titles compare
	/// against, then normal titles and total titles, which add into the same score dictionaries,
	/// and finally the HP log. Any exception is shown in a popup and logged, and the method returns
	/// false. Duplicate InstanceUniqueIds make Dictionary.Add throw, so they end up in the same
	/// path.
	/// </summary>
	private bool AnalyzeSummary ()
	{
		// Decide LeftMyTeam here
		DecideIsLeftMine ();

		try
		{
			// Init Data Structure
			leftTeamRecordScore.Clear ();
			rightTeamRecordScore.Clear ();

			leftTeamPositiveNormalTitleList.Clear ();
			leftTeamNegativeNormalTitleList.Clear ();
			rightTeamPositiveNormalTitleList.Clear ();
			rightTeamNegativeNormalTitleList.Clear ();

			// Each hero starts at score 0 with empty title lists; CalculateForNormalTitle and
			// CalculateForTotalTitle use += and the indexer, so a missing key there would throw.
			foreach (Battle.HeroBattleStats m in battleSummary.LeftTeam.Heroes)
			{
				leftTeamRecordScore.Add (m.InstanceUniqueId, 0);
				leftTeamPositiveNormalTitleList.Add (m.InstanceUniqueId, new List<BattleSummaryScoreCategory> ());
				leftTeamNegativeNormalTitleList.Add (m.InstanceUniqueId, new List<BattleSummaryScoreCategory> ());
			}

			foreach (Battle.HeroBattleStats m in battleSummary.RightTeam.Heroes)
			{
				rightTeamRecordScore.Add (m.InstanceUniqueId, 0);
				rightTeamPositiveNormalTitleList.Add (m.InstanceUniqueId, new List<BattleSummaryScoreCategory> ());
				rightTeamNegativeNormalTitleList.Add (m.InstanceUniqueId, new List<BattleSummaryScoreCategory> ());
			}

			// Initializing HP Log for making graph also.
			leftTeamHPLog.Clear ();
			rightTeamHPLog.Clear ();

			AnalyzeTeamRecords ();
			AnalyzeRecordNormalTitle ();
			CalculateNormalTitleForAllTeam ();
			CalculateTotalTitleForAllTeam ();
			AnalyzeHPLog ();

			return true;
		}
		catch (Exception ex)
		{
			SceneManager.Instance.ShowExceptionPopup ("SceneCombatAnalysis.AnalyzeSummary", ex);
			DebugTools.Log ("Analyze Summary Failed : " + ex.Message);
		}

		return false;
	}

	/// <summary>
	/// Sums each team's per-hero stats into its TeamRecordInfo. It then takes the largest attack or
	/// defence sum of either team as the shared scale. Example: left attack 1000 and defence 1200,
	/// right attack 1500 and defence 800, give 1500.
	/// </summary>
	private void AnalyzeTeamRecords ()
	{
		// left team
		leftTeamRecordInfo.InitValues ();

		foreach (Battle.HeroBattleStats heroSummary in battleSummary.LeftTeam.Heroes)
		{
			leftTeamRecordInfo.PhysicalAttackRecordSum += heroSummary.PhysicalAttack;
			leftTeamRecordInfo.MagicAttackRecordSum += heroSummary.MagicAttack;
			leftTeamRecordInfo.PhysicalDamageReducedSum += heroSummary.PhysicalDamageReduced;
			leftTeamRecordInfo.MagicDamageReducedSum += heroSummary.MagicDamageReduced;
			leftTeamRecordInfo.HealSum += heroSummary.HealGiven;
			leftTeamRecordInfo.KillSum += heroSummary.KillCount;
		}

		// right team
		rightTeamRecordInfo.InitValues ();

		foreach (Battle.HeroBattleStats heroSummary in battleSummary.RightTeam.Heroes)
		{
			rightTeamRecordInfo.PhysicalAttackRecordSum += heroSummary.PhysicalAttack;
			rightTeamRecordInfo.MagicAttackRecordSum += heroSummary.MagicAttack;
			rightTeamRecordInfo.PhysicalDamageReducedSum += heroSummary.PhysicalDamageReduced;
			rightTeamRecordInfo.MagicDamageReducedSum += heroSummary.MagicDamageReduced;
			rightTeamRecordInfo.HealSum += heroSummary.HealGiven;
			rightTeamRecordInfo.KillSum += heroSummary.KillCount;
		}

		// Find team max record for attack and defence.
		teamRecordMaxForAttackNDefence = Math.Max (leftTeamRecordInfo.GetRecordSumMax (), rightTeamRecordInfo.GetRecordSumMax ());
	}

	/// <summary>
	/// Finds the lowest attack given and damage reduced over both teams together, and the earliest
	/// death frame, which CalculateForNormalTitle then compares each hero against. With no heroes
	/// at all, both minimums stay Single.MaxValue.
	/// </summary>
	private void AnalyzeRecordNormalTitle ()
	{
		float leftMinAttackGivenRecord = Single.MaxValue;
		float leftMinDamageReducedRecord = Single.MaxValue;
		float rightMinAttackGivenRecord = Single.MaxValue;
		float rightMinDamageReducedRecord = Single.MaxValue;

		// respectively compute for team on worst attack given and mitigated
		foreach (Battle.HeroBattleStats heroSummary in battleSummary.LeftTeam.Heroes)
		{
			leftMinAttackGivenRecord = Math.Min (heroSummary.TotalAttackGiven, leftMinAttackGivenRecord);
			leftMinDamageReducedRecord = Math.Min (heroSummary.TotalDamageReduced, leftMinDamageReducedRecord);
		}

		foreach (Battle.HeroBattleStats heroSummary in battleSummary.RightTeam.Heroes)
		{
			rightMinAttackGivenRecord = Math.Min (heroSummary.TotalAttackGiven, rightMinAttackGivenRecord);
			rightMinDamageReducedRecord = Math.Min (heroSummary.TotalDamageReduced, rightMinDamageReducedRecord);
		}

		worstAttackGivenRecordValue = Math.Min (leftMinAttackGivenRecord, rightMinAttackGivenRecord);
		worstDamageReducedRecordValue = Math.Min (leftMinDamageReducedRecord, rightMinDamageReducedRecord);

		// check for first kill information which will be used to compute normal title total team.
		firstKillFrame = int.MaxValue;
		foreach (Battle.HeroBattleStats heroSummary in battleSummary.LeftTeam.Heroes)
		{
			// Only dead heroes count, so firstKillFrame is the frame of the first death in the
			// battle, from either side.
			if (heroSummary.IsDead && heroSummary.DeadLogicFrame < firstKillFrame)
			{
				firstKillFrame = heroSummary.DeadLogicFrame;
			}
		}
		foreach (Battle.HeroBattleStats heroSummary in battleSummary.RightTeam.Heroes)
		{
			if (heroSummary.IsDead && heroSummary.DeadLogicFrame < firstKillFrame)
			{
				firstKillFrame = heroSummary.DeadLogicFrame;
			}
		}
	}

	/// <summary>
	/// Awards per-hero titles and adds each title's table.Value[0] to the hero's score. Positive
	/// titles need a value equal to the team maximum and above zero, so tied heroes all receive the
	/// title. Negative titles compare against the both-team minimum with no zero check, so zero
	/// values qualify. A title whose score table is missing is still listed but adds no score. The
	/// dictionaries passed in are the fields themselves and are filled in place.
	/// </summary>
	private void CalculateForNormalTitle (Battle.TeamBattleStats teamSummary, ref Dictionary<int, List<BattleSummaryScoreCategory>> teamPositiveNormalTitleList, ref Dictionary<int, List<BattleSummaryScoreCategory>> teamNegativeNormalTitleList, ref Dictionary<int, int> teamNormalTitleScore)
	{
		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			// Calculate max attack give in team
			if (heroSummary.TotalAttackGiven == GetTeamMaxTotalAttackGiven (teamSummary) && heroSummary.TotalAttackGiven > 0)
			{
				teamPositiveNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MaxAttackGivenInTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxAttackGivenInTeam);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// Calculate max damage reduced in team
			if (heroSummary.TotalDamageReduced == GetTeamMaxTotalDamageReduced (teamSummary) && heroSummary.TotalDamageReduced > 0)
			{
				teamPositiveNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MaxDamageReducedInTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxDamageReducedInTeam);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// Calculate max heal given in team
			if (heroSummary.HealGiven == GetTeamMaxHealGiven (teamSummary) && heroSummary.HealGiven > 0)
			{
				teamPositiveNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MaxHealGivenInTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxHealGivenInTeam);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// Calculate max skill success in team
			if (heroSummary.SkillUseCount == GetTeamMaxTotalSkillSuccessExceptNormal (teamSummary) && heroSummary.SkillUseCount > 0)
			{
				teamPositiveNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MaxSpecialSkillUsedInTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MaxSpecialSkillUsedInTeam);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// First kill: the hero's earliest KillLog entry must fall on the frame of the first
			// death in the battle. When nobody died, firstKillFrame is int.MaxValue and the
			// comparison only matches a log key of that value.
			if (heroSummary.KillLog.Count > 0)
			{
				// Check first kill.
				KeyValuePair<int, string> killElem = heroSummary.KillLog [0];
				
				if (killElem.Key == firstKillFrame)
				{
					teamPositiveNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.FirstKillInBothTeam);
					BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.FirstKillInBothTeam);

					if (table != null)
					{
						teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
					}
				}
			}

			// Check if hero has min damage given record in the battle.
			if (heroSummary.TotalAttackGiven == worstAttackGivenRecordValue)
			{
				teamNegativeNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MinAttackGivenInBothTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MinAttackGivenInBothTeam);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// Check if hero has min damage reduced record in the battle
			if (heroSummary.TotalDamageReduced == worstDamageReducedRecordValue)
			{
				teamNegativeNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.MinDamageReducedInBothTeam);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.MinDamageReducedInBothTeam);

				if (table != null)
				{
					teamNormalTitleScore [heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}

			// check if the hero is dead too early within battle.
			BattleSummaryScoreTable shameTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.ShamedDeadTimeLimitInSecond);
			// Table value is seconds. Example: Value[0] = 10 at 30 frames per second gives a limit
			// of 300, so a hero dead at frame 299 is shamed and one dead at frame 300 is not.
			if (shameTable != null && heroSummary.IsDead && heroSummary.DeadLogicFrame < shameTable.Value [0] * battleSummary.FramePerSecond)
			{
				teamNegativeNormalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.KilledBeforeShamedDeadTimeLimit);
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KilledBeforeShamedDeadTimeLimit);

				if (table != null)
				{
					teamNormalTitleScore[heroSummary.InstanceUniqueId] += table.Value [0];
				}
			}
		}
	}

	/// <summary>
	/// Starts from 0, so the result is never negative and an empty team yields 0. The four team-max
	/// helpers below share this shape and are recomputed for every hero by CalculateForNormalTitle.
	/// </summary>
	private float GetTeamMaxTotalAttackGiven (Battle.TeamBattleStats teamSummary)
	{
		float maxAttackGiven = 0.0f;
		
		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			maxAttackGiven = Math.Max (heroSummary.TotalAttackGiven, maxAttackGiven);
		}

		return maxAttackGiven;
	}

	private float GetTeamMaxTotalDamageReduced (Battle.TeamBattleStats teamSummary)
	{
		float maxDamageReduced = 0.0f;

		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			maxDamageReduced = Math.Max (heroSummary.TotalDamageReduced, maxDamageReduced);
		}

		return maxDamageReduced;
	}

	private float GetTeamMaxHealGiven (Battle.TeamBattleStats teamSummary)
	{
		float maxHealGiven = 0.0f;

		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			maxHealGiven = Math.Max (heroSummary.HealGiven, maxHealGiven);
		}

		return maxHealGiven;
	}

	/// <summary>
	/// SkillUseCount is widened to float here, and CalculateForNormalTitle compares it against this
	/// result.
	/// </summary>
	private float GetTeamMaxTotalSkillSuccessExceptNormal (Battle.TeamBattleStats teamSummary)
	{
		float maxTotalSkillSuccessExceptNormal = 0.0f;

		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			maxTotalSkillSuccessExceptNormal = Math.Max (heroSummary.SkillUseCount, maxTotalSkillSuccessExceptNormal);
		}

		return maxTotalSkillSuccessExceptNormal;	
	}

	/// <summary>
	/// Left and right teams are scored independently for team-best titles, while both read the same
	/// both-team worst values and first-kill frame.
	/// </summary>
	private void CalculateNormalTitleForAllTeam ()
	{
		CalculateForNormalTitle (battleSummary.LeftTeam, 
		                         ref leftTeamPositiveNormalTitleList, 
		                         ref leftTeamNegativeNormalTitleList, 
		                         ref leftTeamRecordScore);

		CalculateForNormalTitle (battleSummary.RightTeam, 
		                         ref rightTeamPositiveNormalTitleList, 
		                         ref rightTeamNegativeNormalTitleList, 
		                         ref rightTeamRecordScore);
	}

	/// <summary>
	/// Clears the team's total-title dictionary and rebuilds it. Alive heroes get the Survival
	/// score and its first title name. Kill-count scores are looked up by KillCount minus the start
	/// constant. Example: start 3 and four table values map 3 to 6 kills onto indexes 0 to 3, while
	/// 2 or 7 kills earn nothing. The normal-title parameters are not read.
	/// </summary>
	private void CalculateForTotalTitle (Battle.TeamBattleStats teamSummary, 
	                                     Dictionary<int, List<BattleSummaryScoreCategory>> teamNormalPosTitleList, 
	                                     Dictionary<int, List<BattleSummaryScoreCategory>> teamNormalNegTitleList, 
	                                     ref Dictionary<int, int> teamScore, 
	                                     ref Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> totalTitleList)
	{
		totalTitleList.Clear ();

		foreach (Battle.HeroBattleStats heroSummary in teamSummary.Heroes)
		{
			// Calculate Survival score.
			BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.Survival);
			
			if (table != null)
			{
				if (heroSummary.IsDead == false)
				{
					teamScore[heroSummary.InstanceUniqueId] += table.Value [0];
					
					// The per-hero map is created lazily, so heroes with no total title have no
					// entry and GetMyTeamHeroTotalTitle or GetEnemyTeamHeroTotalTitle return null
					// for them.
					if (!totalTitleList.ContainsKey (heroSummary.InstanceUniqueId))
					{
						totalTitleList.Add (heroSummary.InstanceUniqueId, new Dictionary<BattleSummaryScoreCategory, string> ());
					}

					totalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.Survival, table.TitleName [0]);
				}
			}
			
			// Calculate Kill Count Score.
			BattleSummaryScoreTable killCountStartTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScoreStartConstant);
			// Both tables must exist; without either one, no hero receives a kill-count score or
			// title.
			BattleSummaryScoreTable killCountScoreTable = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.KillCountScore);
			
			if (killCountStartTable != null && killCountScoreTable != null)
			{
				if (heroSummary.KillCount >= killCountStartTable.Value [0] && killCountScoreTable.Value.Count > heroSummary.KillCount - killCountStartTable.Value [0])
				{
					teamScore[heroSummary.InstanceUniqueId] += killCountScoreTable.Value [heroSummary.KillCount - killCountStartTable.Value [0]];

					if (!totalTitleList.ContainsKey (heroSummary.InstanceUniqueId))
					{
						totalTitleList.Add (heroSummary.InstanceUniqueId, new Dictionary<BattleSummaryScoreCategory, string> ());
					}

					totalTitleList[heroSummary.InstanceUniqueId].Add (BattleSummaryScoreCategory.KillCountScore, killCountScoreTable.TitleName [heroSummary.KillCount - killCountStartTable.Value [0]]);
				}
			}
		}
	}

	/// <summary>
	/// Must run after CalculateNormalTitleForAllTeam, because the totals add onto the scores
	/// already accumulated there.
	/// </summary>
	private void CalculateTotalTitleForAllTeam ()
	{
		CalculateForTotalTitle (battleSummary.LeftTeam, 
		                        leftTeamPositiveNormalTitleList, 
		                        leftTeamNegativeNormalTitleList, 
		                        ref leftTeamRecordScore, 
		                        ref leftTeamTotalTitleList);
		
		CalculateForTotalTitle (battleSummary.RightTeam, 
		                        rightTeamPositiveNormalTitleList, 
		                        rightTeamNegativeNormalTitleList, 
		                        ref rightTeamRecordScore, 
		                        ref rightTeamTotalTitleList);
	}

	/// <summary>
	/// Samples each team's HP every FramePerSecond * frameModifyingConstant frames and rounds the
	/// point count up. Example: 30 fps gives a step of 90; EndFrame 200 gives 2 plus 1 for the
	/// remainder, so totalModifiedFrameToDisplay is 3. The loop then adds 4 points, taken at frames
	/// 1, 90, 180 and 270.
	/// </summary>
	private void AnalyzeHPLog ()
	{
		int simulationSummaryFramePerDataPoint = (int)(battleSummary.FramePerSecond * frameModifyingConstant);
		totalModifiedFrameToDisplay = battleSummary.EndFrame / simulationSummaryFramePerDataPoint;
		
		// if there's remains, add additional frame
		if (battleSummary.EndFrame % simulationSummaryFramePerDataPoint != 0)
		{
			totalModifiedFrameToDisplay++;
		}
		
		// HP snapshot time!!
		for (int modifiedFrame = 0; modifiedFrame <= totalModifiedFrameToDisplay; modifiedFrame++)
		{
			int frameForSnapshot = modifiedFrame * simulationSummaryFramePerDataPoint;
			
			// for the sake of posting data start point (e.g. 0)
			if (frameForSnapshot == 0)
			{
				// Frame 0 is sampled as frame 1, so the first point reads the HP recorded at frame
				// 1 or earlier.
				frameForSnapshot = 1;
			}
			
			leftTeamHPLog.Add (new Vector2 (modifiedFrame, GetTeamHpSanp (battleSummary.LeftTeam, frameForSnapshot)));
			rightTeamHPLog.Add (new Vector2 (modifiedFrame, GetTeamHpSanp (battleSummary.RightTeam, frameForSnapshot)));
		}
	}

	/// <summary>
	/// Picks the score dictionary of whichever side isLeftMyTeam names as mine; the three helpers
	/// after it mirror this for worst hero and for the enemy.
	/// </summary>
	private int GetMyTeamBestHeroUniqueId ()
	{
		Dictionary<int, int> teamRecordScrore;
		if (isLeftMyTeam)
		{
			teamRecordScrore = leftTeamRecordScore;
		}
		else
		{
			teamRecordScrore = rightTeamRecordScore;
		}

		return GetTeamBestHeroUniqueId (teamRecordScrore);
	}

	private int GetMyTeamWorstHeroUniqueId ()
	{
		Dictionary<int, int> teamRecordScrore;
		if (isLeftMyTeam)
		{
			teamRecordScrore = leftTeamRecordScore;
		}
		else
		{
			teamRecordScrore = rightTeamRecordScore;
		}
		
		return GetTeamWorstHeroUniqueId (teamRecordScrore);
	}

	private int GetEnemyTeamBestHeroUniqueId ()
	{
		Dictionary<int, int> teamRecordScrore;
		if (isLeftMyTeam)
		{
			teamRecordScrore = rightTeamRecordScore;
		}
		else
		{
			teamRecordScrore = leftTeamRecordScore;
		}

		return GetTeamBestHeroUniqueId (teamRecordScrore);
	}

	private int GetEnemyTeamWorstHeroUniqueId ()
	{
		Dictionary<int, int> teamRecordScrore;
		if (isLeftMyTeam)
		{
			teamRecordScrore = rightTeamRecordScore;
		}
		else
		{
			teamRecordScrore = leftTeamRecordScore;
		}

		return GetTeamWorstHeroUniqueId (teamRecordScrore);
	}

	/// <summary>
	/// Walks the entries from last to first and keeps the key whenever the running maximum equals
	/// the current value, so ties resolve to the earliest entry in enumeration order. An empty
	/// dictionary returns int.MinValue.
	/// </summary>
	private int GetTeamBestHeroUniqueId (Dictionary<int, int> teamRecordScore)
	{
		int maxValue = int.MinValue;
		int uniqueId = int.MinValue;

		for (int i = teamRecordScore.Count - 1; i >= 0; i--)
		{
			maxValue = Math.Max (maxValue, teamRecordScore.Values.ElementAt (i));

			if (maxValue == teamRecordScore.Values.ElementAt (i))
			{
				uniqueId = teamRecordScore.Keys.ElementAt (i);
			}
		}

		return uniqueId;
	}

	/// <summary>
	/// Walks forward and keeps the key on every value equal to the running minimum, so ties resolve
	/// to the last entry in enumeration order. An empty dictionary returns int.MaxValue.
	/// </summary>
	private int GetTeamWorstHeroUniqueId (Dictionary<int, int> teamRecordScore)
	{
		int minValue = int.MaxValue;
		int uniqueId = int.MaxValue;
		
		foreach (KeyValuePair<int, int> elem in teamRecordScore)
		{
			minValue = Math.Min (minValue, elem.Value);
			
			if (minValue == elem.Value)
			{
				uniqueId = elem.Key;
			}
		}
		
		return uniqueId;
	}

	/// <summary>
	/// Returns the HP of the last entry whose frame is at or before currentFrame, stopping at the
	/// first later key; this relies on HitPointByFrame being enumerated in ascending frame order.
	/// Example: keys 1, 50 and 120 with frame 90 give the value at 50. A first key beyond the
	/// frame, or a null team, gives 0.
	/// </summary>
	private long GetTeamHpSanp (Battle.TeamBattleStats teamSummary, int currentFrame)
	{
		if (teamSummary == null) return 0;
		
		long teamHpSnap = 0;
		foreach (KeyValuePair<int, long> hpSnap in teamSummary.HitPointByFrame)
		{
			if (hpSnap.Key < currentFrame)
			{
				teamHpSnap = hpSnap.Value;
			}
			else if (hpSnap.Key == currentFrame)
			{
				teamHpSnap = hpSnap.Value;
				break;
			}
			else
			{
				break;
			}
		}
		
		return teamHpSnap;
	}

	/// <summary>
	/// Exceptions are shown and logged but not rethrown, so InitScene still calls Show() after a
	/// partial setup.
	/// </summary>
	private void SetupUI ()
	{
		try
		{
			SetupButtons ();
			SetupTitle ();
			SetupResultPage ();
		}
		catch (Exception ex)
		{
			SceneManager.Instance.ShowExceptionPopup ("SceneCombatAnalysis.SetupUI", ex);
			DebugTools.Log ("Setup UI Failed : " + ex.Message);
			DebugTools.Log ("Setup UI Failed : " + ex.StackTrace);
		}
	}

	public virtual void DecideIsLeftMine ()
	{
	}

	/// <summary>
	/// Draws the HP graph, then fills the two team widgets. My side's data goes to LeftTeam and the
	/// enemy's to RightTeam, each choice made by the isLeftMyTeam ternaries. The enemy receives
	/// !IsMyWin(), so any result that is not a win for my side is passed to the enemy as a win.
	/// </summary>
	private void SetupResultPage ()
	{
		SetupTimeHPGraph ();

		Battle.TeamBattleStats myTeamSummary = GetMyTeamSummary ();
		Battle.TeamBattleStats enemyTeamSummary = GetEnemyTeamSummary ();
		
		this.LeftTeam.SetCombatAnalysisTeam (myTeamSummary, teamRecordMaxForAttackNDefence, IsMyWin (), (isLeftMyTeam) ? leftTeamRecordScore : rightTeamRecordScore, (isLeftMyTeam) ? leftTeamPositiveNormalTitleList : rightTeamPositiveNormalTitleList, (isLeftMyTeam) ? leftTeamNegativeNormalTitleList : rightTeamNegativeNormalTitleList, (isLeftMyTeam) ? leftTeamTotalTitleList : rightTeamTotalTitleList);
		this.RightTeam.SetCombatAnalysisTeam (enemyTeamSummary, teamRecordMaxForAttackNDefence, !IsMyWin (), (isLeftMyTeam) ? rightTeamRecordScore : leftTeamRecordScore, (isLeftMyTeam) ? rightTeamPositiveNormalTitleList : leftTeamPositiveNormalTitleList, (isLeftMyTeam) ? rightTeamNegativeNormalTitleList : leftTeamNegativeNormalTitleList, (isLeftMyTeam) ? rightTeamTotalTitleList : leftTeamTotalTitleList);

		// setup page title
		SetPageTeamName (LeftTeam.GetTeamNameTransform (), true);
		SetPageTeamName (RightTeam.GetTeamNameTransform (), false);

		// awards section
		SetupMVP ();
	}

	/// <summary>
	/// Compares each team's best record score; my hero becomes MVP only when strictly higher, so a
	/// tie goes to the enemy's best hero.
	/// </summary>
	private void SetupMVP ()
	{
		if (MVP == null)
		{
			return;
		}

		Dictionary<int, int> myTeamRecordScore = (isLeftMyTeam) ? leftTeamRecordScore : rightTeamRecordScore;
		int myTeamBestHeroUniqueId = GetMyTeamBestHeroUniqueId ();
		int myRecordScore = myTeamRecordScore[myTeamBestHeroUniqueId];

		Dictionary<int, int> enemyTeamRecordScore = (isLeftMyTeam) ? rightTeamRecordScore : leftTeamRecordScore;
		int enemyTeamBestHeroUniqueId = GetEnemyTeamBestHeroUniqueId ();
		int enemyRecordScore = enemyTeamRecordScore[enemyTeamBestHeroUniqueId];

		Battle.HeroBattleStats mvpHero;
		bool isMyTeamPlayer;
		if (myRecordScore > enemyRecordScore)
		{
			mvpHero = GetMyTeamSummary ().Heroes.First (x => x.InstanceUniqueId == myTeamBestHeroUniqueId);
			isMyTeamPlayer = true;
		}
		else
		{
			mvpHero = GetEnemyTeamSummary ().Heroes.First (x => x.InstanceUniqueId == enemyTeamBestHeroUniqueId);
			isMyTeamPlayer = false;
		}

		MVP.SetMVP (mvpHero, isMyTeamPlayer);
	}

	private void SetupTimeHPGraph ()
	{
		if (TimeHPGraph_Small == null)
		{
			return;
		}

		// The graph receives the same step and point count that AnalyzeHPLog used, so it can map
		// point indexes back to time.
		TimeHPGraph_Small.SetTimeHPGraph (battleSummary, leftTeamHPLog, rightTeamHPLog, frameModifyingConstant, totalModifiedFrameToDisplay, isLeftMyTeam);
	}
	
	private TeamRecordInfo GetMyTeamRecordSum ()
	{
		return (isLeftMyTeam) ? leftTeamRecordInfo : rightTeamRecordInfo;
	}
	
	private TeamRecordInfo GetEnemyTeamRecordSum ()
	{
		return (isLeftMyTeam) ? rightTeamRecordInfo : leftTeamRecordInfo;
	}
	
	/// <summary>
	/// Returns the stored list itself, not a copy, or null when the id is not on my team. The
	/// matching enemy and negative helpers below follow the same pattern with the side flag
	/// inverted.
	/// </summary>
	private List<BattleSummaryScoreCategory> GetMyTeamHeroPositiveTitleList (int heroUniqueId)
	{
		if ((isLeftMyTeam && leftTeamPositiveNormalTitleList.ContainsKey (heroUniqueId)) || (!isLeftMyTeam && rightTeamPositiveNormalTitleList.ContainsKey (heroUniqueId)))
		{
			return (isLeftMyTeam) ? leftTeamPositiveNormalTitleList[heroUniqueId] : rightTeamPositiveNormalTitleList[heroUniqueId];
		}
		return null;
	}

	private List<BattleSummaryScoreCategory> GetMyTeamBestTitleList ()
	{
		return GetMyTeamHeroPositiveTitleList (GetMyTeamBestHeroUniqueId ());
	}
	
	private List<BattleSummaryScoreCategory> GetMyTeamHeroNegativeTitleList (int heroUniqueId)
	{
		if ((isLeftMyTeam && leftTeamNegativeNormalTitleList.ContainsKey (heroUniqueId)) || (!isLeftMyTeam && rightTeamNegativeNormalTitleList.ContainsKey (heroUniqueId)))
		{
			return (isLeftMyTeam) ? leftTeamNegativeNormalTitleList[heroUniqueId] : rightTeamNegativeNormalTitleList[heroUniqueId];
		}
		return null;
	}

	private List<BattleSummaryScoreCategory> GetMyTeamWorstTitleList ()
	{
		return GetMyTeamHeroNegativeTitleList (GetMyTeamWorstHeroUniqueId ());
	}
	
	private List<BattleSummaryScoreCategory> GetEnemyTeamHeroPositiveTitleList (int heroUniqueId)
	{
		if ((!isLeftMyTeam && leftTeamPositiveNormalTitleList.ContainsKey (heroUniqueId)) || (isLeftMyTeam && rightTeamPositiveNormalTitleList.ContainsKey (heroUniqueId)))
		{
			return (!isLeftMyTeam) ? leftTeamPositiveNormalTitleList[heroUniqueId] : rightTeamPositiveNormalTitleList[heroUniqueId];
		}
		return null;
	}

	private List<BattleSummaryScoreCategory> GetEnemyTeamBestTitleList ()
	{
		return GetEnemyTeamHeroPositiveTitleList (GetEnemyTeamBestHeroUniqueId ());
	}
	
	private List<BattleSummaryScoreCategory> GetEnemyTeamHeroNegativeTitleList (int uniqueId)
	{
		if ((!isLeftMyTeam && leftTeamNegativeNormalTitleList.ContainsKey (uniqueId)) || (isLeftMyTeam && rightTeamNegativeNormalTitleList.ContainsKey (uniqueId)))
		{
			return (!isLeftMyTeam) ? leftTeamNegativeNormalTitleList[uniqueId] : rightTeamNegativeNormalTitleList[uniqueId];
		}
		return null;
	}

	/// <summary>
	/// Null when the hero has no total title or belongs to the other side.
	/// </summary>
	private Dictionary<BattleSummaryScoreCategory, string> GetTeamHeroTotalTitle (bool isMyTeam, int uniqueId)
	{
		Dictionary<BattleSummaryScoreCategory, string> teamHeroTotalTitleList = (isMyTeam) ? GetMyTeamHeroTotalTitle (uniqueId) : GetEnemyTeamHeroTotalTitle (uniqueId);

		return teamHeroTotalTitleList;
	}

	private Dictionary<BattleSummaryScoreCategory, string> GetMyTeamHeroTotalTitle (int uniqueId)
	{
		if ((isLeftMyTeam && leftTeamTotalTitleList.ContainsKey (uniqueId)) || (!isLeftMyTeam && rightTeamTotalTitleList.ContainsKey (uniqueId)))
		{
			return (isLeftMyTeam) ? leftTeamTotalTitleList[uniqueId] : rightTeamTotalTitleList[uniqueId];
		}
		
		return null;
	}

	private Dictionary<BattleSummaryScoreCategory, string> GetEnemyTeamHeroTotalTitle (int uniqueId)
	{
		if ((!isLeftMyTeam && leftTeamTotalTitleList.ContainsKey (uniqueId)) || (isLeftMyTeam && rightTeamTotalTitleList.ContainsKey (uniqueId)))
		{
			return (!isLeftMyTeam) ? leftTeamTotalTitleList[uniqueId] : rightTeamTotalTitleList[uniqueId];
		}
		
		return null;
	}

	private List<BattleSummaryScoreCategory> GetEnemyTeamWorstTitleList ()
	{
		return GetEnemyTeamHeroNegativeTitleList (GetEnemyTeamWorstHeroUniqueId ());
	}

	/// <summary>
	/// Linear search by InstanceUniqueId; null when the id is not on my team.
	/// </summary>
	private Battle.HeroBattleStats GetMyTeamHeroSummary (int uniqueId)
	{
		foreach (Battle.HeroBattleStats heroSummary in GetMyTeamSummary ().Heroes)
		{
			if (heroSummary.InstanceUniqueId == uniqueId)
			{
				return heroSummary;
			}
		}
		
		return null;
	}
	
	private Battle.HeroBattleStats GetEnemyTeamHeroSummary (int uniqueId)
	{
		foreach (Battle.HeroBattleStats heroSummary in GetEnemyTeamSummary ().Heroes)
		{
			if (heroSummary.InstanceUniqueId == uniqueId)
			{
				return heroSummary;
			}
		}
		
		return null;
	}

	public virtual void SetPageTeamName (Transform teamNameLabel, bool isMyTeam)
	{
	}

	public virtual void SetupButtons ()
	{
		// FindChild is evaluated twice; the delegate is attached only when a child named
		// "ButtonClose" exists.
		if (panelButtons.FindChild ("ButtonClose"))
		{
			AddEventDelegateForButton (panelButtons.FindChild ("ButtonClose"));
		}
	}
	
	public virtual void SetupTitle ()
	{
	}

	/// <summary>
	/// Registers MsgClicked only on an empty onClick list, so repeated setup on each enable does
	/// not stack duplicate handlers. Targets without a UIEventTrigger are skipped.
	/// </summary>
	public void AddEventDelegateForButton (Transform trRoot)
	{
		if (trRoot == null || trRoot.GetComponent<UIEventTrigger>() == null)
		{
			return;
		}
		
		if (trRoot.GetComponent<UIEventTrigger>().onClick.Count == 0)
		{
			trRoot.GetComponent<UIEventTrigger>().onClick.Add (new EventDelegate (MsgClicked));
		}
	}

	/// <summary>
	/// Null when no summary is loaded; callers that go straight on to .Heroes need analysis to have
	/// run first.
	/// </summary>
	private Battle.TeamBattleStats GetMyTeamSummary ()
	{
		if (battleSummary == null)
		{
			return null;
		}
		
		if (isLeftMyTeam)
		{
			return battleSummary.LeftTeam;
		}
		return battleSummary.RightTeam;
	}
	
	private Battle.TeamBattleStats GetEnemyTeamSummary ()
	{
		if (battleSummary == null)
		{
			return null;
		}
		
		if (isLeftMyTeam)
		{
			return battleSummary.RightTeam;
		}
		return battleSummary.LeftTeam;
	}
	
	/// <summary>
	/// Compares the summary's Winner with the side chosen as mine; any other Winner value counts as
	/// not a win.
	/// </summary>
	public bool IsMyWin ()
	{
		if (isLeftMyTeam)
		{
			return battleSummary.Winner == VALMEBEX.GameLogic.Logic.TeamSide.Left;
		}
		
		return battleSummary.Winner == VALMEBEX.GameLogic.Logic.TeamSide.Right;
	}

	/// <summary>
	/// The touched GameObject's name is the command, so buttons must be named exactly as MsgHandler
	/// expects, for example "ButtonClose" or "Hero_0".
	/// </summary>
	public void MsgClicked ()
	{
		string tempMsg = UICamera.currentTouch.current.name;
		
		MsgHandler (UICamera.currentTouch.current, tempMsg);
	}
	
	public virtual void MsgHandler (GameObject sender, string msg)
	{
		// close tooltip, if it was opened
		CommonUIManager.Instance.CloseTooltip ();
		
		// Branches are name matches. "Hero_" entries come from the slots named in SetupHeroList
		// and need a GraphPageHero whose IsValidHero is true before the info panel opens.
		if (msg == "ButtonClose")
		{
			Hide ();
		}
		else if (msg.StartsWith ("Hero_"))
		{
			if (sender.GetComponent<GraphPageHero> ())
			{
				if (sender.GetComponent<GraphPageHero> ().IsValidHero ())
				{
					SoundEffectManager.Instance.PlayClip ("sfx_click", true);
					
					SetSelectedHero (sender.GetComponent<GraphPageHero> ().isMyTeam, sender.GetComponent<GraphPageHero> ().UniqueId);
					ShowHeroInfo (true);
				}
			}
		}
		else if (msg == "ButtonCloseHeroInfo")
		{
			SoundEffectManager.Instance.PlayClip ("sfx_click_closepopup", true);
			
			ShowHeroInfo (false);
		}
		else if (msg == "ButtonCloseDetailedGraph")
		{
			SoundEffectManager.Instance.PlayClip ("sfx_click_closepopup", true);
			
			DetailedGraphPanel.HideDetailedGraph ();
		}
		else if (msg == "ButtonShowDetailedGraph" && DetailedGraphPanel)
		{
			DetailedGraphPanel.ShowDetailedGraph (battleSummary, leftTeamHPLog, rightTeamHPLog, frameModifyingConstant, totalModifiedFrameToDisplay, isLeftMyTeam);
		}
	}

	/// <summary>
	/// Resolves widgets by fixed child paths, replacing any references assigned in the inspector; a
	/// missing child named here makes the GetComponent calls fail.
	/// </summary>
	private void InitMembers ()
	{
		panelButtons = this.transform.FindChild ("Buttons");
		panelCommonInfo = this.transform.FindChild ("CommonInfo");
		panelHeroInfo = this.transform.FindChild ("Panel_HeroInfo");

		LeftTeam = this.transform.FindChild ("CombatAnalysisTeam_Left").GetComponent<CombatAnalysis_Team> ();
		RightTeam = this.transform.FindChild ("CombatAnalysisTeam_Right").GetComponent<CombatAnalysis_Team> ();
		MVP = this.transform.FindChild ("MVP").GetComponent<CombatAnalysis_MVP> ();
		TimeHPGraph_Small = this.transform.FindChild ("TimeHpGraph_Small/TimeHpGraph").GetComponent<CombatAnalysis_Graph> ();
		DetailedGraphPanel = this.transform.FindChild ("Panel_DetailedGraph").GetComponent<CombatAnalysis_DetailedGraph> ();
	}
	
	/// <summary>
	/// Null-safe toggle, so it can run before or without the hero-info child.
	/// </summary>
	private void ShowHeroInfo (bool show)
	{
		if (panelHeroInfo == null)
		{
			return;
		}
		
		panelHeroInfo.gameObject.SetActive (show);
	}

	/// <summary>
	/// Fills the hero-info panel for one hero. It sets the portrait (greyed when dead), the stat
	/// values, the normal and total titles, and the best/worst badge, which is recomputed from the
	/// record scores. It then rebuilds both hero lists so that only the selected hero's slot is
	/// highlighted.
	/// </summary>
	private void SetSelectedHero (bool isMyTeam, int uniqueId)
	{
		if (panelHeroInfo == null)
		{
			return;
		}
        
		Battle.HeroBattleStats heroSummary = (isMyTeam) ? GetMyTeamSummary ().Heroes.First (x => x.InstanceUniqueId == uniqueId) : GetEnemyTeamSummary ().Heroes.First (x => x.InstanceUniqueId == uniqueId);
		
		List<BattleSummaryScoreCategory> normalPositiveTitleList = (isMyTeam) ? GetMyTeamHeroPositiveTitleList (uniqueId) : GetEnemyTeamHeroPositiveTitleList (uniqueId);
		
		HeroThumbLarge heroThumbLarge = panelHeroInfo.FindChild ("HeroThumbLarge").GetComponent<HeroThumbLarge>();
		heroThumbLarge.Init (heroSummary.HeroId, heroSummary.SkinId, heroSummary.Grade, (int)heroSummary.Condition);

		// shader applied dead hero image
		heroThumbLarge.SetPortraitShader (heroSummary.IsDead);
		
		// Setup heroSummaryValue and normal&total title
		SetupSummaryValues (panelHeroInfo.FindChild ("SummaryValues"), heroSummary);
		SetSelectedHeroTitleList (panelHeroInfo.FindChild ("HeroTitleList"), GetTeamHeroNormalTitleList (isMyTeam, uniqueId), GetTeamHeroTotalTitle (isMyTeam, uniqueId));
		
		bool isCurrentHeroTheBest = (uniqueId == ((isMyTeam) ? GetMyTeamBestHeroUniqueId () : GetEnemyTeamBestHeroUniqueId ()));
		bool isCurrentHeroTheWorst = (uniqueId == ((isMyTeam) ? GetMyTeamWorstHeroUniqueId () : GetEnemyTeamWorstHeroUniqueId ()));
		SetSelectedHeroIsBestOrWorst (panelHeroInfo.FindChild ("BestOrWorst"), isCurrentHeroTheBest, isCurrentHeroTheWorst, isMyTeam);
		
		// The selected id goes only to the list of the hero's own side; the other list gets -1.
		SetupHeroList (panelHeroInfo.FindChild ("MyTeamHeroList"), GetMyTeamSummary (), true, (isMyTeam) ? uniqueId : -1);
		SetupHeroList (panelHeroInfo.FindChild ("EnemyTeamHeroList"), GetEnemyTeamSummary (), false, (!isMyTeam) ? uniqueId : -1);
	}

	private void ShowSelectedHero (bool bIsLeftTeam, int heroId)
	{
	}

	// Summary values
	private void SetupSummaryValues (Transform trRoot, Battle.HeroBattleStats heroSummary)
	{
		// physical attakc
		trRoot.FindChild ("PhysicalAttack/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.PhysicalAttack);
		
		// mental attack
		trRoot.FindChild ("MagicAttack/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.MagicAttack);
		
		// physical damage reduced
		trRoot.FindChild ("PhysicalDamageReduced/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.PhysicalDamageReduced);
		
		// magic damage reduced
		trRoot.FindChild ("MagicDamageReduced/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.MagicDamageReduced);
		
		// heal given
		trRoot.FindChild ("HealGiven/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString ((int)heroSummary.HealGiven);
		
		// total skil success ences norma
		trRoot.FindChild ("TotalSkillSuccessExceptNormal/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.SkillUseCount);
		
		// KillCount
		trRoot.FindChild ("KillCount/value").GetComponent<UILabel> ().text = GameDataUtility.GetNumberString (heroSummary.KillCount);
		
		// deadTime
		BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)BattleSummaryScoreCategory.Survival);
		// Alive heroes show the Survival title name in place of a death time, or an empty string
		// when that table is missing.
		trRoot.FindChild ("DeadTime/value").GetComponent<UILabel> ().text = (heroSummary.IsDead) ? GetDeadTimeString (heroSummary.DeadLogicFrame) : ((table != null) ? table.TitleName [0] : string.Empty);
	}

	// only represent numbers of minutes and seconds
	private string GetDeadTimeString (int deadLogicFrame)
	{
		// Integer division drops partial seconds. Example: frame 2250 at 30 fps gives 75 seconds,
		// which shows as 1 minute and 15 seconds using UI texts 11001 and 11002.
		TimeSpan timeSpan = new TimeSpan (0, 0, deadLogicFrame / battleSummary.FramePerSecond);

		if (timeSpan.Minutes > 0)
		{
			return string.Format ("{0} {1}",
			                      string.Format ("{0}{1}", timeSpan.Minutes.ToString (), GameData.UITextRepository.Instance.GetText(11001)),
			                      string.Format ("{0}{1}", timeSpan.Seconds.ToString (), GameData.UITextRepository.Instance.GetText(11002)));
		}
		else
		{
			return string.Format ("{0}{1}", timeSpan.Seconds.ToString (), GameData.UITextRepository.Instance.GetText(11002));
		}
	}

	/// <summary>
	/// Combines positive and negative normal titles for the hero's side, for
	/// SetSelectedHeroTitleList to match against.
	/// </summary>
	private List<BattleSummaryScoreCategory> GetTeamHeroNormalTitleList (bool isMyTeam, int heroUniqueId)
	{
		List<BattleSummaryScoreCategory> teamHeroNormalTitileList = (isMyTeam) ? GetMyTeamHeroNormalTitleList (heroUniqueId) : GetEnemyTeamHeroNormalTitleList (heroUniqueId);
		
		return teamHeroNormalTitileList;
	}
	
	/// <summary>
	/// When only one list exists, that stored list is returned directly; otherwise a new list holds
	/// the positives followed by the negatives.
	/// </summary>
	private List<BattleSummaryScoreCategory> GetMyTeamHeroNormalTitleList (int heroUniqueId)
	{
		List<BattleSummaryScoreCategory> positiveNormalTitleList = GetMyTeamHeroPositiveTitleList (heroUniqueId);
		List<BattleSummaryScoreCategory> negativeNormalTitleList = GetMyTeamHeroNegativeTitleList (heroUniqueId);
		
		if (positiveNormalTitleList == null)
		{
			return negativeNormalTitleList;
		}
		if (negativeNormalTitleList == null)
		{
			return positiveNormalTitleList;
		}
		
		return positiveNormalTitleList.Concat (negativeNormalTitleList).ToList ();
	}
	
	private List<BattleSummaryScoreCategory> GetEnemyTeamHeroNormalTitleList (int heroUniqueId)
	{
		List<BattleSummaryScoreCategory> positiveNormalTitleList = GetEnemyTeamHeroPositiveTitleList (heroUniqueId);
		List<BattleSummaryScoreCategory> negativeNormalTitleList = GetEnemyTeamHeroNegativeTitleList (heroUniqueId);

		if (positiveNormalTitleList == null)
		{
			return negativeNormalTitleList;
		}
		if (negativeNormalTitleList == null)
		{
			return positiveNormalTitleList;
		}
		
		return positiveNormalTitleList.Concat (negativeNormalTitleList).ToList ();
	}

	/// <summary>
	/// Shows each child title whose category the hero earned and hides the rest. Children without
	/// the component, or with category None, are left untouched. Normal titles are checked first,
	/// so a category in both collections is shown without a total-title name.
	/// </summary>
	private void SetSelectedHeroTitleList (Transform trRoot, List<BattleSummaryScoreCategory> normalTitleList, Dictionary<BattleSummaryScoreCategory, string> totalTitleList)
	{
		if (trRoot == null)
		{
			return;
		}

		for (int i = 0; i < trRoot.childCount; i++)
		{
			Transform trTitle = trRoot.GetChild (i);
			
			CombatAnalysis_HeroTitle heroTitle = trTitle.GetComponent <CombatAnalysis_HeroTitle>();
			if (heroTitle == null)
			{
				continue;
			}
			
			if (heroTitle.TitleCategory == BattleSummaryScoreCategory.None)
			{
				continue;
			}

			if (normalTitleList != null && normalTitleList.Contains (heroTitle.TitleCategory))
			{
				trTitle.gameObject.SetActive (true);
				heroTitle.ResetUsingExistValue ();
			}
			else if (totalTitleList != null && totalTitleList.ContainsKey (heroTitle.TitleCategory))
			{
				trTitle.gameObject.SetActive (true);
				heroTitle.ResetUsingExistValue ();
				heroTitle.SetTotalTitleName (totalTitleList[heroTitle.TitleCategory]);
			}
			else
			{
				trTitle.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Hidden unless the hero is best or worst; both badges can show at once, for example when the
	/// team has a single hero. The background sprite is blue for my team and red for the enemy.
	/// </summary>
	private void SetSelectedHeroIsBestOrWorst (Transform trRoot, bool isBest, bool isWorst, bool isMyTeam)
	{
		if (trRoot == null)
		{
			return;
		}
		
		if (isBest || isWorst)
		{
			trRoot.gameObject.SetActive (true);
			
			string resourceName = (isMyTeam) ? "CBT_Button/NormalBlueBTN" : "CBT_Button/NormalRedBTN";
			NGUIService.SetUISprite ("NewGameUI", resourceName, trRoot.GetComponent<UISprite>(), false);
			
			trRoot.FindChild ("Best").gameObject.SetActive (isBest);
			trRoot.FindChild ("Worst").gameObject.SetActive (isWorst);
		}
		else
		{
			trRoot.gameObject.SetActive (false);
		}
	}
	
	// Setup Hero List of Each Team.
	private void SetupHeroList (Transform trRoot, Battle.TeamBattleStats teamSummary, bool isMyTeam, int selectedHeroUniqueId)
	{
		// Fills the fixed slots Hero_0 to Hero_4: heroes beyond five are not listed, and slots
		// past the team size lose their highlight and get UniqueId int.MinValue. Filled slots get
		// a GraphPageHero if missing and a click handler only when onClick is empty.
		if (trRoot == null)
		{
			return;
		}
		
		for (int i = 0; i < 5; i++)
		{
			Transform trHero = trRoot.FindChild ("Hero_" + i);
			
			if (i < teamSummary.Heroes.Count)
			{
				trHero.FindChild ("Sprite").gameObject.SetActive (teamSummary.Heroes [i].InstanceUniqueId == selectedHeroUniqueId);
				
				if (trHero.GetComponent<GraphPageHero> () == null)
				{
					trHero.gameObject.AddComponent<GraphPageHero> ();
				}
				
				trHero.GetComponent<GraphPageHero> ().isMyTeam = isMyTeam;
				trHero.GetComponent<GraphPageHero> ().UniqueId = teamSummary.Heroes [i].InstanceUniqueId;
				
				SetHeroNameForHeroInfoList (trHero.FindChild ("HeroName"), teamSummary.Heroes [i].HeroId, teamSummary.Heroes [i].InstanceUniqueId == selectedHeroUniqueId);
				
				if (trHero.GetComponent<UIEventTrigger> () != null)
				{
					if (trHero.GetComponent<UIEventTrigger> ().onClick.Count == 0)
					{
						trHero.GetComponent<UIEventTrigger> ().onClick.Add (new EventDelegate (MsgClicked));
					}
				}
			}
			else
			{
				trHero.FindChild ("Sprite").gameObject.SetActive (false);
				
				if (trHero.GetComponent<GraphPageHero> ())
				{
					trHero.GetComponent<GraphPageHero> ().isMyTeam = isMyTeam;
					trHero.GetComponent<GraphPageHero> ().UniqueId = int.MinValue;
				}
			}
		}
	}

	/// <summary>
	/// The selected hero's name is white and the others are grey; a hero missing from the CSV table
	/// shows an empty name.
	/// </summary>
	private void SetHeroNameForHeroInfoList (Transform trRoot, int heroId, bool isSelected)
	{
		if (trRoot == null)
		{
			return;
		}
		
		HeroClientCSV heroInfo = HeroClientCSVRepository.Instance.Find(heroId);
		
		if (heroInfo != null)
		{
			trRoot.GetComponent<UILabel> ().text = heroInfo.localname;
		}
		else
		{
			trRoot.GetComponent<UILabel> ().text = string.Empty;
		}

		trRoot.GetComponent<UILabel> ().color = (isSelected) ? new Color32 (255, 255, 255, 255) : new Color32 (144, 144, 144, 255);
	}

	/// <summary>
	/// Forwards the active toggle of group 127 to MsgHandler, using its GameObject name as the
	/// command.
	/// </summary>
	public void OnSelectHero ()
	{
		UIToggle selectedHero = UIToggle.GetActiveToggle (127);

		if (selectedHero != null)
		{
			MsgHandler (selectedHero.gameObject, selectedHero.name);
		}
	}
}
