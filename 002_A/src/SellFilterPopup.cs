/*
 * Lets the player pick grade, origin, slot and jewel options, then collects matching equipment for
 * a bulk sale. FilterDictionary holds each category's selection as a list of option values. Grade,
 * origin and jewel lists are loaded from and saved to client string data; the slot list is rebuilt
 * from the inventory tab on each Show. Confirming saves the filters, checks that each required
 * category has a choice, and gathers inventory indices that match every category. After an
 * optional high-grade warning it triggers ConfirmSellFilterMessage, whose handler hides the popup
 * and queues the candidates for SellSelectedPopup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class SellFilterPopup : PanelBase {

    /// <summary>
    /// Loops run from Grade to Jewel and index FilterUnitList by these values, so the array order
    /// follows this enum.
    /// </summary>
    public enum SellFilterType : int
    {
        Grade = 0,
        ItemOrigin,
        ItemSlot,
        Jewel
    }

    [SerializeField]
    private SellFilterUnit[] FilterUnitList;

    /// <summary>
    /// Option values per category; the change handler keeps duplicates out.
    /// </summary>
    private Dictionary<SellFilterType, List<int>> FilterDictionary = new Dictionary<SellFilterType, List<int>>();
    private List<int> SelectedItemList;

    /// <summary>
    /// Key under which a category's selection is saved, such as "SellFilter_Grade".
    /// </summary>
    private string GetFilterString(SellFilterType type)
    {
        return string.Format("SellFilter_{0}", type);
    }

    void Awake()
    {
        // Listeners are attached in Awake and detached in OnDestroy, so they stay attached while
        // the popup is hidden.
        MessagingSystem.Instance.AttachListener(typeof(SellFilterChangedMessage), HandleSellFilterChangedMessage);
        MessagingSystem.Instance.AttachListener(typeof(ConfirmSellFilterMessage), HandleConfirmSellFilterMessage);
    }

    void OnDestroy()
    {
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SellFilterChangedMessage), HandleSellFilterChangedMessage);
            MessagingSystem.Instance.DetachListener(typeof(ConfirmSellFilterMessage), HandleConfirmSellFilterMessage);
        }
    }

    public void Show(ItemListComponent.InventoryTabCategory tab)
    {
        InitFilterDict(GetItemSlotFormInvenCategory(tab));

        for (SellFilterType eType = SellFilterType.Grade; eType <= SellFilterType.Jewel; ++eType)
        {
            // Each unit gets a sorted copy, so later toggles change only FilterDictionary.
            FilterUnitList[(int)eType].Init(eType, FilterDictionary[eType].OrderBy(item => item).ToList());
        }

        Show();
    }

    private ItemSlot GetItemSlotFormInvenCategory(ItemListComponent.InventoryTabCategory tab)
    {
        // The usable-item tab maps to None, which selects every slot. Other tabs are cast
        // directly, so their numeric values must equal the matching ItemSlot values.
        if (tab == ItemListComponent.InventoryTabCategory.UsableItem)
        {
            return ItemSlot.None;
        }

        return (ItemSlot)tab;
    }

    private void InitFilterDict(ItemSlot slot)
    {
        for (SellFilterType eType = SellFilterType.Grade; eType <= SellFilterType.Jewel; ++eType)
        {
            if (eType == SellFilterType.ItemSlot)
            {
                FilterDictionary[eType] = GetItemSlotList(slot);
            }
            else
            {
                FilterDictionary[eType] = GetSavedSelectionList(eType);
            }
        }
    }

    private List<int> GetItemSlotList(ItemSlot slot)
    {
        List<int> list = new List<int>();

        // One entry per slot, from the first after None up to Accessory, so the list length stays
        // fixed. Each entry is the slot value when that slot is selected and 0 otherwise; with
        // None, every slot is listed.
        for (ItemSlot eItemSlot = ItemSlot.None + 1; eItemSlot <= ItemSlot.Accessory; ++eItemSlot)
        {
            list.Add(slot == ItemSlot.None || eItemSlot == slot ? (int)eItemSlot : 0);
        }

        return list;
    }

    private List<int> GetSavedSelectionList(SellFilterType type)
    {
        List<int> list = new List<int>();

        var savedFilter = GamePlayer.Instance.GetClientStringData(GetFilterString(type));

        // Values are stored joined by '-'. Pieces that fail to parse are dropped, and an empty or
        // missing string gives an empty list. The "0" stored for an empty selection comes back as
        // a list containing 0.
        if (!string.IsNullOrEmpty(savedFilter))
        {
            var parsedResults = savedFilter.Split('-');
                
            for (int i = 0; i < parsedResults.Length; ++i)
            {
                int result = 0;

                if (int.TryParse(parsedResults[i], out result))
                {
                    list.Add(result);
                }
            }
        }

        return list;
    }

    private void SaveFilter()
    {
        foreach (var pair in FilterDictionary)
        {
            // Slot choices come from the tab, so they are not saved.
            if (pair.Key == SellFilterType.ItemSlot)
            {
                continue;
            }

            StringBuilder sb = new StringBuilder();

            // An empty selection is saved as "0"; otherwise values are written in ascending order,
            // so {3, 1} becomes "1-3".
            if (pair.Value.Count < 1)
            {
                sb.Append("0");
            }
            else
            {
                var sortedList = pair.Value.OrderBy(item => item).ToList();

                sb.Append(sortedList[0].ToString());

                if (sortedList.Count > 1)
                {
                    for (int i = 1; i < sortedList.Count; ++i)
                    {
                        sb.AppendFormat("-{0}", sortedList[i]);
                    }
                }
            }

            GamePlayer.Instance.SetClientStringData(GetFilterString(pair.Key), sb.ToString());
        }
    }

    private bool HandleSellFilterChangedMessage(BaseMessage msg)
    {
        SellFilterChangedMessage message = msg as SellFilterChangedMessage;

        if (message != null)
        {
            // Adds only when the value is absent and removes only when it is present, so repeated
            // messages neither duplicate nor fail.
            if (FilterDictionary[message.Type].Contains(message.SelectionOrder) && !message.IsSelected)
            {
                FilterDictionary[message.Type].Remove(message.SelectionOrder);
            }
            else if (!FilterDictionary[message.Type].Contains(message.SelectionOrder) && message.IsSelected)
            {
                FilterDictionary[message.Type].Add(message.SelectionOrder);
            }
        }

        // Always reports the message as handled.
        return true;
    }

    private bool HandleConfirmSellFilterMessage(BaseMessage msg)
    {
        ConfirmSellFilterMessage message = msg as ConfirmSellFilterMessage;

        if (message != null)
        {
            Hide();
            // CandidateList holds at most the first 16 selected indices.
            MessagingSystem.Instance.QueueMessage(new ShowSellSelectedPopupMessage(CandidateList));
        }

        return true;
    }

    private List<int> GetSelectedItemList()
    {
        List<int> list = new List<int>();

        // The third argument is true when jewel option 1 is selected.
        var equips = GamePlayer.Instance.InvenEquipComponent.GetEquips(ItemSlot.None, false, FilterDictionary[SellFilterType.Jewel].Contains(1));

        foreach (var equip in equips)
        {
            if (IsEquipFiltered(equip.Value))
            {
                list.Add(equip.Key);
            }
        }

        return list.Count > 0 ? list : null;
    }

    private bool IsEquipFiltered(PlayerEquipItem equipItem)
    {
        ItemData itemData = ItemDataRepository.Instance.Find(equipItem.ItemId);

        if (itemData == null)
        {
            return false;
        }

        // After Show every category key exists, so all four categories are checked and an item
        // must pass each one.
        var dictKeys = new List<SellFilterType>( FilterDictionary.Keys );

        for (SellFilterType eType = SellFilterType.Grade; eType <= SellFilterType.Jewel; ++eType)
        {
            if (dictKeys.Contains(eType))
            {
                if (IsEquipFiltered(itemData, eType) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private bool IsEquipFiltered(ItemData itemData, SellFilterType type)
    {
        switch (type)
        {
            case SellFilterType.Grade:
                return FilterDictionary[type].Contains((int)itemData.Grade);

            case SellFilterType.ItemOrigin:
                {
                    // Items that cannot be enchanted pass the origin check only when jewel option
                    // 1 is chosen, whatever origins are selected.
                    if (itemData.IsEnchantable)
                    {
                        return FilterDictionary[type].Contains((int)itemData.Origin);
                    }
                    else
                    {
                        return FilterDictionary[SellFilterType.Jewel].Contains(1);
                    }
                }

            case SellFilterType.ItemSlot:
                return FilterDictionary[type].Contains((int)itemData.ItemSlot);

            case SellFilterType.Jewel:
                // Enchantable items always pass; others pass only with jewel option 1.
                return FilterDictionary[type].Contains(1) || itemData.IsEnchantable;

            default:
                return false;
        }
    }

    public void OnClickConfirm()
    {
        // The filters are saved before validation, so an incomplete selection is still stored.
        SaveFilter();

        if (CheckCategoryFilters() == false)
        {
            return;
        }

        SelectedItemList = GetSelectedItemList();

        // Nothing matched, so an info popup is shown and this popup stays open.
        if (SelectedItemList == null || SelectedItemList.Count < 1)
        {
            SceneManager.Instance.ShowConfirmPopup(10400, string.Empty, string.Empty, null);
            return;
        }

        if (InventoryPopup.ContainsHighGradeEquip(SelectedItemList))
        {
            SceneManager.Instance.ShowOkCancelPopup(10406, new EventDelegate(OnConfirm), null);
        }
        else
        {
            OnConfirm();
        }
    }

    private bool CheckCategoryFilters()
    {
        List<int> missedCategory = null;

        // The strict comparison leaves out Jewel, so it may be empty. A category counts as missing
        // when it has no positive value; a saved "0" loads as {0} and is reported.
        for (SellFilterType eType = SellFilterType.Grade; eType < SellFilterType.Jewel; ++eType)
        {
            if (FilterDictionary[eType].Count < 1 || FilterDictionary[eType].Any(value => value > 0) == false)
            {
                if (missedCategory == null)
                {
                    missedCategory = new List<int>();
                }
                
                missedCategory.Add(GetCategoryTextId(eType));
            }
        }

        if (missedCategory != null)
        {
            StringBuilder sb = new StringBuilder();
            // Names of missing categories are joined with ", " into one message.
            sb.Append(GameData.UITextRepository.Instance.GetText(missedCategory[0]));

            if (missedCategory.Count > 1)
            {
                for (int i = 1; i < missedCategory.Count; ++i)
                {
                    sb.AppendFormat(", {0}", GameData.UITextRepository.Instance.GetText(missedCategory[i]));
                }
            }

            SceneManager.Instance.ShowConfirmPopup(10409, sb.ToString(), string.Empty, null);
        }

        return missedCategory == null;
    }

    /// <summary>
    /// Maps a category to the UI text id of its name in the missing-category message; unknown types
    /// give 0.
    /// </summary>
    private int GetCategoryTextId(SellFilterType type)
    {
        switch (type)
        {
            case SellFilterType.Grade:
                return 22330;

            case SellFilterType.ItemOrigin:
                return 22331;

            case SellFilterType.ItemSlot:
                return 22332;

            case SellFilterType.Jewel:
                return 22333;

            default:
                return 0;
        }
    }

    public List<int> CandidateList
    {
        get
        {
            // Caps the list at 16 entries, the number of icon slots SellSelectedPopup creates;
            // null when nothing was selected.
            return SelectedItemList != null ? SelectedItemList.Take(16).ToList() : null;
        }
    }

    public void OnConfirm()
    {
        // Triggered rather than queued; this popup's HandleConfirmSellFilterMessage is attached to
        // it.
        MessagingSystem.Instance.TriggerMessage(new ConfirmSellFilterMessage());
    }
}
