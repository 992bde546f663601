/*
 * Drives the tournament scene: on enable it requests the schedule detail, and its message handlers
 * then walk a match selection through several server round trips. A status message stores the
 * chosen match and asks for rival data. A TournamentScheduleMessage then leads to a reward
 * request, a team-detail request or an error popup. The team-detail reply opens either the team
 * comparison with the banned-hero popup or, while bans are still open, requests the hero list so
 * the ban popup can open. selectedMatchNo and selectedMatchStatus carry the choice across these
 * asynchronous steps, and a 30-second poll refreshes the betting notice.
 */
using UnityEngine;

public class SceneTournament : SceneBase 
{
	[SerializeField] private UITexture BackgroundTexture;
	[SerializeField] private SceneTournamentMatchUI TournamentTable;
	[SerializeField] private SceneTournamentBetting VotePopup;
	[SerializeField] private TournamentRewardPopup TournamentRewardPopup;
	[SerializeField] private SceneTournamentBanPopup BanHeroPopup;
	[SerializeField] private BannedHeroPopup BannedHeroPopup;
	[SerializeField] private GameObject Noti_Betting;
	[SerializeField] private SceneTournamentTimeTablePopup TimeTable;

	float LastUpdate;
	float Interval = 30;

	int selectedMatchNo;
	/// <summary>
	/// Starts at MatchStatus.Max until a TournamentShowStatusMessage sets it.
	/// </summary>
	MatchStatus selectedMatchStatus = MatchStatus.Max;

	void Awake()
	{
		// Listeners are attached in Awake and detached in OnDestroy, so they stay attached while
		// the scene object is disabled.
		MessagingSystem.Instance.AttachListener(typeof(TournamentBannedHeroMessage), HandleBannedHeroMessage);
		MessagingSystem.Instance.AttachListener(typeof(TournamentScheduleMessage), HandleScheduleMessage);
		MessagingSystem.Instance.AttachListener(typeof(TournamentScheduleDetailMessage), HandleScheduleDetailMessage);
		MessagingSystem.Instance.AttachListener(typeof(TournamentTeamDetailMessage), HandleTeamDetailMessage);
		MessagingSystem.Instance.AttachListener(typeof(TournamentShowStatusMessage), HandleShowStatusMessage);
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.EnterTournament);
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		InitTournament();

