/*
 * Shows the result of one league set: win or lose text, surviving heroes, duration, multi-kill,
 * card use, gold bonus icons and total gold, plus the set's action button. InitResultSet records
 * the day, hour and set that identify this row, reads set info and reward data from the player's
 * league component, and fills the widgets through SetResult, which can run again later. While
 * alive, the row listens for set-summary messages and refreshes itself when one names its own day,
 * hour and set. OnButtonInteraction opens a finished set's combat analysis from a saved file or
 * requests the summary from the server.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using Protocols;

public partial class SceneLeagueGameScore_SetUI : MonoBehaviour
{
[SerializeField] private UILabel MatchSetNumberLabel = null;
[SerializeField] private UIGrid ResultBonusGrid = null;
[SerializeField] private UILabel SetResultLabel;
[SerializeField] private UILabel AliveHeroCount;
[SerializeField] private UILabel BattleDuration;
[SerializeField] private UILabel MultiKill;
[SerializeField] private UILabel CardActivated;
[SerializeField] private GameObject[] AdditionalGoldIconList;
[SerializeField] private UILabel TotalGold;
[SerializeField] private UIButton Button;
[SerializeField] private UILabel ButtonText;

/// <summary>
/// Day, hour and set identify this row; they stay zero until InitResultSet runs, and every league
/// lookup below is keyed by them.
/// </summary>
int Day = 0;
int Hour = 0;
int _Set = 0;
/// <summary>
/// Null when the league component has no info for this set; State then falls back to SetNotPlayed.
/// </summary>
LeagueSet SetInfo = null;
LeagueSet.LeageSetState State;
int Set{
	get { return _Set; }
	set { _Set = value; }
}

void Awake()
{
	MessagingSystem.Instance.AttachListener( typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage );
}

void OnDestroy()
{
	// Detach only while the messaging system still exists, since during shutdown it may be
	// destroyed before this component.
	if(MessagingSystem.IsAlive)
	{
		MessagingSystem.Instance.DetachListener( typeof(LeagueSetSummaryMessage), HandleLeagueSetSummaryMessage );
	}
}

bool HandleLeagueSetSummaryMessage( BaseMessage msg )
{
	LeagueSetSummaryMessage _msg = msg as LeagueSetSummaryMessage;
	if( _msg != null )
	{
		// Every set row receives the message and only the matching row refreshes; any summary
		// message returns true, matched or not.
		if( _msg.TimeInfo.Day == Day && _msg.TimeInfo.Hour == Hour && _msg.TimeInfo.Set == Set )
		{
			var reward = GamePlayer.Instance.LeagueComponent.GetRewardBonusInfo(Day,Hour,Set);
			SetResult( reward );
		}		
		return true;
	}
	return false;
}

public bool InitResultSet(int day, int hour, int set, int gameOrder)
{
	Day = day;
	Hour = hour;
	Set = set;		
	SetInfo = GamePlayer.Instance.LeagueComponent.GetSetInfo( Day, Hour, Set );
	State = SetInfo != null ? SetInfo.GetLeagueSetState() : LeagueSet.LeageSetState.SetNotPlayed;
	SetMatchOrderNunber( gameOrder );
	var reward = GamePlayer.Instance.LeagueComponent.GetRewardBonusInfo(Day,Hour,Set);
	SetResult( reward );
	// True only when reward bonus data exists for this set.
	return reward != null;
}

void SetMatchOrderNunber( int gameOrder )
{
	if( MatchSetNumberLabel == null ) return;
	// Text 10563 is used as a format string whose first placeholder receives gameOrder.
	MatchSetNumberLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(10563),gameOrder);
}

/// <summary>
/// A null bonus hides the bonus grid and total gold; the button is set up either way, because
/// SetButton ignores the bonus.
/// </summary>
public void SetResult(A.LeagueRewardBonusInfo bonus)
{
	SetBonusGrid(bonus);
	SetTotalGold(bonus);
	SetButton(bonus);
}

void SetBonusGrid(A.LeagueRewardBonusInfo bonus)
{
	if( ResultBonusGrid == null ) return;
	ResultBonusGrid.gameObject.SetActive(bonus != null);
	if( bonus != null)
	{
		if( SetResultLabel != null )
		{
			// Result 1 selects the win text and colours; any other value selects the lose ones.
			int id = bonus.Result == 1 ? SceneLeagueScheduleSetUnitUI.LeagueSetWinTextId : SceneLeagueScheduleSetUnitUI.LeagueSetLoseTextId;						
			SetResultLabel.text = GameData.UITextRepository.Instance.GetText( id );
			SetResultLabel.gradientTop = bonus.Result == 1 ? SceneLeagueScheduleSetUnitUI.ResultTextColor_Win_Top : SceneLeagueScheduleSetUnitUI.ResultTextColor_Lose_Top;
			SetResultLabel.gradientBottom = bonus.Result == 1 ? SceneLeagueScheduleSetUnitUI.ResultTextColor_Win_Bottom : SceneLeagueScheduleSetUnitUI.ResultTextColor_Lose_Bottom;
			SetResultLabel.effectColor = bonus.Result == 1 ? SceneLeagueScheduleSetUnitUI.ResultBorderColor_Win : SceneLeagueScheduleSetUnitUI.ResultBorderColor_Lose;		
		}			
		if( AliveHeroCount )
		{		
			AliveHeroCount.text = string.Format(GameData.UITextRepository.Instance.GetText(10562),bonus.LiveHero,bonus.RivalLiveHero);
		}
		if( BattleDuration )
		{
			// PlayTime is split into minutes and seconds, so 125 shows as 02:05.
			BattleDuration.text = string.Format("{0:D2}:{1:D2}", bonus.PlayTime / 60, bonus.PlayTime % 60);
		}
		if( MultiKill )
		{
			// Shown only above one kill; the text id is 10570 plus the kill count, so 3 kills
			// reads text 10573.
			MultiKill.gameObject.SetActive(bonus.HeroMaxKill > 1);
			MultiKill.text = GameData.UITextRepository.Instance.GetText(10570+bonus.HeroMaxKill);
		}
		if( CardActivated )
		{
			CardActivated.gameObject.SetActive(bonus.UseCard > 0);
		}
	}	
	// Lay the grid out again after its children's visibility changed.
	ResultBonusGrid.Reposition();
	SetAdditionalGoldIconList( bonus != null ? bonus.GoldRateInfo : null );
}

void SetTotalGold(A.LeagueRewardBonusInfo bonus)
{
	if( TotalGold == null ) return;
	TotalGold.gameObject.SetActive( bonus != null );	
	// The text is set even while hidden; N0 adds group separators, so 12500 shows as 12,500 in an
	// English culture.
	TotalGold.text = GamePlayer.Instance.LeagueComponent.GetRewardGold(Day,Hour,Set).ToString("N0");
}

void SetButton(A.LeagueRewardBonusInfo bonus)
{
	SceneLeagueScheduleSetUnitUI.SetupButton(Button,ButtonText,Day,Hour,Set,SetInfo,false);	
}

void SetAdditionalGoldIconList( Dictionary<int,float> goldRateInfo)
{
	if( AdditionalGoldIconList == null )
		return;
	
	for(int i = 0; i < AdditionalGoldIconList.Length; i++)
	{
		if( AdditionalGoldIconList[i] == null ) continue;
		// Icon i is shown when the rate table has key i+1, so element 0 maps to key 1 and a null
		// table hides every icon.
		AdditionalGoldIconList[i].SetActive( goldRateInfo != null && goldRateInfo.ContainsKey(i+1) );
	}
}

public void OnButtonInteraction()
{
	if( SetInfo == null ) return;
	// Only finished sets have a summary to open.
	if(SetInfo.GetLeagueSetState() != LeagueSet.LeageSetState.SetFinish)
		return;
	
	SoundEffectManager.Instance.PlayClip( "sfx_click", true );
	
	var summaryFilename = GameDataUtility.GetSetSummaryFileName(Day, Hour, Set);
	if(!string.IsNullOrEmpty(summaryFilename))
	{
		SoundEffectManager.Instance.PlayClip( "sfx_click", true );
		// A saved summary file in persistent data lets the analysis open locally without a server
		// request.
		if(File.Exists(Path.Combine(Application.persistentDataPath, summaryFilename + ".json")))
		{
			SceneManager.Instance.ShowCombatAnalysisPVP( Day, Hour, Set );
		}
		else if( GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(Day, Hour, Set)
				&& GamePlayer.Instance.LeagueComponent.IsValidMatchSetting(Day, Hour, Set) )
		{							
			// With rewards still receivable and a valid match setting, the Both flag is requested;
			// otherwise the request below asks only for Interaction.
			SendManager.SendLeagueSetSummary(Day, Hour, Set, SummaryFlag.Both);
			SceneManager.Instance.ShowNetLoading(true, false);
		}
		else
		{
			SendManager.SendLeagueSetSummary(Day, Hour, Set, SummaryFlag.Interaction);
			SceneManager.Instance.ShowNetLoading(true, false);
		}			
	}	
	return;
}



}
