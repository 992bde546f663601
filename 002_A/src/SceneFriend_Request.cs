/*
 * Handles the request side of the friend screen with four sub-tabs: received requests, sent
 * requests, recommendations with a name search, and a social tab that shows its own object instead
 * of the scroll view. Show or OnTab sends the tab's server request, updates the highlight, count
 * and description labels, and hides the grid. RefreshList, triggered by
 * FriendRequestRefreshMessage, later fills the grid from FriendComponent's cached list for the
 * current tab and shows it. Rows are reused by position, and surplus rows are given null data
 * rather than destroyed. FriendUIDict maps account numbers to the rows holding data, so accept,
 * remove and request events can hide a row after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A signal with no data. Its handler rebuilds the grid for whichever tab is current.
/// </summary>
internal class FriendRequestRefreshMessage : BaseMessage
{
	public FriendRequestRefreshMessage()
	{
	}
};

/// <summary>
/// Carries the account number that HandleFriendRequestMessage passes to OnFriendRequest.
/// </summary>
internal class FriendRequestMessage : BaseMessage
{
	public FriendRequestMessage(int accountNo)
	{
		AccountNo = accountNo;
	}
	
	public int AccountNo { get; set; }
};

public class SceneFriend_Request : MonoBehaviour
{
	/// <summary>
	/// Names must equal the tab button names, which OnTab parses, and the TabBtnOnList object
	/// names, which RefreshTabBtnOnList compares against CurrentTab.ToString().
	/// </summary>
	public enum FriendRequestTab
	{
		FriendRequestTab_Received	= 0,
		FriendRequestTab_Send,
		FriendRequestTab_Recommend,
		FriendRequestTab_Social
	}
	
	[SerializeField]
	GameObject[]			TabBtnOnList;
	
	[SerializeField]
	string					PrefPath = string.Empty;
	
	[SerializeField]
	UIGrid					FriendListGrid;
	[SerializeField]
	UIScrollView			FriendListScollView;
	
	FriendRequestTab		CurrentTab;
	
	[SerializeField]
	GameObject				SocialTabObject;

	[SerializeField]
	UILabel					FriendCount;
	[SerializeField]
	UILabel					TabDescription;

	[SerializeField]
	GameObject				ButtonFindFriend;
	[SerializeField]
	GameObject				ButtonRecommendFriend;
	[SerializeField]
	UIInput					FindNameInput;
	
	/// <summary>
	/// Cleared and refilled on every RefreshList, and only rows given data are added.
	/// </summary>
	Dictionary<int, UnitFriendRequest>	FriendUIDict = new Dictionary<int, UnitFriendRequest>();
	
	void Awake()
	{
		MessagingSystem.Instance.AttachListener (typeof(FriendRequestRefreshMessage), HandleFriendRequestRefreshMessage);
		MessagingSystem.Instance.AttachListener (typeof(FriendRequestMessage), HandleFriendRequestMessage);
	}
	
	void OnDestroy()
	{
		if( MessagingSystem.IsAlive )
		{
			MessagingSystem.Instance.DetachListener (typeof(FriendRequestRefreshMessage), HandleFriendRequestRefreshMessage);
			MessagingSystem.Instance.DetachListener (typeof(FriendRequestMessage), HandleFriendRequestMessage);
		}
	}
	
	bool HandleFriendRequestRefreshMessage(BaseMessage msg)
	{
		FriendRequestRefreshMessage message = msg as FriendRequestRefreshMessage;
		if (message != null)
		{
			RefreshList();
			return true;
		}
		
		return false;
	}
	
	bool HandleFriendRequestMessage(BaseMessage msg)
	{
		FriendRequestMessage message = msg as FriendRequestMessage;
		if (message != null)
		{
			OnFriendRequest(message.AccountNo);
			return true;
		}
		
		return false;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);

		RefreshTabContents();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
	{
		FriendListGrid.sorting = UIGrid.Sorting.AntiAlphabetic;
		
		CurrentTab = FriendRequestTab.FriendRequestTab_Received;
		
		// The search input starts empty, so the refresh-recommend button is shown and the find
		// button hidden, the same state OnFindFriendInputChange sets for empty input.
		SetDefaultTextForFindFriendInput();
		ButtonFindFriend.SetActive(false);
		ButtonRecommendFriend.SetActive(true);
	}
	
	public void OnTab(GameObject tabBtnObj)
	{
		if(tabBtnObj == null) return;
		// Enum.Parse throws ArgumentException if the object's name is not a FriendRequestTab
		// member.
		CurrentTab = (FriendRequestTab)System.Enum.Parse(typeof(FriendRequestTab), tabBtnObj.name);
		
		RefreshTabContents();
	}
	
	/// <summary>
	/// The social tab sends no request. On the recommend tab, the visible button decides between
	/// reloading recommendations and repeating the name search.
	/// </summary>
	void TrySendTabReq()
	{
		switch(CurrentTab)
		{
		case FriendRequestTab.FriendRequestTab_Received:
			SceneManager.Instance.ShowNetLoading();
			SendManager.SendFriendReqReceiveList();
			break;
		case FriendRequestTab.FriendRequestTab_Send:
			SceneManager.Instance.ShowNetLoading();
			SendManager.SendFriendRequestList();
			break;
		case FriendRequestTab.FriendRequestTab_Recommend:
			if( ButtonRecommendFriend.activeSelf )
			{
				OnButtonRefreshRecommend();
			}
			else
			{
				OnButtonFindFriend();
			}
			break;
		}
	}
	
	void RefreshTabBtnOnList()
	{
		if(TabBtnOnList == null) return;
		
		for(int i=0; i<TabBtnOnList.Length; ++i)
		{
			if(TabBtnOnList[i] == null) continue;
			
			// Only the object whose name equals the current tab name is active, and every other
			// entry is deactivated.
			if(string.Compare(TabBtnOnList[i].name, CurrentTab.ToString()) == 0)
				TabBtnOnList[i].SetActive(true);
			else
				TabBtnOnList[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// The server request goes out first. The grid is then hidden so the previous tab's rows are
	/// not shown until RefreshList fills it.
	/// </summary>
	public void RefreshTabContents()
	{
		TrySendTabReq();
		RefreshTabBtnOnList();
		RefreshTabTexts();
		RefreshTabScrollPanel();
		
		HideList(true);
	}
	
	void RefreshTabTexts()
	{
		RefreshTabCount();
		RefreshTabDescription();
	}
	
	/// <summary>
	/// Received and Send show their count against Max_Friend_Request, which falls back to 30 when
	/// missing or zero. On the recommend tab the search buttons are updated instead.
	/// </summary>
	void RefreshTabCount()
	{
		if(FriendCount)
		{
			string countString = string.Empty;
			switch(CurrentTab)
			{
			case FriendRequestTab.FriendRequestTab_Received:
				{
					int friendCount =  GamePlayer.Instance.FriendComponent.GetReqReceivedCount();
					int maxFriendCount = GameConstantSQLiteRepository.Instance.GetInt("Max_Friend_Request", 0);
					if( maxFriendCount == 0 )
					{
						maxFriendCount = 30;
					}

					countString = string.Format(GameData.UITextRepository.Instance.GetText(80002), friendCount, maxFriendCount);
					break;
				}
			case FriendRequestTab.FriendRequestTab_Send:
				{
					int friendCount = GamePlayer.Instance.FriendComponent.GetReqSendCount();
					int maxFriendCount = GameConstantSQLiteRepository.Instance.GetInt("Max_Friend_Request", 0);
					if( maxFriendCount == 0 )
					{
						maxFriendCount = 30;
					}

					countString = string.Format(GameData.UITextRepository.Instance.GetText(80003), friendCount, maxFriendCount);
					break;
				}
			case FriendRequestTab.FriendRequestTab_Recommend:
					// countString is left empty, so the label is cleared on this tab and on the
					// social tab.
					OnFindFriendInputChange();
				break;
			default:
				countString = string.Empty;
				break;
			}

			FriendCount.text = countString;
		}
	}
	
	void RefreshTabDescription()
	{
		if(TabDescription)
		{
			string countString;
			switch(CurrentTab)
			{
			case FriendRequestTab.FriendRequestTab_Received:
				{
					// The constant is passed as read, so a missing key formats as 0 here.
					int maxFriendCount = GameConstantSQLiteRepository.Instance.GetInt("Max_Friend_Request", 0);
					countString = string.Format(GameData.UITextRepository.Instance.GetText(80031), maxFriendCount);
					break;
				}
			case FriendRequestTab.FriendRequestTab_Send:
				{
					int maxFriendCount = GameConstantSQLiteRepository.Instance.GetInt("Max_Friend_Request", 0);
					countString = string.Format(GameData.UITextRepository.Instance.GetText(80032), maxFriendCount);
					break;
				}
			default:
				countString = string.Empty;
				break;
			}
			
			TabDescription.text = countString;
		}
	}
	
	void HideList(bool bHide)
	{
		FriendListGrid.gameObject.SetActive(!bHide);
	}
	
	void RefreshTabScrollPanel()
	{
		// The social tab swaps the scroll view for SocialTabObject.
		FriendListScollView.gameObject.SetActive(CurrentTab != FriendRequestTab.FriendRequestTab_Social);
		SocialTabObject.SetActive(CurrentTab == FriendRequestTab.FriendRequestTab_Social);
	}
	
	public void RefreshList()
	{
		// The count label is refreshed first, because new data may have arrived with the refresh
		// message.
		RefreshTabCount();

		IEnumerable<FriendInfo> currentList = null;
		switch(this.CurrentTab)
		{
		case FriendRequestTab.FriendRequestTab_Received:
			currentList = GamePlayer.Instance.FriendComponent.GetReqReceiveList();
			break;
		case FriendRequestTab.FriendRequestTab_Send:
			currentList =  GamePlayer.Instance.FriendComponent.GetReqSendList();
			break;
		case FriendRequestTab.FriendRequestTab_Recommend:
			{
				// Input that is empty or only whitespace, such as "  ", shows the recommended
				// list. Any other input shows the search results.
				if (string.IsNullOrEmpty(FindNameInput.value) || string.IsNullOrEmpty(FindNameInput.value.Trim()))
				{
					currentList =  GamePlayer.Instance.FriendComponent.GetRecommendedList();
				}
				else
				{
					currentList =  GamePlayer.Instance.FriendComponent.GetFindList();
				}
				break;
			}
		}
		// The social tab leaves currentList null, so the grid stays hidden and no rows change.
		HideList(currentList == null);
		
		if( currentList != null )
		{
			FriendUIDict.Clear();
			
			int childCount = FriendListGrid.transform.childCount;
			int dataCount = currentList.Count();
			
			GameObject prefObject = ResourceWrapper.Load<GameObject>(PrefPath);
			
			// Loops over the larger of the row count and the data count. For example, 5 rows and 3
			// entries give data to rows 0–2 and null to rows 3–4, while 2 rows and 4 entries
			// instantiate two new rows.
			for(int i=0; i<System.Math.Max(childCount, dataCount); ++i )
			{
				UnitFriendRequest target = null;
				if( i < childCount)
				{
					target = FriendListGrid.transform.GetChild(i).GetComponent<UnitFriendRequest>();
				}
				else
				{
					GameObject unitObj = NGUITools.AddChild( FriendListGrid.gameObject, prefObject ) as GameObject;
					target = unitObj.GetComponent<UnitFriendRequest>();					
				}
				
				if( i < dataCount )
				{
					target.InitFriendRequest( currentList.ElementAt(i), CurrentTab, FriendListScollView );
					// Dictionary.Add throws ArgumentException if the same AccountNo appears twice
					// in the list.
					FriendUIDict.Add(currentList.ElementAt(i).AccountNo, target);
				}
				else
				{
					target.InitFriendBase( null, null );
				}
			}
			
			FriendListGrid.Reposition();
			FriendListScollView.ResetPosition();
		}
	}
	
	/// <summary>
	/// The row is hidden only if it is tracked and TryAcceptFriend returns true. The count and
	/// description labels are refreshed in every case.
	/// </summary>
	public void OnFriendAccept( int accountNo )
	{
		if (FriendUIDict.ContainsKey(accountNo) && FriendUIDict[accountNo].TryAcceptFriend(accountNo))
		{
			StartCoroutine(RepositionGrid(FriendUIDict[accountNo].gameObject));
		}
		
		RefreshTabTexts();
	}
	
	public void OnFriendRemove( int accountNo )
	{
		if (FriendUIDict.ContainsKey(accountNo) && FriendUIDict[accountNo].TryRemoveFriend(accountNo))
		{
			StartCoroutine(RepositionGrid(FriendUIDict[accountNo].gameObject));
		}
		
		RefreshTabTexts();
	}
	
	/// <summary>
	/// A FriendRequestMessage follows the same TryAcceptFriend path as an accept event.
	/// </summary>
	public void OnFriendRequest( int accountNo )
	{
		if (FriendUIDict.ContainsKey(accountNo) && FriendUIDict[accountNo].TryAcceptFriend(accountNo))
		{
			StartCoroutine(RepositionGrid(FriendUIDict[accountNo].gameObject));
		}

		RefreshTabTexts();
	}

	IEnumerator RepositionGrid(GameObject unitToHide)
	{
		// The row stays visible for 0.7 seconds before it is deactivated and the grid is
		// repositioned.
		yield return new WaitForSeconds(0.7f);
			
		unitToHide.SetActive(false);
		FriendListGrid.Reposition();
	}
	
	void SetDefaultTextForFindFriendInput()
	{
		if(FindNameInput)
		{
			FindNameInput.defaultText = GameData.UITextRepository.Instance.GetText(80040);
		}
	}
	
	/// <summary>
	/// Submitting the input runs the same search as the find button.
	/// </summary>
	public void OnFindFriendInputSubmit()
	{
		OnButtonFindFriend();
	}
	
	/// <summary>
	/// Shows only the find button while the trimmed input has text, and only the recommend button
	/// otherwise. TrySendTabReq later uses this to choose which request to send.
	/// </summary>
	public void OnFindFriendInputChange()
	{
		if(FindNameInput)
		{
			if (string.IsNullOrEmpty(FindNameInput.value.Trim()))
			{
				ButtonFindFriend.SetActive(false);
				ButtonRecommendFriend.SetActive(true);
			}
			else
			{
				ButtonFindFriend.SetActive(true);
				ButtonRecommendFriend.SetActive(false);
			}
		}
	}
	
	public void OnButtonRefreshRecommend()
	{
		SceneManager.Instance.ShowNetLoading();
		SendManager.SendFriendRecommmendList();
	}
	
	public void OnButtonFindFriend()
	{
		// The trimmed name is sent, and nothing is sent for empty or whitespace input.
		if (FindNameInput && !string.IsNullOrEmpty(FindNameInput.value.Trim()))
		{
			SceneManager.Instance.ShowNetLoading();
			SendManager.SendFriendFind(FindNameInput.value.Trim());
		}
	}
}
