/*
 * Draws a time-versus-HP line chart for both teams after a match and marks the points where heroes
 * died. SetTimeHPGraph stores the teams and HP logs, scales the y axis to the highest HP in either
 * log and fills the two series, "mine" on the first and "enemy" on the second. It then starts
 * ShowDeadPoints, which waits for the graph to rebuild before ShowEachDeadPoint toggles each
 * point. ModifedTimeInterval is set before the coroutine starts and gives the frame width of one
 * plotted point; the dead-point check reads it together with the stored teams.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using A;

public partial class CombatAnalysis_Graph : MonoBehaviour {
	/// <summary>
	/// Kept for the ShowDeadPoints coroutine, which runs after SetTimeHPGraph has returned.
	/// </summary>
	Battle.TeamBattleStats LeftTeam;
	Battle.TeamBattleStats RightTeam;
	[SerializeField] WMG_Axis_Graph TimeHPGraph;
	[SerializeField] WMG_Series LeftTeamHPSeries;
	[SerializeField] WMG_Series RightTeamHPSeries;
	[SerializeField] UILabel TimeLabel;

	public float LineScale = 1.0f;
	public float LinePadding = 1.0f;
	public float PointWidthHeight = 20.0f;
	int ModifedTimeInterval { get; set; }
	List<Vector2> LeftTeamHPLog { get; set; }
	List<Vector2> RightTeamHPLog { get; set; }

	void Start() {
	}

	void Update() {
	}

    public void SetTimeHPGraph(Battle.MatchResult summary, List<Vector2> leftTeamHP, List<Vector2> rightTeamHP, int frameModifyingConstant, int totalModifiedFrameToDisplay, bool IsLeftMine) {
		if(TimeHPGraph == null || LeftTeamHPSeries == null || RightTeamHPSeries == null)
			return;

		LeftTeam = summary.LeftTeam;
		RightTeam = summary.RightTeam;

		LeftTeamHPLog = leftTeamHP;
		RightTeamHPLog = rightTeamHP;

		// Frames covered by one plotted point; e.g. a constant of 10 at 30 frames per second gives
		// 300.
		ModifedTimeInterval = frameModifyingConstant * summary.FramePerSecond;
	
		float maxValue = 0.0f;
		List<float> yValuesInLeftTeam = new List<float>();
		foreach(Vector2 v in LeftTeamHPLog) {
			yValuesInLeftTeam.Add(v.y);
		}

		List<float> yValuesInRightTeam = new List<float>();
		foreach(Vector2 v in RightTeamHPLog) {
			yValuesInRightTeam.Add(v.y);
		}

		// Top of the y axis. GetHpLogMax starts at zero, so negative values are ignored and empty
		// logs give 0.
		maxValue = System.Math.Max(GetHpLogMax(yValuesInLeftTeam), GetHpLogMax(yValuesInRightTeam));

		// The first series always receives the local player's team, whichever side it played on,
		// and the dead points below follow the same pairing.
		SetHPSeries(LeftTeamHPSeries, IsLeftMine ? LeftTeamHPLog : RightTeamHPLog, true);
		SetHPSeries(RightTeamHPSeries, !IsLeftMine ? LeftTeamHPLog : RightTeamHPLog, false);

        TimeHPGraph.yAxisMaxValue = maxValue;
        TimeHPGraph.yAxisMinValue = 0;
        TimeHPGraph.xAxisMaxValue = totalModifiedFrameToDisplay;
		StartCoroutine(ShowDeadPoints(IsLeftMine));
		SetTimeLabel(summary);
	}

    float GetHpLogMax(List<float> list)
	{
		float max = 0.0f;

		for(int i = 0; i<list.Count; i++)
		{
			max = System.Math.Max(list[i], max);
		}
		return max;
	}

	void SetHPSeries(WMG_Series series, List<Vector2> values, bool isLeftTeam)
	{
		series.pointValues.Clear ();
		series.pointValues.AddRange (values);
		series.seriesName = isLeftTeam ? "mine" : "enemy";
		series.pointWidthHeight = PointWidthHeight;

		series.lineColor = Color.white;
		series.lineScale = LineScale;
		series.linePadding = LinePadding;
		series.linkPrefab = isLeftTeam ? 0 : 1;

		series.hidePoints = false;
		series.pointColor = Color.white;
		series.pointPrefab = isLeftTeam ? 0 : 1;

		series.UseXDistBetweenToSpace = false;
	}

	IEnumerator ShowDeadPoints(bool IsLeftMine)
	{
		// The two end-of-frame waits around Refresh let the graph create its point objects before
		// getPoints is read.
		yield return new WaitForEndOfFrame();

		TimeHPGraph.Refresh();
		yield return new WaitForEndOfFrame();

		ShowEachTeamDeadPoint(LeftTeamHPSeries, IsLeftMine ? LeftTeam : RightTeam );
		ShowEachTeamDeadPoint(RightTeamHPSeries, IsLeftMine ? RightTeam : LeftTeam );		
		yield return null;
	}

	void ShowEachTeamDeadPoint( WMG_Series series, Battle.TeamBattleStats teamSummary )
	{
		if(series == null)
			return;

		for(int i = 0; i<series.pointValues.Count; i++)
		{
			// Points the graph has not created are skipped rather than indexed.
			if(series.getPoints() != null && series.getPoints().Count > i)
			{
				series.getPoints()[i].SetActive(ShowEachDeadPoint(i , teamSummary) );
			}
		}
	}

	bool ShowEachDeadPoint(int frame, Battle.TeamBattleStats team)
	{
		// Point i covers logic frames in ((i-1)*interval, i*interval]; with 300 per point, point 2
		// is active when a dead hero's DeadLogicFrame is 301 to 600.
		int frameBefore10Sec = frame * ModifedTimeInterval;
		int frameBegining = (frame -1) * ModifedTimeInterval;

		foreach(Battle.HeroBattleStats h in team.Heroes)
		{
			if(! h.IsDead)
				continue;

            if (h.DeadLogicFrame > frameBegining && h.DeadLogicFrame <= frameBefore10Sec)
			{
				return true;
			}
		}

		return false;
	}

	void SetTimeLabel(Battle.MatchResult summary)
	{
		if(TimeLabel)
			TimeLabel.text = VALMEBEX.GameLogic.Services.TimeService.GetMatchFormatTimeString(VALMEBEX.GameLogic.Services.TimeService.LogicFrameToTimeSpan(summary.EndFrame));
	}

}
