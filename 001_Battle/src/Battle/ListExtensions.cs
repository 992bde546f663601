/*
 * Battle helper extensions. One extension yields a team's heroes standing in a given formation
 * position type. The others draw dictionary keys or values at random without end, shuffle a
 * sequence lazily with a supplied Mersenne Twister, or wrap one value as a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;

namespace Battle
{
    public static class FormationQueries
    {
        /// <summary>
        /// Walks slot indices 0 to Capacity - 1 in order and yields the hero at each slot whose
        /// placement matches, so results follow slot order.
        /// </summary>
        public static IEnumerable<Hero2> GetHeroesByPositionType(this Team team, FormationBuffPositionType positionType)
        {
            for (int index = 0; index < team.Formation.Capacity; index++)
            {
                Placement placement = team.Formation.GetPlacement(index);
                if (placement.PositionType == positionType)
                    yield return team.GetHero(index);
            }
        }
    }
    public static class PredicateCache
    {
        private static Predicate<Hero2> cachedPredicate;
    }


#region EnumerableExt
    public static class RandomSelectors
    {
        /// <summary>
        /// Never ends, so callers must bound it, for example with Take. Keys are copied when
        /// enumeration starts. On an empty dictionary the first draw reads list[0] and throws.
        /// </summary>
        public static IEnumerable<T0> FastKey<T0, T1>(this IDictionary<T0, T1> dictionary)
        {
            var random = new System.Random();
            var list = dictionary.Keys.ToList();
            int count = dictionary.Count;
            while (true)
                yield return list[random.Next(count)];
        }

        public static IEnumerable<T1> FastValue<T0, T1>(this IDictionary<T0, T1> dictionary)
        {
            var random = new System.Random();
            var list = dictionary.Values.ToList();
            int count = dictionary.Count;
            while (true)
                yield return list[random.Next(count)];
        }

        /// <summary>
        /// Lazy Fisher-Yates shuffle: each step picks from the not yet yielded tail. Position i is
        /// never read again, so only the displaced element needs moving. The result is
        /// deterministic for a given generator state.
        /// </summary>
        public static IEnumerable<T0> FYShuffle<T0>(this IEnumerable<T0> list, MersenneTwister mt)
        {// shuffle
            var vList = list.ToList();
            for (int i = 0; i < vList.Count; i++)
            {
                int nextIndex = mt.Next(i, vList.Count);
                T0 temp = vList[nextIndex];
                //swap
                vList[nextIndex] = vList[i];
                yield return temp;
            }
        }

        public static IEnumerable<T0> Once<T0>(T0 value)
        {
            yield return value;
        }
    }
#endregion
}
