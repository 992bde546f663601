/*
 * Runs the tournament vote, in which a player predicts a winner and a runner-up among the listed
 * players. Init requests the bet list, and its reply rebuilds a pooled list of units, the info
 * text and the buttons, and starts the VoteProcess coroutine for a first-time voter. VoteProcess
 * moves bettingStep through WinnerSelect, SecondPlaceSelect and WaitForConfirm as
 * TournamentBetSelectMessage picks arrive, and OnVoteClicked sends both picks. After the
 * tournament ends, the real winner and runner-up can be revealed and compared with the saved
 * picks; PlayerPrefs remembers the reveal.
 */
using VALMEBEX.GameLogic.Character;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneTournamentBetting : PanelBase
{
	[SerializeField]
	private UITexture BackgroundTexture;
	[SerializeField]
	private UILabel BettingDeadlineTime;
	[SerializeField]
	private UIGrid BetElementsGrid;
	[SerializeField]
	private GameObject ButtonReset;
	[SerializeField]
	private GameObject ButtonVote;
	[SerializeField]
	private GameObject ButtonVoteAgain;
	[SerializeField]
	private GameObject ButtonVoteResult;
	[SerializeField]
	private UILabel LabelVote;
	[SerializeField]
	private UILabel LabelVoteAgain;

	[SerializeField]
	private UILabel HighlightedInfo;
	[SerializeField]
	private UILabel NormalInfo;
	[SerializeField]
	private GameObject BetElementUnitPrefab;

	private NetworkHandlerTournamentBetList.Data BetListData;
	private List<TournamentPlayerBetUnit> TournamentBetList = new List<TournamentPlayerBetUnit>();
	private Dictionary<int, TournamentPlayerBetUnit> BettingListPairs = new Dictionary<int, TournamentPlayerBetUnit>();

	/// <summary>
	/// Declared in the order the vote moves through, since HandleBetSelectMessage advances it with
	/// ++.
	/// </summary>
	enum BettingStep
	{
		WinnerSelect,
		SecondPlaceSelect,
		WaitForConfirm,
		Confirmed
	}
	BettingStep bettingStep = BettingStep.Confirmed;
	/// <summary>
	/// currentBet and currentBet2 hold the saved winner and runner-up picks from the server;
	/// betSelected and betSelected2 hold the picks being made; winner and second hold the actual
	/// results.
	/// </summary>
	private int currentBet;
	private int currentBet2;
	private int betSelected;
	private int betSelected2;
	private int winner;
	private int second;
	/// <summary>
	/// True only when the reveal was already done and the tournament has ended.
	/// </summary>
	private bool resultChecked;



	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(TournamentBetSelectMessage), new MessageHandlerDelegate(HandleBetSelectMessage));
		MessagingSystem.Instance.AttachListener(typeof(TournamentBetListMessage), new MessageHandlerDelegate(HandleTournamentBetListMessage));
		MessagingSystem.Instance.AttachListener(typeof(TournamentBetResultMessage), new MessageHandlerDelegate(HandleTournamentBetResultMessage));

		BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/TournamentPopupBG");
	}

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(TournamentBetSelectMessage), new MessageHandlerDelegate(HandleBetSelectMessage));
			MessagingSystem.Instance.DetachListener(typeof(TournamentBetListMessage), new MessageHandlerDelegate(HandleTournamentBetListMessage));
			MessagingSystem.Instance.DetachListener(typeof(TournamentBetResultMessage), new MessageHandlerDelegate(HandleTournamentBetResultMessage));
		}
	}

	public void Init()
	{
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendTournamentBetList(GamePlayer.Instance.LeagueComponent.TournamentNo);

		LabelVote.text = string.Empty;
		LabelVoteAgain.text = string.Empty;
		HighlightedInfo.text = string.Empty;
		NormalInfo.text = string.Empty;
		ButtonReset.gameObject.SetActive(false);
		ButtonVote.gameObject.SetActive(false);
		ButtonVoteAgain.gameObject.SetActive(false);
		ButtonVoteResult.gameObject.SetActive(false);

		base.Show();
	}

	private void OnReceiveBetList(NetworkHandlerTournamentBetList.Data data)
	{
		BetListData = data;
        bettingStep = BettingStep.Confirmed;

        bool tournamentEnded = false;
		// The tournament counts as ended once match 101 of round 3 has a winner; InitButtons
		// repeats this test.
		List<TournamentScheduleMatchExtended> unitList = GamePlayer.Instance.TournamentComponent.FindRoundMatch(3);
		foreach (var unit in unitList)
		{
			if (unit.MatchNo == 101 && unit.winnerIdx != 0)
			{
				tournamentEnded = true;
			}
		}


		int checkedRoundCount = PlayerPrefs.GetInt("TournamentVoteResultChecked");
		// A stored reveal flag is cleared while the tournament is still running, so a later
		// tournament starts unrevealed.
		if (checkedRoundCount == 1&& !tournamentEnded)
		{
			PlayerPrefs.SetInt("TournamentVoteResultChecked", 0);
		}

		resultChecked = checkedRoundCount == 1 && tournamentEnded;

		// 종료됨
		bool isBettingEnded = false;
		// Betting closes once the first match time has passed on the server clock.
		if (GamePlayer.Instance.TournamentComponent.GetFirstMatchTime(out DateTime firstMatch))
		{
			if (firstMatch < GamePlayer.Instance.serverTime)
			{
				isBettingEnded = true;
			}
		}
		TimeSpan diff = firstMatch - GamePlayer.Instance.serverTime;

		// 현재 배팅 정보
		bool isFirstTimeBetting = BetListData.BettingPlayer == null || BetListData.BettingPlayer.Count <= 0;
		currentBet = 0;
		currentBet2 = 0;
		betSelected = 0;
		betSelected2 = 0;
		if (BetListData.BettingPlayer != null)
		{
			BetListData.BettingPlayer.TryGetValue(1, out currentBet);
			BetListData.BettingPlayer.TryGetValue(2, out currentBet2);
			betSelected = currentBet;
			betSelected2 = currentBet2;
		}

        winner = BetListData.Winner;
        second = BetListData.SecondPlace;

        // 리스트
        RefreshBetList();

		InitInfoText(isBettingEnded, diff, tournamentEnded);      // 텍스트 관련

		InitButtons(isBettingEnded, isFirstTimeBetting);       // 버튼 관련


		// 투표
		if (isFirstTimeBetting && !isBettingEnded)
		{
			StartCoroutine("VoteProcess");
		}

	}

	private void RefreshBetList()
	{
		// The pool only grows, so units left over from a longer earlier list are hidden after the
		// loop.
		BuildBetUnitList(BetListData.BettingList.Count);

		// 리스트
		int index = 0;
		foreach (var elem in BetListData.BettingList)
		{
			TournamentPlayerBetUnit unit = TournamentBetList[index];
			unit.gameObject.SetActive(true);

			// 투표 결과
			TournamentPlayerUnit.TournamentPlayerResult result = TournamentPlayerUnit.TournamentPlayerResult.NotFinished;
			// With currentBet 22 and currentBet2 33 in the confirmed step, unit 22 shows Win with
			// highlight 1, unit 33 shows Lose with highlight 2, and any other unit shows
			// NotFinished. During the two selection steps every unit shows Win or Lose, matching
			// the step.
			int selection = 0;
			if (currentBet == elem.Key)
			{
				selection = 1;      // 우승자 예상
			}
			else if (currentBet2 == elem.Key)
			{
				selection = 2;      // 준우승자 예상
			}

			// 마지막에 체크된 경우
			if (resultChecked)          
			{
				// After a reveal, the real results take the place of the picks.
				if (BetListData.Winner == elem.Key)
				{
					result = TournamentPlayerUnit.TournamentPlayerResult.Win;
				}
				else if (BetListData.SecondPlace == elem.Key)
				{
					result = TournamentPlayerUnit.TournamentPlayerResult.Lose;
				}
			}		// 직접 투표 결과를 보고 있는 경우
			else if (bettingStep == BettingStep.WinnerSelect)
			{
				// 우승자 선택 단계
				result = TournamentPlayerUnit.TournamentPlayerResult.Win;
			}
			else if (bettingStep == BettingStep.SecondPlaceSelect)
			{
				// 준우승자 선택 단계
				result = TournamentPlayerUnit.TournamentPlayerResult.Lose;
			}
			else if(selection == 1)
			{
				// 예상 우승자
				result = TournamentPlayerUnit.TournamentPlayerResult.Win;
			}
			else if(selection == 2)
			{
				// 예상 준우승자
				result = TournamentPlayerUnit.TournamentPlayerResult.Lose;
			}
			else
			{
				// 경기 전
				result = TournamentPlayerUnit.TournamentPlayerResult.NotFinished;
			}




			// named by its place in the list, as the team comparison names its thumbs
			unit.name = string.Format("Index{0}", index);
			// Init redraws the unit, so the highlight and selectability are applied after it.
			unit.Init(elem.Key, resultChecked, result);

			if (!resultChecked)
			{
				// 선택된 거 하이라이트
				if (selection != 0)
				{
					unit.SetSelected(selection);
				}

				// 투표 중
				if (bettingStep == BettingStep.WinnerSelect ||
					bettingStep == BettingStep.SecondPlaceSelect)
				{
					unit.EnableSelection(true);
				}
			}

			// Maps each player key to its current unit and is replaced on every refresh, so
			// VoteProcess and OnClickVoteResult reach the right unit.
			if (BettingListPairs.ContainsKey(elem.Key))
			{
				BettingListPairs[elem.Key] = unit;
			}
			else
			{
				BettingListPairs.Add(elem.Key, unit);
			}

			++index;
		}

		for (int index2 = BetListData.BettingList.Count; index2 < TournamentBetList.Count; ++index2)
		{
			TournamentBetList[index2].gameObject.SetActive(false);
		}

		BetElementsGrid.Reposition();
	}
	
	private void InitButtons(bool isBettingEnded, bool isFirstTimeBetting)
	{
		// Reset and Vote appear only while waiting for confirmation; Vote Again appears only after
		// an earlier confirmed vote with bets remaining.
		ButtonReset.SetActive(!isBettingEnded && !isFirstTimeBetting && bettingStep == BettingStep.WaitForConfirm);
		ButtonVote.SetActive(!isBettingEnded && !isFirstTimeBetting && bettingStep == BettingStep.WaitForConfirm);
		ButtonVoteAgain.SetActive(!isBettingEnded && !isFirstTimeBetting && bettingStep == BettingStep.Confirmed &&
			GamePlayer.Instance.TournamentComponent.BetCountRemain > 0);


		// 투표 결과 버튼 - 결승 리스트가 나오고 토너먼트가 끝난 이후에만
		bool tournamentEnded = false;
		List<TournamentScheduleMatchExtended> unitList = GamePlayer.Instance.TournamentComponent.FindRoundMatch(3);
        foreach (var unit in unitList)
        {
            if (unit.MatchNo == 101 && unit.winnerIdx != 0)
            {
                tournamentEnded = true;
			}
        }
        // The reveal button shows once the tournament has ended and the result has not been
        // revealed yet.
        ButtonVoteResult.SetActive(!resultChecked && tournamentEnded);

		
        // 남은 것 계산
		if (!isBettingEnded)
		{
			// Both labels show the bets remaining against a total of 3.
			LabelVote.text = GameData.UITextRepository.Instance.GetText(10855, new string[] {
					GamePlayer.Instance.TournamentComponent.BetCountRemain.ToString(),
					3.ToString()
				});
			LabelVoteAgain.text = GameData.UITextRepository.Instance.GetText(10856, new string[] {
					GamePlayer.Instance.TournamentComponent.BetCountRemain.ToString(),
					3.ToString()
				});
		}
	}

	private void InitInfoText(bool isBettingEnded, TimeSpan diff, bool tournamentEnded)
	{
		if(isBettingEnded)
		{
			// After the deadline the countdown is zeroed and either the revealed result or notice
			// 10810 is shown; the notice stays hidden once the tournament has ended.
			BettingDeadlineTime.text = "00:00:00";

			if (resultChecked)
			{
				SetVoteResultText();
			}
			else
			{
				HighlightedInfo.gameObject.SetActive(false);
				NormalInfo.gameObject.SetActive(!tournamentEnded);
				NormalInfo.text = GameData.UITextRepository.Instance.GetText(10810);
			}
		}
		else
		{
			// 1 day, 2 h, 5 min and 9 s left gives 26:05:09, because the whole hours come from
			// TotalHours.
			BettingDeadlineTime.text = ((int)diff.TotalHours).ToString("D2") + ":" + diff.Minutes.ToString("D2") + ":" + diff.Seconds.ToString("D2");

			HighlightedInfo.gameObject.SetActive(false);
			// While betting is open, the notice shows only when no bets remain.
			NormalInfo.gameObject.SetActive(GamePlayer.Instance.TournamentComponent.BetCountRemain <= 0);
			if (GamePlayer.Instance.TournamentComponent.BetCountRemain <= 0)
			{
				NormalInfo.text = GameData.UITextRepository.Instance.GetText(10810);
			}
		}
	}


	private void BuildBetUnitList(int betListCount)
	{
		// With 4 pooled units and 6 entries, 2 units are added; with enough units nothing is
		// created.
		if (TournamentBetList.Count < betListCount)    
		{
			int count = betListCount - TournamentBetList.Count;
			for (int i = 0; i < count; ++i)
			{
				GameObject unit = NGUITools.AddChild(BetElementsGrid.gameObject, BetElementUnitPrefab);
				TournamentPlayerBetUnit script = unit.GetComponent<TournamentPlayerBetUnit>();

				TournamentBetList.Add(script);
			}

			BetElementsGrid.Reposition();
		}
	}

	private void OnReceiveBetResult(NetworkHandlerTournamentBetting.Data data)
	{
		// Shows the bets remaining as 3 minus BettingCount; confirming the popup closes the panel
		// through OnConfirmClose.
		SceneManager.Instance.ShowConfirmPopup(10563, (3 - data.BettingCount).ToString(), string.Empty, new EventDelegate(this, "OnConfirmClose"));
	}




	private bool HandleBetSelectMessage(BaseMessage msg)
	{
		TournamentBetSelectMessage tournamentBetSelectMessage = msg as TournamentBetSelectMessage;
		if (tournamentBetSelectMessage != null)
		{
			// Each pick advances one step; picks arriving in WaitForConfirm or Confirmed are
			// ignored but still reported as handled.
			if (bettingStep == BettingStep.WinnerSelect)
			{
				betSelected = tournamentBetSelectMessage.voteIdx;
				bettingStep++;			// 다음 단계
			}
			else if(bettingStep == BettingStep.SecondPlaceSelect)
            {
				betSelected2 = tournamentBetSelectMessage.voteIdx;
				bettingStep++;          // 다음 단계
			}

			return true;
		}

		return false;
	}

	private bool HandleTournamentBetListMessage(BaseMessage msg)
	{
		TournamentBetListMessage tournamentBetListMessage = msg as TournamentBetListMessage;
		if (tournamentBetListMessage != null)
		{
			OnReceiveBetList(tournamentBetListMessage.Data);
		}

		return true;
	}

	private bool HandleTournamentBetResultMessage(BaseMessage msg)
	{
		TournamentBetResultMessage tournamentBetResultMessage = msg as TournamentBetResultMessage;
		if (tournamentBetResultMessage != null)
		{
			OnReceiveBetResult(tournamentBetResultMessage.Data);
		}

		return true;
	}




	public override void Hide()
	{
		// Closing in the middle of a vote asks first; confirming runs OnConfirmClose.
		if (bettingStep != BettingStep.Confirmed)
		{
			SceneManager.Instance.ShowOkCancelPopup(10581,
				new EventDelegate(new EventDelegate.Callback(OnConfirmClose)), null);
		}
		else
		{
			base.Hide();
		}
	}

	void OnConfirmClose()
	{
		// Stopped by name, which reaches the coroutine because it is always started by name.
		StopCoroutine("VoteProcess");
		base.Hide();
	}


	public void OnVoteClicked()
	{
		SceneManager.Instance.ShowNetLoading(true);
		// Sends the picks gathered by VoteProcess; the reply is handled as
		// TournamentBetResultMessage.
		SendManager.SendTournamentBetting(GamePlayer.Instance.LeagueComponent.TournamentNo, betSelected, betSelected2);
	}

    public void OnClickReset()
    {
		betSelected = 0;
		betSelected2 = 0;

		// Restarting sets bettingStep back to WinnerSelect inside VoteProcess.
		StopCoroutine("VoteProcess");
		StartCoroutine("VoteProcess");
	}

	public void OnClickVoteAgain()
    {
		// Clearing the saved picks removes their highlights when VoteProcess refreshes the list.
		currentBet = 0;
		currentBet2 = 0;

		StartCoroutine("VoteProcess");
	}

	public void OnClickVoteResult()
    {
		ButtonVoteResult.SetActive(false);

		// The flag makes the next OnReceiveBetList start in the revealed state while the
		// tournament stays ended.
		PlayerPrefs.SetInt("TournamentVoteResultChecked", 1);

		SetVoteResultText();

		// 결과 보여주기
		if (BettingListPairs.ContainsKey(winner))
		{
			// Revealed units are redrawn with the real winner as Win and the runner-up as Lose.
			BettingListPairs[winner].Init(winner, true, TournamentPlayerUnit.TournamentPlayerResult.Win);
		}
		if (BettingListPairs.ContainsKey(second))
		{
			BettingListPairs[second].Init(second, true, TournamentPlayerUnit.TournamentPlayerResult.Lose);
		}
	}

	IEnumerator VoteProcess()
	{
		// First stage: every unit stays selectable until a winner pick moves the step on.
		bettingStep = BettingStep.WinnerSelect;
		RefreshBetList();
		ButtonReset.SetActive(false);
		ButtonVote.SetActive(false);
		ButtonVoteAgain.SetActive(false);
		HighlightedInfo.gameObject.SetActive(true);
		NormalInfo.gameObject.SetActive(false);
		HighlightedInfo.text = GameData.UITextRepository.Instance.GetText(10859);


		while (true)
		{
			// RefreshBetList now draws all units as runner-up candidates, so the chosen winner's
			// unit is redrawn as Win, highlighted and locked.
			if (bettingStep != BettingStep.WinnerSelect)
			{
				RefreshBetList();

				if (BettingListPairs.ContainsKey(betSelected))
				{
					BettingListPairs[betSelected].Init(betSelected, false, TournamentPlayerUnit.TournamentPlayerResult.Win);
					BettingListPairs[betSelected].SetSelected(1);
					BettingListPairs[betSelected].EnableSelection(false);
				}
				HighlightedInfo.gameObject.SetActive(false);
				NormalInfo.gameObject.SetActive(true);
				NormalInfo.text = GameData.UITextRepository.Instance.GetText(10860);

				break;
			}
			yield return null;
		}
		// Second stage: waits for the runner-up pick.
		while (true)
		{
			if (bettingStep != BettingStep.SecondPlaceSelect)
			{
				break;
			}
			yield return null;
		}

		// Both picks are drawn, all selection is locked, and Reset and Vote appear.
		RefreshBetList();

		if (BettingListPairs.ContainsKey(betSelected))
		{
			BettingListPairs[betSelected].Init(betSelected, false, TournamentPlayerUnit.TournamentPlayerResult.Win);
			BettingListPairs[betSelected].SetSelected(1);
			BettingListPairs[betSelected].EnableSelection(false);
		}
		if (BettingListPairs.ContainsKey(betSelected2))
		{
			BettingListPairs[betSelected2].Init(betSelected2, false, TournamentPlayerUnit.TournamentPlayerResult.Lose);
			BettingListPairs[betSelected2].SetSelected(2);
			BettingListPairs[betSelected2].EnableSelection(false);
		}

		HighlightedInfo.gameObject.SetActive(false);
		NormalInfo.gameObject.SetActive(false);
		ButtonReset.SetActive(true);
		ButtonVote.SetActive(true);

		foreach (var elem in BettingListPairs)
		{
			elem.Value.EnableSelection(false);
		}

		// Third stage: once the step leaves WaitForConfirm, Vote Again is shown.
		while (true)
		{
			if (bettingStep != BettingStep.WaitForConfirm)
			{
				break;
			}

			yield return null;
		}

		ButtonVoteAgain.SetActive(true);
	}

	void SetVoteResultText()
    {
		// The highlighted text shows when at least one pick matched. Matching both, only the
		// winner, or only the runner-up each gets its own text, and no match uses the normal text.
		HighlightedInfo.gameObject.SetActive(winner == currentBet || second == currentBet2);
		NormalInfo.gameObject.SetActive(!(winner == currentBet || second == currentBet2));

		if (winner == currentBet && second == currentBet2)
		{
			HighlightedInfo.text = GameData.UITextRepository.Instance.GetText(10861);
		}
		else if (winner == currentBet && second != currentBet2)
		{
			HighlightedInfo.text = GameData.UITextRepository.Instance.GetText(10862);
		}
		else if (winner != currentBet && second == currentBet2)
		{
			HighlightedInfo.text = GameData.UITextRepository.Instance.GetText(10863);
		}
		else if (winner != currentBet && second != currentBet2)
		{
			NormalInfo.text = GameData.UITextRepository.Instance.GetText(10864);
		}
	}
}
