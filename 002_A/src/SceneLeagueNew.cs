/*
 * Runs the league scene: it picks the starting tab, keeps league data in step with the server, and
 * routes league messages and button clicks to tabs, popups and server requests. Awake attaches
 * four message listeners that OnDestroy detaches; the handlers refresh red dots, reload the
 * schedule, show set summaries or rewards, and open the game score panel. Start sets up tutorials,
 * selects the default tab, asks for a league update and may show last season's finish popup. Each
 * frame, Update polls league info and rebuilds the schedule tab when a change is reported. The
 * set's strategy and interaction clicks choose a popup, a local replay or a server request by the
 * set's state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using Protocols;

public partial class SceneLeagueNew : SceneBase
{
	[SerializeField] private SceneLeagueScheduleUI LeagueScheduleTab = null;
	[SerializeField] private SceneLeagueRankingUI LeagueRankingTab = null;	
	[SerializeField] private GameObject LeagueStatisticsTab = null;	
	[SerializeField] private SceneLeagueCurrentMatchUI CurrentMatchUI = null;	
	[SerializeField] private SceneLeagueFinishPopupUI LeagueFinishPopup = null;	
	[SerializeField] private SceneLeagueGameScore_MatchUI GameScoreUI = null;	
	[SerializeField] private UITexture BackgroundTexture = null;
	[SerializeField] private string BackgroundTexturePath = string.Empty;
	[SerializeField] private UIToggle[] MainTabs = null;
	[SerializeField] private GameObject ScheduleTabRedDot = null;
	[SerializeField] private GameObject StatisticsTabRedDot = null;		
	
	/// <summary>
	/// Overwritten each frame by UpdateTimeLabel; when true, Update rebuilds the schedule and
	/// clears it.
	/// </summary>
	private bool needToRefreshTab;
	/// <summary>
	/// Passed into CheckLeagueInfo and replaced through its out argument each frame, so it carries
	/// the last seen league state from frame to frame.
	/// </summary>
	private GamePlayerLeague.LeagueState state;
	/// <summary>
	/// Makes Update build today's schedule only once, after the start-up tab selection.
	/// </summary>
	private bool isTodayTabInitializeComplete;
	/// <summary>
	/// True until the first tab is turned on, which OnTabCommon lets pass without the tab-change
	/// sound.
	/// </summary>
	private bool isSceneStartAutoTabMain = true;
	/// <summary>
	/// Holds a summary's rewards between showing confirm popup 27001 and that popup's
	/// ShowSetRewardPopup callback.
	/// </summary>
	private List<CommonObjectInfo> SetRewardList = new List<CommonObjectInfo>();
	
	void Awake()
	{	
		MessagingSystem.Instance.AttachListener( typeof(GetLeagueMessage), HandleGetLeagueMessage );
		MessagingSystem.Instance.AttachListener( typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage );
		MessagingSystem.Instance.AttachListener( typeof(LeagueTeamGameScoreMessage), HandleLeagueTeamGameScoreMessage );
		MessagingSystem.Instance.AttachListener( typeof(CheckLeagueMessage), HandleCheckLeagueMessage );
		
		// Paired with the ExitLeague placement requested in OnDestroy.
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.EnterLeague);
	}
	void OnDestroy()
	{
		if(MessagingSystem.IsAlive)
		{
			MessagingSystem.Instance.DetachListener( typeof(GetLeagueMessage), HandleGetLeagueMessage );
			MessagingSystem.Instance.DetachListener( typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage );
			MessagingSystem.Instance.DetachListener( typeof(LeagueTeamGameScoreMessage), HandleLeagueTeamGameScoreMessage );
			MessagingSystem.Instance.DetachListener( typeof(CheckLeagueMessage), HandleCheckLeagueMessage );			
		}
		SetRewardList.Clear();
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ExitLeague);
	}

	protected override void Start()
	{
		// Scene set-up goes through base.InitScene instead of base.Start.
		base.InitScene();
		
		CommonUIManager.Instance.ShowTopAccountPanel();
		
		needToRefreshTab = false;
		// An active tutorial is resumed; only when there is none does a matching tutorial start.
		if(TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{		
			TutorialManager.Instance.ProcessTutorial();
		}
		else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{			
			TutorialManager.Instance.StartTutorial( TutorialManager.Instance.GetMatchedTutorialId() );
		}
		// The default tab is chosen before the update request so that the selected tab exists when
		// league data arrives.
		DecideDefaultTab();
		CheckLeagueUpdate();	
		RefreshScheduleTabRedDot();
		RefreshStatisticsTabRedDot();
		
		// LastSeasonInfo is read as four underscore-separated parts, so "A_12_340_5" gives week
		// 12, points 340, ranking 5 and passes "A" as the text argument; the popup opens only when
		// LastSeasonCheck is exactly "0".
		var info = GamePlayer.Instance.GetClientStringData( "LastSeasonInfo" );
		var check = GamePlayer.Instance.GetClientStringData( "LastSeasonCheck" );
		if( !string.IsNullOrEmpty(info) && !string.IsNullOrEmpty(check) && check == "0" )
		{
			var splits = info.Split('_');		
			
			int week,LeaguePoint,ranking;
			// Any other part count or a non-numeric part skips the popup without error.
			if( splits.Length == 4 && int.TryParse(splits[1],out week) && int.TryParse(splits[2],out LeaguePoint) && int.TryParse(splits[3],out ranking) )
			{
				TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.LastLeagueFinish, true);
				LeagueFinishPopup.Init(week, splits[0], LeaguePoint, ranking);
			}
		}		
		SoundEffectManager.Instance.PlayBGM();
	}
	
	void Update()
	{
		// Runs once, on the first frame after OnTabCommon has cleared the start-up flag.
		if(!isSceneStartAutoTabMain && !isTodayTabInitializeComplete )
		{			
			UpdateLeagueScheduleToday();
			isTodayTabInitializeComplete = true;
		}		
		
		UpdateTimeLabel();
		if(needToRefreshTab)
		{
			UpdateLeagueScheduleToday();
			needToRefreshTab = false;
		}		
	}

	void DecideDefaultTab()
	{
		LeagueScheduleTab.gameObject.SetActive(false);
		LeagueRankingTab.gameObject.SetActive(false);		
		LeagueStatisticsTab.SetActive(false);
		// The server day, not the device day, decides: Sunday selects the standings tab and any
		// other day selects the schedule tab, matched by the toggle's GameObject name.
		string tabname = GamePlayer.Instance.serverTime.DayOfWeek == DayOfWeek.Sunday ? "Tab_LeagueStanding" : "Tab_LeagueSchedule";
		for(int i = 0; i < MainTabs.Length; i++)
		{
			if(MainTabs[i] == null) continue;
			if(MainTabs[i].name == tabname)
			{
				MainTabs[i].value = true;
			}
		}
	}
	
	/// <summary>
	/// The reply to a league request only refreshes both red dots.
	/// </summary>
	bool HandleGetLeagueMessage( BaseMessage msg )
	{
		GetLeagueMessage _msg = msg as GetLeagueMessage;
		if( _msg != null )
		{		
			RefreshScheduleTabRedDot();
			RefreshStatisticsTabRedDot();
			return true;
		}
		return false;
	}
	
	bool HandleLeagueSetSummaryMessage( BaseMessage msg )
	{
		LeagueSetSummaryMessage _msg = msg as LeagueSetSummaryMessage;
		if( _msg != null )
		{		
			// The schedule and its red dot are refreshed for any summary, even one without a time
			// slot.
			UpdateLeagueScheduleToday();
			RefreshScheduleTabRedDot();
			if( _msg.TimeInfo != null )
			{
				// A valid battle summary opens the combat analysis with the received result;
				// otherwise the rewards are kept for the popup callback.
				var isValid = GamePlayer.Instance.LeagueComponent.IsValidBattleSummary(_msg.TimeInfo.Day,_msg.TimeInfo.Hour,_msg.TimeInfo.Set);
				if( isValid )
				{
					SceneManager.Instance.ShowCombatAnalysisPVP( _msg.TimeInfo.Day,_msg.TimeInfo.Hour,_msg.TimeInfo.Set,_msg.BattleSummary );
				}
				else 
				{
					// The elements are copied into this scene's own list because the callback runs
					// later and clears that list.
					SetRewardList.Clear();
					if( _msg.RewardList != null )
						SetRewardList.AddRange(_msg.RewardList);
					SceneManager.Instance.ShowConfirmPopup(27001,string.Empty,string.Empty,new EventDelegate(ShowSetRewardPopup));
				}
			}
			return true;
		}
		return false;
	}
	
	void ShowSetRewardPopup()
	{ 
		// An empty list shows nothing; clearing afterwards stops a later popup from reusing old
		// rewards.
		if( SetRewardList.Count > 0 )
		{
			NetworkHandlerLeagueSetSummary.ShowGoldRewardPopup(SetRewardList);	
		}
		SetRewardList.Clear();
	}
	
	bool HandleLeagueTeamGameScoreMessage( BaseMessage msg )
	{
		LeagueTeamGameScoreMessage _msg = msg as LeagueTeamGameScoreMessage;
		if( _msg != null )
		{		
			ShowGameScorePanel( _msg.OpponentTeamId );
			return true;
		}
		return false;
	}

	bool HandleCheckLeagueMessage( BaseMessage msg )
	{
		// The message content is ignored; every message routed here triggers a check and counts as
		// handled.
		CheckLeagueUpdate();
		return true;
	}
	
	public void OnTabCurrentMatch()
	{		
		// UIToggle.current is the toggle that fired this callback, and its value tells whether the
		// tab turned on or off.
		CurrentMatchUI.ShowCurrentMatch( UIToggle.current.value, this );
		OnTabCommon(UIToggle.current.value);
	}

	public void OnTabLeagueSchedule()
	{
		LeagueScheduleTab.gameObject.SetActive( UIToggle.current.value );
		if(UIToggle.current.value)
		{
			// Opening the schedule tab also asks for fresh league data when CheckLeagueUpdate
			// allows it.
			CheckLeagueUpdate();
		}
		OnTabCommon(UIToggle.current.value);
	}

	public void OnTabLeagueStanding()
	{
		LeagueRankingTab.gameObject.SetActive( UIToggle.current.value );
		if(UIToggle.current.value)
		{
			LeagueRankingTab.Init();
		}
		OnTabCommon(UIToggle.current.value);
	}
	
	public void OnTabLeagueStatistics()
	{
		LeagueStatisticsTab.SetActive( UIToggle.current.value );
		// Opening statistics marks it as checked only when a check is pending, then updates the
		// red dot.
		if( UIToggle.current.value && GamePlayer.Instance.LeagueComponent.NeedToCheckStatistics() )
		{
			GamePlayer.Instance.LeagueComponent.SaveStatisticsCheck();
			RefreshStatisticsTabRedDot();
		}
		OnTabCommon(UIToggle.current.value);
	}
	
	void OnTabCommon( bool toggleValue )
	{
		if( toggleValue )
		{
			// The first tab turned on after scene start is the automatic default selection, so
			// only later switches play the sound.
			if( isSceneStartAutoTabMain )
			{
				isSceneStartAutoTabMain = false;
			}
			else
			{
				SoundEffectManager.Instance.PlayClip( "sfx_click_movetab" , true);
			}
		}
	}
	
	public void OnClickSetStrategyCardButton(SceneLeagueScheduleMatchUnitUI.MatchUnitArgument arg)
	{
		// When offline, an update is tried first; the rest of the method still runs on local data.
		if( !CommunicationManager.Instance.IsLogin )
		{
			CheckLeagueUpdate();
		}
		
		var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(arg.day, arg.hour);
		// A missing schedule or set falls through to the cannot-execute sound and popup 10500 at
		// the end.
		var set = schedule != null ? schedule.GetLeagueSet(arg.set) : null;
		if(set != null)
		{
			LeagueSet.LeageSetState curState = set.GetLeagueSetState();
			if(curState == LeagueSet.LeageSetState.SetNotPlayed)
			{
				// Only an unplayed set with a known opponent team opens the compare popup; playing
				// and finished sets return silently, and every other case ends in popup 10500.
				if( GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(schedule.VS_TEAM_NO) )
				{
					SoundEffectManager.Instance.PlayClip("sfx_click" , true);							
					// Stale opponent data triggers a team-info request with a loading screen, but
					// the compare popup opens right away in both cases.
					if( GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].NeedToUpdate(true))
					{						
						int idAccount = GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].idAccount;
						int idNPC = GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].idNPC;
						SendManager.SendLeagueTeamInfo(idAccount,idNPC,true);
						SceneManager.Instance.ShowNetLoading(true, false);
					}
					
					SceneManager.Instance.ShowPopup<TeamComparePanel>(
						PopupType.TeamCompareLeague,
						(popup)=>{							
							if (popup != null)
							{
								popup.InitForLeague(arg.day,arg.hour,arg.set);
								popup.Show();
							}
					},false);
					return;
				}
			}
			else if(curState == LeagueSet.LeageSetState.SetPlaying)
			{
				return;
			}
			else if(curState == LeagueSet.LeageSetState.SetFinish)
			{
				return;
			}			
		}
		SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute" , true);				
		SceneManager.Instance.ShowConfirmPopup(10500,string.Empty,string.Empty,null);
	}
	
	public void OnClickSetInteractionButton(SceneLeagueScheduleMatchUnitUI.MatchUnitArgument arg)
	{
		if( !CommunicationManager.Instance.IsLogin )
		{
			CheckLeagueUpdate();
		}
		
		// A set whose rewards can be received and whose match setting is valid goes straight to a
		// full summary request, before any state check.
		if( GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(arg.day,arg.hour,arg.set)
			&& GamePlayer.Instance.LeagueComponent.IsValidMatchSetting(arg.day,arg.hour,arg.set) )
		{						
			TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.League, GamePlayer.Instance.PlayerRank.ToString(), "상세보기-리플레이;" + TapjoyManager.GetCommonInfoString(true));
			SceneManager.Instance.ShowNetLoading(true, false);					
			SendManager.SendLeagueSetSummary(arg.day,arg.hour,arg.set, SummaryFlag.Both);
			return;
		}
		
		var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(arg.day, arg.hour);
		var set = schedule != null ? schedule.GetLeagueSet(arg.set) : null;
		if(set != null)
		{
			LeagueSet.LeageSetState curState = set.GetLeagueSetState();
			if(curState == LeagueSet.LeageSetState.SetNotPlayed)
			{
				if( GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(schedule.VS_TEAM_NO) )
				{
					SoundEffectManager.Instance.PlayClip("sfx_click" , true);						
					// Both branches open the same compare popup; the stale branch also requests
					// fresh team info first.
					if( GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].NeedToUpdate(true))
					{						
						int idAccount = GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].idAccount;
						int idNPC = GamePlayer.Instance.LeagueComponent.cLeagueTeams[schedule.VS_TEAM_NO].idNPC;
						SendManager.SendLeagueTeamInfo(idAccount,idNPC,true);
						SceneManager.Instance.ShowNetLoading(true, false);
						SceneManager.Instance.ShowPopup<TeamComparePanel>(
							PopupType.TeamCompareLeague,
							(popup)=>{
								if (popup != null)
								{
									popup.InitForLeague(arg.day,arg.hour,arg.set);
									popup.Show();
								}
						},false);
					}
					else
					{						
						SceneManager.Instance.ShowPopup<TeamComparePanel>(
							PopupType.TeamCompareLeague,
							(popup)=>{
								if (popup != null)
								{
									popup.InitForLeague(arg.day,arg.hour,arg.set);
									popup.Show();
								}
						},false);
					}
					return;
				}
			}
			else if(curState == LeagueSet.LeageSetState.SetPlaying)
			{
				return;
			}
			else if(curState == LeagueSet.LeageSetState.SetFinish)
			{
				// An empty file name for a finished set falls through to popup 10500.
				var summaryFilename = GameDataUtility.GetSetSummaryFileName(arg.day, arg.hour, arg.set);
				if(!string.IsNullOrEmpty(summaryFilename))
				{
					SoundEffectManager.Instance.PlayClip( "sfx_click", true );
					if(File.Exists(Path.Combine(Application.persistentDataPath, summaryFilename + ".json")))
					{
						SceneManager.Instance.ShowCombatAnalysisPVP( arg.day, arg.hour, arg.set );
					}
					else if(GamePlayer.Instance.LeagueComponent.IsAllSetRewardReceived(arg.day,arg.hour)
						&& !GamePlayer.Instance.LeagueComponent.IsValidBattleSummary(arg.day,arg.hour,arg.set))
					{
						SceneManager.Instance.ShowConfirmPopup(27001,string.Empty,string.Empty);
					}
					else 
					{
						SendManager.SendLeagueSetSummary(arg.day, arg.hour, arg.set, SummaryFlag.Interaction);
						SceneManager.Instance.ShowNetLoading(true, false);
					}
					return;
				}
			}			
		}
		SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute" , true);				
		SceneManager.Instance.ShowConfirmPopup(10500,string.Empty,string.Empty,null);
	}
	
	public void ShowGameScorePanel( int oppId )
	{
		if( GameScoreUI )
		{
			GameScoreUI.ShowLeagueGameScore(oppId);
		}
	}
	
	void CheckLeagueUpdate()
	{
		// && binds tighter than ||, so this sends when logged in with no update pending, or
		// whenever NeedToUpdateLeague is true, whatever the login state or pending flag.
		if (CommunicationManager.Instance.IsLogin && !GamePlayer.Instance.LeagueComponent.waitingUpdate
			|| GamePlayer.Instance.LeagueComponent.NeedToUpdateLeague() )
		{
			SendManager.SendLeague(0);
			// Setting the flag stops further logged-in checks from sending again while it stays
			// set.
			GamePlayer.Instance.LeagueComponent.waitingUpdate = true;
			SceneManager.Instance.ShowNetLoading(true, false);			
		}
	}
	
	void UpdateTimeLabel()
	{
		// The return value alone decides whether Update rebuilds the schedule tab this frame.
		var res = GamePlayer.Instance.LeagueComponent.CheckLeagueInfo(state,out state);
		needToRefreshTab = res;
	}
	
	void UpdateLeagueScheduleToday()
	{		
		System.DayOfWeek schedDow = DayOfWeek.Sunday;
		// An unchecked match result opens the schedule on that match's day; its day number is cast
		// straight to DayOfWeek, where 0 is Sunday and 3 is Wednesday.
		if(GamePlayer.Instance.LeagueComponent.NeedToCheckLeagueResult)
		{			
			schedDow = (DayOfWeek)GamePlayer.Instance.LeagueComponent.GetUncheckedMatchDay();
		}
		else
		{
			schedDow = GamePlayer.Instance.serverTime.DayOfWeek;
		}
		LeagueScheduleTab.Init( schedDow, this );
	}
	
	public void RefreshTutorialSchedule()
	{
		// The tutorial schedule always opens on Friday, whatever the server day.
		LeagueScheduleTab.Init( DayOfWeek.Friday, this );		
	}
	
	public void RefreshScheduleTabRedDot()
	{
		if( ScheduleTabRedDot == null) return;
		// The dot is shown exactly while a league result is waiting to be checked.
		ScheduleTabRedDot.SetActive( GamePlayer.Instance.LeagueComponent.NeedToCheckLeagueResult);
	}
	
	public void RefreshStatisticsTabRedDot()
	{
		if( StatisticsTabRedDot == null) return;
		StatisticsTabRedDot.SetActive( GamePlayer.Instance.LeagueComponent.NeedToCheckStatistics());
	}
}
