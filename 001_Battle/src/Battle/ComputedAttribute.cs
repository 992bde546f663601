namespace Battle
{
    /// <summary>
    /// Marks a property computed from the others; it is never a column (always paired with SQLite's Ignore).
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class ComputedAttribute : System.Attribute
    {
    }
}
