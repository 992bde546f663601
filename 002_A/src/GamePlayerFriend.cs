/*
 * Keeps the client's friend state in dictionaries keyed by account number: friends, sent requests,
 * received requests, recommendations, a single search result and a public invite set. Each Sync
 * method replaces one dictionary from a server list. Each On method moves one account between
 * dictionaries after a friend action. SyncTodaySocial records which friends already received
 * today's social send, so GetSocialSendableFriendList can skip them.
 */
using System.Collections.Generic;
using System.Linq;

using A;

public class GamePlayerFriend
{
	// 내 친구 리스트
	Dictionary<int, FriendInfo>		cFriendDic			= new Dictionary<int, FriendInfo>();
	// 친구요청 리스트(보낸사람)
	Dictionary<int, FriendInfo>		cFriendReqSendDic   = new Dictionary<int, FriendInfo>();	
	// 친구요청 리스트(받은사람)
	Dictionary<int, FriendInfo>		cFriendReqReceiveDic = new Dictionary<int, FriendInfo>();
	// 친구 추천 리스트
	Dictionary<int, FriendInfo>		cFriendRecomDic = new Dictionary<int, FriendInfo>();
	// 친구 찾기 리스트
	Dictionary<int, FriendInfo>		cFriendFindDic = new Dictionary<int, FriendInfo>();
	// 우정포인트 보내기
	public Dictionary<int, FriendInfo>		cFriendInviteDic = new Dictionary<int, FriendInfo>();

	public int SelectedFriendId = -1;

	public IEnumerable<FriendInfo> GetMyFriendList()
	{
		return cFriendDic.Values;
	}

	public bool TryGetMyFriendInfo(int accountNo, out FriendInfo info)
	{
		return cFriendDic.TryGetValue(accountNo, out info);
	}

	public IEnumerable<FriendInfo> GetReqSendList()
	{
		return cFriendReqSendDic.Values;
	}

	public int GetReqSendCount()
	{
		return cFriendReqSendDic.Count();
	}

	public IEnumerable<FriendInfo> GetReqReceiveList()
	{
		return cFriendReqReceiveDic.Values;
	}

	public int GetReqReceivedCount()
	{
		return cFriendReqReceiveDic.Count();
	}

	public IEnumerable<FriendInfo> GetRecommendedList()
	{
		// Except compares FriendInfo objects by their default equality and also removes
		// duplicates, so an entry is hidden only when it equals one in the friend or request
		// lists. The query runs again each time the result is enumerated.
		var	filteredFriend = cFriendRecomDic.Values
								.Except(GetMyFriendList())
								.Except(GetReqSendList())
								.Except(GetReqReceiveList());

		return filteredFriend;
	}
	
    public IEnumerable<FriendInfo> GetFindList()
	{
		return cFriendFindDic.Values;
	}

	/// <summary>
	/// Only the friend, sent, received and recommended dictionaries are emptied here. The find and
	/// invite dictionaries and SelectedFriendId keep their contents.
	/// </summary>
	public void Clear()
	{
		cFriendDic.Clear();
		cFriendReqSendDic.Clear();
		cFriendReqReceiveDic.Clear();
		cFriendRecomDic.Clear();
	}

	// 친구 리스트 동기화
	public void SyncFriendList(List<FriendInfo>	friendList)
	{
		// Clearing comes before the null check, so a null list leaves no friends and skips the
		// Tapjoy count update. Dictionary.Add throws if the list repeats an account number.
		cFriendDic.Clear();
		if (friendList == null)	return;

		foreach(var info in friendList)
			cFriendDic.Add(info.AccountNo, info);
		TapjoyManager.SetFriendCount(friendList.Count);
	}

	public void SyncFriendRequestList(List<FriendInfo> friendList)
	{
		cFriendReqSendDic.Clear();
		if (friendList == null)	return;

		foreach(var info in friendList)
			cFriendReqSendDic.Add(info.AccountNo, info);
	}

