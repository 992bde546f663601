/*
 * Popup that lists every gacha entry of one kind, using a growing pool of UnitGachaList rows.
 * ShowGachaSelectPopup stores the kind and calls RefreshList, which grows the pool through
 * CreateList when needed, fills the first rows and hides the rest. The popup hides itself when a
 * ShopBuyGachaMessage arrives, through the listener attached in Awake and detached in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GachaPanel_SelectPopup : PanelBase
{
    [SerializeField]
    private string ListPrefabPath = string.Empty;

    [SerializeField]
    private UIGrid ListGrid;
    [SerializeField]
    private GameObject RatioButton;
    [SerializeField]
    private GachaRatioPopup RatioPopup;

    private List<UnitGachaList> GachaList = new List<UnitGachaList>();
    private string SelectedKind = string.Empty;
    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ShopBuyGachaMessage), HandleShopBuyGachaMessage);
    }

    private void OnDestroy()
    {
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ShopBuyGachaMessage), HandleShopBuyGachaMessage);
        }

        GachaList.Clear();
    }

    private bool HandleShopBuyGachaMessage(BaseMessage msg)
    {
        Hide();
        return true;
    }

    public void ShowGachaSelectPopup(string kind)
    {
        base.Show();
        SelectedKind = kind;
        RefreshList();
    }

    private void RefreshList()
    {
        var gachaList = GachaPriceSQLiteRepository.Instance.GetSelectedKind(SelectedKind);
        int count = gachaList.Count();
        // The pool only grows. With 5 pooled rows and 3 entries, rows 0 to 2 are shown and rows 3
        // and 4 are hidden.
        if (count > GachaList.Count)
        {
            CreateList(count);
        }

        for (int i = 0; i < GachaList.Count; ++i)
        {
            if (i < count)
            {
                GachaList[i].Show(gachaList.ElementAt(i));
            }
            else
            {
                GachaList[i].Hide();
            }
        }
        ListGrid.Reposition();

        if (RatioButton)
        {
            // The ratio button appears only when the kind has entries and its first entry is
            // priced in CURRENCY_CASH.
            RatioButton.SetActive(0 < gachaList.Count() && Assets.GameClient.Script.Base.CurrencyType.CURRENCY_CASH == gachaList.ElementAt(0).PriceCurrencyType);
        }
    }

    private void CreateList(int count)
    {
        if (ListGrid == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(ListPrefabPath))
        {
            return;
        }

        // If the grid children and the pooled list disagree in number, the pool is discarded and
        // rebuilt from empty.
        if (ListGrid.transform.childCount != GachaList.Count)
        {
            NGUIService.DestroyAllChildUI(ListGrid.transform);
            GachaList.Clear();
        }

        GameObject prefab = ResourceWrapper.Load<GameObject>(ListPrefabPath);
        if (prefab == null)
        {
            return;
        }

        // Only the shortfall is created; for example, a count of 5 with 3 pooled rows adds 2.
        int createCount = count - GachaList.Count;
        for (int i = 0; i < createCount; ++i)
        {
            GameObject childUI = NGUITools.AddChild(ListGrid.gameObject, prefab);
            GachaList.Add(childUI.GetComponent<UnitGachaList>());
        }
    }

    public void OnClickShowRatioInfo()
    {
        if (RatioPopup)
        {
            RatioPopup.Show(SelectedKind);
        }
    }
}
