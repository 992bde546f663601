/*
 * Runs the full-screen postbox panel: it builds one row per cached mail for the current tab, pages
 * in more rows from the server when the list is scrolled to the bottom, and handles the "receive
 * all" button for the Energy and Social tabs. Tab changes, refresh messages and reward messages
 * all rebuild or trim the grid from GamePlayer.Instance.PostBoxComponent. A list request sets
 * isWaitingList, and OnReceiveMailList clears it, so only one page request is out at a time. Each
 * row is a UnitMailList that reports back through RefreshTab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;


public class ScenePostbox : PanelBase
{
	[SerializeField] private GameObject ButtonReceiveAll_Disable;
	[SerializeField] private GameObject ButtonReceiveAll;
	public UIScrollView MailListScroll;
	public UIGrid MailListGrid;
	public GameObject mailUnitPref;
	/// <summary>
	/// Page size: a reply shorter than this marks the tab as fully loaded.
	/// </summary>
	public int ListRequestMax = 10;

	/// <summary>
	/// Member names double as child object names: RefreshTabNew builds "Tab_Energy/New", and
	/// OnPostboxTab parses the active toggle's name back to a value.
	/// </summary>
	public enum PostboxTab
	{
		Tab_Present = 1,
		Tab_Energy,
		Tab_Social,
		Tab_Gacha,
	}

	/// <summary>
	/// Starts on Energy (2), so Present (1) is not the default tab.
	/// </summary>
	private int m_iCurrentTab = (int)PostboxTab.Tab_Energy;

	/// <summary>
	/// Per tab, true once a short page (fewer than ListRequestMax rows) or a null reply came back,
	/// which stops OnHitBottom asking for more; a full page keeps paging on.
	/// </summary>
	private Dictionary<PostboxTab, bool> ReceivedListRequestMax = new Dictionary<PostboxTab, bool>();

	private bool isWaitingList = false;
	/// <summary>
	/// Listeners are attached here and detached in OnDestroy, so they stay active while the panel
	/// is hidden.
	/// </summary>
	void Awake()
	{

		panelType = PanelType.FullScreen;

		MessagingSystem.Instance.AttachListener(typeof(PostboxReceiveRewardMessage), HandlePostboxReceiveRewardMessage);
		MessagingSystem.Instance.AttachListener(typeof(PostboxRefreshMessage), HandlePostboxRefreshMessage);
	}

	void OnDestroy()
    {
		// Detaches only while MessagingSystem still reports alive, so Instance is not touched once
		// it is gone.
		if (MessagingSystem.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(PostboxReceiveRewardMessage), HandlePostboxReceiveRewardMessage);
			MessagingSystem.Instance.DetachListener(typeof(PostboxRefreshMessage), HandlePostboxRefreshMessage);
		}
	}


	bool HandlePostboxReceiveRewardMessage(BaseMessage msg)
	{
		PostboxReceiveRewardMessage messageReceived = msg as PostboxReceiveRewardMessage;
		if (messageReceived != null)
		{
			OnReceivePostboxReward(messageReceived.ReceivedIdx);
		}

		return true;
	}

	// 선물 수령 완료 / 쪽지 수량 갱신
	bool HandlePostboxRefreshMessage(BaseMessage msg)
	{
		RefreshTab();
		return true;
	}


	protected override void OnEnable()
	{
		base.OnEnable();
		// Updates the "new" badges each time the panel is shown.
		RefreshTabNew();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup");
	}

	//-----------------------------------------------------------------------
	void Start()
	{
		// Subscribes only when no handler is set yet, so OnHitBottom is not added twice.
		if(MailListScroll != null && MailListScroll.onHitBottom == null)
		{
			MailListScroll.onHitBottom += OnHitBottom;
		}

		ReceivedListRequestMax.Clear();
	}

	//-----------------------------------------------------------------------
	protected override void OnBackButtonPressed()
	{
		ClosePopup();
	}

	private bool IsTabPostboxLoadedFull(PostboxTab tab)
	{
		if (ReceivedListRequestMax.ContainsKey(tab))
			return ReceivedListRequestMax[tab];
		else
			return false;
	}

	private void SetTabPostboxLoadedFull(PostboxTab tab, bool loadedListRequestMax)
	{
		if (ReceivedListRequestMax.ContainsKey(tab))
			ReceivedListRequestMax[tab] = loadedListRequestMax;
		else
			ReceivedListRequestMax.Add(tab, loadedListRequestMax);
	}

	/// <summary>
	/// Reads the active toggle in group 10 and makes it the current tab. In server-test mode the
	/// first page is always re-requested; otherwise the cached list is reused unless
	/// PostBoxComponent asks for a fresh head.
	/// </summary>
	public void OnPostboxTab()
	{
		UIToggle activeToggle = UIToggle.GetActiveToggle(10);
		if (activeToggle == null)
			return;

		OnChangeTab((int)System.Enum.Parse(typeof(PostboxTab), activeToggle.name));
		if (CommunicationManager.Instance.IsServerTest)
			SendMailListReq(m_iCurrentTab, true);
		else
		{
			if(GamePlayer.Instance.PostBoxComponent.IsHeadNeeded(m_iCurrentTab))
				SendMailListReq(m_iCurrentTab, true);
			else
				RefreshTab();
		}


	}

	public void RefreshTabNew()
	{
		string path = string.Empty;
		for (int i = ((int)PostboxTab.Tab_Present); i <= (int)PostboxTab.Tab_Gacha; ++i)
		{
			path = (PostboxTab)i + @"/New";
			// Skips tabs with no "New" child instead of failing.
			if (this.transform.FindChild(path))
				this.transform.FindChild(path).gameObject.SetActive	(GamePlayer.Instance.PostBoxComponent.ShowNewMail(i));
		}
	}

	private void OnChangeTab(int nTab)
	{
		// The tab sound plays only on a real change, but the grid is cleared and the buttons are
		// reset on every call.
		if (m_iCurrentTab != nTab)
			SoundEffectManager.Instance.PlayClip("sfx_click_movetab");
		m_iCurrentTab = nTab;
		ClearCurrentTabMailList();
		SetButtons();
	}

	private void SetButtons()
	{
		// ButtonReceiveAll_Disable shows on every Energy or Social view. ButtonReceiveAll also
		// shows only when that tab holds at least one mail, so both can be on at once.
		bool showButtons = ((m_iCurrentTab == (int)PostboxTab.Tab_Energy) || (m_iCurrentTab == (int)PostboxTab.Tab_Social));
		if (ButtonReceiveAll)
			ButtonReceiveAll.SetActive((showButtons && (GamePlayer.Instance.PostBoxComponent.GetMailListCount(m_iCurrentTab) > 0)));
		if (ButtonReceiveAll_Disable)
			ButtonReceiveAll_Disable.SetActive(showButtons);
	}

	/// <summary>
	/// Rebuilds the grid from the cached list without a server call. On an empty or null list the
	/// grid is left inactive and empty.
	/// </summary>
	public void RefreshTab()
	{
		RefreshTabNew();
		ClearCurrentTabMailList();
		SetButtons();

		if (mailUnitPref == null)
		{
			return;
		}

		if (MailListScroll == null)
		{
			return;
		}

		// The grid stays inactive while rows are added, so Reposition and ResetPosition run once
		// on the full set.
		MailListGrid.gameObject.SetActive(false);

		List<Mail> mailList = GamePlayer.Instance.PostBoxComponent.GetMailList(m_iCurrentTab);
		if (mailList == null || mailList.Count < 1)
			return;

		for (int i = 0; i < mailList.Count; ++i)
		{
			UnitMailList.SetMailUnit(NGUITools.AddChild(MailListGrid.gameObject, mailUnitPref), mailList[i], this);
		}

		MailListGrid.gameObject.SetActive(true);
		if (MailListGrid)
			MailListGrid.Reposition();
		if (MailListScroll)
			MailListScroll.ResetPosition();
	}

	public void OnHitBottom()
	{
		// Once a short or null page has marked the tab as full, further bottom hits do nothing.
		if (IsTabPostboxLoadedFull((PostboxTab)m_iCurrentTab))
			return;

		// A needed head reload takes priority over paging the tail.
		if (GamePlayer.Instance.PostBoxComponent.IsHeadNeeded(m_iCurrentTab))
			SendMailListReq(m_iCurrentTab, true);
		else if (GamePlayer.Instance.PostBoxComponent.IsTailNeeded(m_iCurrentTab))
			SendMailListReq(m_iCurrentTab, false);
	}

	/// <param name="category"></param>
	/// <param name="head">true : head, false : tail</param>
	private void SendMailListReq(int category, bool head)
	{
		if (isWaitingList)
			return;

		// A head request drops the cached category and asks from 0. A tail request asks from one
		// below the loaded tail index: with a tail of 57 it sends 56.
		if (head)
		{
			SceneManager.Instance.ShowNetLoading();
			GamePlayer.Instance.PostBoxComponent.ClearMailCategory(category);
			SendManager.SendPostboxList(category, 0);
		}
		else
		{
			int TailIdx = GamePlayer.Instance.PostBoxComponent.GetLoadedPostboxTailIdx(category);
			SceneManager.Instance.ShowNetLoading();
			SendManager.SendPostboxList(category, TailIdx - 1);
		}
		isWaitingList = true; //성공시에 이펙트가 있어서 성공시에 넣게 되면 성공시 이펙트도 나오기 전에 리프레쉬 쪽지 요청을 보내서 크래시 남.
	}

	private void ClearCurrentTabMailList()
	{
		if (MailListGrid != null)
		{
			NGUIService.DestroyAllChildUI(MailListGrid.transform);
		}
	}

	public void OnReceiveMailList(List<Mail> mailList)
	{
		// Clears the flag set in SendMailListReq, so the next page can be asked for.
		isWaitingList = false;

		// A null reply marks the tab as done, as does a reply of fewer than ListRequestMax rows;
		// with ListRequestMax 10, 10 rows keep paging on and 7 rows stop it.
		SetTabPostboxLoadedFull(((PostboxTab)m_iCurrentTab), mailList == null || mailList.Count < ListRequestMax);
		
		if (mailList == null || mailList.Count < 1)
			return;

		// New rows are appended after the existing ones.
		int nRowBefore = MailListGrid.transform.childCount;
		MailListGrid.gameObject.SetActive(false);

		for (int i = 0; i < mailList.Count; ++i)
		{
			GameObject goNew = NGUITools.AddChild(MailListGrid.gameObject, mailUnitPref);
			UnitMailList.SetMailUnit(goNew, mailList[i], this);
		}

		MailListGrid.gameObject.SetActive(true);
		if (MailListGrid)
			MailListGrid.Reposition();

        // The scroll is reset only when the grid was empty, so paging in more rows keeps the
        // user's scroll place.
        if (nRowBefore == 0)
        {
			if (MailListScroll)
				MailListScroll.ResetPosition();
        }

        RefreshTabNew();
        SetButtons();
	}

	//-----------------------------------------------------------------------
	private void OnReceivePostboxReward(int removedIdx)
	{
		int childCount = MailListGrid.transform.childCount;

		// Stops at the first row whose mail Idx matches.
		for (int i = 0; i < childCount; ++i)
		{
			Transform unitTransform = MailListGrid.transform.GetChild(i);
			UnitMailList unitList = unitTransform.GetComponent<UnitMailList>();
			if (unitList == null)
				continue;
			if (unitList.TryRemoveMailUnit(removedIdx))
			{
				// TryRemoveMailUnit has started the slide-out. The coroutine hides the row after
				// one second and repositions again to close the gap.
				StartCoroutine(RepositionGrid(unitList.gameObject));
				break;
			}
            else
            {
                if(unitList.Mail.Idx == removedIdx)
                {
					unitTransform.gameObject.SetActive(false);
					DestroyImmediate((unitTransform.gameObject));
                    break ;
                }
            }
		}

		RefreshTabNew();
		// This Reposition runs while a sliding row is still active. The coroutine's later one
		// removes its slot.
		if (MailListGrid)
			MailListGrid.Reposition();
		if (MailListScroll)
			MailListScroll.ResetPosition();
		SetButtons();
	}

	IEnumerator RepositionGrid(GameObject unitToHide)
	{
		yield return new WaitForSeconds(1f);
		unitToHide.SetActive(false);
		if (MailListGrid)
			MailListGrid.Reposition();
	}

	//-----------------------------------------------------------------------
	public void MsgClicked()
	{
		// Dispatches on the name of the object under the current touch.
		if (UICamera.currentTouch.current == null)
			return;

		string btnName = UICamera.currentTouch.current.name;

		if (btnName == "ClosePostbox")
		{
			ClosePopup();
		}
		else if (btnName == "ReceiveAll")
		{
			//선물 모두 받기를 서버에 요청
			if (m_iCurrentTab == (int)PostboxTab.Tab_Energy || m_iCurrentTab == (int)PostboxTab.Tab_Social)
			{
				ReceiveAllCurrent();
			}

		}
	}

	void ClosePopup()
	{
		// Tells listeners to update the new-mail icon before the panel hides.
		MessagingSystem.Instance.TriggerMessage(new RefreshNewMailIconMessage());
		Hide();
	} 

	/// <summary>
	/// Parses names in the form SetObjName writes: "MailUnit_2_57" gives category 2 and Idx 57. Any
	/// other prefix or part count leaves both at 0, and non-numeric parts make int.Parse throw.
	/// </summary>
	void GetMailCategoryIdx(string unitName, out int category, out int Idx)
	{
		category = 0;
		Idx = 0;
		//이름이 MailUnit_X_XX 형식이라고 가정하고 파싱 한다.
		if (unitName.StartsWith("MailUnit_"))
		{
			string[] splitted = unitName.Split('_');
			if (splitted.Length == 3)
			{
				category = int.Parse(splitted[1]);
				Idx = int.Parse(splitted[2]);
			}
		}
	}

	private void ReceiveAllCurrent()
	{
		List<Mail> mailList = GamePlayer.Instance.PostBoxComponent.GetMailList(m_iCurrentTab);

		if (m_iCurrentTab == (int)PostboxTab.Tab_Energy)
		{
			//받아야할 항목이 하나라도 있는가?
			if (mailList.Count > 0)
			{
				// Room left under a cap of 999. The request is sent if at least one mail's summed
				// attachment is strictly below it: at 990 energy the room is 9, so a 5-energy mail
				// qualifies and a 10-energy mail does not.
				int leftEnergy = 999 - GamePlayer.Instance.CurrentEnergy;

				if (mailList.Where(item => (item.Attachment.Sum(x => x.Amount) < leftEnergy)).Count() > 0)
				{
					SceneManager.Instance.ShowNetLoading();
					SendManager.SendPostboxReceiveEnergy();
				}
				else
				{
					// Builds an energy currency item of amount 0 only to select the error message
					// shown.
					CommonItemObject energy = new CommonItemObject((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)CurrencyType.CURRENCY_ENERGY, 0);
					SceneManager.Instance.ShowCommonItemReceiveErrorMessage(energy);
				}
			}


		}
		else if (m_iCurrentTab == (int)PostboxTab.Tab_Social)
		{
			//받아야할 항목이 하나라도 있는가?
			if (mailList.Count > 0)
			{
				// Same rule with a cap of 900 on social points: at 895 the room is 5, so only
				// mails totalling under 5 allow the request.
				int leftSocial = 900 - GamePlayer.Instance.CurrentSocialPoint;

				if (mailList.Where(item => (item.Attachment.Sum(x => x.Amount) < leftSocial)).Count() > 0)
				{
					SceneManager.Instance.ShowNetLoading();
					SendManager.SendPostboxReceiveSocial();
				}
				else
				{
					CommonItemObject item = new CommonItemObject((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)CurrencyType.CURRENCY_SOCIAL_POINT, 0);
					SceneManager.Instance.ShowCommonItemReceiveErrorMessage(item);
				}
			}

		}
	}
}
