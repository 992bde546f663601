/*
 * One row of the league ranking list. Init writes a team's stats and colors the row for the
 * player's team or another team. It also styles the rank number by place, alternates the
 * background by rank parity, and picks an up, down or keep icon by comparing with yesterday's
 * standing history. Clicking another team's row opens a team-compare popup. When the cached team
 * entry needs an update, it first asks the server for fresh info and opens the popup from a
 * message listener that then detaches itself.
 */
using UnityEngine;


public class SceneLeagueRankingUnitUI : MonoBehaviour
{
	[SerializeField] private GameObject Background					= null;
	[SerializeField] private GameObject SelectedBackground			= null;
	[SerializeField] private GameObject MyRankingFrame				= null;
	[SerializeField] private UISprite RankChange					= null;
	[SerializeField] private UILabel   TeamName						= null;
	[SerializeField] private UILabel   MatchWin						= null;
	[SerializeField] private UILabel   Kill							= null;
	[SerializeField] private UILabel   Died							= null;
	[SerializeField] private UILabel   Damage						= null;
	[SerializeField] private UILabel   Battlepower					= null;
	[SerializeField] private UILabel   RankingLabel					= null;

	[SerializeField] private Color		 MyTeamColor						= Color.white;
	[SerializeField] private Color		 DefaultColor						= Color.white;


	[SerializeField] private Color		 RankingColor_My_Top				= Color.white;
	[SerializeField] private Color		 RankingColor_My_Bottom				= Color.white;
	[SerializeField] private Color		 RankingColor_My_Outline				= Color.white;

	[SerializeField] private Color		 RankingColor_1st_Top				= Color.white;
	[SerializeField] private Color		 RankingColor_1st_Bottom			= Color.white;
	[SerializeField] private Color		 RankingColor_1st_Outline			= Color.white;

	[SerializeField] private Color		 RankingColor_2nd_Top				= Color.white;
	[SerializeField] private Color		 RankingColor_2nd_Bottom			= Color.white;
	[SerializeField] private Color		 RankingColor_2nd_Outline			= Color.white;

	[SerializeField] private Color		 RankingColor_3rd_Top				= Color.white;
	[SerializeField] private Color		 RankingColor_3rd_Bottom			= Color.white;
	[SerializeField] private Color		 RankingColor_3rd_Outline			= Color.white;

	[SerializeField] private Color		 RankingColor_Other_Top				= Color.white;
	[SerializeField] private Color		 RankingColor_Other_Bottom			= Color.white;
	[SerializeField] private Color		 RankingColor_Other_Outline			= Color.white;

	/// <summary>
	/// Holds the team of this row; it is set in Init and read by OnClicked and the message handler.
	/// </summary>
	int                                  teamId								= 0;

	public void Init(int rank, LeagueTeamInfo teamInfo)
	{
		teamId = teamInfo.idTeam;

		SelectedBackground.SetActive(false);

		TeamName.text = teamInfo.strName;
		MatchWin.text = teamInfo.dwMatchWin.ToString();
		Kill.text = teamInfo.dwKill.ToString();
		Died.text = teamInfo.dwDied.ToString();
		Damage.text = teamInfo.dwDamage.ToString("N0");
		Battlepower.text = teamInfo.dwBattlepower.ToString("N0");

		if (teamInfo.idTeam == GamePlayer.Instance.LeagueComponent.idMyTeam)
		{
			TeamName.color = MyTeamColor;
			MatchWin.color = MyTeamColor;
			Kill.color = MyTeamColor;
			Died.color = MyTeamColor;
			Damage.color = MyTeamColor;
			Battlepower.color = MyTeamColor;

			MyRankingFrame.SetActive(true);
		}
		else
		{
			TeamName.color = DefaultColor;
			MatchWin.color = DefaultColor;
			Kill.color = DefaultColor;
			Died.color = DefaultColor;
			Damage.color = DefaultColor;
			Battlepower.color = DefaultColor;

			MyRankingFrame.SetActive(false);
		}

		SetRankingLabel(rank, teamInfo.idTeam == GamePlayer.Instance.LeagueComponent.idMyTeam);

		// Only even ranks show the background, which gives alternating stripes on ranks 2, 4 and
		// so on.
		Background.SetActive((rank % 2) == 0);

		var rankingChange = GetRankingChange(teamInfo.idTeam, teamInfo.dwLastOrder);

		string sprName = string.Empty;
		if (rankingChange < 0)
			sprName = "CBT_Icon/League_RankingICON_DOWN";
		else if (rankingChange > 0)
			sprName = "CBT_Icon/League_RankingICON_UP";
		else
			sprName = "CBT_Icon/League_RankingICON_KEEP";

		NGUIService.SetUISprite("NewGameUI", sprName, RankChange, false);
		RankChange.MakePixelPerfect();
	}

