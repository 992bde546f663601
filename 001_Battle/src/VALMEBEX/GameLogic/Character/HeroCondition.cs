/*
 * Ranks a hero's condition on five steps, Worst to Best, besides None.
 */
namespace VALMEBEX.GameLogic.Character
{
    public enum HeroCondition
    {
        None,
        Worst,
        Bad,
        Average,
        Good,
        Best,
    }
}
