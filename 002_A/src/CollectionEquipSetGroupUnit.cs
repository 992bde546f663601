/*
 * Shows one group of equipment icons on a collection page: either the members of one item set,
 * placed by slot, or unrelated items filled into free positions. The icon pool is built lazily by
 * the first AddItem call, with one pooled ItemIconUI per serialized slot. Reset returns the unit
 * to empty so it can be refilled. AddItem ignores repeat item ids, records the set id, then picks
 * a slot for the icon. Each icon's GameObject name encodes the item id, so the shared click
 * handler can recover it and open the equipment info popup.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System.Collections.Generic;
using UnityEngine;

public class CollectionEquipSetGroupUnit : MonoBehaviour
{
    [System.Serializable]
    public class CollectionEquipSetEquipSlot
    {
        /// <summary>
        /// Matched against ItemData.ItemSlot to choose where a set member's icon goes.
        /// </summary>
        public ItemSlot Slot;
        /// <summary>
        /// Parent under which the pooled icon for this slot is instantiated.
        /// </summary>
        public GameObject ItemIconPos;
        /// <summary>
        /// Filled at runtime by BuildItemIconList, so it is hidden from the inspector.
        /// </summary>
        [HideInInspector]
        public ItemIconUI ItemIcon;
    }

    #region Component references
    [SerializeField] private UILabel SetName;
    [SerializeField] private GameObject SetIndicator;
    #endregion

    [SerializeField] private List<CollectionEquipSetEquipSlot> EquipSlotList;
    [SerializeField] private GameObject ItemIconPrefab;

    /// <summary>
    /// Zero means no set has been taken yet; the SetId of the first added item fixes it.
    /// </summary>
    [HideInInspector]
    public int ItemSetId;
    /// <summary>
    /// Next pool index for items with SetId 0; it only advances in the non-set branch of AddItem.
    /// </summary>
    private int itemIconIterationIndex;

    /// <summary>
    /// Item ids already shown, used to skip duplicates.
    /// </summary>
    private List<int> ItemIdList = new List<int>();
    private List<ItemIconUI> ItemIconList = new List<ItemIconUI>();

    /// <summary>
    /// True while the non-set branch still has a pooled icon left; with 4 slots it turns false
    /// after the fourth such item.
    /// </summary>
    public bool HasSpace
    {
        get
        {
            return this.itemIconIterationIndex < this.EquipSlotList.Count;
        }
    }

    /// <summary>
    /// Icons are emptied and hidden, not destroyed, so the pool that was built once is reused after
    /// a reset.
    /// </summary>
    public void Reset()
    {
        this.ItemSetId = 0;
        this.itemIconIterationIndex = 0;
        this.ItemIdList.Clear();

        for (int i = 0; i < this.ItemIconList.Count; i++)
        {
            this.ItemIconList[i].InitEmpty();
            this.ItemIconList[i].gameObject.SetActive(false);
        }

        this.SetName.gameObject.SetActive(false);
        this.SetIndicator.gameObject.SetActive(false);
    }

    private void BuildItemIconList( )
    {
        for ( int i = 0; i < this.EquipSlotList.Count; i++ )
        {
            // One icon per slot, in the same order as EquipSlotList, so ItemIconList[i] is the
            // icon of slot i.
            this.EquipSlotList[i].ItemIcon = NGUIService.AddChild<ItemIconUI>(this.EquipSlotList[i].ItemIconPos, this.ItemIconPrefab );
            // The handler is addressed by method name, so renaming EquipItemClicked would stop
            // clicks from reaching it.
            this.EquipSlotList[i].ItemIcon.AddClickHandler(this, "EquipItemClicked");
            // Lets a drag that begins on an icon scroll the enclosing scroll view.
            this.EquipSlotList[i].ItemIcon.gameObject.AddComponent<UIDragScrollView>();
            this.EquipSlotList[i].ItemIcon.InitEmpty();
            this.EquipSlotList[i].ItemIcon.gameObject.SetActive(false);
            this.ItemIconList.Add(this.EquipSlotList[i].ItemIcon);
        }
    }

    public void AddItem(ItemData itemData)
    {
        // Build item icon pool
        if ( this.ItemIconList.Count <= 0 )
        {
            this.BuildItemIconList();
        }

        // A duplicate id returns before set info or icons are touched.
        if (this.ItemIdList.Contains(itemData.ItemId))
        {
            return;
        }

        this.ItemIdList.Add(itemData.ItemId);

        // Runs before placement so the set label reflects this item's set.
        this.InitSetInfo(itemData);

        // Place the item icon into the corresponding slot.
        if (itemData.SetId != 0)
        {
            // Every slot whose Slot equals the item's slot gets the icon; if no slot matches,
            // nothing is shown.
            for (int i = 0; i < this.EquipSlotList.Count; i++)
            {
                if (itemData.ItemSlot == this.EquipSlotList[i].Slot)
                {
                    this.SetItemIcon(this.EquipSlotList[i].ItemIcon, itemData);
                }
            }
        }   // Add the item icon into any unused slot.
        else
        {
            // The post-increment takes the current index and then moves on; callers need HasSpace
            // to be true here, or the list index is out of range.
            var temp = this.ItemIconList[this.itemIconIterationIndex++];
            this.SetItemIcon(temp, itemData);
        }
    }

    private void InitSetInfo(ItemData itemData)
    {
        // Example: the first item has SetId 12, so ItemSetId becomes 12; a later item with SetId
        // 12 passes, while one with SetId 15 logs an error and returns.
        if (this.ItemSetId == 0)
        {
            this.ItemSetId = itemData.SetId;
        }
        else if (this.ItemSetId != itemData.SetId)
        {
            // Setup faied.
            Debug.LogError("Item set info is not correct!");
            return;
        }

        // When no set record is found, the name and the indicator stay hidden.
        ItemSetData collectionEquipSetData = ItemSetRepository.Instance.Find(this.ItemSetId);
        this.SetName.gameObject.SetActive(collectionEquipSetData != null);
        this.SetIndicator.SetActive(collectionEquipSetData != null);
        if (collectionEquipSetData != null)
        {
            this.SetName.text = collectionEquipSetData.SetName;
        }
    }

    private void SetItemIcon(ItemIconUI itemIcon, ItemData itemData)
    {
        itemIcon.gameObject.SetActive(true);

        // Only the grade, icon name and local name come from the item; the other arguments are
        // fixed.
        itemIcon.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, false, 0, false, string.Empty, true);
        itemIcon.DisplayEquipOriginGachaEffect(itemData);
        // Produces names such as item_6_1042_0; EquipItemClicked reads the third
        // underscore-separated field as the item id.
        itemIcon.gameObject.name = string.Format("item_{0}_{1}_{2}", 6, itemData.ItemId, 0);
        GameDataUtility.SetItemIconEquipmentOwnedState(itemIcon, itemData.ItemId);
    }

    public void EquipItemClicked()
    {
        // The touched object is the icon itself, named by SetItemIcon.
        string name = UICamera.currentTouch.current.name;
        string[] strTmp = name.Split('_');
        if (name.Length < 2)
        {
            return;
        }

        // For item_6_1042_0, strTmp is [item, 6, 1042, 0], so equipId is 1042.
        int equipId = int.Parse(strTmp[2]);
        SceneManager.Instance.ShowPopup<SceneCollectionEquipInfo>(PopupType.CollectionEquipment,
            popup =>
            {
                popup.Init(equipId);
            }, false);
    }
}
