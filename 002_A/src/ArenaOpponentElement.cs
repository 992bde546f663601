/*
 * One entry in the arena ranking and opponent lists. The ranker overload of Init shows the info
 * button, and the opponent overload shows the fight button. Both work out a total team power and
 * then call the private Init, which sets the rank label, name, power and profile picture. Clicking
 * info requests another player's ranking details from the server, or triggers
 * ArenaShowMyRankDetailMessage for the player's own entry. Clicking fight checks tickets and
 * cooldown before opening the arena combat setup for this opponent.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaOpponentElement : MonoBehaviour
{
	[SerializeField]	private ProfileThumb	Profile				= null;
	[SerializeField]	private UILabel			Name				= null;
	[SerializeField]	private UILabel[]		Rank				= null;
	[SerializeField]	private UILabel[]		RankUnit			= null;
	[SerializeField]	private UILabel			TeamPower			= null;
	[SerializeField]	private GameObject		InfoButton			= null;
	[SerializeField]	private GameObject		FightButton			= null;

	private int									OpponentAccountNo	= 0;
	private List<List<ArenaHEROLIST>>			ArenaTeamList		= null;

	private void Awake()
	{
	}

	public void Init(A.ArenaRankerInfo rankingInfo)
	{
		if(null == rankingInfo)
			return;

		OpponentAccountNo		= rankingInfo.AccountNo;
		ArenaTeamList			= rankingInfo.ArenaTeamList;

		int											totalArenaPower = 0;
		// The player's own entry uses the stored TotalTeamPower instead of summing the listed
		// teams.
		if (rankingInfo.AccountNo == GamePlayer.Instance.AccountId)
		{
			totalArenaPower = GamePlayer.Instance.ArenaComponent.TotalTeamPower;
		}
		else
		{
			if (null != rankingInfo.ArenaTeamList)
			{
				for (int i = 0; i < rankingInfo.ArenaTeamList.Count; ++i)
				{
					totalArenaPower += GamePlayerArena.GetArenaTeamBattlePower(rankingInfo.ArenaTeamList[i]);
				}
			}
		}
		Init(rankingInfo.AccountNo, rankingInfo.UserName, rankingInfo.ArenaRank, totalArenaPower, rankingInfo.ProfileImageURL, rankingInfo.ThumbnailHeroId);

		InfoButton.SetActive(true);
		FightButton.SetActive(false);
	}
	public void Init(A.ArenaOpponentInfo teamInfo)
	{
		OpponentAccountNo		= teamInfo.AccountNo;
		ArenaTeamList			= teamInfo.ArenaTeamList;

		int											totalArenaPower = 0;
		if (null != teamInfo.ArenaTeamList)
		{
			for (int i = 0; i < teamInfo.ArenaTeamList.Count; ++i)
			{
				totalArenaPower += GamePlayerArena.GetArenaTeamBattlePower(teamInfo.ArenaTeamList[i]);
			}
		}
		Init(teamInfo.AccountNo, teamInfo.UserName, teamInfo.ArenaRank, totalArenaPower, teamInfo.ProfileImageURL, teamInfo.ThumbnailHeroId);

		InfoButton.SetActive(false);
		FightButton.SetActive(true);
	}
	private void Init(int accountNo, string name, int arenaRank, int teamPower, string profileUrl, int thumbnailHeroId)
	{
		int										rankIndex			= 0;
		// Ranks below the array length get their own label, and every higher rank shares the last
		// label. With 4 labels, rank 1 uses index 0, rank 3 uses index 2, and rank 4 or 250 uses
		// index 3. A rank of 0 gives index -1, so no label is shown.
		if (arenaRank >= Rank.Length) {
			rankIndex		= Rank.Length - 1;
		}
		else {
			rankIndex		= arenaRank - 1;
		}
		for (int i = 0; i < Rank.Length; ++i) {
			Rank[ i ].gameObject.SetActive(i == rankIndex);
			// RankUnit must have at least as many entries as Rank, since it is indexed in the same
			// loop.
			RankUnit[ i ].gameObject.SetActive(i == rankIndex);

			if (i == rankIndex) {
				Rank[ i ].text			= arenaRank.ToString();

				Vector3			localpos = RankUnit[ i ].transform.localPosition;
				// Puts the unit label right after the rank number, using the number label's x plus
				// its width.
				RankUnit[ i ].transform.localPosition = new Vector3(Rank[ i ].transform.localPosition.x + Rank[ i ].width, localpos.y, localpos.z);
			}
		}

		Name.text = name;
		TeamPower.text = teamPower.ToString("N0");

		// A URL picture takes priority over a hero thumbnail. With no URL and hero id 0, the
		// previous picture is left as it is.
		if (!string.IsNullOrEmpty(profileUrl))
		{
			Profile.SetUrlThumb(accountNo, profileUrl);
		}
		else if (thumbnailHeroId != 0)
		{
			Profile.SetHeroThumb(accountNo, thumbnailHeroId);
		}
	}

	public void OnClickOpponentInfo()
	{
		if (OpponentAccountNo != GamePlayer.Instance.AccountId)
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendArenaRankingInfo(OpponentAccountNo);
		}
		else
		{
			MessagingSystem.Instance.TriggerMessage(new ArenaShowMyRankDetailMessage());
		}
	}

	public void OnClickFight()
	{
		// Tickets are checked first and cooldown second. Having no ticket opens the refill popup,
		// and a failed cooldown check shows confirm popup 21004.
		if (GamePlayer.Instance.ArenaTicket > 0)
		{
			if (GamePlayer.Instance.ArenaComponent.IsCoolTimeOk())
			{
				GameObject			popup			= null;
				if (SceneManager.Instance.TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon/TeamAnalysis", "CombatSetup_Arena", out popup, false))
				{
					CombatSetup_Arena	combatSetup		= popup.GetComponent<CombatSetup_Arena>();
					if (null != combatSetup)
					{
						combatSetup.Init(OpponentAccountNo);
					}
				}
			}
			else
			{
				SceneManager.Instance.ShowConfirmPopup(21004);
			}
		}
		else
		{
			SceneManager.Instance.ShowRefillArenaTicketPopup();
		}
	}
}
