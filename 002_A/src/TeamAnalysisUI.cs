/*
 * Runs a full-screen team analysis screen for one match type and team id. It can switch between
 * analysing the player's own team and the opposing team. Init stores the match type and team id,
 * and sets the disabled overlays on the league schedule, league statistics and team toggle
 * buttons. It then shows the analysis panel with that team's MatchSetting. The toggle handlers
 * call Init again with the stored values, so Init must run before any button is used. The league
 * buttons open a league info popup for the stored team id.
 */
using UnityEngine;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;

public class TeamAnalysisUI : PanelBase
{
    [SerializeField]
    UITexture BackgroundTexture;
    [SerializeField]
    GameObject ButtonMyTeamDisabled;
    [SerializeField]
    GameObject ButtonEnemyTeamDisabled;
    [SerializeField]
    GameObject ButtonLeagueScheduleDisabled;
    [SerializeField]
    GameObject ButtonLeagueStatisticsDisabled;
    [SerializeField]
    TeamAnalysisBasePanel AnalysisPanel;

    MatchTypes mTeamType;
    int mTeamId;
    MatchSetting setting;
    
    private void Awake()
    {
        // The panel type is fixed in Awake, before any Init call.
        panelType = PanelType.FullScreen;
        BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/AnalysisBG");
    }

    public void Init(MatchTypes matchType, int teamId, bool isMyTeam)
    {
        this.mTeamType = matchType;
        this.mTeamId = teamId;

        // Practice matches always disable both league buttons.
        if (matchType == MatchTypes.Practice)
        {
            this.ButtonLeagueScheduleDisabled.SetActive(true);
            this.ButtonLeagueStatisticsDisabled.SetActive(true);
        }
        else
        {
            // npc 라면 선택 못함.
            LeagueTeamInfo opponentTeam = null;
            // A team id missing from cLeagueTeams is treated like a player team, so the league
            // buttons stay enabled for the opponent view.
            bool isOpponentTeamExist = GamePlayer.Instance.LeagueComponent.cLeagueTeams.TryGetValue(this.mTeamId, out opponentTeam);
            if (isMyTeam || (isOpponentTeamExist && opponentTeam.idNPC != 0))
            {
                this.ButtonLeagueScheduleDisabled.SetActive(true);
                this.ButtonLeagueStatisticsDisabled.SetActive(true);
            }
            else
            {
                this.ButtonLeagueScheduleDisabled.SetActive(false);
                this.ButtonLeagueStatisticsDisabled.SetActive(false);
            }
        }

        // 내팀 분석 버튼 비활성용
        ButtonMyTeamDisabled.SetActive(!isMyTeam);
        // 상대팀 분석 버튼 비활성용
        ButtonEnemyTeamDisabled.SetActive(isMyTeam);
        // 분석 창 셋팅
        InitAnalysisPanel(matchType, teamId, isMyTeam);
    }

    /// <summary>
    /// CBT and League matches both read the setting for the team id. Other match types get null, so
    /// the panel is activated but not re-initialised and keeps its previous content.
    /// </summary>
    private void InitAnalysisPanel(MatchTypes matchType, int teamId, bool isMyTeam)
    {
        AnalysisPanel.gameObject.SetActive(true);

        if (matchType == MatchTypes.CBT)        
            this.setting = GamePlayer.Instance.LeagueComponent.GetSetting(teamId);
        else if (matchType == MatchTypes.League)
            this.setting = GamePlayer.Instance.LeagueComponent.GetSetting(teamId);
        else
            this.setting = null;

        if (this.setting != null)
        {           
            AnalysisPanel.Init(this.setting, isMyTeam);
        }
    }

    /// <summary>
    /// Reuses the stored match type and team id; only the own-team flag changes.
    /// </summary>
    public void OnClickAnalysisMyTeam()
    {
        Init(mTeamType, mTeamId, true);
    }

    public void OnClickAnalysisEnemyTeam()
    {
        Init(mTeamType, mTeamId, false);
    }

    public void OnClickLeagueSchedule()
    {
        // 리그 일정 버튼
        ShowLeagueInfoPopup(TeamAnalysisLeagueInfo.LeagueInfoPopupType.Schedule);
    }

    public void OnClickLeagueStatistics()
    {
        // 리그 통계 버튼
        ShowLeagueInfoPopup(TeamAnalysisLeagueInfo.LeagueInfoPopupType.Statistics);
    }

    public void OnClickClose()
    {
        this.Hide();
    }


    private void ShowLeagueInfoPopup(TeamAnalysisLeagueInfo.LeagueInfoPopupType type)
    {
        // The popup is initialised in the show callback, which reads mTeamId when the callback
        // runs.
        SceneManager.Instance.ShowPopup<TeamAnalysisLeagueInfo>(PopupType.TeamAnalysisLeaugeInfo, (popup) =>
        {
            popup.Init(type, mTeamId);
            popup.Show();
        });
    }
}
