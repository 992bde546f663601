/*
 * One arena history row. It shows the opponent's profile (a URL image, or a hero thumbnail when
 * there is no URL), name, summed team power, a win or lose marker, and the rank change. Its
 * relative battle time is refreshed about once a second from Update. Init also keeps the opponent
 * account, battle time, per-round winners and level change. The replay button writes these into
 * the player's arena component, then asks the server for the replay.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaHistoryUnitUI : MonoBehaviour
{
	[SerializeField]	private ProfileThumb		ProfileImage				= null;
	[SerializeField]	private UILabel				Name						= null;
	[SerializeField]	private UILabel				BattleTimeText				= null;
	[SerializeField]	private UILabel				TeamPower					= null;

	[SerializeField]	private GameObject			Win							= null;
	[SerializeField]	private GameObject			WinNoChange					= null;
	[SerializeField]	private GameObject			Lose						= null;
	[SerializeField]	private GameObject			LoseNoChange				= null;
	[SerializeField]	private UILabel				RankingChange				= null;

	private int									VsAccountNo					= 0;
	private int									BattleTime					= 0;
	private int									LevelUpDown					= 0;
	private System.DateTime						BattleDateTime				= new System.DateTime();
	private float								LastUpdate					= 0.0f;
	private Dictionary<int, int>				GameResult					= null;

	// constant
	private float								UpdateInterval				= 1.0f;


	private void Update()
	{
		// UpdateBattleTime resets LastUpdate, so the label is refreshed at most once per
		// UpdateInterval seconds.
		if (LastUpdate + UpdateInterval <= Time.time)
		{
			UpdateBattleTime();
		}
	}

	public void Init(ArenaBattleHistory history)
	{
		if (null != history)
		{
			// Thumbs
			if (!string.IsNullOrEmpty(history.ProfileImageURL))
			{
				ProfileImage.SetUrlThumb(history.AccountNo, history.ProfileImageURL);
			}
			else
			{
				ProfileImage.SetHeroThumb(history.ThumbnailHeroId);
			}
			// Name
			Name.text = history.UserName;
			// Keep account for replay request
			VsAccountNo = history.AccountNo;
			// Keep timestamp for replay request
			BattleTime = history.BattleTime;
			// Keep result each round for replay
			GameResult = history.BattleWinner;
			// Win result
			Win.SetActive((history.WinLose == "Win") && (history.LevelUpDown != 0));
			// Exactly one of the four markers shows when WinLose is "Win" or "Lose". The choice
			// depends on whether LevelUpDown is zero. Any other WinLose string shows none.
			WinNoChange.SetActive((history.WinLose == "Win") && (history.LevelUpDown == 0));
			// Lose result
			Lose.SetActive((history.WinLose == "Lose") && (history.LevelUpDown != 0));
			LoseNoChange.SetActive((history.WinLose == "Lose") && (history.LevelUpDown == 0));
			// Score change
			RankingChange.text = history.LevelUpDown.ToString();
			// Keep level value of each round for replay
			LevelUpDown = history.LevelUpDown;
			// Keep time for relative time
			BattleDateTime = history.BattleDateTime;

			// Total power is the sum over all of the opponent's arena teams. "N0" adds group
			// separators, so 12345 shows as 12,345 in an en-US culture.
			int totalTeamPower = 0;
			foreach (var teamHeroes in history.ArenaTeamList)
			{
				totalTeamPower += GamePlayerArena.GetArenaTeamBattlePower(teamHeroes);
			}
			TeamPower.text = totalTeamPower.ToString("N0");
			UpdateBattleTime();
		}

		// Disable if no data
		this.gameObject.SetActive(history != null);
	}

	public void OnWatchReplayButton()
	{
		SceneManager.Instance.ShowNetLoading(true);

		GamePlayer.Instance.ArenaComponent.VsAccountNo = VsAccountNo;
		GamePlayer.Instance.ArenaComponent.EnemyAccountName = Name.text;
		GamePlayer.Instance.ArenaComponent.VsBattleTime = BattleTime;
		// A replay always starts from set 1, matching the set number sent in the request.
		GamePlayer.Instance.ArenaComponent.VsSetNo = 1;
		GamePlayer.Instance.ArenaComponent.SetVsGameResult(GameResult);
		GamePlayer.Instance.ArenaComponent.LevelUpDown = LevelUpDown;
		GamePlayer.Instance.ArenaComponent.IsReplay = true;

		SendManager.SendArenaReplay(VsAccountNo, BattleTime, 1);
	}
	public void UpdateBattleTime()
	{
		LastUpdate = Time.time;
		// Picks the largest non-zero unit. For example, 1 day 3 hours shows 1 with the day text, 2
		// hours 30 minutes shows 2 with the hour text, and under a minute shows text 11010. The
		// result is wrapped in parentheses and passed into template 11011.
		System.TimeSpan span = GamePlayer.Instance.serverTime - BattleDateTime;
		BattleTimeText.text = GameData.UITextRepository.Instance.GetText(11011
			, string.Format("({0})",
			(span.Days > 0 ? string.Format("{0}{1}", span.Days, GameData.UITextRepository.Instance.GetText(11004)) :
			span.Hours > 0 ? string.Format("{0}{1}", span.Hours, GameData.UITextRepository.Instance.GetText(11000)) :
			span.Minutes > 0 ? string.Format("{0}{1}", span.Minutes, GameData.UITextRepository.Instance.GetText(11001)) :
			GameData.UITextRepository.Instance.GetText(11010))));
		var localPos = BattleTimeText.transform.localPosition;
		// Places the time label 10 units past the name label's x plus its current width, so it
		// follows names of any length.
		BattleTimeText.transform.localPosition = new Vector3(Name.transform.localPosition.x + Name.width + 10, localPos.y, localPos.z);
	}
}
