/*
 * Shows one scheduled league match of the current server day. The view covers the label texts,
 * both team panels, the schedule unit, hour markers, navigation arrows and the
 * finished/not-finished result area. ShowCurrentMatch picks the hour with SetCurrentHour and then
 * builds the view with RefreshCurrentMatchUI. The navigation buttons step SelectedLeagueHour by
 * one and rebuild. SelectedLeaugeDay and SelectedLeagueHour are the shared state every helper uses
 * to query the player's league component, and the panel deactivates itself when that slot has no
 * schedule.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class SceneLeagueCurrentMatchUI : MonoBehaviour
{
	[SerializeField] SceneLeagueNew LeagueScene;
	[SerializeField] UILabel MatchLabel;
	[SerializeField] UILabel TodayMatchLabel;
	[SerializeField] GameObject[] SelectedHourDisplay;
	[SerializeField] SceneLeagueCurrentMatchTeamUI MyTeamUI;
	[SerializeField] SceneLeagueCurrentMatchTeamUI EnemyTeamUI;
	[SerializeField] SceneLeagueScheduleMatchUnitUI MatchUnitUI;
	[SerializeField] GameObject MatchNotFinish;
	[SerializeField] GameObject MatchFinish;
	[SerializeField] UISprite MatchFinishResultSpriteBelowVS;
	[SerializeField] GameObject ButtonNaviPrev;
	[SerializeField] GameObject ButtonNaviNext;
	
	/// <summary>
	/// The day index follows DayOfWeek, with Sunday as 0. Hours start at 1, and 0 means no
	/// scheduled hour was found.
	/// </summary>
	int SelectedLeaugeDay = 0;
	int SelectedLeagueHour = 0;

	void Start ()
	{}
	
	void Update ()
	{}
	
	void CheckSerializedFields()
	{
		// Except for the result sprite, these lookups use the FindChild result directly, so each
		// listed child must exist whenever its field is unassigned.
		if(MatchLabel == null)
		{
			MatchLabel = this.transform.FindChild("LeagueInfo/MatchLabel").GetComponent<UILabel>();
		}
		if(TodayMatchLabel == null)
		{
			TodayMatchLabel = this.transform.FindChild("LeagueInfo/TodayMatchLabel").GetComponent<UILabel>();
		}
		if(MyTeamUI == null)
		{
			MyTeamUI = this.transform.FindChild("MyTeam").GetComponent<SceneLeagueCurrentMatchTeamUI>();
		}
		if(EnemyTeamUI == null)
		{
			EnemyTeamUI = this.transform.FindChild("EnemyTeam").GetComponent<SceneLeagueCurrentMatchTeamUI>();
		}
		if(MatchUnitUI == null)
		{
			MatchUnitUI = this.transform.FindChild("MatchUnit").GetComponent<SceneLeagueScheduleMatchUnitUI>();
		}
		if(ButtonNaviPrev == null)
		{
			ButtonNaviPrev = this.transform.FindChild("Navi/Navi_Left").gameObject;
		}
		if(ButtonNaviNext == null)
		{
			ButtonNaviNext = this.transform.FindChild("Navi/Navi_Right").gameObject;
		}
		if(MatchNotFinish == null)
		{
			MatchNotFinish = this.transform.FindChild("MatchNotFinished").gameObject;
		}
		if(MatchFinish == null)
		{
			MatchFinish = this.transform.FindChild("MatchFinished").gameObject;
		}
		if(MatchFinishResultSpriteBelowVS == null)
		{
			Transform MatchFinishResultSpriteBelowVSTransform = this.transform.FindChild("MatchFinished/ResultSprite");
			if(MatchFinishResultSpriteBelowVSTransform != null)
			{
				MatchFinishResultSpriteBelowVS = MatchFinishResultSpriteBelowVSTransform.GetComponent<UISprite>();
			}
		}
	}
	
	public void ShowCurrentMatch(bool show, SceneLeagueNew leagueScene)
	{
		LeagueScene = leagueScene;
		if(show)
		{
			// The selection is reset to the current day's hour each time the panel is shown,
			// discarding any hour chosen with the arrows.
			SetCurrentHour();
			RefreshCurrentMatchUI();
			this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	void SetCurrentHour()
	{
		// Picks the first scheduled hour whose match is not finished. If every scheduled hour is
		// finished, the last scheduled one is used; with no schedule at all, the hour stays 0. For
		// example, if hours 1 and 2 are finished and hour 3 is playing, it selects 3.
		SelectedLeaugeDay = (int)GamePlayer.Instance.serverTime.DayOfWeek;
		SelectedLeagueHour = 0;
		bool isNoOneFinished = true;
		int lastHour = 0;
		for (int i = 1; i <= GlobalConstants.dwLeagueMatchPerDay; i++)
		{
			LeagueHour hourSchedule = GamePlayer.Instance.LeagueComponent.GetSchedule(SelectedLeaugeDay, i);
			// Hours without a schedule are skipped, so gaps do not end the search.
			if (hourSchedule == null) { continue; }
			
			lastHour = i;
			isNoOneFinished = false;
			if (hourSchedule.GetMatchState() == LeagueHour.MatchState.MatchFinish) { continue; }
			
			SelectedLeagueHour = i;
			break;
		}
		
		if (!isNoOneFinished && SelectedLeagueHour == 0)
		{
			SelectedLeagueHour = lastHour;
		}
	}
	
	public void RefreshCurrentMatchUI()
	{
		CheckSerializedFields();
		
		LeagueHour hour = GamePlayer.Instance.LeagueComponent.GetSchedule(SelectedLeaugeDay, SelectedLeagueHour);
		
		// A slot with no match, including hour 0, hides the panel and skips all widget updates.
		if (hour == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		this.gameObject.SetActive( true );
		
		LeagueTeamInfo myTeamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo( GamePlayer.Instance.LeagueComponent.idMyTeam );
		LeagueTeamInfo enemyTeamInfo = GamePlayer.Instance.LeagueComponent.GetTeamInfo(hour.VS_TEAM_NO);
		
		// Stale opponent data triggers a network request with the loading indicator, but the view
		// is still drawn now from the cached data.
		if( enemyTeamInfo != null && enemyTeamInfo.NeedToUpdate(false) ) {
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendLeagueTeamInfo(enemyTeamInfo.idAccount, enemyTeamInfo.idNPC, false);
		}
		
		// A missing team counts as 0 battle power.
		float myTeamBP = myTeamInfo == null ? 0 : myTeamInfo.GetTeamBattlepower();
		float enemyTeamBP = enemyTeamInfo == null ? 0 : enemyTeamInfo.GetTeamBattlepower();
		
		float totalBP = enemyTeamBP + myTeamBP;
		// Dividing by 1 when the total is zero avoids division by zero. For example, 3000 against
		// 1000 gives 0.75 for the player's side and 0.25 for the enemy; if both are 0, the ratios
		// are 0 and 1.
		float myTeamGaugeRatio = myTeamBP / (totalBP == 0 ? 1 : totalBP);
		
		bool bMatchFinished = hour.GetMatchState() == LeagueHour.MatchState.MatchFinish;
		int rewardedSetCount = 0;
		for (int i = 0; i < GlobalConstants.dwLeagueMatchSetCount; i++)
		{
			if (GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(SelectedLeaugeDay, SelectedLeagueHour, i + 1))
			{
				rewardedSetCount = rewardedSetCount + 1;
			}
		}
		bool allRewarded = hour.IsAllSetRewarded();
		
		MyTeamUI.SetLeagueNextMatchTeamUI( myTeamInfo, bMatchFinished, allRewarded, hour.GetWinCount(), myTeamGaugeRatio );
		// The enemy's set wins are the remainder of the set count: with 5 sets and 3 wins for the
		// player, the enemy gets 2. Its gauge uses the complementary ratio.
		EnemyTeamUI.SetLeagueNextMatchTeamUI( enemyTeamInfo, bMatchFinished, allRewarded, GlobalConstants.dwLeagueMatchSetCount - hour.GetWinCount(), 1 - myTeamGaugeRatio );
		SetNaviButtons();
		
		MatchUnitUI.Init(hour, LeagueScene, false, false);
		
		SetLeagueInfo();
		
		SetMatchResult( bMatchFinished, allRewarded, hour.IsMatchWon() );
	}
	
	public void SetLeagueInfo()
	{
		SetLeagueMatchLabel();
		SetTodayMatchLabel();
		SetSelectedHourDisplay();
	}
	
	void SetLeagueMatchLabel()
	{
		LeagueHour selectedHour = GamePlayer.Instance.LeagueComponent.GetSchedule(SelectedLeaugeDay, SelectedLeagueHour);
		// Shows the schedule's match_order, or ? when the slot has no schedule.
		MatchLabel.text = GameData.UITextRepository.Instance.GetText(10503, selectedHour == null ? "?" : selectedHour.match_order.ToString());
	}
	
	void SetTodayMatchLabel()
	{
		TodayMatchLabel.text = string.Format( GameData.UITextRepository.Instance.GetText( 10501 ), SelectedLeagueHour );
	}
	
    void SetSelectedHourDisplay()
	{
		if(SelectedHourDisplay == null){
			return;
		}
		for(int i = 0; i < SelectedHourDisplay.Length; i ++){
			// Element i marks hour i + 1, so at most one marker is lit. Hour 0, or an hour past
			// the array, lights none. Every element must be non-null.
			SelectedHourDisplay[i].SetActive((SelectedLeagueHour == i + 1));
		}
	}

	void SetNaviButtons()
	{
		// The arrows appear only where an adjacent hour on the same day has a schedule; they never
		// move to another day.
		ButtonNaviNext.SetActive( HasNextSchedule() );
		ButtonNaviPrev.SetActive( HasPrevSchedule() );
	}
    
	bool HasNextSchedule()
    {
        int nextHour = SelectedLeagueHour + 1;
		
        LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(SelectedLeaugeDay, nextHour);
		
        return schedule != null;
    }

    bool HasPrevSchedule()
    {
        int prevHour = SelectedLeagueHour - 1;

        LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(SelectedLeaugeDay, prevHour);

        return schedule != null;
    }
	
	void SetMatchResult( bool isMatchFinished, bool allRewarded, bool wonMatch )
	{
		if(MatchNotFinish){
			MatchNotFinish.SetActive( !isMatchFinished );
		}
		if(MatchFinish){
			MatchFinish.SetActive( isMatchFinished );
		}
		
		if(MatchFinishResultSpriteBelowVS){
			// The result sprite shows only when the match is finished and all set rewards are in.
			// A lost match mirrors the same sprite horizontally instead of switching sprites.
			MatchFinishResultSpriteBelowVS.gameObject.SetActive( isMatchFinished && allRewarded );
			MatchFinishResultSpriteBelowVS.flip = wonMatch?UIBasicSprite.Flip.Nothing:UIBasicSprite.Flip.Horizontally;
		}
	}

	public void OnButtonNaviNext()
    {
        // Relies on the arrow being shown only when HasNextSchedule held at the last refresh. If
        // the new slot has no schedule, the refresh hides the panel.
        SelectedLeagueHour = SelectedLeagueHour + 1;
        RefreshCurrentMatchUI();
    }

    public void OnButtonNaviPrev()
    {
        SelectedLeagueHour = SelectedLeagueHour - 1;
        RefreshCurrentMatchUI();
    }
}
