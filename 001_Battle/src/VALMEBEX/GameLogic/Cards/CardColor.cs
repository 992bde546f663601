/*
 * Card colors as bit flags, one bit each, combinable; All sets every bit (~0).
 */
using System;

namespace VALMEBEX.GameLogic.Cards {
    [Flags]
    public enum CardColor {
        None = 0,
        Red = 1,
        Blue = 1 << 1,
        White = 1 << 2,
        Black = 1 << 3,
        Yellow = 1 << 4,
        Green = 1 << 5,
        Gray = 1 << 6,
        All = ~0
    }
}
