/*
 * Lists the stages of a card's cast, from uncast to applied, cancelled or fizzled.
 */
namespace VALMEBEX.GameLogic.Cards
{
    public enum CardStatus
    {
        None,
        NotCasted,
        Castable, // can cast 
        Casting,
        Applied,
        Cancelled,
        Fizzled,
    }
}
