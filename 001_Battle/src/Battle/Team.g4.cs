using System.Collections.Generic;

namespace Battle {

    public partial class Team {
        /// <summary>
        /// How many members carry each tag (a skin's tag included), counted anew on each read.
        /// </summary>
        public IDictionary<int, int> TagCounter {
            get {
                var counts = new Dictionary<int, int>();
                foreach (Hero2 member in this.Members) {
                    if (member == null)
                        continue;
                    foreach (int tagId in member.TagIds) {
                        int count;
                        counts.TryGetValue(tagId, out count);
                        counts[tagId] = count + 1;
                    }
                }
                return counts;
            }
        }
    }
}
