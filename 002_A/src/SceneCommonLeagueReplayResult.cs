/*
 * Shows the reward breakdown for one league set (day, hour, set). Init stores the set key and
 * either builds the panel at once, when that set's reward is already marked as received, or shows
 * the network loading indicator and asks the server for the set summary. SetupUI then runs when a
 * LeagueSetSummaryMessage arrives through the messaging system. SetupUI turns the player's bonus
 * info for the set into gold amounts and writes them into five result labels and a total label.
 * The remaining handlers only switch scenes.
 */
using UnityEngine;

using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;


public class SceneCommonLeagueReplayResult : PanelBase
{
	[SerializeField] UILabel TotalText = null;
	/// <summary>
	/// SetupUI writes indices 0 to 4, so at least five labels must be assigned. Its length also
	/// sizes the bonus buckets, so every index a ratio lookup returns must stay below it.
	/// </summary>
	[SerializeField] UILabel[] ResultText = null;

	/// <summary>
	/// Set only by Init and read by the request and by SetupUI, so Init must run before either.
	/// </summary>
	int Day = 0;
	int Hour = 0;
	int Set = 0;

	void Awake( )
	{
		// The listener is attached once per instance here and detached in OnDestroy.
		MessagingSystem.Instance.AttachListener( typeof( LeagueSetSummaryMessage ), HandleLeagueSetSummaryMessage );
	}

	void OnDestroy( )
	{
		// Skips the detach when the messaging system is no longer alive, so OnDestroy does not go
		// through its Instance then.
		if ( MessagingSystem.IsAlive == true )
		{
			MessagingSystem.Instance.DetachListener( typeof( LeagueSetSummaryMessage ), HandleLeagueSetSummaryMessage );
		}
	}
	//~ MonoBehaviour interface

	bool HandleLeagueSetSummaryMessage( BaseMessage msg )
	{
		// Returns true only for a set summary message, after rebuilding the UI.
		if ( msg is LeagueSetSummaryMessage == true )
		{
			SetupUI( );
			return true;
		}
		return false;
	}

	private bool TrySendLeagueSummaryReq( )
	{
		// A false result tells Init to build the UI from local data instead of waiting for the
		// server reply.
		if ( GamePlayer.Instance.LeagueComponent.IsSetRewardReceived( Day, Hour, Set ) == true )
			return false;

		SceneManager.Instance.ShowNetLoading( );
		SendManager.SendLeagueSetSummary( Day, Hour, Set );
		return true;
	}