	void SetRankingLabel(int rank, bool bIsMyRanking)
	{
		RankingLabel.applyGradient = true;

		RankingLabel.text = rank.ToString();
		RankingLabel.fontSize = 24;

		// First place uses size 28, second 26, and third and below 24, each with its own gradient
		// and outline colors.
		switch (rank)
		{
		case 1: // 1st place				
			RankingLabel.gradientTop = RankingColor_1st_Top;
			RankingLabel.gradientBottom = RankingColor_1st_Bottom;
			RankingLabel.effectColor = RankingColor_1st_Outline;
			RankingLabel.fontSize = 28;
			break;
		case 2: // 2nd place				
			RankingLabel.gradientTop = RankingColor_2nd_Top;
			RankingLabel.gradientBottom = RankingColor_2nd_Bottom;
			RankingLabel.effectColor = RankingColor_2nd_Outline;
			RankingLabel.fontSize = 26;
			break;
		case 3: // 3rd place				
			RankingLabel.gradientTop = RankingColor_3rd_Top;
			RankingLabel.gradientBottom = RankingColor_3rd_Bottom;
			RankingLabel.effectColor = RankingColor_3rd_Outline;
			RankingLabel.fontSize = 24;
			break;
		default: // Others				
			RankingLabel.gradientTop = RankingColor_Other_Top;
			RankingLabel.gradientBottom = RankingColor_Other_Bottom;
			RankingLabel.effectColor = RankingColor_Other_Outline;
			RankingLabel.fontSize = 24;
			break;
		}

		// The player's team replaces the colors but keeps the place's font size, so a player in
		// first place gets size 28 in the My colors.
		if (bIsMyRanking)
		{
			RankingLabel.gradientTop = RankingColor_My_Top;
			RankingLabel.gradientBottom = RankingColor_My_Bottom;
			RankingLabel.effectColor = RankingColor_My_Outline;
		}
	}

	private int GetRankingChange(int teamId, int todayRanking)
	{
		// Yesterday's key is today's DayOfWeek minus one; Sunday is 0, so the key looked up is -1.
		var dayOfTheWeek = (int)GamePlayer.Instance.serverTime.DayOfWeek;
		var yesterday = dayOfTheWeek - 1;

		if (GamePlayer.Instance.LeagueComponent.cStandingHistory.ContainsKey(yesterday))
		{
			for (var index = 0; index < GamePlayer.Instance.LeagueComponent.cStandingHistory[yesterday].Count; ++index)
			{
				if (GamePlayer.Instance.LeagueComponent.cStandingHistory[yesterday][index].TEAM_NO == teamId)
				{
					var ranking = GamePlayer.Instance.LeagueComponent.cStandingHistory[yesterday][index].RANKING;

					// A lower number is a better place: yesterday 5 and today 3 returns 1 (up),
					// and yesterday 2 and today 4 returns -1.
					if (ranking == todayRanking)
					{
						return 0;
					}

					if (ranking > todayRanking)
					{
						return 1;
					}

					return -1;
				}
			}
		}

		// No history for yesterday, or no entry for the team in it, counts as no change.
		return 0;
	}

	public void OnClicked()
	{
		if (teamId == GamePlayer.Instance.LeagueComponent.idMyTeam)
			return;

		if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(teamId))
		{
			SoundEffectManager.Instance.PlayClip("sfx_click", true);

			// NeedToUpdate(true) decides whether the cached team info is refreshed from the server
			// before the popup opens.
			if (GamePlayer.Instance.LeagueComponent.cLeagueTeams[teamId].NeedToUpdate(true))
			{
				int idAccount = GamePlayer.Instance.LeagueComponent.cLeagueTeams[teamId].idAccount;
				int idNPC = GamePlayer.Instance.LeagueComponent.cLeagueTeams[teamId].idNPC;

				// Sends the request, shows the loading indicator and attaches the listener;
				// HandleLeagueTeamInfoMessage opens the popup when the reply arrives.
				SendManager.SendLeagueTeamInfo(idAccount, idNPC, true);
				SceneManager.Instance.ShowNetLoading(true);
				MessagingSystem.Instance.AttachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfoMessage);
			}
			else
			{
				SceneManager.Instance.ShowPopup<TeamComparePanel>(PopupType.TeamCompare,
					popup =>
					{
						if (popup != null)
						{
							popup.InitForLeague(teamId);
							popup.Show();
						}

					}, false);
			}
		}
		else
		{
			// A team missing from the league list plays the error sound and shows popup 10500.
			SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_exeute", true);

			SceneManager.Instance.ShowConfirmPopup(10500, string.Empty, string.Empty, null, null);
		}
	}

	private bool HandleLeagueTeamInfoMessage(BaseMessage msg)
	{
		SceneManager.Instance.ShowPopup<TeamComparePanel>(PopupType.TeamCompare,
			popup =>
			{
				popup.InitForLeague(teamId);
				popup.Show();
			}, false);

		// Detaches after the first reply so one request opens one popup, then returns true.
		MessagingSystem.Instance.DetachListener(typeof(LeagueTeamInfoMessage), HandleLeagueTeamInfoMessage);

		return true;
	}
}
