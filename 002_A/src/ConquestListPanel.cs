/*
 * Lists the player's conquests under two tabs. Not Completed holds conquests that are not started
 * or not ended; Completed holds those both started and ended. The four conquest messages each
 * rerun OnTab on the current tab, and fall back to SetDefaultTab when that tab turned out empty.
 * OnTab filters the list from ConquestComponent in the chosen enemy-power order and binds it to a
 * pool of ConquestListUnitNew rows, hiding unused rows. At end of frame it selects the first row,
 * or broadcasts SelectConquestUnitMessage with int.MinValue when the tab is empty. A receive-all
 * button checks the completed rewards can be taken before sending the request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class ConquestListPanel : MonoBehaviour
{
    #region Scene objects
    
	/// <summary>
	/// RefreshTabOn matches these objects by GameObject name against the enum names, so they must
	/// be named exactly like the ConquestListTab values.
	/// </summary>
	[SerializeField]
	private GameObject[] TabOnList;
	[SerializeField]
	private UIWidget DragWidget;
	[SerializeField]
	private UIScrollView ListScroll;
	[SerializeField]
	private UIGrid ListGrid;
	[SerializeField]
	private GameObject ButtonReceiveAll;
	[SerializeField]
	private GameObject Noti_ConquestReward;
	/// <summary>
	/// Flip state shows the sort direction: unflipped for ascending, flipped vertically for
	/// descending.
	/// </summary>
	[SerializeField]
	private UISprite[] SortIndicatorList;
    
    #endregion
    
    public enum ConquestListTab
    {
        Tab_NotCompleted,
        Tab_Completed,
    }
    
    private ConquestListTab CurrentTab = ConquestListTab.Tab_NotCompleted;

    private string ListUnitPrefPath = "Prefab/UI/Scene/SceneConquest/ConquestListUnitNew";
    private List<ConquestListUnitNew> ConquestUnitList = new List<ConquestListUnitNew>();
    
    /// <summary>
    /// Passed to GetConquestList on every query. It starts false and is toggled by OnClickSort.
    /// </summary>
    private bool SortByEnemyPowerAscending;
    
    private void SetSortIndicators()
    {
        for (int i = 0; i < SortIndicatorList.Length; i++)
        {
            UISprite Indicator = SortIndicatorList[i];
            Indicator.flip = SortByEnemyPowerAscending == true ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
        }
    }

    void Awake()
    {
        // Each listener attached here is detached in OnDestroy with the same handler.
        MessagingSystem.Instance.AttachListener(typeof(ConquestRefreshMessage), HandleConquestRefreshMessage);
        MessagingSystem.Instance.AttachListener(typeof(ConquestSendMessage), HandleConquestSendMessage);
        MessagingSystem.Instance.AttachListener(typeof(ConquestResultMessage), HandleConquestResultMessage);
        MessagingSystem.Instance.AttachListener(typeof(ConquestFinishMessage), handleConquestFinishMessage);
    }
    
    void OnDestroy()
    {
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive == true)
        {
            MessagingSystem.Instance.DetachListener(typeof(ConquestRefreshMessage), HandleConquestRefreshMessage);
            MessagingSystem.Instance.DetachListener(typeof(ConquestSendMessage), HandleConquestSendMessage );
            MessagingSystem.Instance.DetachListener(typeof(ConquestResultMessage), HandleConquestResultMessage );
            MessagingSystem.Instance.DetachListener(typeof(ConquestFinishMessage), handleConquestFinishMessage);
        }
    }

    /// <summary>
    /// Item count of the current tab as of the last OnTab. The message handlers read it to fall
    /// back to the default tab when it is zero.
    /// </summary>
    private int TabCount;

    private bool HandleConquestRefreshMessage(BaseMessage msg)
    {
        ConquestRefreshMessage Msg = msg as ConquestRefreshMessage;
        
        if (Msg != null)
        {
            // Syncs before redrawing so OnTab reads the new data. A message of another type still
            // triggers the redraw.
            GamePlayer.Instance.ConquestComponent.SyncConquestInfo(Msg.ConquestList);
        }
        
        OnTab(CurrentTab);
        
        if (TabCount == 0)
        {
            SetDefaultTab();
        }
        
        return true;
    }

    private bool HandleConquestSendMessage(BaseMessage msg)
    {
        OnTab(CurrentTab);
        
        if (TabCount == 0)
        {
            SetDefaultTab();
        }
        
        return true;
    }

    private bool HandleConquestResultMessage(BaseMessage msg)
    {
        OnTab(CurrentTab);

        if (TabCount == 0)
        {
            SetDefaultTab();
        }
        
        return true;
    }

    private bool handleConquestFinishMessage(BaseMessage msg)
    {
        OnTab(CurrentTab);
        
        if (TabCount == 0)
        {
            SetDefaultTab();
        }
        
        return true;
    }

    // Use this for initialization
    void Start()
    {
        // The pool is built first because OnTab binds into it, then the default tab is chosen.
        CreateUnitList();
        SetDefaultTab();
        SetSortIndicators();
    }

    void CreateUnitList()
    {
        // Rebuilds the pool from scratch. It is sized to the whole conquest list, not one tab, and
        // units start inactive until SetConquest activates them.
        NGUIService.DestroyAllChildUI(ListGrid.transform);
        ConquestUnitList.Clear();
        
        GameObject IconGameObject = ResourceWrapper.Load<GameObject>(ListUnitPrefPath);

        // The list is fetched here only for its Count.
        for (int i = 0, cnt = GamePlayer.Instance.ConquestComponent.GetConquestList(SortByEnemyPowerAscending).Count; i < cnt; ++i)
        {
            GameObject item = NGUITools.AddChild(ListGrid.gameObject, IconGameObject);
            
            ConquestUnitList.Add(item.GetComponent<ConquestListUnitNew>());
            item.SetActive(false);
        }
    }

    void SetDefaultTab()
    {
        // Completed is chosen whenever it has at least one entry, otherwise Not Completed.
        if (GetConquestListTabCount(ConquestListTab.Tab_Completed) > 0)
        {
            OnTab(ConquestListTab.Tab_Completed);
        }
        else
        {
            OnTab(ConquestListTab.Tab_NotCompleted);
        }
    }

    private IEnumerable<KeyValuePair<int, ConquestInfo>> GetConquestListByTab(ConquestListTab tab)
    {
        List<KeyValuePair<int, ConquestInfo>> List = GamePlayer.Instance.ConquestComponent.GetConquestList(SortByEnemyPowerAscending);

        switch (tab)
        {
            case ConquestListTab.Tab_NotCompleted:
            {
                // The two filters are exact complements (!started || !ended versus started &&
                // ended), so every conquest falls into exactly one tab.
                return List.Where((pair) =>
                                  {
                                      return pair.Value.IsStarted == false || pair.Value.IsEnded() == false;
                                  });
            }
            case ConquestListTab.Tab_Completed:
            {
            	return List.Where((pair) =>
            	                  {
            	                      return pair.Value.IsStarted == true && pair.Value.IsEnded() == true;
            	                  });
            }
        }

        // Reached only for a value outside the two tabs. GetConquestListTabCount treats it as
        // zero.
        return null;
    }

    int GetConquestListTabCount(ConquestListTab tab)
    {
        var L = GetConquestListByTab(tab);

        if (L != null)
        {
            // Count() evaluates the lazy Where query afresh each call.
            return L.Count();
        }

        return 0;
    }

    public void OnTab_NotCompleted()
    {
        OnTab(ConquestListTab.Tab_NotCompleted);
    }

    public void OnTab_Completed()
    {
        OnTab(ConquestListTab.Tab_Completed);
    }

    void OnTab(ConquestListTab tab)
    {
        CurrentTab = tab;

        RefreshTabOn();
        
        SetConquestRewardNoti();

        // ToList takes one snapshot, so the count and indexed reads below agree.
        var List = GetConquestListByTab(CurrentTab).ToList();
        
        TabCount = List.Count;
        
        // 기존 리스트 갯수보다 조회된 리스트 갯수가 커지면 Unit 갱신!
        if (ConquestUnitList.Count < List.Count)
        {
            // Rebuilding destroys every existing unit and makes a new pool sized to the full list.
            CreateUnitList();
        }
        
        for (int i = 0; i < ConquestUnitList.Count; i++)
        {
            if (i < List.Count)
            {
                // Passing null deactivates the unit inside SetConquest.
                ConquestUnitList[i].SetConquest(List[i].Key, List[i].Value);
            }
            else
            {
                // 조회 리스트 개수보다 리스트의 유닛 개수가 많아서 조회되지 않는 유닛 안보이게 하기
                ConquestUnitList[i].SetConquest(int.MinValue, null);
            }
        }
        
        // Receive-all appears only on the Completed tab with at least two entries. With a single
        // completed conquest it stays hidden.
        ButtonReceiveAll.SetActive(CurrentTab == ConquestListTab.Tab_Completed && List.Count > 1);
        
        ListGrid.Reposition();
        // Scroll reset follows Reposition so it uses the new layout.
        ListScroll.ResetPosition();
        
        if (List.Count > 0)
        {
            // Waiting until end of frame runs after the grid and units have updated. The first
            // unit then broadcasts its own index as the selection.
            StartCoroutine(SelectFirstUnit());
        }
        else
        {
            // int.MinValue is broadcast as the selected index when the tab is empty.
            MessagingSystem.Instance.TriggerMessage(new SelectConquestUnitMessage(int.MinValue));
        }
    }

    void RefreshTabOn()
    {
        for (int i = 0; i < TabOnList.Length; i++)
        {
            if (TabOnList[i] == null)
            {
                continue;
            }

            // Exactly the object whose name equals the current enum name is shown. Null entries
            // are skipped.
            TabOnList[i].SetActive(( TabOnList[i].name == CurrentTab.ToString() ));
        }
    }
    
    IEnumerator SelectFirstUnit()
    {
        yield return new WaitForEndOfFrame();
        
        if (ConquestUnitList != null && ConquestUnitList.Count > 0)
        {
            ConquestUnitList[0].OnTouch();
        }
    }

    public void OnClickReceiveAll()
    {
        CommonItemObject errorObj;

        // On failure, errorObj from the reward check is shown as the reason.
        if (CanSendResultAll(out errorObj) == true)
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
            SendManager.SendConquestRewardAll();
        }
        else
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(errorObj);
        }
    }

    private void SetConquestRewardNoti()
    {
        if (Noti_ConquestReward)
        {
            // The notification reflects ConquestComponent as a whole, regardless of the visible
            // tab.
            Noti_ConquestReward.SetActive(GamePlayer.Instance.ConquestComponent.IsAnyConquestCompleted());
        }
    }

    private bool CanSendResultAll(out CommonItemObject errorObj)
    {
        errorObj = null;

        // Returns false when nothing is completed, and true when completed conquests carry no
        // rewards. Otherwise it asks whether the player can receive every reward combined.
        // Conquests without a table row add nothing.
        var List = GetConquestListByTab(ConquestListTab.Tab_Completed);

        if (List.Count() > 0)
        {
            List<CommonItemObject> RewardList = new List<CommonItemObject>();

            foreach (var conquest in List)
            {
                ConquestTable ConquestTable;
                
                if (Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.TryGetValue(conquest.Value.ConquestId, out ConquestTable))
                {
                    RewardList.AddRange(ConquestTable.RewardList);
                }
            }

            if (RewardList.Count > 0)
            {
                return GamePlayer.Instance.CanReceiveItemList(RewardList, false, out errorObj);
            }

            return true;
        }

        return false;
    }

    public void OnClickSort()
    {
        // Toggling re-queries the current tab in the new order and rebinds all units.
        SortByEnemyPowerAscending = !SortByEnemyPowerAscending;
        SetSortIndicators();
        
        OnTab(CurrentTab);
    }
}
