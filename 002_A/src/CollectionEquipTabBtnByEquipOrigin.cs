/*
 * Drives one item-origin tab under a hero-type group in the equipment collection, with a label, a
 * selected frame and a sort-direction arrow. Buttons coordinate only through MessagingSystem. The
 * hero-type message shows or hides this button by comparing hero types. The origin message marks
 * the matching button selected and sets every button's arrow. Init must run before messages
 * arrive, so that HeroType and OriginType hold the values to compare against; listeners are
 * attached in Awake and detached in OnDestroy only while the messaging singleton is alive.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class CollectionEquipTabBtnByEquipOrigin : MonoBehaviour
{
    #region Component references
    [SerializeField] private UILabel EquipmentOriginType;
    [SerializeField] private GameObject SelectedFrame;
    [SerializeField] private UISprite SortDirection; 
    #endregion

    /// <summary>
    /// Set from the last origin message; OnSelected uses it to decide whether a tap flips the sort.
    /// </summary>
    private bool IsSelected = false;

    private HeroTypes HeroType;
    private ItemOrigin OriginType;
    private bool SortDescending = true;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener( typeof( CollectionEquipTabHeroTypeSelectedMessage ), this.HandleCollectionEquipTabHeroTypeSelectedMessage );
        MessagingSystem.Instance.AttachListener( typeof( CollectionEquipTabItemOriginSelectedMessage ), this.HandleCollectionEquipTabItemOriginSelectedMessage );
    }

    private void OnDestroy()
    {
        if ( SingletonAsComponent<MessagingSystem>.IsAlive )
        {
            MessagingSystem.Instance.DetachListener( typeof( CollectionEquipTabHeroTypeSelectedMessage ), this.HandleCollectionEquipTabHeroTypeSelectedMessage );
            MessagingSystem.Instance.DetachListener( typeof( CollectionEquipTabItemOriginSelectedMessage ), this.HandleCollectionEquipTabItemOriginSelectedMessage );
        }
    }

    private bool HandleCollectionEquipTabHeroTypeSelectedMessage( BaseMessage msg )
    {
        CollectionEquipTabHeroTypeSelectedMessage message = msg as CollectionEquipTabHeroTypeSelectedMessage;
        if ( message != null )
        {
            // Only the buttons belonging to the chosen hero type stay visible.
            this.gameObject.SetActive( this.HeroType == message.HeroType );
            return true;
        }

        return false;
    }

    private bool HandleCollectionEquipTabItemOriginSelectedMessage( BaseMessage msg )
    {
        CollectionEquipTabItemOriginSelectedMessage message = msg as CollectionEquipTabItemOriginSelectedMessage;
        if ( message != null )
        {
            this.IsSelected = this.OriginType == message.originType;
            this.SelectedFrame.SetActive(this.IsSelected);
            // Unselected buttons reset to descending, while the selected one takes the direction
            // carried by the message.
            this.SetSortDirection(!this.IsSelected || message.sortDescending);
            return true;
        }
        
        return false;
    }

    public void Init(HeroTypes heroType, ItemOrigin origin, bool sortDescending)
    {
        this.HeroType = heroType;
        this.OriginType = origin;
        // The origin text is inserted into text template 31001.
        this.EquipmentOriginType.text = GameData.UITextRepository.Instance.GetText(31001, this.GetEquipmentOriginTypeTextId(origin));
        this.SelectedFrame.SetActive(false);
        this.SetSortDirection(sortDescending);
    }

    public void OnSelected()
    {
        // Worked cases: a tap on an unselected button sends true (descending); on the selected
        // descending button it sends false (ascending); on the selected ascending button it sends
        // true again.
        MessagingSystem.Instance.TriggerMessage(new CollectionEquipTabItemOriginSelectedMessage(this.OriginType, !this.IsSelected || !this.SortDescending));
    }

    private void SetSortDirection(bool sortDescending)
    {
        this.SortDescending = sortDescending;
        // Descending shows the sprite unflipped; ascending flips it vertically.
        this.SortDirection.flip = this.SortDescending ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
    }

    private string GetEquipmentOriginTypeTextId(ItemOrigin type)
    {
        // Origins outside the four cases keep text id 0.
        int textId = 0;
        switch (type)
        {
            case ItemOrigin.JewelDungeon:
                textId = 31002;
                break;
            case ItemOrigin.Raid:
                textId = 31003;
                break;
            case ItemOrigin.PvEStage:
                textId = 31004;
                break;
            case ItemOrigin.Mileage:
                textId = 31005;
                break;
        }

        return GameData.UITextRepository.Instance.GetText(textId);
    }
}
