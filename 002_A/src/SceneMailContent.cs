/*
 * Shows the details of one Mail and handles receiving it. ShowMailContents stores the mail and
 * fills in the comment, reward icons, title, button and reward frame. A mail whose Attachment is
 * null gets the announcement versions of these. MsgClicked works from the name of the clicked
 * object. Receiving checks expiry first, then calls TryReceive, copies the mail into
 * ReceivingMail, and either sends at once or, for a raid invite, waits for the player to confirm.
 * ReceivingMail is needed because hiding the panel clears SelectedMail before that confirmation
 * can call SendMailReceive.
 */
using Assets.GameClient.Script.Base;
using System;
using UnityEngine;

public class SceneMailContent : MonoBehaviour
{
	private Mail SelectedMail;

	/// <summary>
	/// Keeps the mail being received through the raid-invite confirmation, since SelectedMail is
	/// set to null as soon as the panel hides.
	/// </summary>
	private Mail ReceivingMail;

	[SerializeField]
	private GameObject Title_Reward;

	[SerializeField]
	private GameObject Title_Announcement;

	[SerializeField]
	private GameObject Button_Reward;

	[SerializeField]
	private GameObject Button_Announcement;

	[SerializeField]
	private GameObject RewardFrame;

	[SerializeField]
	private UILabel MailComment;

	[SerializeField]
	private UIGrid IconGrid;

	[SerializeField]
	private string IconPrefName = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ShowMailContents(bool show, Mail mail = null)
	{
		// The panel is active only when show is true and a mail is given. SelectedMail is
		// overwritten in every case, so hiding also clears it.
		base.gameObject.SetActive(show && mail != null);
		this.SelectedMail = mail;
		if (show && this.SelectedMail != null)
		{
			this.SetMailComment();
			this.SetRewards();
			this.SetTitle();
			this.SetButton();
			this.SetRewardFrame();
		}
	}

	private void SetMailComment()
	{
		if (this.MailComment)
		{
			this.MailComment.text = this.SelectedMail.GetCommentText();
		}
	}

	private void SetRewards()
	{
		if (this.IconGrid == null)
		{
			return;
		}
		if (this.SelectedMail != null && this.SelectedMail.Attachment != null)
		{
			int childCount = this.IconGrid.transform.childCount;
			// The number of icons still missing. For example, 5 attachments and 3 existing
			// children gives 2 to add; a zero or negative result adds none.
			int count = this.SelectedMail.Attachment.Count - childCount;
			this.AddItemIcons(count);
			// Read again because AddItemIcons may have added children; if the prefab failed to
			// load, only the existing children are filled.
			childCount = this.IconGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = this.IconGrid.GetChild(i);
				// Children past the attachment count are deactivated rather than destroyed, so
				// later mails reuse them.
				if (i < this.SelectedMail.Attachment.Count)
				{
					child.gameObject.SetActive(true);
					NGUIService.SetCommonIcon(child, this.SelectedMail.Attachment[i]);
					ItemIconUI component = child.GetComponent<ItemIconUI>();
					component.AddTooltipHandler(this.SelectedMail.Attachment[i]);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
			this.IconGrid.Reposition();
		}
	}

	private void SetTitle()
	{
		// Only a null Attachment counts as an announcement; an empty, non-null list still shows
		// the reward title.
		this.Title_Reward.SetActive(this.SelectedMail.Attachment != null);
		this.Title_Announcement.SetActive(this.SelectedMail.Attachment == null);
	}

	private void SetButton()
	{
		this.Button_Reward.SetActive(this.SelectedMail.Attachment != null);
		this.Button_Announcement.SetActive(this.SelectedMail.Attachment == null);
	}

	private void SetRewardFrame()
	{
		this.RewardFrame.SetActive(this.SelectedMail.Attachment != null);
	}

	private void AddItemIcons(int count)
	{
		// The grid is deactivated while children are added, then reactivated and repositioned even
		// when count is zero or the prefab did not load.
		this.IconGrid.gameObject.SetActive(false);
		GameObject gameObject = ResourceWrapper.Load<GameObject>(this.IconPrefName);
		if (gameObject != null && count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				NGUITools.AddChild(this.IconGrid.gameObject, gameObject);
			}
		}
		this.IconGrid.gameObject.SetActive(true);
		this.IconGrid.Reposition();
	}

	public void MsgClicked()
	{
		if (UICamera.currentTouch.current == null)
		{
			return;
		}
		string name = UICamera.currentTouch.current.name;
		// CloseMail closes the panel and clears the postbox tutorial flag. Button_Receive and
		// Button_Announcement both take the receive path, and any other name does nothing.
		if (!(name == "CloseMail"))
		{
			if (name == "Button_Receive" || name == "Button_Announcement")
			{
				// An expired mail shows the notice and is not received.
				if (this.SelectedMail != null && this.SelectedMail.DeleteTime > 0L && this.SelectedMail.DeleteServerDateTime < GamePlayer.Instance.serverTime)
				{
					// Expiry is checked only when DeleteTime is positive, by comparing
					// DeleteServerDateTime with the player's server time.
					SceneManager.Instance.ShowConfirmPopup(13003, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
					this.ShowMailContents(false, null);
					return;
				}
				// If TryReceive returns false, nothing is sent, but the panel still closes.
				if (this.SelectedMail != null && this.SelectedMail.TryReceive())
				{
					this.ReceivingMail = this.SelectedMail;
					if (this.SelectedMail.IsRaidInvite())
					{
						// For raid invites, the request is sent only when the player presses OK;
						// cancelling leaves ReceivingMail set and sends nothing.
						SceneManager.Instance.ShowOkCancelPopup(18000, new EventDelegate(this, "SendMailReceive"), null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
					}
					else
					{
						this.SendMailReceive();
					}
				}
				this.ShowMailContents(false, null);
			}
		}
		else
		{
			this.ShowMailContents(false, null);
			if (TutorialManager.Instance.IsMainPopupFlagEnabled(TutorialManager.MainPopupFlag.Postbox))
			{
				TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.Postbox, false);
			}
		}
	}

	private void SendMailReceive()
	{
		// The network loading overlay is shown before the receive request for the Idx of
		// ReceivingMail goes out.
		SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
		SendManager.SendPostboxReceive(this.ReceivingMail.Idx, 0, 0, 0);
	}
}
