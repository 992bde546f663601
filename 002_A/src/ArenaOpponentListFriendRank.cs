/*
 * Friend variant of the ranking list. Init shows the loader and requests the friend ranking. Both
 * refresh handlers read the friend ranking from the arena component. They call InitList with true
 * for a fresh list, and with false when more results have arrived.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaOpponentListFriendRank : ArenaOpponentListRank
{
	public override void Init()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendArenaRankingFriendList();
	}

	protected override bool HandleArenaRefreshRankingMessage(BaseMessage msg)
	{
		// Init Grid
		List<A.ArenaRankerInfo>	list			= null;
		if (GamePlayer.Instance.ArenaComponent.TryGetArenaRankingList(GamePlayerArena.ArenaMode.Friend, out list))
		{
			InitList(list, true);
		}

		return true;
	}

	protected override bool HandleArenaRefreshRankingMoreMessage(BaseMessage msg)
	{
		List<A.ArenaRankerInfo>	list			= null;
		if (GamePlayer.Instance.ArenaComponent.TryGetArenaRankingList(GamePlayerArena.ArenaMode.Friend, out list))
		{
			InitList(list, false);
		}

		return true;
	}

	protected override void OnDragListFinished()
	{
		List<int>				lastAccountList		= GamePlayer.Instance.ArenaComponent.GetArenaRankingAccountMoreList(GamePlayerArena.ArenaMode.Friend);
		// Asks for more only when there are accounts to continue from, no request is pending, and
		// NoMore is not set. Setting WaitingMore makes further drags do nothing until it is
		// cleared.
		if (null != lastAccountList && lastAccountList.Count > 0 && !WaitingMore && !NoMore)
		{
			SceneManager.Instance.ShowNetLoading(true);
			SendManager.SendArenaRankingMore(lastAccountList);
			WaitingMore = true;
		}
	}
}