		SoundEffectManager.Instance.PlayBGM();

        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            TutorialManager.Instance.ProcessTutorial();
        }		
	}

	protected override void Start()
	{
		base.InitScene();
		CommonUIManager.Instance.ShowTopAccountPanel();

		TournamentTable.gameObject.SetActive(true);
		VotePopup.gameObject.SetActive(false);
		TournamentRewardPopup.gameObject.SetActive(false);
		BanHeroPopup.gameObject.SetActive(false);
		BannedHeroPopup.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (MessagingSystem.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(TournamentBannedHeroMessage), HandleBannedHeroMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentScheduleMessage), HandleScheduleMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentScheduleDetailMessage), HandleScheduleDetailMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentTeamDetailMessage), HandleTeamDetailMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentShowStatusMessage), HandleShowStatusMessage);
		}
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ExitTournament);
	}

	bool HandleBannedHeroMessage(BaseMessage msg)
	{
		TournamentBannedHeroMessage normalMsg = msg as TournamentBannedHeroMessage;
		if (normalMsg != null)
		{
			// The hero list is stored before BanHeroPopup.Init(true), which reads the tournament
			// component; SetCurrentMatchNo must already have run from HandleTeamDetailMessage, or
			// Init refuses with a 'Match Number not set' popup.
			GamePlayer.Instance.TournamentComponent.SyncHeroList(normalMsg.BannedHeroes);
			BanHeroPopup.Init(true);
			return true;
		}
		return false;
	}

	bool HandleScheduleMessage(BaseMessage msg)
	{
		// Continues the match selection stored by HandleShowStatusMessage against the refreshed
		// table.
		TournamentTable.InvalidateTable();
		SceneManager.Instance.ShowNetLoading(false);
		OnClickMatchInteractionInternal();
		return true;
	}

	bool HandleScheduleDetailMessage(BaseMessage msg)
	{
		TournamentTable.InvalidateTable();
		return true;
	}

	bool HandleTeamDetailMessage(BaseMessage msg)
	{
		// Bans finished: show the opponent comparison and the final bans. Otherwise ask for the
		// hero list and remember the match number, so the ban popup can open when
		// TournamentBannedHeroMessage arrives.
		if (GamePlayer.Instance.TournamentComponent.IsMatchTournamentHeroBanFinished(selectedMatchNo) == true)
		{
			var opponentInfo = GamePlayer.Instance.TournamentComponent.GetMyOpponentInfo();
			SceneManager.Instance.ShowPopup<TeamComparePanel>(PopupType.TeamCompare, (popup) => {
				popup.InitTournament(opponentInfo.Idx);
				popup.Show();
			});
			BannedHeroPopup.Init(selectedMatchNo);
		}
		else
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendTournamentHeroList();

			BanHeroPopup.SetCurrentMatchNo(selectedMatchNo);
		}

		return true;
	}

	bool HandleShowStatusMessage(BaseMessage msg)
	{
		TournamentShowStatusMessage normalMsg = msg as TournamentShowStatusMessage;
		if (normalMsg != null)
		{
			// Both fields are read later by OnClickMatchInteractionInternal.
			selectedMatchNo = normalMsg.MatchIndex;
			selectedMatchStatus = normalMsg.Status;
			SendTournamentSchedule();
			return true;
		}
		return false;
	}

    // Button Callback
    public void OnClickVote()
    {
        VotePopup.Init();
    }

	public void OnClickTimeTable()
	{
		TimeTable.Show();
	}

    public void ShowTournamentRewardPopup()
    {
        TournamentRewardPopup.Init();
    }
	
    private void InitTournament()
    {
		BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/TournamentMainBG");
        TournamentRewardPopup.gameObject.SetActive(false);
        TournamentTable.gameObject.SetActive(true);

		SetNoti();

		// The reply, handled in HandleScheduleDetailMessage, invalidates the table.
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendTournamentScheduleDetail();
	}

	void OnClickMatchInteractionInternal()
	{
		TournamentScheduleMatchExtended targetMatchInfo = null;
		// A match with a winner and a finish time is over, so its reward is requested unless its
		// status is RewardAfterTime. A match that includes my player index requests team detail.
		// Any other match, or a number not in MatchInfo, shows an error popup.
		if (GamePlayer.Instance.TournamentComponent.MatchInfo.TryGetValue(selectedMatchNo, out targetMatchInfo) == true)
		{
			// Local check
			if (targetMatchInfo.winnerIdx != 0 && targetMatchInfo.FinishedTime > 0)
			{
				// Its already done.. so get reward
				if (selectedMatchStatus != MatchStatus.RewardAfterTime)
				{
					SceneManager.Instance.ShowNetLoading(true);
					SendManager.SendTournamentReward(GamePlayer.Instance.LeagueComponent.TournamentNo, selectedMatchNo);
				}
			}
			else if (targetMatchInfo.Player.ContainsValue(GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx) == true)
			{
				SceneManager.Instance.ShowNetLoading(true);

				SendManager.SendTournamentTeamDetail();
			}
			else
			{
				SceneManager.Instance.ShowConfirmPopup(10001, "Invalid Match");
			}
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10001, "Invalid Match number");
		}
	}

	private void SendTournamentSchedule()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendTournamentRivalGet();
	}

	private void SetNoti()
	{
		// Noti_Betting may be unassigned; the badge shows while betting is ready and not used.
		if (Noti_Betting)
		{
			Noti_Betting.SetActive(GamePlayer.Instance.TournamentComponent.IsBettingReadyAndNotUsed());
		}
	}

	void Update()
	{
		// A time-based throttle: a refresh at 31.2 s schedules the next one for the first frame at
		// or after 61.2 s.
		if (LastUpdate + Interval <= Time.time)
		{
			SetNoti();
			LastUpdate = Time.time;
		}
	}
}
