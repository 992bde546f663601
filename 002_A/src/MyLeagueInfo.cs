/*
 * Drives the player's league side panel. It shows name, thumbnail, league battle power and last
 * rank, and refreshes power and rank once a second while enabled. It listens for GetLeagueMessage:
 * when LeagueExist accepts the new league info, the panel slides open. A hide button toggles the
 * slide through a TweenPosition, and bHideMode tracks which way it last went. The LeagueExist and
 * LeagueNotExist children are both activated on enable and left to update themselves.
 */
using UnityEngine;

public class MyLeagueInfo : MonoBehaviour
{
	//가지고 있는 패널
	[SerializeField]
	private SceneMain mainHandler;
	[SerializeField]
	private UILabel MyName;
	[SerializeField]
	private ProfileThumb MyThumb;
	[SerializeField]
	private UILabel MyBattlepower;
	[SerializeField]
	private UILabel MyRankInLeague;
	[SerializeField]
	private LeagueExist LeagueExist;
	[SerializeField]
	private LeagueNotExist LeagueNotExist;

	[SerializeField]
	private TweenPosition tween;
	[SerializeField]
	private UISprite hideButtonSprite;

	int selectedTeamId = 0;

	bool bHideMode = false;

	float lastRefreshTime = float.MinValue;
	float nextTimeRefreshInterval = 1.0f;

	// Use this for initialization
	void Awake()
	{
		// Registered in Awake and removed in OnDestroy, so the handler stays attached while this
		// object is inactive.
		MessagingSystem.Instance.AttachListener(typeof(GetLeagueMessage), HandleGetLeagueMessage);
	}

	void OnDestroy()
	{
		// Detaches only if the messaging singleton still exists, because it may already be gone
		// during teardown.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(GetLeagueMessage), HandleGetLeagueMessage);
		}
	}

	bool HandleGetLeagueMessage(BaseMessage msg)
	{
		if (LeagueExist.SetLeagueInfo())
		{
			// Opens the slide without a sound when the league info was applied.
			ShowMyLeagueInfoSlide(true, false);
		}

		// Reports the message as handled even when no league info was applied.
		return true;
	}

	void OnEnable()
	{
		// float.MinValue makes the first Update after enabling refresh immediately instead of
		// waiting a second.
		lastRefreshTime = float.MinValue;
		// Both child panels are turned on; LeagueNotExist deactivates itself in states it does not
		// handle.
		this.LeagueNotExist.gameObject.SetActive(true);
		this.LeagueExist.gameObject.SetActive(true);

		SetMyName();
		SetMyThumb();

		// The panel counts as shown after enabling, so the first hide-button click hides it.
		bHideMode = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (Time.time - lastRefreshTime < nextTimeRefreshInterval)
		{
			return;
		}

		lastRefreshTime = Time.time;

		RefreshMyInfo();
	}

	private void SetMyName()
	{
		MyName.text = GamePlayer.Instance.PlayerName;
	}

	private void SetMyThumb()
	{
		MyThumb.SetMyThumb();
	}

	public void RefreshMyInfo()
	{
		// "{0:N0}" adds digit grouping and no decimals, e.g. 1234567 becomes "1,234,567" (the
		// separator depends on the culture).
		MyBattlepower.text = string.Format("{0:N0}", GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(VALMEBEX.GameLogic.Data.MatchTypes.League));

		int currentRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
		// Ranks of 0 or below show "-"; a positive rank is put into the format from text 10603.
		MyRankInLeague.text = currentRank > 0 ? string.Format(GameData.UITextRepository.Instance.GetText(10603), currentRank) : "-";
	}

	public void MsgClicked()
	{
		// Only clicks with a touched object are handled, because the button is identified by its
		// object name.
		if (UICamera.currentTouch.current == null)
		{
			return;
		}

		string buttonName = UICamera.currentTouch.current.name;

		if (buttonName == "Button_Hide")
		{
			// Passing bHideMode toggles the panel: when hidden it shows, and when shown it hides.
			ShowMyLeagueInfoSlide(bHideMode, true);
		}
	}

	public void ShowMyLeagueInfoSlide(bool show, bool playSound = false)
	{
		bHideMode = !show;
		// The tween is re-enabled before playing so that either direction actually runs.
		tween.enabled = true;

		if (show)
		{
			// Showing uses the close-button sprite and plays the tween forward; hiding uses the
			// open-button sprite and plays it in reverse.
			NGUIService.SetUISprite("NewGameUI", "CBT_Button/Main_LeagueFrame_CloseBTN", hideButtonSprite, false);
			tween.delay = 0f;
			tween.PlayForward();
		}
		else
		{
			NGUIService.SetUISprite("NewGameUI", "CBT_Button/Main_LeagueFrame_OpenBTN", hideButtonSprite, false);
			tween.delay = 0f;
			tween.PlayReverse();
		}

		if (playSound)
		{
			// Sound plays only for user clicks; the message-driven open passes false.
			SoundEffectManager.Instance.PlayClip(show ? "sfx_ui_sidemenu_appear" : "sfx_ui_sidemenu_disappear", true);
		}
	}
}
