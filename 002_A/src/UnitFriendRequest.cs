using UnityEngine;

/// <summary>
/// 친구 요청에서 사용하는 유닛입니다.
/// </summary>
public class UnitFriendRequest	: UnitFriendBase	
{
	[SerializeField]
	GameObject ReceivedRoot;

	[SerializeField]
	GameObject SendRoot;

	[SerializeField]
	GameObject RecommendRoot;

	[SerializeField]
	UILabel AcceptLabel;

	SceneFriend_Request.FriendRequestTab Tab;

	/// <summary>
	/// UnitFriendRequest를 Init 하기.
	/// </summary>
	/// <param name="info">FriendInfo</param>
	/// <param name="tab">FriendRequestTab을 넣어주세요.</param>
	public void InitFriendRequest(FriendInfo info, SceneFriend_Request.FriendRequestTab tab, UIScrollView view)
	{
		// Tab has to be stored before InitFriendBase, because that call runs the overridden
		// SetLabelBelow, which reads Tab.
		Tab = tab;
		InitFriendBase(info, view);
		SetRoots(tab);
	}

	/// <summary>
	/// 결과값에 따라 Root를 켜고 끄는.
	/// </summary>
	/// <param name="tab">FriendRequestTab</param>
	void SetRoots(SceneFriend_Request.FriendRequestTab tab)
	{
		if (ReceivedRoot)
		{
			// Exactly one root is active, the one matching the tab; an unknown tab hides all
			// three.
			ReceivedRoot.SetActive(tab == SceneFriend_Request.FriendRequestTab.FriendRequestTab_Received);
		}

		if (SendRoot)
		{
			SendRoot.SetActive(tab == SceneFriend_Request.FriendRequestTab.FriendRequestTab_Send);
		}

		if (RecommendRoot)
		{
			RecommendRoot.SetActive(tab == SceneFriend_Request.FriendRequestTab.FriendRequestTab_Recommend);
		}
	}

	/// <summary>
	/// 버튼에 사용됨. 친구 요청을 보내.
	/// </summary>
	public void OnButtonSendRequest()
	{
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendFriendRequest(FriendAccountNo);
	}

	/// <summary>
	/// 버튼에 사용됨. 친구 요청을 수락해.
	/// </summary>
	public void OnButtonAcceptRequest()
	{
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendFriendAccept(FriendAccountNo);
	}

	/// <summary>
	/// 친구 요청 수락에 대한 응답을 받았을 때 서버에서 받은 AccountNo로 이 친구를 지울 수 있는가를 판단합니다.
	/// 지워져도 된다면, true.
	/// </summary>
	/// <param name="accountNo">AccountNo</param>
	/// <returns>bool</returns>
	public bool TryAcceptFriend(int accountNo)
	{
		if (accountNo != FriendAccountNo)
		{
			return false;
		}

		if (AcceptLabel)
		{
			AcceptLabel.gameObject.SetActive(true);
		}

		// Accepting shows the accept text while the row slides right, and removing shows the
		// remove text while it slides left.
		if (RemoveLabel)
		{
			RemoveLabel.gameObject.SetActive(false);
		}

		PlayTween(false);
		EnableDragScrollViewColliders(false);
		return true;
	}

	/// <summary>
	/// Remove 레이블을 셋팅합니다.
	/// </summary>
	public override void SetLabelBelow()
	{
		// Sent requests use the cancel text 80051; received and recommended rows fall back to the
		// base text 80052.
		if (RemoveLabel)
		{
			// 보낸 요청.
			if (Tab == SceneFriend_Request.FriendRequestTab.FriendRequestTab_Send)
			{
				RemoveLabel.text = GameData.UITextRepository.Instance.GetText(80051);
			}
			// 다른 경우.
			else
			{
				base.SetLabelBelow();
			}
		}

		if (AcceptLabel)
		{
			// 받은 요청.
			if (Tab == SceneFriend_Request.FriendRequestTab.FriendRequestTab_Received)
			{
				AcceptLabel.text = GameData.UITextRepository.Instance.GetText(80050);
			}
			// 보낸 요청, 추천 친구
			else
			{
				AcceptLabel.text = GameData.UITextRepository.Instance.GetText(80054);
			}
		}
	}

	public override bool TryRemoveFriend(int accountNo)
	{
		// The opposite label state from TryAcceptFriend, so a reused row never shows both labels.
		if (AcceptLabel)
		{
			AcceptLabel.gameObject.SetActive(false);
		}
		
		if (RemoveLabel)
		{
			RemoveLabel.gameObject.SetActive(true);
		}

		return base.TryRemoveFriend(accountNo);
	}
}
