/*
 * Shows the daily arena match list: recommended opponent teams, the remaining ticket count and the
 * battle cooldown. Listeners attached in Awake drive it. A recommend-opponents message rebuilds
 * the list, and a user-info change redraws the ticket label. FixedUpdate keeps the cooldown label
 * current, and the refresh button sends a new recommend request only when the cooldown allows it.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 일일 결투 리스트
/// </summary>
public class ArenaOpponentListMatch : ArenaOpponentListCompoBase
{
	#region Constants
	#endregion

	#region Members
	[SerializeField]
	int MaxArenaMatchOpponent = 5;
	[SerializeField]
	UILabel LeftMatchCount;
	[SerializeField]
	GameObject WaitTimeObjects;
	[SerializeField]
	UILabel WaitTime;
	#endregion

	#region Operations

	#region Unity Callbacks
	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ArenaRecommendOpponentsMessage), HandleArenaRecommendOpponentsMessage);
		MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
	}

	private void OnDestroy()
	{
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ArenaRecommendOpponentsMessage), HandleArenaRecommendOpponentsMessage);
			MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
		}		
	}
	#endregion

	#region Messages
	private bool HandleArenaRecommendOpponentsMessage(BaseMessage msg)
	{
		InitList();
		return true;
	}

	private bool HandleUserInfoChangedMessage(BaseMessage msg)
	{
		UpdateArenaTicketCount();
		return true;
	}
	#endregion

	public override void Init()
	{
		UpdateArenaTicketCount();
	}

	float lastUpdate = 0;
	/// <summary>
	/// Runs every fixed step, so the cooldown label follows server time without a separate timer.
	/// </summary>
	void FixedUpdate()
	{
		lastUpdate = Time.time;
		UpdateWaitTime();
	}

	private void InitList()
	{
		// Grows the slot pool up to MaxArenaMatchOpponent and never shrinks it.
		if(OpponentList.Count < MaxArenaMatchOpponent)
			BuildList(MaxArenaMatchOpponent - OpponentList.Count);

		// Teams are sorted by ascending ArenaRank and matched to slots by position. For example,
		// with five slots and three teams, slots 0 to 2 show teams and slots 3 and 4 are hidden. A
		// null list hides every slot.
		var teamList = GamePlayer.Instance.ArenaComponent.GetRecommendTeamList()?.OrderBy(x => x.ArenaRank)?.ToList();
		if(teamList != null)
		{
			for(int i = 0; i < OpponentList.Count; ++i)
			{
				if(teamList != null && i < teamList.Count)
				{
					OpponentList[i].gameObject.SetActive(true);
					OpponentList[i].Init(teamList[i]);
				}
				else
				{
					OpponentList[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			for(int i = 0; i < OpponentList.Count; ++i)
			{
				OpponentList[i].gameObject.SetActive(false);
			}
		}

		Grid.Reposition();
		ScrollView.ResetPosition();
	}

	public void OnClickRefreshOpponentList()
	{
		// If the cooldown has not passed, only a notice popup is shown and nothing is sent.
		if(GamePlayer.Instance.ArenaComponent.IsCoolTimeOk())
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendArenaRecommend();
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup((int)TextKey.arena_cooltime_notice);
		}
	}

	private void UpdateArenaTicketCount()
	{
		// Shows owned tickets over the daily amount, with "?" when the ArenaDailyTicket constant
		// is not found.
		LeftMatchCount.text = string.Format("{0} / {1}", GamePlayer.Instance.ArenaTicket, GameConstantSQLiteRepository.Instance.GetString("ArenaDailyTicket") ?? "?");
	}

	private void UpdateWaitTime()
	{
		if(GamePlayer.Instance.ArenaComponent.IsValid())
		{
			// Minutes and Seconds are TimeSpan components, so 90 seconds remaining shows as 1 and
			// 30. The label is hidden once the cooldown has passed or the arena data is not valid.
			var remain = GamePlayer.Instance.ArenaComponent.MyArenaInfo.BattleCoolDateTime - GamePlayer.Instance.serverTime;
			if(remain.TotalSeconds > 0)
			{
				WaitTimeObjects.SetActive(true);
				WaitTime.text = string.Format("{0}{1} {2}{3}", remain.Minutes, GameData.UITextRepository.Instance.GetText((int)TextKey.minute), remain.Seconds, GameData.UITextRepository.Instance.GetText((int)TextKey.second));
			}
			else
			{
				WaitTimeObjects.SetActive(false);
			}
		}
		else
		{
			WaitTimeObjects.SetActive(false);
		}
	}
	#endregion
}
