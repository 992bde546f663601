/*
 * Runs a full-screen friend screen that switches between two child panels, a friend list and a
 * request panel, and passes friend events from MessagingSystem on to whichever child is active.
 * Awake registers the handlers and OnDestroy detaches them only while MessagingSystem is still
 * alive. CurrentTab holds the selected tab. Start and OnSceneTab set it, then update the highlight
 * objects and show one child while hiding the other. Remove events reach both children, accept
 * events reach only the request panel, and a child that is inactive in the hierarchy is skipped.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class SceneFriend : PanelBase
{
	/// <summary>
	/// Member names must equal the tab button GameObject names, because OnSceneTab parses the
	/// clicked object's name into this enum.
	/// </summary>
	enum FriendTab
	{
		Tab_FriendList	= 0,
		Tab_FriendRequest,
	}
	
	FriendTab CurrentTab;
	[SerializeField]
	GameObject	Tab_FriendListOn;
	[SerializeField]
	GameObject	Tab_FriendRequestOn;
	
	[SerializeField]
	SceneFriend_FriendList	FriendListPanel;
	[SerializeField]
	SceneFriend_Request		FriendRequestPanel;
	
	void Awake()
	{
		this.panelType = PanelType.FullScreen;
		
		MessagingSystem.Instance.AttachListener (typeof(FriendAcceptMessage), HandleFriendAcceptMessage);
		MessagingSystem.Instance.AttachListener (typeof(FriendInfoMessage), HandleFriendInfoMessage);
		MessagingSystem.Instance.AttachListener (typeof(FriendRemoveMessage), HandleFriendRemoveMessage);
	}
	
	void OnDestroy()
	{
		if( MessagingSystem.IsAlive )
		{
			MessagingSystem.Instance.DetachListener (typeof(FriendAcceptMessage), HandleFriendAcceptMessage);
			MessagingSystem.Instance.DetachListener (typeof(FriendInfoMessage), HandleFriendInfoMessage);
			MessagingSystem.Instance.DetachListener (typeof(FriendRemoveMessage), HandleFriendRemoveMessage);
		}
	}

	/// <summary>
	/// Returns true whether or not the cast succeeds, so a mistyped message is still reported as
	/// handled.
	/// </summary>
	bool HandleFriendAcceptMessage(BaseMessage msg)
	{
		FriendAcceptMessage message = msg as FriendAcceptMessage;
		if (message != null)
		{
			OnFriendAccept(message.AccountNo);
		}
		
		return true;
	}

	/// <summary>
	/// Acknowledges FriendInfoMessage by returning true without touching either child panel.
	/// </summary>
	bool HandleFriendInfoMessage(BaseMessage msg)
	{
		return true;
	}

	bool HandleFriendRemoveMessage(BaseMessage msg)
	{
		FriendRemoveMessage message = msg as FriendRemoveMessage;
		if (message != null)
		{
			OnFriendRemove(message.AccountNo);
		}
		
		return true;
	}

	// Use this for initialization
	void Start ()
	{
		CurrentTab = FriendTab.Tab_FriendList;
		
		RefreshTabBtnOn();
		RefreshTabContents();
	}
	
	public override void Show ()
	{
		base.Show ();
		
		MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
	}
	
	protected override void OnBackButtonPressed()
	{
		ClosePopup();
	}
	
	/// <summary>
	/// The bottom-notification refresh is sent before Hide, and the account resource buttons are
	/// reactivated after it, with the same message Show sends.
	/// </summary>
	public void ClosePopup()
	{
		MessagingSystem.Instance.TriggerMessage(new RefreshMainBottomNotiMessage());
		Hide();
		
		MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
	}
	
	/// <summary>
	/// A child that is hidden or missing is skipped. Each child's Show requests fresh data from the
	/// server again, so the skipped child is reloaded when it is next opened.
	/// </summary>
	public void OnFriendRemove( int accountNo )
	{
		if (FriendListPanel && FriendListPanel.gameObject.activeInHierarchy)
		{
			FriendListPanel.OnRemoveFriend(accountNo);
		}
		
		if (FriendRequestPanel && FriendRequestPanel.gameObject.activeInHierarchy)
		{
			FriendRequestPanel.OnFriendRemove(accountNo);
		}
	}
	
	public void OnFriendAccept( int accountNo )
	{
		if (FriendRequestPanel && FriendRequestPanel.gameObject.activeInHierarchy)
		{
			FriendRequestPanel.OnFriendAccept(accountNo);
		}
	}
	
	/// <summary>
	/// Enum.Parse throws ArgumentException if the object's name is not a FriendTab member. For
	/// example, a button named "Tab_FriendRequest" selects the request panel.
	/// </summary>
	public void OnSceneTab(GameObject obj)
	{
		if(obj == null) return;
		CurrentTab = (FriendTab)Enum.Parse(typeof(FriendTab), obj.name);
		
		RefreshTabBtnOn();
		RefreshTabContents();
	}
	
	/// <summary>
	/// Exactly one child is visible at a time. Any tab other than Tab_FriendList shows the request
	/// panel.
	/// </summary>
	void RefreshTabContents()
	{
		if(CurrentTab == FriendTab.Tab_FriendList)
		{
			FriendListPanel.Show();
			FriendRequestPanel.Hide();
		}
		else
		{
			FriendListPanel.Hide();
			FriendRequestPanel.Show();
		}
	}
	
	void RefreshTabBtnOn()
	{
		Tab_FriendListOn.SetActive( CurrentTab == FriendTab.Tab_FriendList );
		Tab_FriendRequestOn.SetActive( CurrentTab == FriendTab.Tab_FriendRequest );
	}
}
