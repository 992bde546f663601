/*
 * Team-management scene that opens team popups for the league and PvE teams and can copy one
 * team's line-up onto the other. A copy goes through an OK/Cancel popup, and only the OK delegate
 * runs it. The copy rewrites the local target team slot by slot from the source team's indexes. It
 * then shows the network loading overlay and sends the full new line-up for that match type.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SceneTeamManageNew : SceneBase
{
	protected override void Start()
	{
		InitScene();
		CommonUIManager.Instance.ShowTopAccountPanel();
		// A tutorial already in progress is resumed; otherwise a matching one is started, if any.
		// An id of 0 or less means there is none.
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			TutorialManager.Instance.ProcessTutorial();
		}
		else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
		}
		// The placement request is sent whether or not a tutorial started.
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.EnterTeamManagement);
	}

	public void OnClickLeagueTeamInfo()
	{
		SceneManager.Instance.ShowTeamManagePopup(MatchTypes.League, 0);
	}

	public void OnClickPVETeamInfo()
	{
		SceneManager.Instance.ShowTeamManagePopup(MatchTypes.PvE, 0);
	}

	public void OnClickSyncToPvETeam()
	{
		// No cancel action is given, so declining the popup runs nothing in this class.
		EventDelegate ok = new EventDelegate(ProcessSyncToPvETeam);
		SceneManager.Instance.ShowOkCancelPopup(10330, ok, null, null, CurrencyType.CURRENCY_NONE, 0);
	}

	public void OnClickSyncToLeagueTeam()
	{
		EventDelegate ok = new EventDelegate(ProcessSyncToLeagueTeam);
		SceneManager.Instance.ShowOkCancelPopup(10331, ok, null, null, CurrencyType.CURRENCY_NONE, 0);
	}

	private void ProcessSyncToPvETeam()
	{
		// The league team is read from local state, set as the story team and sent; the loading
		// overlay stays up while the request runs.
		int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.League);
		for (int i = 0; i < playerTeamHeroIndexes.Length; i++)
		{
			GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(MatchTypes.PvE, i, playerTeamHeroIndexes[i]);
		}
		SceneManager.Instance.ShowNetLoading(bShow: true);
		SendManager.SendTeamUpdate(MatchTypes.PvE, playerTeamHeroIndexes);
	}

	private void ProcessSyncToLeagueTeam()
	{
		// Mirror of ProcessSyncToPvETeam: every PvE slot index is copied, as read, into the same
		// league slot before the send.
		int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.PvE);
		for (int i = 0; i < playerTeamHeroIndexes.Length; i++)
		{
			GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(MatchTypes.League, i, playerTeamHeroIndexes[i]);
		}
		SceneManager.Instance.ShowNetLoading(bShow: true);
		SendManager.SendTeamUpdate(MatchTypes.League, playerTeamHeroIndexes);
	}
}
