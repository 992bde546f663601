/*
 * Standing orders for a hero: defensive, aggressive or never evade, besides None.
 */
namespace VALMEBEX.GameLogic.Character
{
    public enum HeroOrder
    {
        None,
        Defensive,
        Aggressive,
        DoNotEvade,
    }
}
