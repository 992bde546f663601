/*
 * Immutable event data that pairs a card with a card status; both values are fixed by the
 * constructor.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Cards;
	using System;

	public class CardEventArgs2 : EventArgs
	{
		private CardStatus cardStatus;
		private Card card;

		public CardEventArgs2 (CardStatus cardStatus, Card card)
		{
			// Only the card is checked for null; the status is stored as given.
			if (card == null) {
				throw new ArgumentNullException ("card");
			}
			this.CardStatus = cardStatus;
			this.Card = card;
		}

		public CardStatus CardStatus {
			get {
				return this.cardStatus;
			}
			private set {
				this.cardStatus = value;
			}
		}

		public Card Card {
			get {
				return this.card;
			}
			private set {
				this.card = value;
			}
		}
	}

}