	private void SetupUI( )
	{
		this.Show( );

		LeagueGradeCSV		league			= A.LeagueGradeRepository.Instance.Find( GamePlayer.Instance.LeagueComponent.currentGrade );

		// Every bonus below scales this set-win reward, whatever the result. Example: a ratio of
		// 0.159 gives (int)(100 * 0.159) = 15, since the cast truncates.
		float		setReward				= league.reward_setwin;
		A.LeagueRewardBonusInfo	bonusInfo	= GamePlayer.Instance.LeagueComponent.GetRewardBonusInfo( Day, Hour, Set );
		// Enum.Parse throws if TeamPower is not a name or number of LeagueGoldTeamPowerCompare.
		LeagueGoldTeamPowerCompare TeamPowerCompare
					= (LeagueGoldTeamPowerCompare)System.Enum.Parse( typeof( LeagueGoldTeamPowerCompare ), bonusInfo.TeamPower );

		// Each lookup reports a bucket through index, and its amount is added to bonus[index - 1]
		// only when index is above 1, so bonus[0] stays zero.
		int[] bonus = new int[ResultText.Length];
		int index;
		int resultKillTeamBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetResultRatio( bonusInfo.Result, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += resultKillTeamBonus;
		}

		// result
		int arriveKillerBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetHeroResultRatio( bonusInfo.Result, bonusInfo.Result == 0 ? bonusInfo.KillHero : bonusInfo.LiveHero, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += arriveKillerBonus;
		}

		// play time
		int playTimeBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetPlayTimeRatio( bonusInfo.Result, bonusInfo.PlayTime, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += playTimeBonus;
		}

		// battle card
		int battleCardUseBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetUseCardRatio( bonusInfo.UseCard, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += battleCardUseBonus;
		}

		// use card
		int useCardBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetUseCountRatio( bonusInfo.UseCount, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += useCardBonus;
		}

		int maxKillBonus = (int)( setReward * A.LeagueGoldRepository.Instance.GetKillCountRatio( bonusInfo.HeroMaxKill, TeamPowerCompare, out index ) );
		if ( index > 1 )
		{
			bonus[index - 1] += maxKillBonus;
		}
		//~ calc

		if ( bonusInfo.Result == 1 )
		{
			// The inner text is filled with the base win reward and either " + N " or a single
			// space, then wrapped in text 10711.
			ResultText[0].text = GameData.UITextRepository.Instance.GetText( 10711, new string[] { GameData.UITextRepository.Instance.GetText( 10712, new string[] { league.reward_setwin.ToString( ), ( resultKillTeamBonus > 0 ? ( " + " + resultKillTeamBonus.ToString( ) + " " ) : " " ) } ) } );
		}
		else
		{
			ResultText[0].text = GameData.UITextRepository.Instance.GetText( 10711, new string[] { GameData.UITextRepository.Instance.GetText( 10713, new string[] { league.reward_setlose.ToString( ), ( resultKillTeamBonus > 0 ? ( " + " + resultKillTeamBonus.ToString( ) + " " ) : " " ) } ) } );
		}

		// Chooses the kill-count text or the alive-count text to match the hero figure used for
		// arriveKillerBonus.
		if ( bonusInfo.Result == 0 )
		{
			ResultText[1].text = GameData.UITextRepository.Instance.GetText( 10715, new string[] { bonusInfo.KillHero.ToString( ), arriveKillerBonus.ToString( ) } );
		}
		else
		{
			ResultText[1].text = GameData.UITextRepository.Instance.GetText( 10714, new string[] { bonusInfo.LiveHero.ToString( ), arriveKillerBonus.ToString( ) } );
		}

		ResultText[2].text = GameData.UITextRepository.Instance.GetText( 10716, new string[] { bonusInfo.PlayTime.ToString( ), playTimeBonus.ToString( ) } );

		string useCardCountString;
		// A count of 0 shows only the card text. A card value of 0 shows only the count. Otherwise
		// both are joined as "card/count".
		if ( bonusInfo.UseCount == 0 )
		{
			useCardCountString = GameData.UITextRepository.Instance.GetText( 10717, new string[] { bonusInfo.UseCard.ToString( ) } );
		}
		else
		{
			if ( bonusInfo.UseCard == 0 )
				useCardCountString = GameData.UITextRepository.Instance.GetText( 10721, new string[] { bonusInfo.UseCount.ToString( ) } );
			else
			{
				useCardCountString = GameData.UITextRepository.Instance.GetText( 10717, new string[] { bonusInfo.UseCard.ToString( ) } );
				useCardCountString += "/";
				useCardCountString += GameData.UITextRepository.Instance.GetText( 10721, new string[] { bonusInfo.UseCount.ToString( ) } );
			}
		}
		// The two card bonuses are summed and shown in NGUI yellow color markup.
		useCardCountString += string.Format( " ([FFFF00]+ {0}[-])", ( battleCardUseBonus + useCardBonus ) );
		ResultText[3].text = useCardCountString;
		// The text key is offset by HeroMaxKill. When that key yields an empty text, no bonus
		// suffix is appended.
		ResultText[4].text = GameData.UITextRepository.Instance.GetText( 10570 + bonusInfo.HeroMaxKill );
		if ( string.IsNullOrEmpty( ResultText[4].text ) == false )
			ResultText[4].text += GameData.UITextRepository.Instance.GetText( 10718, new string[] { maxKillBonus.ToString( ) } );

		// Starts from the win or lose base plus resultKillTeamBonus, then adds every bucket.
		// Example: base 100, team bonus 10 and buckets {0, 5, 3} give 118.
		int totalReward = ( ( bonusInfo.Result == 1 ) ? league.reward_setwin : league.reward_setlose ) + resultKillTeamBonus;
		for ( int i = 0; i < bonus.Length; ++i )
		{
			totalReward += bonus[i];
		}

		TotalText.text = GameData.UITextRepository.Instance.GetText( 10720, new string[] { totalReward.ToString( ) } );
	}

	public void Init( int day, int hour, int set )
	{
		Day = day;
		Hour = hour;
		Set = set;


		// When the request is sent, the panel is built later by the message handler.
		if ( TrySendLeagueSummaryReq( ) == false )
		{
			SetupUI( );
		}
	}

	public void OnClickReplay( )
	{
		SceneManager.Instance.ChangeScene( "SceneBattleLeague" );
	}

	public void OnClickGoToMain( )
	{
		SceneManager.Instance.ChangeScene( "SceneMain" );
	}

	public void OnClickGotoLeague( )
	{
		SceneManager.Instance.ChangeScene( "SceneLeagueNew" );
	}

	public void OnClickShareVideo( )
	{
	}

}
