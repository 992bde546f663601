/*
 * Friend-list row for an existing friend that adds button state to the base row's once-a-second
 * refresh. Each refresh sets the info button, the remove button and the no-battle remove button
 * from the Friend_Battle_Open constant. It then shows either the send-social button or a
 * countdown, based on the friend record in the player's friend component. Button handlers send
 * requests keyed by FriendAccountNo, and removal first asks for confirmation before calling the
 * base OnButtonRemove.
 */
using UnityEngine;
using System;

/// <summary>
/// 내 친구에서 사용하는 유닛입니다.
/// </summary>
public class UnitMyFriend : UnitFriendBase
{
	[SerializeField]
	GameObject SendSocialButton;

	[SerializeField]
	UILabel SendSocialLeftTime;

	[SerializeField]
	GameObject InfoButton;

	[SerializeField]
	GameObject RemoveButton;

	[SerializeField]
	GameObject RemoveButton_NoBattle;

	/// <summary>
	/// 1초에 한번씩 컨텐츠를 업데이트 합니다.
	/// </summary>
	public override void UpdateContents()
	{
		// The base call records the refresh time, which keeps the one-second throttle in Update
		// working, and updates the last-connect label.
		base.UpdateContents();
		UpdateButton();

	}

	void UpdateButton()
	{
		if (InfoButton != null)
		{
			InfoButton.SetActive(GameConstantSQLiteRepository.Instance.GetInt("Friend_Battle_Open", 0) > 0);
		}

		if (RemoveButton != null)
		{
			RemoveButton.SetActive(GameConstantSQLiteRepository.Instance.GetInt("Friend_Battle_Open", 0) > 0);
		}

		if (RemoveButton_NoBattle != null)
		{
			RemoveButton_NoBattle.SetActive(GameConstantSQLiteRepository.Instance.GetInt("Friend_Battle_Open", 0) <= 0);
		}

		if (GameConstantSQLiteRepository.Instance.GetInt("Friend_Battle_Open", 0) > 0)
		{
			// Only x is changed and z becomes 0; nothing here moves the label back if the constant
			// later drops to 0.
			LastConnectLabel.transform.localPosition = new Vector3(102, LastConnectLabel.transform.localPosition.y, 0);
		}

		FriendInfo info;

		if (GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(FriendAccountNo, out info))
		{
			if (SendSocialButton)
			{
				SendSocialButton.SetActive(info.TodaySendSocial == false);
			}

			if (SendSocialLeftTime)
			{
				if (info.TodaySendSocial == true)
				{
					// Midnight of the current server day, so the countdown runs to the next
					// midnight; at 21:30 server time the span is 2 hours 30 minutes.
					DateTime date = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day);
					SendSocialLeftTime.text = GameDataUtility.GetLeftTimeString((date.AddDays(1) - GamePlayer.Instance.serverTime));
				}
				else
				{
					SendSocialLeftTime.text = string.Empty;
				}
			}
		}
		else
		{
			// With no record for this account, hide the send button and clear the countdown.
			if (SendSocialButton)
			{
				SendSocialButton.SetActive(false);
			}

			if (SendSocialLeftTime)
			{
				SendSocialLeftTime.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// 버튼에 사용됨.
	/// </summary>
	public void OnButtonSendSocial()
	{
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendFriendSendSocial(new int[] { FriendAccountNo });
	}

	/// <summary>
	/// Remove 레이블을 셋팅합니다.
	/// </summary>
	public override void SetLabelBelow()
	{
		if (RemoveLabel)
		{
			RemoveLabel.text = GameData.UITextRepository.Instance.GetText(80053);
		}
	}

	public void OnButtonRemoveMyFriend()
	{
		FriendInfo info;

		if (GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(FriendAccountNo, out info) == true)
		{
			SceneManager.Instance.ShowOkCancelPopup(23001, info.UserName, string.Empty, new EventDelegate(OnButtonRemove), null);
		}
	}

	/// <summary>
	/// 버튼에 사용됨
	/// <br/> 친구 프로필을 보러 가기.
	/// </summary>
	public void OnClickBase()
	{
		SceneManager.Instance.ShowNetLoading(true);
		GamePlayer.Instance.FriendComponent.SelectedFriendId = FriendAccountNo;
		SendManager.SendFriendTeamInfo(FriendAccountNo);
	}
}
