/*
 * Shows the 3-on-3 arena ranking as a paged, scrolling list. Init asks the server for the ranking,
 * and the reply arrives as messages. A full refresh redraws from the top, a "more" message redraws
 * but keeps the scroll position, and a "no more" message stops paging. Dragging the list to a stop
 * asks for the next page. Two flags keep requests from overlapping and from running past the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Messages
internal class ArenaRefreshRankingMessage : BaseMessage
{

}

internal class ArenaRefreshRankingMoreMessage : BaseMessage
{
	/// <summary>
	/// The handler in this class reads the rankings from the arena component, not from this
	/// property.
	/// </summary>
	public List<A.ArenaRankerInfo> Rankings { get; private set; }

	public ArenaRefreshRankingMoreMessage(List<A.ArenaRankerInfo> rankings)
	{
		Rankings = rankings;
	}
}

internal class ArenaRefreshRankingNoMoreMessage : BaseMessage
{

}
#endregion

/// <summary>
/// 서열전 랭킹
/// </summary>
public class ArenaOpponentListRank : ArenaOpponentListCompoBase
{
	/// <summary>
	/// WaitingMore is set when a page request is sent and cleared when InitList gets a non-null
	/// list. NoMore is set by the no-more message, and nothing in this class clears it.
	/// </summary>
	protected bool WaitingMore = false;
	protected bool NoMore = false;

	protected void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ArenaRefreshRankingMessage), HandleArenaRefreshRankingMessage);
		MessagingSystem.Instance.AttachListener(typeof(ArenaRefreshRankingMoreMessage), HandleArenaRefreshRankingMoreMessage);
		MessagingSystem.Instance.AttachListener(typeof(ArenaRefreshRankingNoMoreMessage), HandleArenaRefreshRankingNoMoreMessage);
		
		// Hooks the drag-finished callback only if no callback is assigned yet.
		if(ScrollView != null && ScrollView.onDragFinished == null)
			ScrollView.onDragFinished += this.OnDragListFinished;
	}

	protected void OnDestroy()
	{
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ArenaRefreshRankingMessage), HandleArenaRefreshRankingMessage);
			MessagingSystem.Instance.DetachListener(typeof(ArenaRefreshRankingMoreMessage), HandleArenaRefreshRankingMoreMessage);
			MessagingSystem.Instance.DetachListener(typeof(ArenaRefreshRankingNoMoreMessage), HandleArenaRefreshRankingNoMoreMessage);
		}	
	}

	public override void Init()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendArenaRankingList();
	}

	#region Messages
	protected virtual bool HandleArenaRefreshRankingMessage(BaseMessage msg)
	{
		List<A.ArenaRankerInfo> rankingList;
		if(GamePlayer.Instance.ArenaComponent.TryGetArenaRankingList(GamePlayerArena.ArenaMode.Vs3on3, out rankingList))
		{
			InitList(rankingList, true);
		}
		return true;
	}

	protected virtual bool HandleArenaRefreshRankingMoreMessage(BaseMessage msg)
	{
		List<A.ArenaRankerInfo> rankingList;
		if(GamePlayer.Instance.ArenaComponent.TryGetArenaRankingList(GamePlayerArena.ArenaMode.Vs3on3, out rankingList))
		{
			// Passing false keeps the scroll position, so newly appended rankings appear below
			// what the player was viewing.
			InitList(rankingList, false);
		}
		return true;
	}

	protected bool HandleArenaRefreshRankingNoMoreMessage(BaseMessage msg)
	{
		NoMore = true;
		return true;
	}
	#endregion

	protected void InitList(List<A.ArenaRankerInfo> rankingList, bool resetPosition)
	{
		int index = 0;

		if(rankingList != null)
		{
			WaitingMore = false;
			#region 랭킹 정보
			// The pool grows to the ranking count and never shrinks. With ten slots and seven
			// rankers, slots 0 to 6 are filled and slots 7 to 9 are hidden. A null list hides
			// every slot.
			if(OpponentList.Count < rankingList.Count)
				BuildList(rankingList.Count - OpponentList.Count);

			foreach(var rankerInfo in rankingList)
			{
				var element = OpponentList[index];
				element.gameObject.SetActive(true);
				element.Init(rankerInfo);
				++index;
			}
			#endregion
		}

		for(int i = index; i < OpponentList.Count; ++i)
		{
			OpponentList[i].gameObject.SetActive(false);
		}

		Grid.Reposition();
		if(resetPosition)
			ScrollView.ResetPosition();
	}


	virtual protected void OnDragListFinished()
	{
		var refreshedList = GamePlayer.Instance.ArenaComponent.GetArenaRankingAccountMoreList(GamePlayerArena.ArenaMode.Vs3on3);
		if(refreshedList != null && refreshedList.Count > 0 && WaitingMore == false && NoMore == false)
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendArenaRankingMore(refreshedList);
			WaitingMore = true;
		}
	}
}