	public void SyncFrienReceiveList(List<FriendInfo> friendList)
	{
		cFriendReqReceiveDic.Clear();
		if (friendList == null)	return;

		foreach(var info in friendList)
			cFriendReqReceiveDic.Add(info.AccountNo, info);
	}

	public void SyncFriendRecommendList(List<FriendInfo> friendList)
	{
		cFriendRecomDic.Clear();
		if (friendList == null)	return;

		foreach(var info in friendList)
			cFriendRecomDic.Add(info.AccountNo, info);
	}

	public void SyncFriendFindList(FriendInfo friendInfo)
	{
		cFriendFindDic.Clear();
		if (friendInfo == null) return;
		
		cFriendFindDic.Add(friendInfo.AccountNo, friendInfo);
	}

	//------------------------------------------------------------

	public void OnFriendAccept(int accountNo)
	{
		FriendInfo friendInfo = null;
		// Accepting works only for an account in the received list. That account becomes a friend
		// and is dropped from the recommendation, search and invite lists. Add throws if it is
		// already a friend.
		if (cFriendReqReceiveDic.TryGetValue(accountNo, out friendInfo))
		{
			cFriendDic.Add(accountNo, friendInfo);
			cFriendReqReceiveDic.Remove(accountNo);
			
			cFriendRecomDic.Remove(accountNo);
			cFriendFindDic.Remove(accountNo);
			cFriendInviteDic.Remove(accountNo);
		}
		else
		{
			UnityEngine.Debug.LogWarning("receive list has no accountId:" + accountNo.ToString());
		}
	}

	public void OnFriendRemove(int accountNo)
	{
		cFriendDic.Remove(accountNo);
		cFriendReqReceiveDic.Remove(accountNo);
		cFriendReqSendDic.Remove(accountNo);
		cFriendRecomDic.Remove(accountNo);
	}

	public void OnFriendRequestSend(int accountNo)
	{
		// The recommendation entry is preferred over the search entry, and whichever exists moves
		// into the sent list. If neither list holds the account, nothing is added.
		FriendInfo	findFriendInfo = null;
		if (cFriendRecomDic.TryGetValue(accountNo, out findFriendInfo))
			cFriendRecomDic.Remove(accountNo);

		FriendInfo	recommendedInfo = null;
		if (cFriendFindDic.TryGetValue(accountNo, out recommendedInfo))
			cFriendFindDic.Remove(accountNo);

		if (findFriendInfo != null)
			cFriendReqSendDic.Add(accountNo, findFriendInfo);
		else if (recommendedInfo != null)
		    cFriendReqSendDic.Add(accountNo, recommendedInfo);
	}

	public bool IsNewFriendRequestReceived()
	{
		return cFriendReqReceiveDic.Count > 0;
	}

	public IEnumerable<int> GetSocialSendableFriendList()
	{
		return cFriendDic.Values.Where(x=>!x.TodaySendSocial).Select(x=>x.AccountNo);
	}

	/// <summary>
	/// Success and Duplicate accounts are both marked as sent today. NoFriend accounts are taken
	/// out of the friend, request and recommendation lists through OnFriendRemove.
	/// </summary>
	public void SyncTodaySocial(List<int> Success, List<int> NoFriend, List<int> Duplicate)
	{
		if (Success != null)
		{
			for(int i=0;i<Success.Count;i++)
			{
				if (cFriendDic.ContainsKey(Success[i]))
				{
					cFriendDic[Success[i]].TodaySendSocial = true;
				}
			}
		}

		if (Duplicate != null)
		{
			for(int i=0;i<Duplicate.Count;i++)
			{
				if (cFriendDic.ContainsKey(Duplicate[i]))
				{
					if (!cFriendDic[Duplicate[i]].TodaySendSocial)
						cFriendDic[Duplicate[i]].TodaySendSocial = true;
				}
			}
		}

		if (NoFriend != null)
		{
			foreach(var accountNo in NoFriend)
				OnFriendRemove(accountNo);
		}
	}
}
