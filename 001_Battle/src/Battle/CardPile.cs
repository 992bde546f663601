/*
 * Keeps separate draw and discard stacks of cards and a CardMoved event with lock-protected
 * subscription, and reports how many cards remain in the draw stack.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Cards;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public partial class CardPile
	{
		private Stack<Card> drawPile = new Stack<Card> ();
		private Stack<Card> discardPile = new Stack<Card> ();
		private EventHandler<CardEventArgs2> cardMoved;

		public event EventHandler<CardEventArgs2> CardMoved {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				this.cardMoved += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				this.cardMoved -= value;
			}
		}

		public int DrawPileCount {
			get {
				return this.drawPile.Count;
			}
		}
	}

}
