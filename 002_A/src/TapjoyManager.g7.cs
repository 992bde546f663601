public partial class TapjoyManager
{
    public static partial class FunnelStep
    {
        /// <summary>
        /// The prologue battle begins once the synopsis cartoon ("04_시놉시스카툰") is over, before the
        /// minotaur fight (PrologueRaid, 5).
        /// </summary>
        public const int PrologueBegin = 4;
    }
}
