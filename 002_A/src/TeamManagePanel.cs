/*
 * Shows the league and PvE team screen: each team's total battle power as an animated counter, and
 * each team's five hero slot markers raised or lowered to match its stored formation. Start resets
 * the reserve-hero sort and initialises both team widgets. It then either requests the mission
 * list behind a loading overlay or refreshes at once through OnMissionLoaded. That refresh runs as
 * a coroutine: for tournament players with out-of-date tournament info, it first waits for the
 * schedule message handled here, and possibly for opponent team details, before redrawing. Team
 * changes redraw powers and positions directly through the PropertyChanged subscription held from
 * Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;

/// <summary>
/// 패널
/// 팀 관리 (리스트/그리드)
/// </summary>

public class TeamManagePanel : PanelBase
{
	[SerializeField]
	UILabel							LeagueTeamPower;

	[SerializeField]
	UILabel							PVETeamPower;

	[SerializeField]
	TeamManageCurrentTeam			LeagueTeam;
	[SerializeField]
	TeamManageCurrentTeam			PVETeam;

	[SerializeField]
	Transform[]						LeagueTeamHeroPositions;
	[SerializeField]
	Transform[]						PVETeamHeroPositions;

	/// <summary>
	/// Last power value handed to each label's counter; the next animation starts from here, so it
	/// counts up or down to the new total.
	/// </summary>
	int								dwLeagueTeamPower;
	int								dwPVETeamPower;

	/// <summary>
	/// Set only by the schedule message handler and never cleared, so once true the coroutine's
	/// wait for it passes at once on later refreshes.
	/// </summary>
	bool							isTournamentScheduleReceived = false;

	void Awake()
	{
		SceneManager.Instance.RegisterPanel(this);

		// Removed again in OnDestroy so the shared team component stops calling into this panel
		// once it is gone.
		GamePlayer.Instance.TeamComponent.PropertyChanged += TeamComponent_PropertyChanged;

		MessagingSystem.Instance.AttachListener(typeof(TournamentScheduleMessage), new MessageHandlerDelegate(HandleTournamentScheduleMessage));
	}

	void OnDestroy()
	{
		GamePlayer.Instance.TeamComponent.PropertyChanged -= TeamComponent_PropertyChanged;

		SceneManager.Instance.UnregisterPanel(this);

		// Detach is skipped once the messaging singleton is no longer alive, as when it has been
		// torn down before this panel.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(TournamentScheduleMessage), new MessageHandlerDelegate(HandleTournamentScheduleMessage));			
		}
	}

	/// <summary>
	/// 메시지 처리
	/// </summary>
	bool HandleTournamentScheduleMessage(BaseMessage msg)
	{
		OnTournamentScheduleReceived();

		return true;
	}

	protected override void Instance_BackKeyPressed(object sender, System.EventArgs e)
	{
		// The back key acts only when this panel is topmost and both the current tutorial id and
		// story id are zero or less.
		if (SceneManager.Instance.IsTopPanel(this))
		{
			if (TutorialManager.Instance.GetCurrentTutorialId() > 0 || StoryManager.Instance.GetCurrentStoryId() > 0)
				return;

			ButtonGoBack();
		}
	}

	void Start()
	{
		dwLeagueTeamPower = 0;
		dwPVETeamPower = 0;

		// Each time the panel starts, reserve-hero lists go back to highest battle power first
		// with no hero type filter.
		GamePlayer.Instance.ReserveHeroesSortPriority = VALMEBEX.GameLogic.Logic.TargetPriority.BattlePower;
		GamePlayer.Instance.ReserveHeroesSortOrder = VALMEBEX.GameLogic.Logic.PriorityOrder.Highest;
		GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.None;

		LeagueTeam.Init(MatchTypes.League);
		PVETeam.Init(MatchTypes.PvE);

		SetTeamPowers();
		SetFormationPositions();

		// Mission data is requested only if not yet loaded and the tutorial meta flag does not
		// suppress it; in that path the refresh waits until OnMissionLoaded is called, otherwise
		// it runs now.
		if (GamePlayer.Instance.MissionComponent.bLoaded == false && TutorialManager.Instance.IsMetaActive("not_load_missionlist") == false)
		{
			SendManager.SendMissionList();
			SceneManager.Instance.ShowNetLoading(true);
		}			
		else
			OnMissionLoaded();
	}

	void TeamComponent_PropertyChanged(object sender, System.EventArgs e)
	{
		SetTeamPowers();
		SetFormationPositions();
	}

	public void OnMissionLoaded()
	{
		RefreshContents();
	}

	void RefreshContents()
	{
		StartCoroutine(RefreshContentsInternal());
	}

	void OnTournamentScheduleReceived()
	{
		isTournamentScheduleReceived = true;
		SceneManager.Instance.ShowNetLoading(false);
	}

	IEnumerator RefreshContentsInternal()
	{
		// Extra server round trips happen only for tournament players whose tournament info is not
		// updated; everyone else goes straight to the redraw at the end.
		if (GamePlayer.Instance.LeagueComponent.IsTournamentPlayer && !GamePlayer.Instance.TournamentComponent.IsTournamentInfoUpdated())
		{
			SceneManager.Instance.ShowNetLoading(true);

			SendManager.SendTournamentRivalGet();

			// Yields one frame per check until HandleTournamentScheduleMessage sets the flag,
			// which also hides the loading overlay.
			while (isTournamentScheduleReceived == false)
			{
				yield return null;
			}

			// Once the player's match has finished its hero ban phase, opponent team details are
			// requested and the loop waits until at least one opponent hero entry exists.
			if (GamePlayer.Instance.TournamentComponent.IsMyMatchTournamentHeroBanFinished())
			{
				SceneManager.Instance.ShowNetLoading(true);
				SendManager.SendTournamentTeamDetail();

				while (GamePlayer.Instance.TournamentComponent.OpponentTeamHeroInfo.Count <= 0)
				{
					yield return null;
				}
			}			
		}

		SetTeamPowers();
		SetFormationPositions();
	}

	void SetTeamPowers()
	{
		// Unity's bool check on the label; when the label is missing, its stored power is not
		// updated either.
		if (LeagueTeamPower)
		{
			int dwCurrentLeagueTeamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.League);

			var numberAnim = LeagueTeamPower.GetComponent<NumberAnimation>();
			if (numberAnim != null)
			{
				// Example: stored 0 and current 15230 give the counter start 0 and end 15230; a
				// later total of 16000 then starts from 15230.
				numberAnim.startValue = dwLeagueTeamPower;
				numberAnim.endValue = dwCurrentLeagueTeamPower;
				numberAnim.FormatString = "{0:N0}";
				numberAnim.StartAnimation();
			}

			dwLeagueTeamPower = dwCurrentLeagueTeamPower;
		}

		if (PVETeamPower)
		{
			int dwCurrentPVETeamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE);

			var numberAnim = PVETeamPower.GetComponent<NumberAnimation>();
			if (numberAnim != null)
			{
				numberAnim.startValue = dwPVETeamPower;
				numberAnim.endValue = dwCurrentPVETeamPower;
				numberAnim.FormatString = "{0:N0}";
				numberAnim.StartAnimation();
			}

			dwPVETeamPower = dwCurrentPVETeamPower;
		}
	}

	void SetFormationPositions()
	{
		#region 리그팀 진형
		var leagueFormation = GamePlayer.Instance.TeamComponent.GetFormationType(MatchTypes.League);

		// Local y of the slot markers: raised slots sit at -178 and lowered ones at -219, 41 units
		// lower.
		const int maxPosition = -178;
		const int minPosition = -219;

		// Starts with every slot lowered, which is what any formation the switch does not handle,
		// such as None, keeps.
		bool[] bMaxPosition = new bool[GlobalConstants.dwTeamHeroSize] { false, false, false, false, false }; // true or false

		switch (leagueFormation)
		{
			// Two_Three raises slots 1 and 3, Three_Two raises 0, 2 and 4, One_Four raises only 2,
			// and Four_One raises all but 2.
			case FormationTypes.Two_Three:
				bMaxPosition[0] = false;
				bMaxPosition[1] = true;
				bMaxPosition[2] = false;
				bMaxPosition[3] = true;
				bMaxPosition[4] = false;
			break;
			case FormationTypes.Three_Two:
				bMaxPosition[0] = true;
				bMaxPosition[1] = false;
				bMaxPosition[2] = true;
				bMaxPosition[3] = false;
				bMaxPosition[4] = true;
			break;
			case FormationTypes.One_Four:
				bMaxPosition[0] = false;
				bMaxPosition[1] = false;
				bMaxPosition[2] = true;
				bMaxPosition[3] = false;
				bMaxPosition[4] = false;
			break;
			case FormationTypes.Four_One:
				bMaxPosition[0] = true;
				bMaxPosition[1] = true;
				bMaxPosition[2] = false;
				bMaxPosition[3] = true;
				bMaxPosition[4] = true;
			break;
		}

		for (int loop = 0; loop < GlobalConstants.dwTeamHeroSize; ++loop)
		{
			int dwNewYPos = (bMaxPosition[loop] == true) ? maxPosition : minPosition;
			// Only y changes; x keeps its scene layout and z is forced to 0.
			LeagueTeamHeroPositions[loop].localPosition = new Vector3(LeagueTeamHeroPositions[loop].localPosition.x, dwNewYPos, 0.0f);
		}
		#endregion

		#region V진형
		// The same slot mapping and y values are applied to the PvE team's markers.
		var pvpFormation = GamePlayer.Instance.TeamComponent.GetFormationType(MatchTypes.PvE);

		bool[] bMaxPositionV = new bool[GlobalConstants.dwTeamHeroSize] { false, false, false, false, false }; // true or false

		switch (pvpFormation)
		{
			case FormationTypes.Two_Three:
				bMaxPositionV[0] = false;
				bMaxPositionV[1] = true;
				bMaxPositionV[2] = false;
				bMaxPositionV[3] = true;
				bMaxPositionV[4] = false;
			break;
			case FormationTypes.Three_Two:
				bMaxPositionV[0] = true;
				bMaxPositionV[1] = false;
				bMaxPositionV[2] = true;
				bMaxPositionV[3] = false;
				bMaxPositionV[4] = true;
			break;
			case FormationTypes.One_Four:
				bMaxPositionV[0] = false;
				bMaxPositionV[1] = false;
				bMaxPositionV[2] = true;
				bMaxPositionV[3] = false;
				bMaxPositionV[4] = false;
			break;
			case FormationTypes.Four_One:
				bMaxPositionV[0] = true;
				bMaxPositionV[1] = true;
				bMaxPositionV[2] = false;
				bMaxPositionV[3] = true;
				bMaxPositionV[4] = true;
			break;
		}

		for (int loop = 0; loop < GlobalConstants.dwTeamHeroSize; ++loop)
		{
			// Assumes both position arrays hold at least GlobalConstants.dwTeamHeroSize entries.
			int dwNewYPos = (bMaxPositionV[loop] == true) ? maxPosition : minPosition;
			PVETeamHeroPositions[loop].localPosition = new Vector3(PVETeamHeroPositions[loop].localPosition.x, dwNewYPos, 0.0f);
		}
		#endregion
	}

	public void ButtonGoBack()
	{
		// Does nothing while TutorialManager.CheckBalloonDrag reports true.
		if (TutorialManager.Instance.CheckBalloonDrag())
			return;

		SoundEffectManager.Instance.PlayClip("sfx_click_back");
		SceneManager.Instance.GoPrevScene();
	}
}
