/*
 * Shows the player's friends as a grid of UnitMyFriend rows and drives the send-to-all social
 * action. Show activates the panel, shows net loading and asks the server for the friend list,
 * then builds rows at once from the cached FriendComponent data. The FriendListMessage handler
 * rebuilds again when that message arrives. MyFriendUIDict maps account numbers to rows so
 * removals can find their row, and it is cleared whenever the rows are rebuilt. After a social
 * send, the FriendSocialSendMessage handler updates the rows without resetting the scroll and
 * shows a confirmation popup with the count and amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;

/// <summary>
/// Carries the count and amount that OnFriendSendSocial shows in the confirmation popup, with the
/// amount shown as energy currency.
/// </summary>
internal class FriendSocialSendMessage : BaseMessage
{
	public FriendSocialSendMessage( int count, int amount )
	{
		Count = count;
		Amount = amount;
	}
	
	public int Count { get; set; }
	public int Amount { get; set; }
};

public class SceneFriend_FriendList : MonoBehaviour
{
	[SerializeField]
	string					PrefabPath = string.Empty;

	[SerializeField]
	UISprite				SortingIndicator;
	
	[SerializeField]
	UIGrid					FriendListGrid;
	[SerializeField]
	UIScrollView			FriendListScollView;
	[SerializeField]
	UILabel 				FriendCount;
	
	[SerializeField]
	UILabel					TabDescription;
	
	[SerializeField]
	GameObject				SendAllButton;
	
	/// <summary>
	/// Keyed by FriendInfo.AccountNo. It only holds rows created in the last full rebuild of
	/// InitFriendList.
	/// </summary>
	Dictionary<int, UnitMyFriend>		MyFriendUIDict = new Dictionary<int, UnitMyFriend>();

	public void Show()
	{
		gameObject.SetActive(true);
		
		SceneManager.Instance.ShowNetLoading();
		SendManager.SendFriendList();
		
		
		SetSendAllButton();
		
		InitFriendList();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		// AntiAlphabetic is the starting order. ToggleFriendListSorting switches between it and
		// Alphabetic.
		FriendListGrid.sorting = UIGrid.Sorting.AntiAlphabetic;
		SetSortingIndicator();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	// Add Message Listener & Delegate
	void Awake()
	{
		MessagingSystem.Instance.AttachListener (typeof(FriendListMessage), HandleFriendListMessage);
		MessagingSystem.Instance.AttachListener (typeof(FriendSocialSendMessage), HandleFriendSocialSendMessage);
	}
	
	void OnDestroy()
	{
		if( MessagingSystem.IsAlive )
		{
			MessagingSystem.Instance.DetachListener (typeof(FriendListMessage), HandleFriendListMessage);
			MessagingSystem.Instance.DetachListener (typeof(FriendSocialSendMessage), HandleFriendSocialSendMessage);
		}
	}
	
	bool HandleFriendListMessage(BaseMessage msg)
	{
		InitFriendList();
		
		SetSendAllButton();
		
		return true;
	}

	/// <summary>
	/// Returns false for a message that is not a FriendSocialSendMessage, and leaves the list and
	/// button untouched.
	/// </summary>
	bool HandleFriendSocialSendMessage(BaseMessage msg)
	{
		FriendSocialSendMessage message = msg as FriendSocialSendMessage;
		if (message != null)
		{
			OnFriendSendSocial(message.Count, message.Amount);
			
			SetSendAllButton();
			
			return true;
		}
				
		return false;
	}
	
	/// <summary>
	/// Pass resetScroll false to keep the scroll position, as OnFriendSendSocial does. If the grid
	/// is missing or the prefab fails to load, the method returns before RefreshTabDescription, so
	/// the count label is not updated.
	/// </summary>
	public void InitFriendList(bool resetScroll = true)
	{
		if(FriendListGrid == null) return;
		
		GameObject prefab = ResourceWrapper.Load<GameObject>(PrefabPath);
		if( prefab == null )
		{
			return;
		}
		
		IEnumerable<FriendInfo> FriendList = GamePlayer.Instance.FriendComponent.GetMyFriendList();

		// A full rebuild happens when the friend count differs from the grid's child count or a
		// friend has no row in MyFriendUIDict; otherwise the existing rows are updated in place.
		if (FriendList.Count() != FriendListGrid.transform.childCount || FriendList.Any( f => !MyFriendUIDict.ContainsKey(f.AccountNo) ) )
		{
			// The rows are destroyed and the dictionary is cleared together, so the dictionary
			// never points at destroyed rows. For example, 3 rows and 4 friends give different
			// counts and trigger this rebuild.
			NGUIService.DestroyAllChildUI( FriendListGrid.transform );
			MyFriendUIDict.Clear();
			
			foreach( FriendInfo data in FriendList )
			{
				GameObject unitObj = NGUITools.AddChild( FriendListGrid.gameObject, prefab ) as GameObject;
				UnitMyFriend myFriend = unitObj.GetComponent<UnitMyFriend>();
				// An instance without UnitMyFriend stays in the grid but is not added to the
				// dictionary.
				if (myFriend)
				{
					myFriend.InitFriendBase( data, FriendListScollView );
					MyFriendUIDict.Add(data.AccountNo, myFriend);
				}		
			}
			
			FriendListGrid.Reposition();
			
			if (resetScroll)
				FriendListScollView.ResetPosition();
		}
		else
		{
			// The rows already match the friend list one to one, so each row just refreshes its
			// own contents.
			foreach( UnitMyFriend data in MyFriendUIDict.Values )
			{
				data.UpdateContents();
			}
			
			if (resetScroll)
				FriendListScollView.ResetPosition();
		}
		
		RefreshTabDescription();
	}
	
	void RefreshTabDescription()
	{
		if(FriendCount)
		{
			IEnumerable<FriendInfo> FriendList = GamePlayer.Instance.FriendComponent.GetMyFriendList();
			// A missing or zero Max_Friend_Count falls back to 30. Text 80001 receives the current
			// friend count and this maximum as its two format arguments.
			int MaxFriendCount = GameConstantSQLiteRepository.Instance.GetInt("Max_Friend_Count", 0);
			if( MaxFriendCount == 0 )
			{
				MaxFriendCount = 30;
			}

			FriendCount.text = string.Format(GameData.UITextRepository.Instance.GetText(80001), FriendList.Count(), MaxFriendCount);
		}
		
		if(TabDescription)
		{
			TabDescription.text = GameData.UITextRepository.Instance.GetText(80030);
		}
	}

	public void ToggleFriendListSorting()
	{
		// Reposition applies the new order. The scroll is then reset and the indicator updated to
		// match.
		FriendListGrid.sorting = (FriendListGrid.sorting == UIGrid.Sorting.Alphabetic) ? UIGrid.Sorting.AntiAlphabetic : UIGrid.Sorting.Alphabetic;
		FriendListGrid.Reposition();
		FriendListScollView.ResetPosition();
		
		SetSortingIndicator();
	}
	
	void SetSortingIndicator()
	{
		// The indicator is flipped vertically for Alphabetic and left unflipped for
		// AntiAlphabetic.
		SortingIndicator.flip = (FriendListGrid.sorting == UIGrid.Sorting.Alphabetic) ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
	}
	
	/// <summary>
	/// The row is hidden only if it is tracked and its TryRemoveFriend returns true. It stays in
	/// the grid and the dictionary, only deactivated. The count label is refreshed in every case.
	/// </summary>
	public void OnRemoveFriend( int accountNo )
	{
		if (MyFriendUIDict.ContainsKey(accountNo) && MyFriendUIDict[accountNo].TryRemoveFriend(accountNo))
		{
			StartCoroutine(RepositionGrid(MyFriendUIDict[accountNo].gameObject));
		}

		RefreshTabDescription();
	}
	
	IEnumerator RepositionGrid(GameObject unitToHide)
	{
		// The row stays visible for 0.7 seconds before it is deactivated and the grid closes the
		// gap.
		yield return new WaitForSeconds(0.7f);
		
		unitToHide.SetActive(false);
		FriendListGrid.Reposition();
	}
	
	void SetSendAllButton()
	{
		IEnumerable<int>	targetFriends = GamePlayer.Instance.FriendComponent.GetSocialSendableFriendList();
		// The button shows only while at least one friend can be sent to.
		SendAllButton.SetActive( targetFriends.Count() > 0 );
	}
	
	public void OnButtonSendSocialAll()
	{
		IEnumerable<int>	targetFriends = GamePlayer.Instance.FriendComponent.GetSocialSendableFriendList();
		// Nothing is sent and no loading indicator appears when no friend can be sent to.
		if(targetFriends.Count() < 1 ) return;
		
		SceneManager.Instance.ShowNetLoading();
		SendManager.SendFriendSendSocial(targetFriends);
	}
	
	public void OnFriendSendSocial(int count, int amount)
	{
		InitFriendList(false);
		
		SceneManager.Instance.ShowConfirmPopup( 23000,
			count.ToString(),
			string.Empty,
			null,
			null,
			CurrencyType.CURRENCY_ENERGY,
			amount );
	}
}
