/*
 * Drives the league ranking screen: a scrolling list of team rows, a line graph of the player's
 * daily standing, and the final result panel. Init first fills the list from the league teams
 * ordered by last order, then uses the league state to choose between the graph and the final
 * result panel. The graph plots the player's standing history upside down so better ranks sit
 * higher. A coroutine then places a rank popup on each graph node one frame later. Other handlers
 * show the promotion tooltip and slide the graph in or out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class SceneLeagueRankingUI : MonoBehaviour
{
	[SerializeField] private UIScrollView		ScrollView			= null;
	[SerializeField] private UIGrid				Grid				= null;

    [SerializeField] private UIGrid             WeekDayGrid         = null;
    [SerializeField] private UILabel[]          WeekDay             = null;

	[SerializeField] private Vector3			GraphTweenEnd		= new Vector3(450.0f, 0f);
	[SerializeField] private GameObject			GraphObjects		= null;
	[SerializeField] private WMG_Axis_Graph		Graph				= null;
	[SerializeField] private WMG_Series			MyTeamRankGraph		= null;
	[SerializeField] private Transform			GraphNodeParent		= null;
	[SerializeField] private GameObject			RankPopups			= null;

	[SerializeField] private SceneLeagueRankingFinalUI	FinalUI		= null;

	[SerializeField] private GameObject			RankUnitUIPrefab	= null;
	[SerializeField] private GameObject			rankPopupHigh		= null;
	[SerializeField] private GameObject			rankPopupLow		= null;

	[SerializeField] private GameObject			ButtonGraph_Hide	= null;
	[SerializeField] private GameObject			ButtonGraph_Show	= null;
	[SerializeField] private TweenPosition		GraphSlideTween		= null;

	private UIPanel								parentPanel			= null;

	/// <summary>
	/// Holds the row components made so far; they are kept across Init calls so rows are reused and
	/// only missing ones are created.
	/// </summary>
	private List<SceneLeagueRankingUnitUI>		RankUnitList		= new List<SceneLeagueRankingUnitUI>();

	private void Awake()
	{
		parentPanel = NGUITools.FindInParents<UIPanel>(ScrollView.gameObject);
	}

	public void Init()
	{
		InitRankingList();
		ShowGraphOrFinalUI();
	}

	private void InitRankingList()
	{
		// Tops the list up to dwLeagueMembersCount rows. A created object without
		// SceneLeagueRankingUnitUI adds no entry, so the list can stay shorter than that count.
		if (RankUnitList.Count < GlobalConstants.dwLeagueMembersCount)
		{
			var listCount = GlobalConstants.dwLeagueMembersCount - RankUnitList.Count;
			for (int index = 0; index < listCount; ++index)
			{
				var obj = NGUITools.AddChild(Grid.gameObject, RankUnitUIPrefab);
				if (obj != null)
				{
					var unit = obj.GetComponent<SceneLeagueRankingUnitUI>();
					if (unit != null)
					{
						RankUnitList.Add(unit);
					}
				}
			}
		}

		// Row i gets rank i+1 from its place after ordering by dwLastOrder, not from the stored
		// value itself.
		var sortedLeagueTeams = GamePlayer.Instance.LeagueComponent.cLeagueTeams.Values.OrderBy(x => x.dwLastOrder);
		var count = 0;
		foreach (var leagueTeamInfo in sortedLeagueTeams)
		{
			RankUnitList[count].Init(count + 1, leagueTeamInfo);
			++count;
		}

		Grid.Reposition();

		ScrollView.ResetPosition();
	}

	private void ShowGraphOrFinalUI()
	{
		GamePlayerLeague.LeagueState eLeagueState = GamePlayer.Instance.LeagueComponent.eLeagueState;

		// NotOpen shows neither view, Progress and Closed show the graph, and Result or any other
		// state shows the final panel.
		switch (eLeagueState)
		{
		case GamePlayerLeague.LeagueState.eLeagueNotOpen:
			{
				RefreshGraph(false);
				FinalUI.Init(false);
			}
			break;
		case GamePlayerLeague.LeagueState.eLeagueProgress:
		case GamePlayerLeague.LeagueState.eLeagueClosed:
			{
				RefreshGraph(true);
				FinalUI.Init(false);
			}
			break;
		case GamePlayerLeague.LeagueState.eLeagueResult:
		default:
			{
				RefreshGraph(false);
				FinalUI.Init(true);
			}
			break;
		}
	}

	private void RefreshGraph(bool show)
	{
		GraphObjects.gameObject.SetActive(show);

		if (show == false)
			return;

		GameObject seriesParent = Graph.seriesParent;

		// The Y axis runs from 0 to count-1, matching the upside-down values written below.
		Graph.yAxisNumTicks = GlobalConstants.dwLeagueMembersCount - 1;
		Graph.yAxisMaxValue = GlobalConstants.dwLeagueMembersCount - 1;
		Graph.autoGrowAndShrinkByPercent = 0.1f;

		LeagueTeamInfo myTeamInfo = GamePlayer.Instance.LeagueComponent.cLeagueTeams[GamePlayer.Instance.LeagueComponent.idMyTeam];

		MyTeamRankGraph.pointValues.Clear();
		var standingHistory = new List<int>(GamePlayer.Instance.LeagueComponent.GetMyStandingHistory());
		for (int index = 0; index < standingHistory.Count; ++index)
		{
			// Plots y as count minus standing, so rank 1 is highest: with 8 members, rank 1 plots
			// at 7 and rank 8 at 0. DrawRankPopups turns this back into a rank.
			MyTeamRankGraph.pointValues.Add(new Vector2(index, GlobalConstants.dwLeagueMembersCount - standingHistory[index]));
		}
        if(WeekDay != null && WeekDay.Length > 0)
        {
            int _firstScheduleDay = GamePlayer.Instance.LeagueComponent.GetFirstScheduleDay();
            for(int i = 0; i < WeekDay.Length; ++i)
                WeekDay[i].gameObject.SetActive( i + 1 >= _firstScheduleDay );
            WeekDayGrid.Reposition();
        }
        
		MyTeamRankGraph.pointPrefab = 0;
		MyTeamRankGraph.pointColor = Color.white;
		MyTeamRankGraph.linkPrefab = 0;
		MyTeamRankGraph.lineColor = Color.white;
		MyTeamRankGraph.lineScale = 1f;
		MyTeamRankGraph.UseXDistBetweenToSpace = false;

		StartCoroutine(DrawRankPopups());
	}

	private IEnumerator DrawRankPopups()
	{
		// Waits one frame before reading node transforms under GraphNodeParent.
		yield return null;

		NGUIService.DestroyAllChildUI(RankPopups.transform);

		for (var index = 0; index < MyTeamRankGraph.pointValues.Count; ++index)
			{
				// Turns the plotted y back into a rank: with 8 members, y 7 gives rank 1.
				int rank = GlobalConstants.dwLeagueMembersCount - (int)MyTeamRankGraph.pointValues[index].y;

				Vector3 localPositionOffset = Vector3.zero;

				GameObject gameObjToInst = null;

				// The top three get the high popup 42 units below the node, and every other rank
				// gets the low popup 40 units above it.
				if (rank < 4)
				{
					localPositionOffset.y = -42f;
					gameObjToInst = rankPopupHigh;
				}
				else
				{
					localPositionOffset.y = 40f;
					gameObjToInst = rankPopupLow;
				}

				var rankPopUpObj = NGUITools.AddChild(RankPopups, gameObjToInst);
				rankPopUpObj.transform.FindChild("label_rank").GetComponent<UILabel>().text = GameData.UITextRepository.Instance.GetText(10603, rank.ToString());

				// A popup with no node at the same index keeps the position it was created with.
				if (GraphNodeParent.childCount > index)
				{
					var node = GraphNodeParent.GetChild(index);
					rankPopUpObj.transform.localPosition = GraphNodeParent.GetChild(index).localPosition + localPositionOffset;
				}
			}
		}

	public void OnTouchRankingTooltipArea()
	{
		var currentLeagueIndex = GamePlayer.Instance.LeagueComponent.currentGrade;
		var nextLeagueIndex = currentLeagueIndex + 1;

		var leagueGradeCSV = A.LeagueGradeRepository.Instance.Find(currentLeagueIndex);
		var nextLeagueGradeCSV = A.LeagueGradeRepository.Instance.Find(nextLeagueIndex);

		// Needs both the current and next grade rows and an open next grade; otherwise the generic
		// text 13020 is shown.
		if (leagueGradeCSV != null && nextLeagueGradeCSV != null && nextLeagueGradeCSV.open != 0)
		{
			var myLastRanking = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
			var myTeamBattlePower = (int)GamePlayer.Instance.LeagueComponent.LastSeaonMaxPower;

			// Uses 10582 when the rank is within the promotion cutoff or the max power is below
			// the next grade's minimum, and 10581 only when the rank is past the cutoff and the
			// power meets the minimum. With promotion 3, rank 2 gives 10582, and rank 5 with
			// enough power gives 10581.
			int nGUIText = (myLastRanking <= leagueGradeCSV.promotion || myTeamBattlePower < nextLeagueGradeCSV.min_team_power)
				? 10582
				: 10581;

			var text1 = string.Format(GameData.UITextRepository.Instance.GetText(nGUIText), nextLeagueGradeCSV.league_name);
			var text2 = string.Format(GameData.UITextRepository.Instance.GetText(10583), leagueGradeCSV.promotion, nextLeagueGradeCSV.min_team_power.ToString("N0"));

			UITooltip.Show(string.Format("{0}\n{1}", text1, text2));
		}
		else
		{
			UITooltip.Show(GameData.UITextRepository.Instance.GetText(13020));
		}
	}

	public void OnButtonHideGraph()
	{
		ButtonGraph_Hide.SetActive(false);
		ButtonGraph_Show.SetActive(true);
		TweenGraph(false);
	}

	public void OnButtonShowGraph()
	{
		ButtonGraph_Hide.SetActive(true);
		ButtonGraph_Show.SetActive(false);
		TweenGraph(true);
	}

	private void TweenGraph(bool show)
	{
		if (GraphSlideTween == null)
			return;

		// Starts from the current position so a press during a slide carries on without a jump.
		// Zero slides the graph in, and GraphTweenEnd, 450,0 by default, slides it out.
		GraphSlideTween.from = GraphSlideTween.transform.localPosition;
		GraphSlideTween.to = show ? Vector3.zero : GraphTweenEnd;
		GraphSlideTween.ResetToBeginning();
		GraphSlideTween.PlayForward();
	}
}
