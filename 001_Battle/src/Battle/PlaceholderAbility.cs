/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Battle
{
    internal class PlaceholderAbility
    {
    }
}
