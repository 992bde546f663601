/*
 * Drives one card-colour tab in the strategy card collection. Tapping it broadcasts
 * CollectionCardTabSelectedMessage with the tab's colour, and every tab shows its selected marker
 * only when the colour matches. The listener is attached in Awake and detached in OnDestroy while
 * the messaging singleton is alive.
 */
using VALMEBEX.GameLogic.Cards;
using UnityEngine;

public class CollectionStrategyCardTabBtn : MonoBehaviour
{
    #region Component references
    [SerializeField] private UILabel CardName;
    [SerializeField] private GameObject Selected; 
    #endregion

    private CardColor CardType;

    private bool IsSelected = false;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener( typeof( CollectionCardTabSelectedMessage ), this.HandleCollectionCardTabSelectedMessage );
    }

    private void OnDestroy()
    {
        if ( SingletonAsComponent<MessagingSystem>.IsAlive )
        {
            MessagingSystem.Instance.DetachListener( typeof( CollectionCardTabSelectedMessage ), this.HandleCollectionCardTabSelectedMessage );
        }
    }

    private bool HandleCollectionCardTabSelectedMessage( BaseMessage msg )
    {
        CollectionCardTabSelectedMessage message = msg as CollectionCardTabSelectedMessage;
        if ( message != null )
        {
            this.Selected.SetActive( message.CardType == this.CardType );
            return true;
        }
        
        return false;
    }

    public void Init(CardColor cardType)
    {
        this.CardType = cardType;
        // The colour's text is inserted into text template 31011.
        this.CardName.text = GameData.UITextRepository.Instance.GetText(31011, GameDataUtility.GetCollectionCardTypeText(cardType));

        this.Selected.SetActive(false);
    }

    public void OnSelected()
    {
        MessagingSystem.Instance.TriggerMessage(new CollectionCardTabSelectedMessage(this.CardType));
    }
}
