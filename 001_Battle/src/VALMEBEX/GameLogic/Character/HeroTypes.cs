/*
 * Classifies heroes by role as bit flags, so one value can hold several roles. Composite members
 * OR the base roles together.
 */
using System;

namespace VALMEBEX.GameLogic.Character
{
    [Flags]
    public enum HeroTypes
    {
        None = 0,
        Tanker = 1<<0,
        Supporter = 1<<1,
        RangeDealer = 1<<2,
        MeleeDealer = 1<<3,
        MagicDealer = 1<<4,
        Dealer = RangeDealer |MeleeDealer | MagicDealer, //28
        PhysicalAttacker = MeleeDealer | RangeDealer, //1000 + 100
        RangeAttacker = RangeDealer | MagicDealer,
        MeleeType = MeleeDealer | Tanker, // 1001
        RangeType = RangeDealer | MagicDealer | Supporter,
        PhysicalType = MeleeDealer | RangeDealer | Tanker,
        /// <summary>
        /// The trailing comments on composites write the value in binary, as 10010 here for 16 | 2
        /// = 18. Dealer (28) and RangeDealerAndSupporter (6) are the exceptions, with decimal
        /// comments.
        /// </summary>
        MagicType = MagicDealer | Supporter, //10010
        RangeDealerAndSupporter = RangeDealer | Supporter, // 6
        /// <summary>
        /// All is 31, the five base roles; HT_ControlType (32) and HT_Special (64) lie outside it.
        /// </summary>
        All = Tanker | Supporter | RangeDealer | MeleeDealer | MagicDealer,

        // Client-only members (item/skill texts): the battle logic does not use them.
        HT_ControlType = 1<<5,
        HT_Special = 1<<6,
    }
}
