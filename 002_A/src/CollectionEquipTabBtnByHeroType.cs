/*
 * Drives one hero-type header in the equipment collection tree, showing a class icon, a coloured
 * class name and folded or expanded arrows. Tapping it broadcasts the hero type. Every header
 * receives the message, expands only if its type matches, and folds otherwise. The listener lives
 * from Awake to OnDestroy, and detaching is skipped once the messaging singleton is gone.
 */
using VALMEBEX.GameLogic.Character;
using UnityEngine;

public class CollectionEquipTabBtnByHeroType : MonoBehaviour
{
    #region Component References
    [SerializeField] private GameObject FoldedArrow;
    [SerializeField] private GameObject ExpandedArrow;
    [SerializeField] private UISprite ClassIcon;
    [SerializeField] private UILabel ClassName;    
    #endregion

    private HeroTypes HeroType;

    /// <summary>
    /// Reads the arrow's activeInHierarchy, so it is false whenever the header or any parent is
    /// inactive.
    /// </summary>
    public bool IsExpanded
    {
        get
        {
            return this.ExpandedArrow.activeInHierarchy;
        }
    }

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener( typeof( CollectionEquipTabHeroTypeSelectedMessage ), this.HandleCollectionEquipTabHeroTypeSelectedMessage );
    }

    private void OnDestroy()
    {
        if ( SingletonAsComponent<MessagingSystem>.IsAlive )
        {
            MessagingSystem.Instance.DetachListener( typeof( CollectionEquipTabHeroTypeSelectedMessage ), this.HandleCollectionEquipTabHeroTypeSelectedMessage );
        }
    }

    private bool HandleCollectionEquipTabHeroTypeSelectedMessage( BaseMessage msg)
    {
        CollectionEquipTabHeroTypeSelectedMessage message = msg as CollectionEquipTabHeroTypeSelectedMessage;
        if ( message != null )
        {
            this.FoldedArrow.SetActive(this.HeroType != message.HeroType);
            this.ExpandedArrow.SetActive(this.HeroType == message.HeroType);

            return true;
        }

        return false;
    }

    public void Init( HeroTypes heroType )
    {
        this.HeroType = heroType;
        NGUIService.SetHeroClassUISprite(this.ClassIcon, heroType, true);
        // The localized class string is wrapped in a colour tag and closed with [-], which ends
        // the colour in NGUI markup.
        this.ClassName.text = GameDataUtility.GetItemHeroTypeColorTag(heroType) + GameData.UITextRepository.Instance.GetText(31001, GameDataUtility.GetHeroTypeString(heroType)) + "[-]";

        // The header starts folded until a message selects its type.
        this.FoldedArrow.SetActive(true);
        this.ExpandedArrow.SetActive(false);
    }

    public void OnSelected()
    {
        MessagingSystem.Instance.TriggerMessage(new CollectionEquipTabHeroTypeSelectedMessage(this.HeroType));
    }
}
