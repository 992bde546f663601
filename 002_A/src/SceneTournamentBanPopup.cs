/*
 * Runs the hero-ban step before a tournament match: it shows the opponent, a countdown, the
 * opponent's heroes sorted by received stats, and slots for the heroes picked to ban. Picks live
 * in the tournament component as a pending list, which is compared with the player's saved
 * BanSelectedHero. Each change made through the slots is broadcast as
 * TournamentBanSelectionChangeMessage, so the change counter and the slots redraw. Confirming
 * sends the pending list, and the TournamentBanReceiveMessage reply saves it and redraws through
 * Init(false). SetCurrentMatchNo must be called before Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Message with no payload, broadcast when the pending ban selection changes.
/// </summary>
public class TournamentBanSelectionChangeMessage : BaseMessage
{
	public TournamentBanSelectionChangeMessage() { }
}

/// <summary>
/// Carries the ban-change count after a ban submission; 3 minus it is shown as the changes left.
/// </summary>
public class TournamentBanReceiveMessage : BaseMessage
{
	public int BanCount = 0;

	public TournamentBanReceiveMessage(int banCount)
	{
		BanCount = banCount;
	}
}

/// <summary>
/// Carries opponent hero stats keyed by int, used to sort the hero list.
/// </summary>
public class TournamentTeamStatMessage : BaseMessage
{
	public TournamentTeamStatMessage(Dictionary<int, TournamentHeroStat> data)
	{
		Data = data;
	}

	public Dictionary<int, TournamentHeroStat> Data
	{
		get; set;
	}
}

public class SceneTournamentBanPopup : PanelBase
{
	[SerializeField] private GameObject TournamentPlayerPos;
	[SerializeField] private UILabel TimeLeft;
	[SerializeField] private HeroThumbDragDropHandler AllHeroesNode;
    [SerializeField] private UILabel BanChangeLeft;
    [SerializeField] private UILabel BanChangeLeftDisabled;
    [SerializeField] private GameObject Button_BanChangeDisable;
    [SerializeField] private GameObject[] CurrentBannedHeroesPos;
    [SerializeField] private TextWithIconAligned BannedHeroInfo;
	// Caches
	[SerializeField] TournamentAllHeroesList AllHeroesList;
	[SerializeField] GameObject TournamentPlayerPrefab;
	[SerializeField] GameObject HeroThumbPrefab;
	/// <summary>
	/// Created from TournamentPlayerPrefab on the first Init and reused afterwards.
	/// </summary>
	TournamentPlayerUnit PlayerUnit;
	List<HeroThumb> OpponentHeroList = new List<HeroThumb>();
	List<HeroThumb> CurrentBannedHeroes = new List<HeroThumb>();

	/// <summary>
	/// Zero means unset; Init refuses to open until SetCurrentMatchNo gives a nonzero number.
	/// </summary>
	int currentMatchNo = 0;
	/// <summary>
	/// Start time of the current match, read in Init and counted down in FixedUpdate.
	/// </summary>
	System.DateTime currentMatchTime;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(TournamentBanSelectionChangeMessage), HandleTournamentBanSelectionChangeMessage);
        MessagingSystem.Instance.AttachListener(typeof(TournamentBanReceiveMessage), HandleTournamentBanReceiveMessage);
		MessagingSystem.Instance.AttachListener(typeof(TournamentTeamStatMessage), HandleTournamentTeamStatMessage);
	}

	void OnDestroy()
	{
		if (MessagingSystem.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(TournamentBanSelectionChangeMessage), HandleTournamentBanSelectionChangeMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentBanReceiveMessage), HandleTournamentBanReceiveMessage);
			MessagingSystem.Instance.DetachListener(typeof(TournamentTeamStatMessage), HandleTournamentTeamStatMessage);
		}
	}

	bool HandleTournamentBanSelectionChangeMessage(BaseMessage msg)
	{
		TournamentBanSelectionChangeMessage normalMsg = msg as TournamentBanSelectionChangeMessage;
		if (normalMsg != null)
		{
			SetBanCount();
			SetCurrentBannedHeroes();
			return true;
		}
		return false;
	}

	bool HandleTournamentBanReceiveMessage(BaseMessage msg)
	{
		TournamentBanReceiveMessage normalMsg = msg as TournamentBanReceiveMessage;
		if (normalMsg != null)
		{
			OnReceiveBanHero(normalMsg.BanCount);
			return true;
		}
		return false;
	}

	bool HandleTournamentTeamStatMessage(BaseMessage msg)
	{
		TournamentTeamStatMessage normalMsg = msg as TournamentTeamStatMessage;
		if (normalMsg != null)
		{
			OnReceiveTeamStat(normalMsg.Data);
		}
		return true;
	}


	public void SetCurrentMatchNo(int matchNo)
	{
		currentMatchNo = matchNo;
		
	}

	public void Init(bool bShowPanel)
	{
		if (currentMatchNo == 0)
		{
			SceneManager.Instance.ShowConfirmPopup(10001, "Match Number not set");
			gameObject.SetActive(false);
			return;
		}

		// Player Unit
		if (PlayerUnit == null)
		{
			var player = NGUITools.AddChild(TournamentPlayerPos, TournamentPlayerPrefab);
			PlayerUnit = player.GetComponent<TournamentPlayerUnit>();
		}

		var opponentInfo = GamePlayer.Instance.TournamentComponent.GetMyOpponentInfo();
		PlayerUnit.Init(opponentInfo.Idx, TournamentPlayerUnit.TournamentPlayerResult.NotFinished);

        // Team stats are requested only for non-NPC opponents, so for an NPC no
        // TournamentTeamStatMessage is awaited.
        if (opponentInfo.IsNPC == 0)
        {
            SceneManager.Instance.ShowNetLoading(true);
            SendManager.SendTournamentTeamStat(opponentInfo.Idx);
        }
		
		TournamentScheduleMatchExtended tempInfo;
		// A match number that is not in MatchInfo closes the popup with error popup 10004 before
		// anything is shown.
		if (GamePlayer.Instance.TournamentComponent.MatchInfo.TryGetValue(currentMatchNo, out tempInfo))
		{
			currentMatchTime = tempInfo.MatchTime;
		}
		else
		{
			Hide();
			SceneManager.Instance.ShowConfirmPopup(10004);
			return;
		}

		// Init(false) is used when redrawing after a confirmed ban, while the panel is already
		// open.
		if (bShowPanel)
		{
			Show();
		}

        // Hero Ban UI
        AllHeroesList.InitList();

        SetBanCount();
		SetCurrentBannedHeroes();
	}

    private void FixedUpdate()
    {
		// Counts down to one hour before match time: a match at 20:00 with server time 17:30 gives
		// 20:00 - 18:30, shown as 01:30:00. TotalHours is cast to int, so days fold into hours,
		// e.g. 1 day 2 hours shows 26.
		TimeSpan diff = currentMatchTime - GamePlayer.Instance.serverTime.AddHours(1);

		TimeLeft.text = ((int)diff.TotalHours).ToString("D2") + ":" + diff.Minutes.ToString("D2") + ":" + diff.Seconds.ToString("D2");
	}

	void OnReceiveTeamStat(Dictionary<int, TournamentHeroStat> heroStats)
	{
		AllHeroesList.SortWithData(heroStats);
	}

    private void SetBanCount()
    {
        TournamentSchedulePlayerInfoExtended myplayerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();

        int selectedBanCount = myplayerInfo.BanSelectedHero.Count;
        int banCount = myplayerInfo.BanCount;

        var heroList = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;

        // How many time we can change hero
        int banLimit = 3 - banCount;

        // The same text goes to the enabled and the disabled label; with BanCount 1 both show 2
        // against 3.
        BanChangeLeft.text = GameData.UITextRepository.Instance.GetText(10804, banLimit.ToString(), 3.ToString());
        BanChangeLeftDisabled.text = BanChangeLeft.text;

        // Check current ban counts
        bool disableButton = CheckBanSelectionUnchanged() || banLimit <= 0;
        Button_BanChangeDisable.SetActive(disableButton);
    }

	public void OnClickBannedHero()
	{
		TournamentSchedulePlayerInfoExtended playerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();

		// Once 3 bans have been submitted, the slots no longer edit the pending list and a tooltip
		// is shown instead.
		if (playerInfo.BanCount >= 3)
		{
			CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(10806));
			return;
		}

		// UIEventTrigger.current is the slot thumb that fired. Its hero is dropped from the
		// pending list and unmarked in the opponent list, then the change message redraws the
		// slots and the counter.
		HeroThumb selectedHeroThumb = UIEventTrigger.current.GetComponent<HeroThumb>();
		if (selectedHeroThumb != null)
		{
			List<int> selectedBanHeroList = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();
			if (selectedBanHeroList.Contains(selectedHeroThumb.heroId))
			{
				GamePlayer.Instance.TournamentComponent.RemoveTemporarilyBannedHeroes(selectedHeroThumb.heroId);
			}

			foreach (var thumb in OpponentHeroList)
			{
				if (thumb.heroId == selectedHeroThumb.heroId)
				{
					thumb.SetVisibleHeroBan(false);
					break;
				}
			}

            MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
		}
	}

	public void OnClickConfirmBan()
	{
		// An unchanged selection shows popup 10567 instead of sending a request.
		if (CheckBanSelectionUnchanged())
		{
			SceneManager.Instance.ShowConfirmPopup(10567);
			return;
		}
		
		
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendTournamentBan(GamePlayer.Instance.LeagueComponent.TournamentNo, GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes());
	}

	/// <summary>
	/// True when the pending list holds the same ids as the saved ban list in any order, e.g. saved
	/// [5, 7] and pending [7, 5]; pending [5, 9] gives false.
	/// </summary>
	bool CheckBanSelectionUnchanged()
	{
		List<int> lastHeroBanList = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();
		List<int> curHeroBanList = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();

		if (lastHeroBanList.Count != curHeroBanList.Count)
			return false;

		foreach (int heroId in lastHeroBanList)
		{
			if (curHeroBanList.Contains(heroId) == false)
			{
				return false;
			}
		}

		return true;
	}

    private void OnReceiveBanHero(int banCount)
    {
        // Reply to SendTournamentBan: the pending list is copied into the saved BanSelectedHero
        // before the temporary list is cleared, so the copy must come first.
        SceneManager.Instance.ShowConfirmPopup(10562, (3 - banCount).ToString());

        TournamentSchedulePlayerInfoExtended playerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();
        playerInfo.BanCount = banCount;
        playerInfo.BanSelectedHero.Clear();
        playerInfo.BanSelectedHero.AddRange(GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes());

        GamePlayer.Instance.TournamentComponent.ClearTemporarilyBannedHeroes();
        Init(false);
    }

	void CreateBannedHeroThumbs()
	{
		// Slot thumbs are built once; later calls return as soon as the list has one thumb per
		// slot position.
		if (CurrentBannedHeroes.Count == CurrentBannedHeroesPos.Length)
			return;

		for (int i = 0; i < CurrentBannedHeroesPos.Length; ++i)
		{
			NGUIService.DestroyAllChildUI(CurrentBannedHeroesPos[i].transform);
			GameObject heroObj = NGUITools.AddChild(CurrentBannedHeroesPos[i], HeroThumbPrefab);
			HeroThumb thumbNode = heroObj.GetComponent<HeroThumb>();

            if (thumbNode != null)
            {
                CurrentBannedHeroes.Add(thumbNode);
                thumbNode.AddClickHandler(this, "OnClickBannedHero");
            }
		}
	}

    private void SetCurrentBannedHeroes()
    {
		CreateBannedHeroThumbs();

		var heroList = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;
        List<int> banHeroIdList = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();

        for (int thumbidx = 0; thumbidx < CurrentBannedHeroes.Count; ++thumbidx)
        {
            // Slot i shows pending ban i when that entry exists and is nonzero, e.g. pending [12,
            // 0] with 3 slots shows hero 12 in slot 0 and the default in slots 1 and 2.
            if ( thumbidx < banHeroIdList.Count && banHeroIdList[thumbidx] != 0)
            {
				// The hero's details come from OpponentAllHeroes, matched by HeroId.
				var heroInfo = heroList.Find(v => v.HeroId == banHeroIdList[thumbidx]);
                CurrentBannedHeroes[thumbidx].SetHero(HeroSettingFactory.ToHeroSetting(heroInfo, null), HeroThumb.HeroThumbType.TeamManage, VALMEBEX.GameLogic.Logic.TeamSide.None, true);
                CurrentBannedHeroes[thumbidx].SetVisibleHeroBan(true);
            }
            else
            {
                CurrentBannedHeroes[thumbidx].SetDefault(HeroThumb.HeroThumbType.TeamManage);
            }
        }

		BannedHeroInfo.Init(0, 0, GameData.UITextRepository.Instance.GetText(10845), false);
	}

	public override void Hide()
	{
		TournamentSchedulePlayerInfoExtended playerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();
		List<int> selBanHeroIdList = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();

		// If the number of pending picks differs from the number saved, closing asks for
		// confirmation; ConfirmCloseBanPopup then hides the panel without this check.
		if (selBanHeroIdList.Count != playerInfo.BanSelectedHero.Count)
		{
            SceneManager.Instance.ShowOkCancelPopup(10568, new EventDelegate(ConfirmCloseBanPopup));
		}
		else
		{
			base.Hide();
		}
	}

	void ConfirmCloseBanPopup()
	{
		base.Hide();
	}

	public void OnClickReset()
	{
        // Drops all pending picks and redraws the slots.
        GamePlayer.Instance.TournamentComponent.ClearTemporarilyBannedHeroes();
		SetCurrentBannedHeroes();
	}

}
