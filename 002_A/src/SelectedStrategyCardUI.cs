/*
 * Shows the two selected strategy card slots. Awake places one hidden card under each slot
 * position and listens for SetSelectedStrategyCardMessage, which fills or clears one slot. Init
 * sets the match type and the starting cards. When the object is disabled in PvE or Chase, the two
 * slot card ids are saved to the player.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class SelectedStrategyCardUI : MonoBehaviour
{
    [SerializeField]
    private GameObject[] StrategyCardSlotPos;
    
    [SerializeField]
    private GameObject StrategyCardPrefab;
    
    private List<TeamCompareCardListUnit> StrategyCardSlot = new List<TeamCompareCardListUnit>();
    
    /// <summary>
    /// Set by Init and read by OnDisable to decide whether the cards are saved.
    /// </summary>
    private MatchTypes matchType;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(SetSelectedStrategyCardMessage), HandleSetSelectedStrategyCardMessage);
        
        // Fewer than two positions shows a popup, but setup still continues with the positions
        // there are.
        if (StrategyCardSlotPos.Length < 2)
        {
            SceneManager.Instance.ShowConfirmPopup(10004,
                string.Empty,
                string.Empty);
        }
        
        // Only instances that carry the list unit component are added, so StrategyCardSlot can end
        // up shorter than StrategyCardSlotPos.
        for (var i = 0; i < StrategyCardSlotPos.Length; ++i)
        {
            var card = NGUITools.AddChild(StrategyCardSlotPos[i], StrategyCardPrefab);
            if (card != null)
            {
                var strategyCardUi = card.GetComponent<TeamCompareCardListUnit>();
                if (strategyCardUi != null)
                {
                    strategyCardUi.gameObject.SetActive(false);
                    StrategyCardSlot.Add(strategyCardUi);
                }
            }
        }
    }

    private void OnDisable()
    {
        if (matchType == MatchTypes.PvE || matchType == MatchTypes.Chase)
        {
            // While the "strategycard_hardcode" tutorial meta is active, the per-slot client
            // strings are not written, but the deck below is still handed to the player.
            if ( TutorialManager.Instance.IsMetaActive("strategycard_hardcode") == false )
            {
                for (var i = 0; i < 2; ++i)
                {
                    // Writes keys "pvecard_0" and "pvecard_1"; an empty slot is saved as "0".
                    GamePlayer.Instance.SetClientStringData("pvecard_" + i, GetCardId(i).ToString());
                }
            }
            
            var cardDeck = new List<int>();
            // Always sends exactly two ids, using 0 for any slot with no card.
            for (var i = 0; i < 2; ++i)
            {
                cardDeck.Add(GetCardId(i));
            }
            
            GamePlayer.Instance.SetStrategyCardForPve(cardDeck);
        }
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SetSelectedStrategyCardMessage), HandleSetSelectedStrategyCardMessage);
        }
    }

    public void Init(MatchTypes matchType, IEnumerable<int> cardDecks)
    {
        this.matchType = matchType;
        
        // With a non-null sequence, cards fill slots in order from 0 and any slot it does not
        // reach keeps its earlier card; with null, both slots are cleared.
        if (cardDecks != null )
        {
            var index = 0;
            foreach (var cardId in cardDecks)
            {
                SetCard(index++, cardId);
            }
            return;
        }
        
        SetCard(0, 0);
        SetCard(1, 0);
    }

    public int GetCardId(int slot)
    {
        // Returns 0 for any slot index at or beyond the number of built slots.
        if (StrategyCardSlot.Count <= slot)
        {
            return 0;
        }
        else
        {
            return StrategyCardSlot[slot].CardId;
        }
    }

    // 전략카드
    private void SetCard(int slot, int cardId)
    {
        SetCard(slot, cardId, true);
    }

    private void SetCard(int slot, int cardId, bool isAvailable)
    {
        // Setting any card requires at least two slots; otherwise only the popup is shown.
        if (StrategyCardSlot.Count < 2)
        {
            SceneManager.Instance.ShowConfirmPopup(10004,
                string.Empty,
                string.Empty);
            
            return;
        }

        // 비어있는 카드 처리.
        if (cardId == 0)
        {
            StrategyCardSlot[slot].Init(0, null);
            StrategyCardSlot[slot].gameObject.SetActive(false);
            return;
        }

        // An unavailable card leaves the slot exactly as it was.
        if (isAvailable == true)
        {
            StrategyCardSlot[slot].Init(cardId, null);
            StrategyCardSlot[slot].gameObject.SetActive(true);
        }
        else
        {
            //리스트에서 안되는 카드면, 카드 세팅이 되지 않도록.
        }
    }

    /// <summary>
    /// Returns true only when the message is the card-selection type.
    /// </summary>
    private bool HandleSetSelectedStrategyCardMessage(BaseMessage message)
    {
        SetSelectedStrategyCardMessage setStrategyMessage = message as SetSelectedStrategyCardMessage;
        if (setStrategyMessage != null)
        {
            SetCard(setStrategyMessage.currentSlot, setStrategyMessage.CardId, setStrategyMessage.IsAvailable);

            return true;
        }

        return false;
    }
}
