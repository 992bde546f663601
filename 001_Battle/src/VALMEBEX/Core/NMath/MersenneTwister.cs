/*
 * Holds a shape-test interface, enums for rotation direction and easing transitions, and an
 * MT19937 generator. The generator keeps a 624-word state array and a read index. The constructor
 * fills the state from the seed. Each draw takes the next word and tempers it, and regenerates all
 * 624 words in one pass whenever the index reaches the end. Each public draw consumes exactly one
 * 32-bit word, except that the ranged Next overloads return early without drawing when their range
 * holds one value or none. Call order therefore decides every later result.
 */
using System;

namespace VALMEBEX.Core.NMath {
    public interface IContainable {
        bool Contains(UnityEngine.Vector2 pos);

        bool Intersects(Circle circle);
    }

    enum Rotation
    {
        None,
        Clockwise,
        CounterClockwise
    }

    public enum TransitionType {
        None,
        Linear,
        EaseIn,
        EaseOut,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce
    }
}

namespace VALMEBEX.Core.NMath {
    /// <summary>
    /// MT19937 pseudo random generator (Matsumoto and Nishimura). Battles and replays depend on
    /// its exact sequence for a given seed.
    /// </summary>
    public class MersenneTwister {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0dfU;
        private const uint UpperMask = 0x80000000U;
        private const uint LowerMask = 0x7fffffffU;

        /// <summary>
        /// Generator state. A value of N in mti means the whole array must be regenerated before
        /// the next read.
        /// </summary>
        private readonly uint[] mt = new uint[N];
        private int mti;

        /// <summary>
        /// Uses the reference default seed 5489.
        /// </summary>
        public MersenneTwister() : this(5489) {
        }

        /// <summary>
        /// A negative seed keeps its bit pattern through the uint cast, so -1 becomes 0xFFFFFFFF.
        /// The loop relies on uint arithmetic wrapping modulo 2^32. It leaves mti at 624, so the
        /// first draw regenerates the state.
        /// </summary>
        public MersenneTwister(int seed) {
            this.mt[0] = (uint)seed;
            for (this.mti = 1; this.mti < N; this.mti++) {
                this.mt[this.mti] = 1812433253U * (this.mt[this.mti - 1] ^ (this.mt[this.mti - 1] >> 30)) + (uint)this.mti;
            }
        }

        private uint NextUInt32() {
            uint y;
            // Regeneration runs in three parts. The first 227 entries mix with entries M ahead.
            // The next 396 wrap around with kk + (M - N) and read entries already regenerated. The
            // last entry pairs with mt[0]. The loop order must not change.
            if (this.mti >= N) {
                int kk;
                for (kk = 0; kk < N - M; kk++) {
                    y = (this.mt[kk] & UpperMask) | (this.mt[kk + 1] & LowerMask);
                    // y joins the top bit of one word to the lower 31 bits of the next.
                    // Multiplying by (y & 1) adds MatrixA only when y is odd, with no branch.
                    this.mt[kk] = this.mt[kk + M] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                }
                for (; kk < N - 1; kk++) {
                    y = (this.mt[kk] & UpperMask) | (this.mt[kk + 1] & LowerMask);
                    this.mt[kk] = this.mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                }
                y = (this.mt[N - 1] & UpperMask) | (this.mt[0] & LowerMask);
                this.mt[N - 1] = this.mt[M - 1] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                this.mti = 0;
            }
            y = this.mt[this.mti++];
            // These tempering shifts and masks must stay exactly as written for seeded sequences
            // to match.
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680U;
            y ^= (y << 15) & 0xefc60000U;
            y ^= y >> 18;
            return y;
        }

        /// <summary>
        /// A non-negative int: the 31 upper bits of the next output (genrand_int31).
        /// </summary>
        public int Next() {
            // Dropping the lowest bit fits the value into 0 to int.MaxValue.
            return (int)(this.NextUInt32() >> 1);
        }

        /// <summary>
        /// 0 to maxValue - 1; 0 when maxValue is 0 or less.
        /// </summary>
        public int Next(int maxValue) {
            if (maxValue <= 1) {
                return 0;
            }
            // Dividing by 2^32 maps the word into [0, 1), and truncation then gives 0 to maxValue
            // - 1. For example, word 0x80000000 with maxValue 10 gives 5.
            return (int)(this.NextUInt32() * (1.0 / 4294967296.0) * maxValue);
        }

        /// <summary>
        /// minValue up to maxValue - 1, as System.Random; minValue when the range is empty.
        /// </summary>
        public int Next(int minValue, int maxValue) {
            if (maxValue <= minValue) {
                return minValue;
            }
            // The long cast stops maxValue - minValue from overflowing when the bounds are far
            // apart. For example, with minValue 3, maxValue 7 and word 0xC0000000: 0.75 * 4 = 3,
            // so the result is 6.
            return minValue + (int)(this.NextUInt32() * (1.0 / 4294967296.0) * ((long)maxValue - minValue));
        }

        /// <summary>
        /// A float in the open interval (0, 1) (genrand_real3).
        /// </summary>
        public float NextFloatPositive() {
            // Adding 0.5 before scaling keeps the double strictly above 0; word 0 gives about
            // 1.16e-10.
            return (float)((this.NextUInt32() + 0.5) * (1.0 / 4294967296.0));
        }
    }
}
