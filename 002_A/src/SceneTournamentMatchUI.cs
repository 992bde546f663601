/*
 * Builds and refreshes a tournament bracket screen from GamePlayer.Instance.TournamentComponent.
 * Awake creates, for each configured match, two player units, a status unit and its ladder
 * references, keyed by match number, plus one champion unit. Update calls RefreshTable whenever
 * IsTableValid is false and tournament players are loaded. InvalidateTable clears that flag so the
 * table is redrawn. RefreshTable fills the header labels from the current round's first match and
 * the server time, then walks every match to set its players, status, ladder lines and the
 * champion.
 */
using VALMEBEX.GameLogic.Character;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SceneTournamentMatchUI : MonoBehaviour
{
	/// <summary>
	/// Inspector-set anchors and prefabs for one bracket slot; MatchNo pairs the slot with
	/// tournament match data of the same number.
	/// </summary>
	[Serializable]
	public struct MatchUIGroupPos
	{
		public int MatchNo;
		public GameObject Player1Pos;
		public GameObject Player1Prefab;
		public GameObject Player2Pos;
		public GameObject Player2Prefab;
		public GameObject MatchStatusPos;
		public GameObject LadderLeftWin;
		public GameObject LadderRighttWin;
	};

	/// <summary>
	/// Runtime units created from one MatchUIGroupPos in Awake.
	/// </summary>
	public class MatchUIGroupInstance
    {
		public TournamentPlayerUnit Player1;
		public TournamentPlayerUnit Player2;
		public TournamentMatchStatusUnit MatchStatus;
		public GameObject LadderLeftWin;
		public GameObject LadderRighttWin;
    }

	[SerializeField]
	private UILabel CurrentState;
	[SerializeField]
	private UILabel CurrentStateDuration;
	[SerializeField]
	private UILabel NextMatchTime;
	[SerializeField]
	private GameObject ChampionPos;
	[SerializeField]
	private TextWithIconAligned TextWithIcon;

	[SerializeField]
	private List<MatchUIGroupPos> MatchUiGroups = new List<MatchUIGroupPos>();
	/// <summary>
	/// Filled once in Awake; Dictionary.Add throws if two MatchUiGroups entries share a MatchNo.
	/// </summary>
	private Dictionary<int, MatchUIGroupInstance> MatchPlayerUI = new Dictionary<int, MatchUIGroupInstance>();

	[SerializeField]
	private GameObject TournamentMatchStatusPrefab;
	[SerializeField]
	private GameObject TournamentChampionPrefab;

	/// <summary>
	/// Stays false until RefreshTable finishes, so Update keeps retrying until then.
	/// </summary>
	private bool IsTableValid = false;
	private TournamentPlayerUnit Champion;

	private void Awake()
	{
		foreach (MatchUIGroupPos pos in MatchUiGroups)
		{
			MatchUIGroupInstance instance = new MatchUIGroupInstance();
			instance.Player1 = createPlayerUnit(pos.Player1Pos, pos.Player1Prefab);
			instance.Player2 = createPlayerUnit(pos.Player2Pos, pos.Player2Prefab);
			instance.MatchStatus = NGUITools.AddChild(pos.MatchStatusPos, TournamentMatchStatusPrefab).GetComponent<TournamentMatchStatusUnit>();
			instance.LadderLeftWin = pos.LadderLeftWin;
			instance.LadderRighttWin = pos.LadderRighttWin;

			MatchPlayerUI.Add(pos.MatchNo, instance);
		}
		Champion = NGUITools.AddChild(ChampionPos, TournamentChampionPrefab).GetComponent<TournamentPlayerUnit>();
	}

	TournamentPlayerUnit createPlayerUnit(GameObject parent, GameObject prefab)
	{
		GameObject unitObject = NGUITools.AddChild(parent, prefab);
		return unitObject.GetComponent<TournamentPlayerUnit>();
	}



	/// <summary>
	/// Only marks the table stale; the redraw happens in a later Update once tournament players
	/// exist.
	/// </summary>
	public void InvalidateTable()
	{
		IsTableValid = false;
	}

	private void RefreshTable()
	{
		int currentRound = GamePlayer.Instance.TournamentComponent.CurrentRound;

		List<TournamentScheduleMatchExtended> roundMatchUnit = GamePlayer.Instance.TournamentComponent.FindRoundMatch(currentRound);

		if (roundMatchUnit.Count > 0)
		{
			TournamentScheduleMatchExtended firstMatchInRound = roundMatchUnit[0];
			// A countdown is shown only while the round's first match is still ahead of server
			// time; otherwise both labels show text 10808.
			if (firstMatchInRound != null && firstMatchInRound.MatchTime > GamePlayer.Instance.serverTime)
			{
				if (GamePlayer.Instance.TournamentComponent.IsMatchTournamentHeroBanFinished(firstMatchInRound.MatchNo))
				{
					CurrentState.text = GameData.UITextRepository.Instance.GetText(10819);

					int nextMatchTimeHour = firstMatchInRound.MatchTime.Hour;
					int prevHour = nextMatchTimeHour - 1;
					CurrentStateDuration.text = GameData.UITextRepository.Instance.GetText(10818,
						new string[] { prevHour.ToString(), nextMatchTimeHour.ToString() });

					TimeSpan remainTime = firstMatchInRound.MatchTime - GamePlayer.Instance.serverTime;
					// TotalHours keeps whole days in the hour field, so 1 day 2 h 5 min shows as
					// 26:05.
					NextMatchTime.text = string.Format("{0}:{1}", ((int)remainTime.TotalHours).ToString("D2"), remainTime.Minutes.ToString("D2"));
				}
				else
				{
					CurrentState.text = GameData.UITextRepository.Instance.GetText(10811); // 1시간전부터 영웅밴 들어감

					// 첫 번째 라운드의 경우
					if (currentRound == 1)
                    {
						CurrentStateDuration.text = GameData.UITextRepository.Instance.GetText(10827);
					}
					else
                    {
						// Before the ban finishes, the shown window is one hour earlier: a match
						// at 21:xx shows 19 to 20, against 20 to 21 after the ban.
						int nextMatchTimeHour = firstMatchInRound.MatchTime.Hour - 1;
						int prevHour = nextMatchTimeHour - 1;
						CurrentStateDuration.text = GameData.UITextRepository.Instance.GetText(10818,
							new string[] { prevHour.ToString(), nextMatchTimeHour.ToString() });
                    }

					TimeSpan remainTime = firstMatchInRound.MatchTime - GamePlayer.Instance.serverTime;
					NextMatchTime.text = string.Format("{0}:{1}",
							((int)remainTime.TotalHours).ToString("D2"), remainTime.Minutes.ToString("D2"));
				}


			}
			else
			{
				CurrentState.text = GameData.UITextRepository.Instance.GetText(10808);
				CurrentStateDuration.text = string.Empty;
				NextMatchTime.text = GameData.UITextRepository.Instance.GetText(10808);
			}
		}
		else
		{
			CurrentState.text = GameData.UITextRepository.Instance.GetText(10808);
			CurrentStateDuration.text = string.Empty;
			NextMatchTime.text = GameData.UITextRepository.Instance.GetText(10808);
		}

		TextWithIcon.Init(0, 0, GameData.UITextRepository.Instance.GetText(10817),false);

		// 전체 리스트
		foreach (var keyPair in GamePlayer.Instance.TournamentComponent.MatchInfo)
		{
			TournamentScheduleMatchExtended elem = keyPair.Value;

			MatchUIGroupInstance instance;
			// Matches with no configured UI slot are skipped.
			if (MatchPlayerUI.TryGetValue(elem.MatchNo, out instance))
			{
				// 경기에 있는 플레이어 설정
				SetMatchPlayers(elem, instance.Player1, instance.Player2);

				// 챔피언 결과
				if (elem.MatchNo == 101 && elem.winnerIdx != 0)
				{
					// Match number 101 supplies the champion once it has a winner.
					Champion.Init(elem.winnerIdx, TournamentPlayerUnit.TournamentPlayerResult.NotFinished);
				}

				// 경기 상태
				SetMatchStatus(elem, instance.MatchStatus, currentRound);

				// 사다리
				SetMatchLadder(elem, instance);
			}
		}

		// Outside round 3 the champion is reset to empty, overriding anything set in the loop
		// above.
		if (currentRound != 3)
		{
			Champion.Init(0, TournamentPlayerUnit.TournamentPlayerResult.NotFinished);
		}

		// Set last, so if a step above throws, the flag stays false and Update retries on the next
		// frame.
		IsTableValid = true;
	}

	private void SetMatchPlayers(TournamentScheduleMatchExtended match, TournamentPlayerUnit left, TournamentPlayerUnit right)
	{
        // Player keys 1 and 2 are the left and right slots, and winnerIdx 0 means undecided.
        // Example: winnerIdx 7 with Player[1]=7 and Player[2]=9 gives the left slot Win and the
        // right slot Lose.
        TournamentPlayerUnit.TournamentPlayerResult player1Result =
            match.winnerIdx == 0
                ? TournamentPlayerUnit.TournamentPlayerResult.NotFinished
		        : (match.Player[1] == match.winnerIdx ? 
					TournamentPlayerUnit.TournamentPlayerResult.Win : TournamentPlayerUnit.TournamentPlayerResult.Lose);

        left.Init(match.Player[1], player1Result);

        TournamentPlayerUnit.TournamentPlayerResult player2Result =
            match.winnerIdx == 0
				? TournamentPlayerUnit.TournamentPlayerResult.NotFinished
                : (match.Player[2] == match.winnerIdx ? 
					TournamentPlayerUnit.TournamentPlayerResult.Win : TournamentPlayerUnit.TournamentPlayerResult.Lose);

        right.Init(match.Player[2], player2Result);
	}

	private void SetMatchStatus(TournamentScheduleMatchExtended match, TournamentMatchStatusUnit status, int currentRound)
	{
		// A match counts as finished only with a winner and a positive FinishedTime. A finished
		// all-NPC match still shows Preparing with its time, while other finished matches show a
		// reward or replay status.
		if (match.winnerIdx != 0 && match.FinishedTime > 0)
		{
			bool isAllNpc = match.IsAllNpc();
			if (isAllNpc)
			{
				status.Init(match.MatchNo, MatchStatus.Preparing, match.MatchTime);
			}
			else if (match.IsReward)
			{
				status.Init(match.MatchNo, match.IsLatestRewardAvailable() ?
						MatchStatus.RewardInTime : MatchStatus.RewardAfterTime, new DateTime(0));
			}
			else
			{
				status.Init(match.MatchNo, MatchStatus.Replay, new DateTime(0));
			}
		}
		else if (GamePlayer.Instance.LeagueComponent.IsTournamentPlayer &&
				match.Player.ContainsValue(GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx) &&
				!match.Player.ContainsValue(0))
		{
			if (match.IsMatchTournamentHeroBanFinished())
			{
				status.Init(match.MatchNo, MatchStatus.TeamCompare, new DateTime(0));
			}
			else
			{
				status.Init(match.MatchNo, MatchStatus.BanHero, new DateTime(0));
			}
		}
		else
		{
			// All other unfinished matches show Preparing with the scheduled match time.
			status.Init(match.MatchNo, MatchStatus.Preparing, match.MatchTime);
		}
	}

	private void SetMatchLadder(TournamentScheduleMatchExtended match, MatchUIGroupInstance group)
    {
		// A ladder line lights only for the winning side; when a slot key is absent, that line
		// keeps its previous state.
		if(match.Player.ContainsKey(1))
        {
			group.LadderLeftWin.SetActive(match.winnerIdx != 0 && match.Player[1] == match.winnerIdx);
		}

		if(match.Player.ContainsKey(2))
        {
			group.LadderRighttWin.SetActive(match.winnerIdx != 0 && match.Player[2] == match.winnerIdx);
		}
    }

	private void Update()
	{
		// Runs each frame but refreshes only while the table is invalid, so it redraws once per
		// InvalidateTable call.
		if (!IsTableValid && GamePlayer.Instance.TournamentComponent.TournamentPlayers.Count > 0)
		{
			RefreshTable();
		}
	}
}
