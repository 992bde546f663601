/*
 * Holds one battle side built from a TeamSetting. It copies identity fields from the setting,
 * keeps heroes keyed by id, and keeps slot, position and counter collections. The constructor
 * creates those collections empty and then passes the formation and its front, rear and common
 * buffs to AddFormation. ActiveMembers, ReserveMembers and ReadyMembers filter the hero map
 * lazily, so each enumeration sees the current death and Dyingable state. Several properties hand
 * out the internal collections themselves, so callers that change them change the team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

namespace Battle {

    public partial class Team {
        public static int MaxMembers = 5;

        private Dictionary<FormationBuffPositionType, int> positionByPositionType;
        private Dictionary<int, Hero2> allHeroes;
        private List<Card> orderedHeroes;
        private Dictionary<int, int> positionCounts;
        private Dictionary<int, List<int>> ordersByPosition;
        private Dictionary<int, int> actionIndexByHeroId;
        private Hero2 teamInvoker;

        public Team(TeamSetting setting) {
            if (setting == null)
                throw new ArgumentNullException("setting");

            this.Id = setting.TeamId;
            this.AccountId = setting.AccountId;
            this.Name = setting.TeamName;

            this.InitialTarget = setting.InitialTarget;
            this.InitialOrder = setting.InitialOrder;

            this.allHeroes = new Dictionary<int, Hero2>();
            this.orderedHeroes = new List<Card>();
            this.positionCounts = new Dictionary<int, int>();
            this.ordersByPosition = new Dictionary<int, List<int>>();
            this.actionIndexByHeroId = new Dictionary<int, int>();

            // Called last, once the id, names, initial settings and every collection above have
            // been set.
            AddFormation(setting.Formation, setting.FormationBuffFront, setting.FormationBuffRear, setting.FormationBuffCommon);
        }

        public int Id {
            get;
            private set;
        }

        public int AccountId {
            get;
            private set;
        }

        public string Name {
            get;
            set;
        }

        public int InitialTarget { get; private set; }
        public HeroOrder InitialOrder { get; private set; }
        public Formation Formation { get; private set; }

        public IEnumerable<int> FormationBuffValues {
            get {
                return this.positionByPositionType.Values;
            }
        }

        public IEnumerable<Hero2> Members {
            get {
                return this.allHeroes.Values;
            }
        }

        public IDictionary<int, Hero2> MemberMap {
            get {
                return this.allHeroes;
            }
        }

        /// <summary>
        /// Sums TotalPower over members and skips null entries. An empty team gives 0, and two
        /// heroes of 300 and 450 give 750.
        /// </summary>
        public int TotalEko {
            get {
                var epSum = 0;
                foreach (var hero in this.Members) {
                    if (hero != null) {
                        epSum += hero.TotalPower;
                    }
                }

                return epSum;
            }
        }

        /// <summary>
        /// Where is deferred, so the result reflects hero state when it is enumerated, not when the
        /// property was read.
        /// </summary>
        public IEnumerable<Hero2> ActiveMembers {
            get {
                return this.Members.Where(h => h != null && !h.IsDead);
            }
        }

        /// <summary>
        /// Alive and not Dyingable, which makes it a subset of both ActiveMembers and ReadyMembers.
        /// </summary>
        public IEnumerable<Hero2> ReserveMembers {
            get {
                return this.Members.Where(h => h != null && !h.IsDead && !h.Dyingable);
            }
        }

        /// <summary>
        /// Excludes Dyingable heroes but, unlike ReserveMembers, keeps dead ones.
        /// </summary>
        public IEnumerable<Hero2> ReadyMembers {
            get {
                return this.Members.Where(h => h != null && !h.Dyingable);
            }
        }

        public Hero2 TeamInvoker {
            get { return this.teamInvoker; }
            set { this.teamInvoker = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding here adds to the team's ordered slots.
        /// </summary>
        public ICollection<Card> Slots {
            get { return this.orderedHeroes; }
        }

        /// <summary>
        /// Exposes positionCounts itself. GroupMembers and Counters likewise expose
        /// ordersByPosition and actionIndexByHeroId directly.
        /// </summary>
        public IDictionary<int, int> SlotIndexes {
            get { return this.positionCounts; }
        }

        public IDictionary<int, List<int>> GroupMembers {
            get { return this.ordersByPosition; }
        }

        public IDictionary<int, int> Counters {
            get { return this.actionIndexByHeroId; }
        }

        /// <summary>
        /// True when every member is null or dead, and also when the team has no members at all.
        /// </summary>
        public bool IsEmpty {
            get {
                return !this.ActiveMembers.Any();
            }
        }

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
                        // TryGetValue leaves count at 0 for a new tag, so the first sighting
                        // stores 1. Two members tagged 7 give {7: 2}, and a tag listed twice on
                        // one member counts twice.
                        counts.TryGetValue(tagId, out count);
                        counts[tagId] = count + 1;
                    }
                }
                return counts;
            }
        }
    }
}
