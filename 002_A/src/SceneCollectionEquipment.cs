/*
 * Lists equipment on the collection screen by hero class and item origin. Start builds tab buttons
 * from the collection rows returned by FindBy(1) and then announces Tanker as the selected class.
 * Selection travels as messages: the class message stores the class and sends an origin message
 * for JewelDungeon; the origin message stores the origin and rebuilds the list; the refresh
 * message rebuilds it with the last sort direction. Init groups the items into pooled set rows.
 * Update repositions the tab grid whenever a class tab is expanded or collapsed. Clicking an
 * equipment entry opens the SceneCollectionEquipInfo popup for the id encoded in that entry's
 * name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Sent when a hero class tab is chosen; the handler follows up by selecting the JewelDungeon origin.
/// </summary>
public class CollectionEquipTabHeroTypeSelectedMessage : BaseMessage
{
    public HeroTypes HeroType;
    public CollectionEquipTabHeroTypeSelectedMessage(HeroTypes type)
    {
        this.HeroType = type;
    }
}

public class CollectionEquipTabItemOriginSelectedMessage : BaseMessage
{
    /// <summary>
    /// Descending unless the sender asks otherwise.
    /// </summary>
    public ItemOrigin originType;
    public bool sortDescending;

    public CollectionEquipTabItemOriginSelectedMessage(ItemOrigin type, bool sortDescending = true)
    {
        originType = type;
        this.sortDescending = sortDescending;
    }
}

/// <summary>
/// Carries no data; its handler reuses the last sort direction.
/// </summary>
public class CollectionEquipRefreshMessage : BaseMessage
{
    public CollectionEquipRefreshMessage()
    {
    }
}

public partial class SceneCollectionEquipment : MonoBehaviour
{
    [SerializeField] private UIScrollView TabButtonScrollView;
    [SerializeField] private UIGrid TabButtonGrid;
    [SerializeField] private UIScrollView EquipmentScrollView;
    [SerializeField] private UITable EquipmentTable;
    [SerializeField] private UISprite ClassIcon;
    [SerializeField] private UILabel Title;
    [SerializeField] private UILabel Description;
    [SerializeField] private GameObject TabButtonHeroTypesPrefab;
    [SerializeField] private GameObject TabButtonEquipmentOriginPrefab;
    [SerializeField] private GameObject EquipSetGroupPrefab;
    [SerializeField] private GameObject ItemIconUIPrefab;

    /// <summary>
    /// Together with currentItemRarityType, selects the collection row in Init. Both fields are set
    /// only by the message handlers.
    /// </summary>
    private HeroTypes currentHeroClass;
    private ItemOrigin currentItemRarityType;
    /// <summary>
    /// Bitmask of which class tabs were expanded the last time Update ran.
    /// </summary>
    private int heroTypeTabVisibility = 0;
    public List<int> EquipmentHold;
    public List<int> EquipmentDeleted;

    /// <summary>
    /// One class tab per HeroType, taken from the first collection row for that class.
    /// </summary>
    private Dictionary<HeroTypes, CollectionEquipTabBtnByHeroType> TabButtonsByHeroType =
        new Dictionary<HeroTypes, CollectionEquipTabBtnByHeroType>();

    /// <summary>
    /// Origin tabs per class, keyed by origin. Collection rows must not repeat a (class, origin)
    /// pair, or Dictionary.Add throws in BuildTabButtons.
    /// </summary>
    private Dictionary<HeroTypes, Dictionary<ItemOrigin, CollectionEquipTabBtnByEquipOrigin>> TabButtonsByItemOrigin =
        new Dictionary<HeroTypes, Dictionary<ItemOrigin, CollectionEquipTabBtnByEquipOrigin>>();

    /// <summary>
    /// Pooled set rows; only the first `used` entries are active after Init.
    /// </summary>
    private List<CollectionEquipSetGroupUnit> ItemList = new List<CollectionEquipSetGroupUnit>();
    private bool currentSortDirectionDescending = true;

    private void Awake()
    {
        // Listeners are attached in Awake so that they already exist when Start sends the first
        // class message.
        MessagingSystem.Instance.AttachListener(typeof(CollectionEquipTabHeroTypeSelectedMessage),
            HandleCollectionEquipTabHeroTypeSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(CollectionEquipTabItemOriginSelectedMessage),
            HandleCollectionEquipTabItemOriginSelectedMessage);
        MessagingSystem.Instance.AttachListener(typeof(CollectionEquipRefreshMessage),
            HandleCollectionEquipRefreshMessage);
    }

    private void OnDestroy()
    {
        if (true == SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(CollectionEquipTabHeroTypeSelectedMessage),
                HandleCollectionEquipTabHeroTypeSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(CollectionEquipTabItemOriginSelectedMessage),
                HandleCollectionEquipTabItemOriginSelectedMessage);
            MessagingSystem.Instance.DetachListener(typeof(CollectionEquipRefreshMessage),
                HandleCollectionEquipRefreshMessage);
        }
    }

    /// <summary>
    /// Returns false when the message is of another type, leaving it unhandled.
    /// </summary>
    private bool HandleCollectionEquipTabHeroTypeSelectedMessage(BaseMessage msg)
    {
        var collectionEquipTabHeroTypeSelectedMessage = msg as CollectionEquipTabHeroTypeSelectedMessage;
        if (collectionEquipTabHeroTypeSelectedMessage != null)
        {
            this.currentHeroClass = collectionEquipTabHeroTypeSelectedMessage.HeroType;
            // A class change always resets the origin to the first (JewelDungeon), so the list never mixes the new
            // class with the old origin.
            MessagingSystem.Instance.TriggerMessage(new CollectionEquipTabItemOriginSelectedMessage(ItemOrigin.JewelDungeon));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Passes the message's sort direction to Init, which also stores it for later refreshes.
    /// </summary>
    private bool HandleCollectionEquipTabItemOriginSelectedMessage(BaseMessage msg)
    {
        var collectionEquipTabItemRarityTypeMessage = msg as CollectionEquipTabItemOriginSelectedMessage;
        if (collectionEquipTabItemRarityTypeMessage != null)
        {
            currentItemRarityType = collectionEquipTabItemRarityTypeMessage.originType;
            Init(collectionEquipTabItemRarityTypeMessage.sortDescending);
            return true;
        }

        return false;
    }

    private bool HandleCollectionEquipRefreshMessage(BaseMessage msg)
    {
        Init(currentSortDirectionDescending);
        return true;
    }

    // Use this for initialization
    void Start()
    {
        BuildTabButtons();

        // Sent after the tabs exist so the first list draw has buttons to match. Tanker is the
        // starting class.
        MessagingSystem.Instance.TriggerMessage(new CollectionEquipTabHeroTypeSelectedMessage(HeroTypes.Tanker));
    }

    // Update is called once per frame
    void Update()
    {
        // Gives each class tab one bit, in dictionary enumeration order; the bit index is masked
        // with 31, so a 33rd tab would wrap onto bit 0. With tabs 0 and 2 expanded, the mask is 1
        // + 4 = 5. The grid is repositioned only when the mask changes.
        int visibility = 0;
        int bit = 0;
        foreach (var tabButton in TabButtonsByHeroType)
        {
            visibility += (tabButton.Value.IsExpanded ? 1 : 0) << (bit++ & 31);
        }

        if (visibility != this.heroTypeTabVisibility)
        {
            this.TabButtonGrid.Reposition();
            this.heroTypeTabVisibility = visibility;
        }
    }

    void BuildTabButtons()
    {
        IEnumerable<CollectionCSVEx> collections =
            Assets.GameClient.Script.Data.DataRepository.CollectionRepository.Instance.FindBy(1);
        foreach (var collection in collections)
        {
            // HeroType Button
            if (!TabButtonsByHeroType.ContainsKey(collection.HeroType))
            {
                // If AddChild returns null, that class gets no tab and the row's origin button is
                // still created.
                var tabButton =
                    NGUIService.AddChild<CollectionEquipTabBtnByHeroType>(TabButtonGrid.gameObject,
                        TabButtonHeroTypesPrefab);
                if (null != tabButton)
                {
                    tabButton.Init(collection.HeroType);
                    TabButtonsByHeroType.Add(collection.HeroType, tabButton);
                }
            }

            // ItemOrigin Button
            var itemRarityButton =
                NGUIService.AddChild<CollectionEquipTabBtnByEquipOrigin>(TabButtonGrid.gameObject,
                    TabButtonEquipmentOriginPrefab);
            if (null != itemRarityButton)
            {
                itemRarityButton.Init(collection.HeroType, collection.EquipOriginType, true);
                if (TabButtonsByItemOrigin.ContainsKey(collection.HeroType))
                {
                    TabButtonsByItemOrigin[collection.HeroType].Add(collection.EquipOriginType, itemRarityButton);
                }
                else
                {
                    var newDict = new Dictionary<ItemOrigin, CollectionEquipTabBtnByEquipOrigin>();
                    newDict.Add(collection.EquipOriginType, itemRarityButton);
                    TabButtonsByItemOrigin.Add(collection.HeroType, newDict);
                }
            }
        }

        TabButtonScrollView.ResetPosition();
        TabButtonGrid.Reposition();
    }

    #region 세트 부위 선택

    /// <summary>
    /// Splits the touched object's name on '_' and needs at least three parts. The third part is
    /// parsed as the equipment id, so "a_b_1234" opens item 1234. A non-numeric third part makes
    /// int.Parse throw.
    /// </summary>
    public void EquipItemClicked()
    {
        string[] data = UICamera.currentTouch.current.name.Split('_');
        if (data.Length < 3)
            return;

        int equipId = int.Parse(data[2]);
        SceneManager.Instance.ShowPopup<SceneCollectionEquipInfo>(PopupType.CollectionEquipment, delegate(SceneCollectionEquipInfo popup)
        {
            popup.Init(equipId);
        }, false);
    }

    #endregion

    /// <summary>
    /// Lists the current class's equipment of the current origin (the collection row of that pair),
    /// one row a set, sorted by grade in the given direction. Rows are pooled and only hidden.
    /// </summary>
    private void Init(bool sortDescending)
    {
        // Stored so that a refresh message redraws with the same direction.
        this.currentSortDirectionDescending = sortDescending;

        // Takes the first row matching the current class and origin, or null when there is none.
        CollectionCSVEx collection = Assets.GameClient.Script.Data.DataRepository.CollectionRepository.Instance.FindBy(1)
            .Find(c => c.HeroType == this.currentHeroClass && c.EquipOriginType == this.currentItemRarityType);

        NGUIService.SetHeroClassUISprite(this.ClassIcon, this.currentHeroClass, true);
        // With no matching row, the title is empty and the item list below is empty.
        this.Title.text = (collection != null) ? GameData.UITextRepository.Instance.GetText(collection.CollectionCategoryNameTextId) : string.Empty;
        this.Description.text = GetEquipmentOriginDropString(this.currentItemRarityType);

        // Every pooled row is reset and hidden first; `used` then counts the rows brought back
        // into service.
        this.ItemList.ForEach(row => { row.Reset(); row.gameObject.SetActive(false); });
        int used = 0;
        IEnumerable<ItemData> items = (collection != null) ? ItemDataRepository.Instance.FindByCollectionCategory(collection.CollectionCategory, sortDescending) : new List<ItemData>();
        foreach (ItemData item in items)
        {
            // A set item joins its set's row; an item without a set fills the last set-less row while it has space.
            CollectionEquipSetGroupUnit row = this.ItemList.GetRange(0, used).Find(r => (item.SetId != 0) ? r.ItemSetId == item.SetId : (r.ItemSetId == 0 && r.HasSpace));
            if (row == null)
            {
                // The pool grows only when every existing row is already in use.
                if (used == this.ItemList.Count)
                {
                    this.ItemList.Add(NGUIService.AddChild<CollectionEquipSetGroupUnit>(this.EquipmentTable.gameObject, this.EquipSetGroupPrefab));
                }
                row = this.ItemList[used++];
                row.gameObject.SetActive(true);
            }
            row.AddItem(item);
        }

        this.EquipmentTable.Reposition();
        this.EquipmentScrollView.ResetPosition();
    }

    void SetEqupimentGainHistoryData(NetworkHandlerCollectionInfo.Data data)
    {
    }

    /// <summary>
    /// Maps each origin to a drop-source text id; any other origin falls through with id 0.
    /// </summary>
    private string GetEquipmentOriginDropString(ItemOrigin origin)
    {
        var localId = 0;
        switch (origin)
        {
            case ItemOrigin.JewelDungeon:
                localId = 31023;
                break;
            case ItemOrigin.Mileage:
                localId = 31024;
                break;
            case ItemOrigin.Raid:
                localId = 31025;
                break;
            case ItemOrigin.PvEStage:
                localId = 31026;
                break;
            default:
                break;
        }

        return GameData.UITextRepository.Instance.GetText(localId);
    }
}
