/*
 * Carries the card color of the chosen strategy-card tab to message listeners.
 */
using VALMEBEX.GameLogic.Cards;
using UnityEngine;

public class CollectionCardTabSelectedMessage : BaseMessage
{
    public CardColor CardType;

    public CollectionCardTabSelectedMessage(CardColor color)
    {
        CardType = color;
    }
}
