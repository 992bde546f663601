/*
 * Shows league statistics as a set of top-3 units, one per statistics type, fed from the cached
 * league data on GamePlayer. Enabling the panel redraws from the cache at once. If the update
 * interval has passed since the last request, it also asks the server for fresh data, and a
 * StatLeagueMessage redraws again. Claiming a top-3 reward shows a confirmation and requests the
 * league data anew.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Carries no data; only its type triggers HandleStatLeagueMessage.
/// </summary>
internal class StatLeagueMessage : BaseMessage { };

public class LeagueStatisticsUI : MonoBehaviour
{
	[SerializeField] private GameObject NoRecord;
	[SerializeField] private UIScrollView ScrollView;
	[SerializeField] private UIGrid Grid;
	[SerializeField] private StatLeagueTop3UI[] Top3Units;
	[SerializeField] private Top3RewardInfoUI rewardInfoPopup;

	private DateTime LastUpdateTime;

	void OnDestroy()
	{
		if (!SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			return;
		}

		MessagingSystem.Instance.DetachListener(typeof(StatLeagueMessage), HandleStatLeagueMessage);
		MessagingSystem.Instance.DetachListener(typeof(StatLeagueReward), HandleStatLeagueReward);
	}

	void Awake()
	{
		// Registers this panel in a static field of StatLeagueTop3UI.
		StatLeagueTop3UI.mainHandler = this;

		MessagingSystem.Instance.AttachListener(typeof(StatLeagueMessage), HandleStatLeagueMessage);
		// the reward's reply handler sends a StatLeagueReward
		MessagingSystem.Instance.AttachListener(typeof(StatLeagueReward), HandleStatLeagueReward);
	}

	void OnEnable()
	{
		// 최신 데이터로 정리해두고 접근한다.
		if (LastUpdateTime.AddSeconds(GlobalConstants.dwLeagueUpdateInterval) < GamePlayer.Instance.serverTime)
		{
			// LastUpdateTime starts at DateTime's default value, so the first enable always sends
			// a request.
			SendManager.SendStatLeague();
			SceneManager.Instance.ShowNetLoading();
			LastUpdateTime = GamePlayer.Instance.serverTime;
		}

		rewardInfoPopup.gameObject.SetActive(false);

		// 업데이트 여부와 관계없이 이미 갖고 있는 데이터로만 준비해두면 그만이다.
		RefreshUI(true);
	}

	// 리스트에 로그가 추가되었을 때
	private bool HandleStatLeagueMessage(BaseMessage msg)
	{
		StatLeagueMessage _msg = msg as StatLeagueMessage;
		if (_msg != null)
		{
			RefreshUI();
			return true;
		}

		return false;
	}

	private bool HandleStatLeagueReward(BaseMessage msg)
	{
		StatLeagueReward _msg = msg as StatLeagueReward;
		if (_msg != null)
		{
			OnReceiveTop3Reward();
			return true;
		}

		return false;
	}

	// 완전히 교체하여 다시 배치.
	private void RefreshUI(bool resetScrollViewPos = true)
	{
		GamePlayerHistory.StatLeagueData statLeagueData = GamePlayer.Instance.HistoryComponent.statLeagueData;
		NoRecord.SetActive(statLeagueData.Top3Statistics.Count <= 0);

		for (int i = 0; i < Top3Units.Length; ++i)
		{
			List<GamePlayerHistory.TopInfo> topinfos;
			// Unit i shows statistics type i, so Top3Units and LeagueStatisticsUnitTextIds must
			// follow the enum's order. A type with no entry passes null to its unit.
			statLeagueData.Top3Statistics.TryGetValue((GamePlayerHistory.StatLeagueData.TopStatisticsTypes)i, out topinfos);
			Top3Units[i].Init(topinfos, i, GlobalConstants.LeagueStatisticsUnitTextIds[i], true);
		}

		// 그리드 위치 조정한 후, 옵션에 따라
		Grid.Reposition();

		if (resetScrollViewPos)
		{
			// 스크롤뷰 원점 복귀.
			ScrollView.ResetPosition();
		}
	}

	public void OnClickTop3RewardInfo(StatLeagueTop3UI top3)
	{
		for (int i = 0; i < Top3Units.Length; ++i)
		{
			// Matches the clicked unit by reference to find its statistics type.
			if (top3 == Top3Units[i])
			{
				rewardInfoPopup.Init((GamePlayerHistory.StatLeagueData.TopStatisticsTypes)i);
				break;
			}
		}
	}

	private void OnReceiveTop3Reward()
	{
		SceneManager.Instance.ShowConfirmPopup(10512, string.Empty, string.Empty);
		// Marks the cached league data as out of date before requesting it again.
		GamePlayer.Instance.HistoryComponent.statLeagueData.isSyncComplete = false;
		SendManager.SendStatLeague();
	}
}
