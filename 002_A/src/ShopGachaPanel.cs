/*
 * Main gacha shop tab: it lists one UnitGachaKind tile per gacha kind, shows the treasure gacha
 * ticket and mileage counts, and routes messages to the selection popup. Touching a tile sends
 * ShowSelectedGachaKindMessage, which this panel turns into SelectPopup.ShowGachaSelectPopup, and
 * the start of a gacha cutscene hides the popup. OnEnable refreshes the tile list and the counters
 * and closes the popup, and UserInfoChangedMessage refreshes the counters. The mileage and
 * today-legend buttons only send messages.
 */
using System.Collections.Generic;
using UnityEngine;

// 상점 - 카드 뽑기
class ShowSelectedGachaKindMessage : BaseMessage
{
    /// <summary>
    /// Gacha kind the popup should list; a null or empty value makes the panel's handler decline
    /// the message.
    /// </summary>
    public string SelectedKind
    {
        get;
        set;
    }

    public ShowSelectedGachaKindMessage(string kind)
    {
        SelectedKind = kind;
    }
}

public class ShopGachaPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel TreasureGachaTicketCount;
    [SerializeField]
    private UILabel MileagePoint;

    [SerializeField]
    private GachaPanel_SelectPopup SelectPopup;

    [SerializeField]
    private string GachaKindPrefPath = string.Empty;
    [SerializeField]
    private UIGrid GachaGrid;
    [SerializeField]
    private UIScrollView GachaScrollView;

    private List<string> KindList = new List<string>();
    
    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
        MessagingSystem.Instance.AttachListener(typeof(ShowSelectedGachaKindMessage), HandleShowSelectedGachaKindMessage);
        MessagingSystem.Instance.AttachListener(typeof(ShopStartGachaCutsceneMessage), HandleShopStartGachaCutsceneMessage);
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
            MessagingSystem.Instance.DetachListener(typeof(ShowSelectedGachaKindMessage), HandleShowSelectedGachaKindMessage);
            MessagingSystem.Instance.DetachListener(typeof(ShopStartGachaCutsceneMessage), HandleShopStartGachaCutsceneMessage);
        }
    }

    private void OnEnable()
    {
        RefreshGachaKindList();
        SetUserInfo();

        // The popup starts closed each time the panel is enabled.
        SelectPopup.gameObject.SetActive(false);
    }

    private bool HandleUserInfoChangedMessage(BaseMessage msg)
    {
        SetUserInfo();
        return true;
    }

    private bool HandleShowSelectedGachaKindMessage(BaseMessage msg)
    {
        ShowSelectedGachaKindMessage castedMsg = msg as ShowSelectedGachaKindMessage;
        // Returns false, leaving the message unhandled, when it is not this type or names no kind.
        if (castedMsg != null && 
            false == string.IsNullOrEmpty(castedMsg.SelectedKind))
        {
            if (SelectPopup)
            {
                SelectPopup.ShowGachaSelectPopup(castedMsg.SelectedKind);
            }

            return true;
        }

        return false;
    }

    private bool HandleShopStartGachaCutsceneMessage(BaseMessage msg)
    {
        ShopStartGachaCutsceneMessage castedMsg = msg as ShopStartGachaCutsceneMessage;
        if (castedMsg != null)
        {
            if (SelectPopup)
            {
                SelectPopup.Hide();
            }

            return true;
        }
        return false;
    }

    private void RefreshGachaKindList()
    {
        var kindList = new List<string>(GachaPriceSQLiteRepository.Instance.GetAllKind());

        int count = kindList.Count;
        // Tiles are recreated only when their number changes; otherwise the existing tiles are
        // given kinds by index.
        if (GachaGrid.transform.childCount != count)
        {
            CreateList(count);
        }

        for (int i = 0; i < count; ++i)
        {
            // Relies on the grid holding count children, which CreateList provides whenever its
            // prefab loads.
            Transform unitUI = GachaGrid.transform.GetChild(i);
            var unitKind = unitUI.GetComponent<UnitGachaKind>();
            unitKind.SetGachaKind(kindList[i]);
        }

        GachaGrid.Reposition();
        GachaScrollView.ResetPosition();
    }

    private void CreateList(int count)
    {
        // Old tiles are destroyed even when the prefab path is empty, which leaves the grid with
        // no children.
        NGUIService.DestroyAllChildUI(GachaGrid.transform);

        if (string.IsNullOrEmpty(GachaKindPrefPath))
        {
            return;
        }

        GameObject prefab = ResourceWrapper.Load<GameObject>(GachaKindPrefPath);
        if (prefab == null)
        {
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            NGUITools.AddChild(GachaGrid.gameObject, prefab);
        }
    }

    private void SetUserInfo()
    {
        if (TreasureGachaTicketCount)
        {
            // N0 formats in the current culture with group separators and no decimals; for
            // example, 12345 becomes 12,345 under English formatting.
            TreasureGachaTicketCount.text = GamePlayer.Instance.TreasureGachaTicket.ToString("N0");
        }

        if (MileagePoint)
        {
            MileagePoint.text = GamePlayer.Instance.GachaMileageCount.ToString("N0");
        }
    }

    public void OnClickTreasureGachaTooltip()
    {
        CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(22200));
    }

    public void OnClickMileagePointTooltip()
    {
        CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(22201));
    }

    public void OnClickOpenMileageButton()
    {
        MessagingSystem.Instance.TriggerMessage(new ShopShowMileageInfoMessage());
    }

    public void OnClickOpenTodayLegend()
    {
        MessagingSystem.Instance.TriggerMessage(new ShopShowTodayLegendaryMessage());
    }
}
