/*
 * League team info popup with a schedule tab and a statistics tab. Init stores the team number and
 * shows the team name from the cached league teams. For each configured tab object it toggles the
 * selected and unselected buttons and the content to match the requested type. The click handlers
 * re-run Init with the stored team number to switch tabs, and each content panel is initialised
 * through its own component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamAnalysisLeagueInfo : PanelBase
{
    [SerializeField]
    private UILabel TeamName;

    [SerializeField]
    private List<TeamAnalysisLeagueInfoObject> InfoObjects;

    private int mTeamNo;

    public void Init(LeagueInfoPopupType type, int teamNo)
    {
        this.mTeamNo = teamNo;
        LeagueTeamInfo info = GamePlayer.Instance.LeagueComponent.cLeagueTeams[teamNo];
        this.TeamName.text = info.strName;
        foreach (TeamAnalysisLeagueInfoObject obj2 in this.InfoObjects)
        {
            obj2.SelectedButton.SetActive(type == obj2.type);
            obj2.NotSelectedButton.SetActive(type != obj2.type);
            obj2.InfoObjects.SetActive(type == obj2.type);
            // The panel init runs for every tab object, not only the matching one. With Schedule,
            // each InfoObjects is tried, and objects without a TeamAnalysisSchedulePanel are
            // skipped by its null check.
            if (type == LeagueInfoPopupType.Schedule)
            {
                this.ShowLeagueSchedulePanel(obj2.InfoObjects);
                continue;
            }
            if (type == LeagueInfoPopupType.Statistics)
            {
                this.ShowLeagueStatisticsPanel(obj2.InfoObjects);
            }
        }
    }

    public void OnClickLeagueSchedule()
    {
        this.Init(LeagueInfoPopupType.Schedule, this.mTeamNo);
    }

    public void OnClickLeagueStatistics(GameObject panel)
    {
        this.Init(LeagueInfoPopupType.Statistics, this.mTeamNo);
    }

    private void ShowLeagueSchedulePanel(GameObject panel)
    {
        TeamAnalysisSchedulePanel component = panel.GetComponent<TeamAnalysisSchedulePanel>();
        if (component != null)
        {
            component.Init(GamePlayer.Instance.serverTime.DayOfWeek, this.mTeamNo);
        }
    }

    private void ShowLeagueStatisticsPanel(GameObject panel)
    {
        TeamAnalysisStatisticsPanel component = panel.GetComponent<TeamAnalysisStatisticsPanel>();
        if (component != null)
        {
            component.Init(this.mTeamNo);
        }
    }

    [Serializable]
    public class TeamAnalysisLeagueInfoObject
    {
        public TeamAnalysisLeagueInfo.LeagueInfoPopupType type;
        public GameObject SelectedButton;
        public GameObject NotSelectedButton;
        public GameObject InfoObjects;
    }

    public enum LeagueInfoPopupType
    {
        Schedule,
        Statistics
    }
}
