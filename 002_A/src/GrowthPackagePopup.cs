/*
 * Shows the growth-package popup, which has a row of tabs, one per package type. For the selected
 * tab it lists free rewards and cash rewards, built from the grow-mission table and the player's
 * GrowPackage missions. Every redraw comes through the messaging system: a tab-selected message
 * (first sent by Init) sets CurrentTab, and mission-list, purchase and reward messages redraw the
 * same tab. Each redraw runs RefreshTabButtons, which recomputes every tab's progress, and then
 * RefreshItemList, which sets the title and price, picks the purchased or unpurchased cash group
 * and fills pooled item units. Tab buttons are created in Awake, so TabButtons, the prefabs and
 * the grids must be assigned before the popup wakes.
 */
using Assets.GameClient.Script.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GrowthPackagePopup : PanelBase
{
    /// <summary>
    /// One entry per tab, set in the inspector. Each entry ties a package type to the IAP row whose
    /// price text is shown and to the description text id. BuildTabButtons fills in the runtime
    /// button.
    /// </summary>
    [SerializeField]
    private List<GrowthPackageTabButtonInfo> TabButtons;
    [SerializeField]
    private UIGrid TabButtonsGrid;
    [SerializeField]
    private UILabel CurrentCategory;
    [SerializeField]
    private UIScrollView NormalRewardScrollView;
    [SerializeField]
    private UIGrid NormalRewardItemsGrid;
    /// <summary>
    /// One group per purchase state. SetPurchasedView shows the group whose Purchased flag equals
    /// the player's state and moves every cash item into its grid, so one group for false and one
    /// for true are expected.
    /// </summary>
    [SerializeField]
    private GrowPackageCashRewardObjects[] CashRewardGroup;
    [SerializeField]
    private UILabel CashRewardsDescription;
    [SerializeField]
    private UILabel PurchaseCost;

    [SerializeField]
    private GameObject TabButtonPrefab;
    [SerializeField]
    private GameObject PackageItemPrefab;

    // 켜져있는 탭.
    private GrowthPackageType CurrentTab = GrowthPackageType.Package1;

    // 현재 캐시 보상 스크롤뷰.
    private UIScrollView CurrentCashRewardScrollView;

    // 현재 캐시 보상 그리드.
    private UIGrid CurrentCashRewardsGrid;

    // 아이템 리스트.
    private List<GrowthPackageItemUnit> NormalRewardItemList = new List<GrowthPackageItemUnit>();
    /// <summary>
    /// Both lists are pools reused across tabs by index in RefreshItemList; units beyond the
    /// current tab's count are hidden, not destroyed.
    /// </summary>
    private List<GrowthPackageItemUnit> CashRewardItemList = new List<GrowthPackageItemUnit>();

    /// <summary>
    /// TabButton is hidden in the inspector because BuildTabButtons creates it at runtime.
    /// </summary>
    [Serializable]
    public class GrowthPackageTabButtonInfo
    {
        public GrowthPackageType Type;
        public int IapProductId;
        public int DescriptionTextId;
        [HideInInspector]
        public GrowthPackageTabButton TabButton;
    }

    /// <summary>
    /// When this group is shown, its ScrollView and Grid become the current cash-reward targets.
    /// </summary>
    [Serializable]
    public class GrowPackageCashRewardObjects
    {
        public bool Purchased;
        public GameObject ObjectGroup;
        public UIScrollView ScrollView;
        public UIGrid Grid;
    }

    /// <summary>
    /// Listeners are attached before the tab buttons are built; Init must still be called
    /// afterwards to select the first tab.
    /// </summary>
    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(GrowthPackageTabButtonSelectedMessage), HandleGrowthPackageTabButtonSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(GrowMissionListUpdatedMessage), HandleGrowMissionListUpdatedMessage);
        MessagingSystem.Instance.AttachListener(typeof(GrowthPackagePurchasedMessage), HandleGrowthPackagePurchasedMessage);
        MessagingSystem.Instance.AttachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);

        BuildTabButtons();
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(GrowthPackageTabButtonSelectedMessage), HandleGrowthPackageTabButtonSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(GrowMissionListUpdatedMessage), HandleGrowMissionListUpdatedMessage);
            MessagingSystem.Instance.DetachListener(typeof(GrowthPackagePurchasedMessage), HandleGrowthPackagePurchasedMessage);
            MessagingSystem.Instance.DetachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
        }
    }

    /// <summary>
    /// The same message also reaches every GrowthPackageTabButton, which switches its own
    /// highlight; here only the tab state and the lists change. Any other message type returns
    /// false.
    /// </summary>
    private bool HandleGrowthPackageTabButtonSelectedMessage(BaseMessage msg)
    {
        var message = msg as GrowthPackageTabButtonSelectedMessage;

        if (message != null)
        {
            CurrentTab = message.TabType;

            RefreshTabButtons();
            RefreshItemList();
            return true;
        }

        return false;
    }

    private bool HandleGrowMissionListUpdatedMessage(BaseMessage msg)
    {
        RefreshTabButtons();
        RefreshItemList();

        return true;
    }

    /// <summary>
    /// After a purchase the lists are redrawn, so SetPurchasedView switches to the purchased cash
    /// group and cash rows are no longer shown as locked.
    /// </summary>
    private bool HandleGrowthPackagePurchasedMessage(BaseMessage msg)
    {
        SceneManager.Instance.ShowConfirmPopup(
            10911,
            string.Empty,
            string.Empty,
            null);

        RefreshTabButtons();
        RefreshItemList();

        return true;
    }

    /// <summary>
    /// Redraws with resetScrollPosition false, so claiming a reward leaves the lists where the
    /// player scrolled them.
    /// </summary>
    private bool HandleReceiveMissionRewardMessage(BaseMessage msg)
    {
        var message = msg as ReceiveMissionRewardMessage;

        if (message != null)
        {
            RefreshTabButtons();
            RefreshItemList(false);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 팝업 초기화.
    /// </summary>
    public void Init()
    {
        // Sending the message instead of setting CurrentTab directly also makes the tab buttons
        // highlight Package1.
        MessagingSystem.Instance.TriggerMessage(new GrowthPackageTabButtonSelectedMessage(GrowthPackageType.Package1));
    }

    /// <summary>
    /// 상단 탭 버튼 생성.
    /// </summary>
    private void BuildTabButtons()
    {
        // A button is only created when its entry has none, so a repeated call reuses the buttons
        // and just runs Init again.
        foreach (var tabButtonInfo in TabButtons)
        {
            if (tabButtonInfo.TabButton == null)
            {
                tabButtonInfo.TabButton = NGUIService.AddChild<GrowthPackageTabButton>(TabButtonsGrid.gameObject, TabButtonPrefab);
            }

            tabButtonInfo.TabButton.Init(tabButtonInfo.Type);
        }
    }

    /// <summary>
    /// 구매/미구매 오브젝트 출력 설정.
    /// </summary>
    private void SetPurchasedView(bool purchased)
    {
        // Example: with groups false and true and purchased = true, the true group becomes
        // current, receives every cash item and is shown, while the false group is hidden. If no
        // group matches, the current scroll view and grid keep their earlier values.
        foreach (var obj in CashRewardGroup)
        {
            if (obj.Purchased == purchased)
            {
                CurrentCashRewardScrollView = obj.ScrollView;
                CurrentCashRewardsGrid = obj.Grid;

                foreach (GrowthPackageItemUnit item in CashRewardItemList)
                {
                    item.transform.parent = obj.Grid.transform;
                }
            }

            obj.ObjectGroup.SetActive(obj.Purchased == purchased);
        }
    }

    /// <summary>
    /// Each tab shows its package's progress (the highest mission count of its group), the completed
    /// text once every mission of the group is done, and a notice while a done mission's reward waits.
    /// </summary>
    private void RefreshTabButtons()
    {
        IList<MissionInfo> missionList = GamePlayer.Instance.MissionComponent.GetMissionList(MissionCategory.GrowPackage);
        foreach (var tabButtonInfo in TabButtons)
        {
            if (tabButtonInfo.TabButton == null)
            {
                continue;
            }

            // Table missions with no matching player mission are skipped and don't clear
            // maxReached. A tab with no matching missions at all therefore shows the completed
            // text.
            int count = 0;
            bool maxReached = true;
            bool notice = false;
            foreach (var data in GrowMissionSQLiteRepository.Instance.GetGrowMissionsByType((int)tabButtonInfo.Type))
            {
                var missioninfo = missionList.FirstOrDefault(i => i.MissionId == data.MissionId);
                if (missioninfo == null)
                {
                    continue;
                }
                count = Math.Max(count, missioninfo.Count);
                maxReached &= missioninfo.IsCompleted;
                // A single mission that is completed but whose reward is not yet taken is enough
                // to raise the notice.
                notice |= missioninfo.IsCompleted && !missioninfo.IsReward;
            }

            tabButtonInfo.TabButton.SetCount(count, maxReached);
            tabButtonInfo.TabButton.SetNotice(notice);
        }
    }

    /// <summary>
    /// The package product of the tab: the first package IAP row whose GroupId is the tab's number, as
    /// OnClickPurchaseGrowPackage buys it; 0 when there is none.
    /// </summary>
    private int GetProductId(GrowthPackageType tabType)
    {
        foreach (var iapProduct in A.IAPInformationRepository.Instance.GetList(IAPInformationTable.IAPCategory.Package, true))
        {
            if (iapProduct.GroupId == (int)tabType)
            {
                return iapProduct.ProductId;
            }
        }
        return 0;
    }

    private void RefreshItemList(bool resetScrollPosition = true)
    {
        // 패키지 이름 지정.
        CurrentCategory.text = GetGrowPackageCategoryString(CurrentTab);
        SetPurchaseViewString(CurrentTab);
        // The purchase state comes from the GroupId-matched product, while the price text set just
        // above comes from the tab's IapProductId.
        bool purchased = GamePlayer.Instance.ShopComponent.HasPurchasedProduct(GetProductId(CurrentTab));
        SetPurchasedView(purchased);

        // 테이블의 항목 가져옴. 그냥 받아오는 값은 테이블의 레퍼런스라서 정렬을 위해 별도 리스트에 복사. 
        var group = new List<GrowMissionTable>();
        group.AddRange(GrowMissionSQLiteRepository.Instance.GetGrowMissionsByType((int)CurrentTab));
        // Sorts by ascending SortingOrder; List.Sort is not stable, so rows with equal
        // SortingOrder may appear in either order.
        group.Sort((a, b) => { return a.SortingOrder.CompareTo(b.SortingOrder); });

        // 사용자 데이터 미션 확인 준비.
        IList<MissionInfo> missionList = GamePlayer.Instance.MissionComponent.GetMissionList(MissionCategory.GrowPackage);
        int normalrewarditemIndex = 0;
        int cashrewarditemIndex = 0;
        GrowthPackageItemUnit item = null;

        // Each row takes the next pooled unit of its kind and creates one under the right grid
        // once the pool runs out. Example: three free rows with two pooled units reuse units 0 and
        // 1 and create a third.
        foreach (var data in group)
        {
            if (data.IsCash == 0)
            {
                if (normalrewarditemIndex >= NormalRewardItemList.Count)
                {
                    item = NGUIService.AddChild<GrowthPackageItemUnit>(NormalRewardItemsGrid.gameObject, PackageItemPrefab);
                    NormalRewardItemList.Add(item);
                    normalrewarditemIndex++;
                }
                else
                {
                    item = NormalRewardItemList[normalrewarditemIndex++];
                }
            }
            else
            {
                if (cashrewarditemIndex >= CashRewardItemList.Count)
                {
                    // CurrentCashRewardsGrid was just set by SetPurchasedView, so a newly created
                    // cash unit lands in the visible group.
                    item = NGUIService.AddChild<GrowthPackageItemUnit>(CurrentCashRewardsGrid.gameObject, PackageItemPrefab);
                    CashRewardItemList.Add(item);
                    cashrewarditemIndex++;
                }
                else
                {
                    item = CashRewardItemList[cashrewarditemIndex++];
                }
            }

            var missioninfo = missionList.FirstOrDefault(i => i.MissionId == data.MissionId);
            if (missioninfo != null)
            {
                item.gameObject.SetActive(true);

                // The second argument is true only for cash rows while the package is not
                // purchased.
                item.Init(data, data.IsCash != 0 && !purchased, missioninfo.IsCompleted, missioninfo.IsReward);
            }
        }

        // Pool units beyond this tab's count are hidden. Example: if the previous tab used five
        // free units and this tab uses three, units 3 and 4 are deactivated.
        for (int i = normalrewarditemIndex; i < NormalRewardItemList.Count; i++)
        {
            NormalRewardItemList[i].gameObject.SetActive(false);
        }

        for (int i = cashrewarditemIndex; i < CashRewardItemList.Count; i++)
        {
            CashRewardItemList[i].gameObject.SetActive(false);
        }

        // When this is false, the grids are not repositioned either, only the item contents
        // change.
        if (resetScrollPosition)
        {
            NormalRewardItemsGrid.Reposition();
            NormalRewardScrollView.ResetPosition();

            CurrentCashRewardsGrid.Reposition();
            CurrentCashRewardScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Buys the first package row whose GroupId equals the current tab number; nothing happens when
    /// no row matches.
    /// </summary>
    public void OnClickPurchaseGrowPackage()
    {
        // 해당 IAPTable 데이터를 가져온다.
        var iapProductIDs = A.IAPInformationRepository.Instance.GetList(IAPInformationTable.IAPCategory.Package, true);
        if (iapProductIDs.Count<IAPInformationTable>() > 0)
        {
            foreach (var iapProduct in iapProductIDs)
            {
                if (iapProduct.GroupId == (int)CurrentTab)
                {
                    IAPManager.Instance.PurchaseProduct(iapProduct.ProductId);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A type outside Package1 to Package4 leaves the id at 0, and that id is passed to GetText.
    /// </summary>
    public static string GetGrowPackageCategoryString(GrowthPackageType TabType)
    {
        // 구매 패키지 탭 버튼 텍스트
        var descriptionTextId = 0;

        switch (TabType)
        {
            case GrowthPackageType.Package1:
                {
                    descriptionTextId = (int)TextKey.COMMON_GROWTH_PACKAGE_01;
                }

                break;

            case GrowthPackageType.Package2:
                {
                    descriptionTextId = (int)TextKey.COMMON_GROWTH_PACKAGE_02;
                }
                break;

            case GrowthPackageType.Package3:
                {
                    descriptionTextId = (int)TextKey.COMMON_GROWTH_PACKAGE_03;
                }

                break;

            case GrowthPackageType.Package4:
                {
                    descriptionTextId = (int)TextKey.COMMON_GROWTH_PACKAGE_04;
                }
                break;

            default:
                break;
        }

        return GameData.UITextRepository.Instance.GetText(descriptionTextId);
    }

    /// <summary>
    /// With no TabButtons entry for the type, it returns early and the earlier texts stay. With no
    /// IAP row, the price is empty and the description is formatted with an empty string.
    /// </summary>
    public void SetPurchaseViewString(GrowthPackageType TabType)
    {
        var tabInfo = TabButtons.Find(t => t.Type == TabType);
        if (tabInfo == null)
        {
            return;
        }

        var textid = tabInfo.DescriptionTextId;
        var iapProductId = tabInfo.IapProductId;
        var strPrice = string.Empty;

        var iapInfoData = A.IAPInformationRepository.Instance.Find(iapProductId);
        if (iapInfoData != null)
        {
            strPrice = iapInfoData.AOS_PriceText;
        }

        // The price string fills the description's format argument and is also shown on its own in
        // PurchaseCost.
        CashRewardsDescription.text = GameData.UITextRepository.Instance.GetText(textid, strPrice);
        PurchaseCost.text = strPrice;
    }

    public void OnClickRefundPolicy()
    {
        GameDataUtility.ShowRefundPolicyWebView();
    }
}
