/*
 * Builds the upcoming-match panel: a battle-power comparison of both teams, the head-to-head
 * record, the match order, per-set units and a notification toggle. Init stores Day, Hour and the
 * opponent's team number, then fills every part. Two listeners keep it current: a strategy update
 * for the same day and hour refreshes only the set units, and any team-info reply recomputes the
 * team comparison while the panel is active in the hierarchy. SetTeamUIs may itself request fresh
 * opponent data, whose reply triggers that second listener. All strategy and interaction buttons
 * lead to the team compare popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SceneLeagueScheduleNextMatchUI : MonoBehaviour
{
	[SerializeField] SceneLeagueCurrentMatchTeamUI MyTeamUI;				// 좌측에 표시되는 이쪽 팀의 팀 전투력
	[SerializeField] SceneLeagueCurrentMatchTeamUI EnemyTeamUI;				// 우측에 표시되는 상대팀 전투력

	[SerializeField] GameObject ButtonGameScore;							// 경기 전적 버튼

	[SerializeField] UILabel MatchOrderLabel;								// 경기 순서(3주차/1경기)
    [SerializeField] UILabel GameScoreLabel;								// 경기 전적 (2승 1패)

    [SerializeField] GameObject NotificationButton;                         // 알림 설정 버튼
    [SerializeField] GameObject NotificationButtonOn;                       // 알림 설정이 켜졌을 때의 버튼

    [SerializeField] SceneLeagueScheduleSetUnitUI[] SetUnits;		// 세트 유닛

	Color32 GameRecordColorTop_NotPlayed = new Color32 (147, 147, 147, 255);
	Color32 GameRecordColorBottom_NotPlayed = new Color32 (147, 147, 147, 255);
	Color32 GameRecordColorOutline_NotPlayed = new Color32 (63, 63, 63, 255);

	Color32 GameRecordColorTop_Normal = new Color32 (255, 198, 0, 255);
	Color32 GameRecordColorBottom_Normal = new Color32 (211, 67, 43, 255);
	Color32 GameRecordColorOutline_Normal = new Color32 (45, 45, 45, 255);

	int Day 		= 0;
	int Hour 		= 0;

	int OpponentLeagueTeamId = 0;

	//-------------------------------------------------------------------------------
    MonoBehaviour mEventHandler;

	//-------------------------------------------------------------------------------
	//
	void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(LeagueSetStrategyUpdateMessage), HandleLeagueSetStrategyUpdateMessage);
		MessagingSystem.Instance.AttachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfo);
	}

	//
	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(LeagueSetStrategyUpdateMessage), HandleLeagueSetStrategyUpdateMessage);
			MessagingSystem.Instance.DetachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfo);
		}
	}

	//
	bool HandleLeagueTeamInfo(BaseMessage msg)
	{
		// Any LeagueTeamInfoMessage is handled, whichever team it concerns. The handler always
		// returns false.
		LeagueTeamInfoMessage message = msg as LeagueTeamInfoMessage;
		if (message != null)
		{
			if (this.gameObject.activeInHierarchy)
			{
				SetTeamUIs();
			}
		}
		return false;
	}

	//
	bool HandleLeagueSetStrategyUpdateMessage(BaseMessage msg)
	{
		LeagueSetStrategyUpdateMessage message = msg as LeagueSetStrategyUpdateMessage;
		if (message != null)
		{
			// day, hour가 일치하는지 체크
			if (message.mDay == this.Day && message.mHour == this.Hour)
			{
				LeagueHour matchInfo = GamePlayer.Instance.LeagueComponent.GetSchedule(message.mDay, message.mHour);
				if (matchInfo != null)
				{
					SetLeagueSetUIs(matchInfo);
					return true;
				}
			}
		}
		return false;
	}

	public void Init(LeagueHour matchInfo, MonoBehaviour eventHandler)
	{
		OpponentLeagueTeamId = 0;
		gameObject.SetActive(true);

        if(eventHandler != null)
        {
           mEventHandler = eventHandler;
        }

		// The opponent id is the raw team number from the schedule, and it is used as the key for
		// GetTeamInfo, GetVsScheduleList and cLeagueTeams.
		OpponentLeagueTeamId = matchInfo == null ? 0 : matchInfo.VS_TEAM_NO;
    	Day = matchInfo.match_day;
		Hour = matchInfo.match_hour;

    	SetTeamUIs();

    	List<LeagueHour> vsMatchList = GamePlayer.Instance.LeagueComponent.GetVsScheduleList(OpponentLeagueTeamId);

		SetButton(vsMatchList);
    	SetMatchOrder(matchInfo);
    	SetGameScoreLabel(vsMatchList);

		SetLeagueSetUIs(matchInfo);
        SetNotificationInfo(matchInfo);

	}

    public void SetLocalPosition(float yPos)
    {
        this.transform.localPosition = new Vector3(0, -yPos);
    }

	void SetTeamUIs()
	{
		LeagueTeamInfo myTeamInfo 		    = GamePlayer.Instance.LeagueComponent.GetTeamInfo(GamePlayer.Instance.LeagueComponent.idMyTeam);
		LeagueTeamInfo enemyTeamInfo 		= GamePlayer.Instance.LeagueComponent.GetTeamInfo(OpponentLeagueTeamId);
		// 만약 enemyTeamInfo의 유닛정보가 업데이트되지 않은 경우라면 업데이트 시켜준다.
		if (enemyTeamInfo != null && enemyTeamInfo.NeedToUpdate(false))
		{
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
			SendManager.SendLeagueTeamInfo(enemyTeamInfo.idAccount, enemyTeamInfo.idNPC, false);
		}

		float myBattlepower = myTeamInfo == null ? 0 : myTeamInfo.GetTeamBattlepower();
		float enemyBattlepower = enemyTeamInfo == null ? 0 : enemyTeamInfo.GetTeamBattlepower();

		float totalBattlepower = myBattlepower + enemyBattlepower;
		// Gives the share of the combined power. For example, 300 against 100 gives 0.75 for this
		// team and 0.25 for the opponent. When both are 0 the divisor becomes 1, giving 0 and 1.
		float myBattlepowerRate = myBattlepower / (totalBattlepower == 0 ? 1 : totalBattlepower);

		if (MyTeamUI)
		{
			MyTeamUI.SetLeagueNextMatchTeamUI(myTeamInfo, myBattlepowerRate);
		}

		if (EnemyTeamUI)
		{
			EnemyTeamUI.SetLeagueNextMatchTeamUI(enemyTeamInfo, (1.0f - myBattlepowerRate));
		}
	}

	void SetButton(List<LeagueHour> vsMatchList)
	{
		if (ButtonGameScore)
		{
			// Shown when at least one match against this opponent has finished.
			ButtonGameScore.SetActive(vsMatchList != null && vsMatchList.Count(sch => sch.GetMatchState() == LeagueHour.MatchState.MatchFinish) > 0);
		}
	}

	// 경기 순서
    void SetMatchOrder(LeagueHour schedule)
    {
        if (MatchOrderLabel)
        {
            MatchOrderLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(10503), schedule.match_order);
        }
    }

	void SetGameScoreLabel(List<LeagueHour> vsMatchList)
	{
		if (GameScoreLabel)
		{
		    var vsMatchWonCount = 0;
		    if(vsMatchList != null)
		    {
				// Only fully rewarded matches count. The counts fill format text 30023, and two
				// zero counts switch the label to the gray colors.
				vsMatchWonCount = vsMatchList.Count(sch => sch.IsMatchWon() && sch.IsAllSetRewarded());
			}
			
		    var vsMatchLostCount = 0;
		    if(vsMatchList != null)
		    {
				vsMatchLostCount = vsMatchList.Count(sch => sch.IsMatchLost() && sch.IsAllSetRewarded());
			}
			
			GameScoreLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(30023), vsMatchWonCount, vsMatchLostCount);

			GameScoreLabel.applyGradient = true;
			if(vsMatchWonCount == 0 && vsMatchLostCount == 0)
			{
				GameScoreLabel.gradientTop 		= GameRecordColorTop_NotPlayed;
				GameScoreLabel.gradientBottom 	= GameRecordColorBottom_NotPlayed;
				GameScoreLabel.effectColor 		= GameRecordColorOutline_NotPlayed;
			}
			else
			{
				GameScoreLabel.gradientTop 		= GameRecordColorTop_Normal;
				GameScoreLabel.gradientBottom 	= GameRecordColorBottom_Normal;
				GameScoreLabel.effectColor 		= GameRecordColorOutline_Normal;
			}
		}
	}

    void SetLeagueSetUIs(LeagueHour schedule)
    {
	    for(int i = 0; i < SetUnits.Length; ++i)
	    {
            LeagueSet set = schedule.GetLeagueSet(i + 1);
            if (set != null)
            {
                SetUnits[i].gameObject.SetActive(true);
                // Set units here always use the non-team-analysis mode, with the stored event
                // handler.
                SetUnits[i].SetupLeagueScheduleSetUnit(schedule.match_day, schedule.match_hour, i+1, schedule.VS_TEAM_NO, set, mEventHandler, false);
            }
            else
            {
                SetUnits[i].gameObject.SetActive(false);
            }
		}
    }

	// 경기 결과
	public void OnClickGameRecord()
	{
		MessagingSystem.Instance.TriggerMessage(new LeagueTeamGameScoreMessage(OpponentLeagueTeamId));
	}

	public void OnClickSetInteraction()
	{
		OpenTeamComparePanel();
	}

    public void OnClickStrategyCardButton1()
    {
        OpenTeamComparePanel();
    }

    public void OnClickStrategyCardButton2()
    {
        OpenTeamComparePanel();
    }

	void OpenTeamComparePanel()
	{
		// When the opponent data is stale, a request is sent, but the popup still opens right away
		// for the stored day, hour and default set number.
		if (GamePlayer.Instance.LeagueComponent.cLeagueTeams[OpponentLeagueTeamId].NeedToUpdate(true))
		{
			int idAccount = GamePlayer.Instance.LeagueComponent.cLeagueTeams[OpponentLeagueTeamId].idAccount;
			int idNPC = GamePlayer.Instance.LeagueComponent.cLeagueTeams[OpponentLeagueTeamId].idNPC;
			SendManager.SendLeagueTeamInfo(idAccount, idNPC, true);
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
		}

		SceneManager.Instance.ShowPopup<TeamComparePanel>(PopupType.TeamCompareLeague, delegate (TeamComparePanel popup)
		{
			if (popup != null)
			{
				popup.InitForLeague(Day, Hour, GlobalConstants.DefaultSetNo);
				popup.Show();
			}
		}, false);
	}

    void SetNotificationInfo(LeagueHour matchInfo)
    {
        // The toggle is shown only before the match is ready, with the on-indicator reflecting the
        // flag saved for this season, day and hour.
        if (matchInfo.GetMatchState() == LeagueHour.MatchState.MatchNotReady)
        {
            NotificationButton.SetActive(true);
            bool isOn = NotificationManager.Instance.GetLeagueNotificationFlag(GamePlayer.Instance.LeagueComponent.idSeason, matchInfo.match_day, matchInfo.match_hour);
            NotificationButtonOn.SetActive(isOn);
        }
        else
        {
            NotificationButton.SetActive(false);
        }
    }

    public void OnClickNotificationButton()
    {
        // Reads, flips and stores the flag for the stored Day and Hour, then updates the indicator
        // to match.
        bool isOn = NotificationManager.Instance.GetLeagueNotificationFlag(GamePlayer.Instance.LeagueComponent.idSeason, Day, Hour);
        isOn = !isOn;
        NotificationManager.Instance.SetLeagueNotificationFlag(isOn, GamePlayer.Instance.LeagueComponent.idSeason, Day, Hour);
        NotificationButtonOn.SetActive(isOn);
    }
}
