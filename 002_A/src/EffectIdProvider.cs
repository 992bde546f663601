/// <summary>
/// Hands out increasing effect ids from a single lazily created instance; NextId returns 1 on its
/// first call, then 2, 3 and so on.
/// </summary>
internal class EffectIdProvider
{
    public const int InvalidId = -1;

    private int lastEffectId;

    private EffectIdProvider()
    {
        lastEffectId = 0;
    }

    public int NextId()
    {
        lastEffectId = lastEffectId + 1;
        return lastEffectId;
    }

    public static EffectIdProvider Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    class Nested
    {
        internal static readonly EffectIdProvider instance = new EffectIdProvider();
    }
}
