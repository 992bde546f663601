/*
 * Drives one hero-class tab in the hero collection, with a class icon and name, optional fold
 * arrows and an optional sort arrow. All tabs listen for CollectionHeroTabSelectedMessage. Each
 * tab marks itself selected when its type matches, and sortable tabs take the message's sort
 * direction. OnSelected builds that message from the tab's own state, so a tap on the active tab
 * flips the order. Attaching in Awake and detaching in OnDestroy bound the listener's lifetime.
 */
using VALMEBEX.GameLogic.Character;
using UnityEngine;

public class CollectionHeroTabBtn : MonoBehaviour
{
    #region Component References
    [SerializeField] private GameObject FoldedArrow;
    [SerializeField] private GameObject ExpandedArrow;
    [SerializeField] private UISprite ClassIcon;
    [SerializeField] private UILabel ClassName;
    [SerializeField] private UILabel ClassNameAll;
    [SerializeField] private GameObject Selected;
    [SerializeField] private UISprite SortDirection; 
    #endregion

    /// <summary>
    /// Set by Init; when false, messages leave SortDescending and the arrow unchanged.
    /// </summary>
    private bool UseSort;
    private HeroTypes HeroType;

    /// <summary>
    /// IsSelected follows the selection in the last tab message.
    /// </summary>
    private bool IsSelected = false;
    private bool SortDescending = true;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener( typeof( CollectionHeroTabSelectedMessage ), this.HandleCollectionHeroTabSelectedMessage );
    }

    private void OnDestroy()
    {
        if ( SingletonAsComponent<MessagingSystem>.IsAlive )
        {
            MessagingSystem.Instance.DetachListener( typeof( CollectionHeroTabSelectedMessage ), this.HandleCollectionHeroTabSelectedMessage );
        }
    }

    private bool HandleCollectionHeroTabSelectedMessage( BaseMessage msg )
    {
        CollectionHeroTabSelectedMessage message = msg as CollectionHeroTabSelectedMessage;
        if ( message != null )
        {
            this.IsSelected = message.HeroType == this.HeroType;
            this.Selected.SetActive( this.IsSelected );
            if (this.UseSort)
            {
                // Every sortable tab takes the direction, not only the selected one.
                this.SortDescending = message.SortDescending;
                this.SortDirection.flip = this.SortDescending ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
            }

            return true;
        }
        
        return false;
    }

    public void Init(HeroTypes heroType, bool showFolderable, bool folded, bool sortable, bool sortDescending)
    {
        this.HeroType = heroType;
        UseSort = sortable;

        NGUIService.SetHeroClassUISprite(this.ClassIcon, heroType, true);
        // The All tab uses its own label and hides ClassName; both labels receive the same text.
        this.ClassName.gameObject.SetActive(heroType != HeroTypes.All);
        this.ClassName.text = GameDataUtility.GetHeroTypeString(heroType);
        this.ClassNameAll.gameObject.SetActive(heroType == HeroTypes.All);
        this.ClassNameAll.text = GameDataUtility.GetHeroTypeString(heroType);
        // Without showFolderable, neither arrow is shown.
        this.FoldedArrow.SetActive(showFolderable && folded);
        this.ExpandedArrow.SetActive(showFolderable && !folded);
        this.Selected.SetActive(false);

        this.SortDirection.gameObject.SetActive(sortable);
        // Init sets the arrow but not SortDescending, which stays true until a message arrives.
        this.SortDirection.flip = sortDescending ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
    }

    public void OnSelected()
    {
        // A tap on the selected tab reverses the sort; a tap on another tab sends descending.
        MessagingSystem.Instance.TriggerMessage(new CollectionHeroTabSelectedMessage(this.HeroType, !this.IsSelected || !this.SortDescending));
    }
}
