/*
 * Fills one team panel of the current league match: profile thumbnail, NPC marker, name, rank,
 * win/lose record, battle power and its share gauge. Both public overloads first resolve any
 * unassigned inspector references by child path. They then push the team data through one small
 * setter per widget, and each setter skips a widget that is still null. The first overload also
 * hides the gauge once the match is finished, while the second clears the result label instead.
 * The team id and ownership flag kept from the last call are what the stat button later passes to
 * the team analysis popup.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class SceneLeagueCurrentMatchTeamUI : MonoBehaviour
{
	[SerializeField] ProfileThumb ProfileImage;
	[SerializeField] GameObject NPCFlag;
	[SerializeField] UILabel TeamName;
	[SerializeField] UILabel LeagueRankLabel;
	[SerializeField] UILabel LeagueMatchWin;
	[SerializeField] UILabel LeagueMatchLose;
	[SerializeField] UILabel BattlePowerLabel;
	[SerializeField] UIProgressBar BattlePowerRatioGauge;
	[SerializeField] UILabel MatchResultLabel;
	
	/// <summary>
	/// These stay 0 and false until a Set call with a non-null team; OnButtonStat sends whatever
	/// the last call stored.
	/// </summary>
	int LeagueTeamId = 0;
	bool IsMyTeam = false;
	
    Color32 MatchResultColor_Win_Top = new Color32(247, 255, 118, 255);
    Color32 MatchResultColor_Win_Bottom = new Color32(136, 209, 0, 255);
    Color32 MatchResultColor_Win_Border = new Color32(35, 14, 3, 255);
    Color32 MatchResultColor_Lose_Top = new Color32(162, 162, 162, 255);
    Color32 MatchResultColor_Lose_Bottom = new Color32(87, 87, 87, 255);
    Color32 MatchResultColor_Lose_Border = new Color32(23, 17, 17, 255);

	void Start ()
	{}
	
	void Update ()
	{}
	
	/// <summary>
	/// battlePowerRatio is this team's share of the combined battle power, from 0 to 1, shown on
	/// the gauge.
	/// </summary>
	public void SetLeagueNextMatchTeamUI( LeagueTeamInfo teamInfo, bool isMatchFinished, bool isAllRewarded, int winSetCount, float battlePowerRatio )
	{
		// Runs before the null check, so references are resolved even when no team is given. A
		// null team leaves every widget as it was.
		CheckSerialzedFields();
		
		if (teamInfo == null) { return; }
		
		LeagueTeamId = teamInfo.idTeam;
		// Ownership is decided by account id, so the same panel type serves both the player's side
		// and the opponent's side.
		IsMyTeam = teamInfo.idAccount == GamePlayer.Instance.AccountId;
		
		SetThumb(teamInfo);
		// Any non-zero NPC id marks the team as an NPC.
		SetNPCFlag(teamInfo.idNPC != 0);
		SetLeagueRecord( teamInfo.dwMatchWin , teamInfo.dwMatchLose );
		SetLeagueRank( (int)teamInfo.dwLastOrder);
		SetTeamName(teamInfo.strName);
		SetBattlePower(teamInfo.GetTeamBattlepower());
		SetBattlePowerGauge(battlePowerRatio);
		// The gauge is visible only while the match is not finished.
		SetMatchStatusObjects(isMatchFinished);
	}
	
	/// <summary>
	/// Variant without match state. It leaves gauge visibility untouched and blanks the result
	/// label.
	/// </summary>
	public void SetLeagueNextMatchTeamUI( LeagueTeamInfo teamInfo, float battlePowerRatio )
	{
		CheckSerialzedFields();
		
		if (teamInfo == null) { return; }
		
		LeagueTeamId = teamInfo.idTeam;
		IsMyTeam = teamInfo.idAccount == GamePlayer.Instance.AccountId;
		
		SetThumb(teamInfo);
		SetNPCFlag(teamInfo.idNPC != 0);
		SetLeagueRecord(teamInfo.dwMatchWin, teamInfo.dwMatchLose);
		SetLeagueRank((int)teamInfo.dwLastOrder);
		SetTeamName(teamInfo.strName);
		SetBattlePower(teamInfo.GetTeamBattlepower());
		SetBattlePowerGauge(battlePowerRatio);

		SetMatchResultLabel();
	}
	
	void CheckSerialzedFields()
	{
		// Each lookup fills a field only when the inspector left it empty and the child exists.
		// Otherwise the field stays null and its setter below returns early.
		if(ProfileImage == null)
		{
			Transform profileImageTransform = this.transform.FindChild("ProfileThumb");
			if(profileImageTransform != null)
			{
				ProfileImage = profileImageTransform.GetComponent<ProfileThumb>();
			}
		}
		if(NPCFlag == null)
		{
			Transform NPCFlagTransform = this.transform.FindChild("ProfileThumb/NPC");
			if(NPCFlagTransform != null)
			{
				NPCFlag = NPCFlagTransform.gameObject;
			}
		}
		if(TeamName == null)
		{
			Transform TeamNameTransform = this.transform.FindChild("TeamName");
			if(TeamNameTransform != null)
			{
				TeamName = TeamNameTransform.GetComponent<UILabel>();
			}
		}
		if(LeagueRankLabel == null)
		{
			Transform LeagueRankLabelTransform = this.transform.FindChild("ProfileThumb/rank_back/Rank");
			if(LeagueRankLabelTransform != null)
			{
				LeagueRankLabel = LeagueRankLabelTransform.GetComponent<UILabel>();
			}
		}
		if(LeagueMatchWin == null)
		{
			Transform LeagueMatchWinTransform = this.transform.FindChild("LeagueMatchWin");
			if(LeagueMatchWinTransform != null)
			{
				LeagueMatchWin = LeagueMatchWinTransform.GetComponent<UILabel>();
			}
		}
		if(LeagueMatchLose == null)
		{
			Transform LeagueMatchLoseTransform = this.transform.FindChild("LeagueMatchLose");
			if(LeagueMatchLoseTransform != null)
			{
				LeagueMatchLose = LeagueMatchLoseTransform.GetComponent<UILabel>();
			}
		}
		if(BattlePowerLabel == null)
		{
			Transform BattlePowerLabelTransform = this.transform.FindChild("BattlePowerLabel");
			if(BattlePowerLabelTransform != null)
			{
				BattlePowerLabel = BattlePowerLabelTransform.GetComponent<UILabel>();
			}
		}
		if(BattlePowerRatioGauge == null)
		{
			Transform BattlePowerRatioGaugeTransform = this.transform.FindChild("BattlePowerRatioGauge");
			if(BattlePowerRatioGaugeTransform != null)
			{
				BattlePowerRatioGauge = BattlePowerRatioGaugeTransform.GetComponent<UIProgressBar>();
			}
		}
		if(MatchResultLabel == null)
		{
			Transform MatchResultLabelTransform = this.transform.FindChild("MatchResultLabel");
			if(MatchResultLabelTransform != null)
			{
				MatchResultLabel = MatchResultLabelTransform.GetComponent<UILabel>();
			}
		}
	}
	
    void SetThumb(LeagueTeamInfo teamInfo)
	{
		if(ProfileImage == null)
		{
			return;
		}
		
		// A non-empty image URL takes priority; otherwise the thumbnail falls back to the team's
		// hero id.
		if(!string.IsNullOrEmpty( teamInfo.strProfileImageURL ))
		{
			ProfileImage.SetUrlThumb( teamInfo.idAccount , teamInfo.strProfileImageURL );
		}
		else
		{
			ProfileImage.SetHeroThumb(teamInfo.idAccount, teamInfo.thumbnailHeroId );
		}
	}
	void SetNPCFlag( bool isNPC )
	{
		if(NPCFlag == null)
		{
			return;
		}
		NPCFlag.SetActive( isNPC );
	}
	void SetTeamName(string nameText)
	{
		if(TeamName == null)
		{
			return;
		}
		TeamName.text = nameText;
	}
	void SetLeagueRank( int rank )
	{
		if(LeagueRankLabel == null)
		{
			return;
		}
		// The rank, cast from dwLastOrder, is passed to GetText as its argument, whereas the
		// record labels below format the fetched text with string.Format.
		LeagueRankLabel.text = GameData.UITextRepository.Instance.GetText( 10542 , rank.ToString() );
	}
	void SetLeagueRecord( int win, int lose )
	{
		if(LeagueMatchWin != null)
		{
			// The win and lose labels are checked separately, so one can update while the other is
			// missing.
			LeagueMatchWin.text = string.Format( GameData.UITextRepository.Instance.GetText( 10519 ), win);
		}
		if(LeagueMatchLose != null)
		{
			LeagueMatchLose.text = string.Format( GameData.UITextRepository.Instance.GetText( 10520 ), lose);
		}
	}
	void SetBattlePower( float battlePower )
	{
		if(BattlePowerLabel == null)
		{
			return;
		}
		// N0 rounds to a whole number with the current culture's group separators, so 12345.6
		// becomes 12,346 in English cultures.
		BattlePowerLabel.text = battlePower.ToString( "N0" );
	}
	void SetBattlePowerGauge(float ratio)
	{
		if(BattlePowerRatioGauge == null)
		{
			return;
		}
		BattlePowerRatioGauge.value = ratio;
	}
	
	void SetMatchStatusObjects(bool isMatchFinished)
	{
		// Toggles the gauge's GameObject, not its value, so SetBattlePowerGauge still updates a
		// hidden gauge.
		if (BattlePowerRatioGauge == null) return;
		
		BattlePowerRatioGauge.gameObject.SetActive( !isMatchFinished );
	}
		
	void SetMatchResultLabel()
	{
			// Unity object truthiness: false for a null or destroyed label.
			if (MatchResultLabel)
			{
                MatchResultLabel.text = string.Empty;
			}
	}
    
	
	public void OnButtonStat()
	{
		// Opens the analysis popup for the league match type with the stored team id and whether
		// it is the player's own team.
		SceneManager.Instance.ShowTeamAnalysisPopup( MatchTypes.League, LeagueTeamId, IsMyTeam );
	}
	
}
