/*
 * Holds a set of growth values as plain int properties: levels for hero, equipment, rune and
 * energy, two energy reward times, a used point count, three per-grade change counts and a slot
 * change time. Every property only reads or writes its backing field and defaults to 0. No limits
 * are checked, and no value is computed from another, so keeping related fields consistent is left
 * to whoever sets them.
 */
namespace A
{
    public class GrowthLevelInfo
    {
        private int _HeroLevel = 0;
        public int HeroLevel
        {
            get
            {
                return this._HeroLevel;
            }
            set
            {
                this._HeroLevel = value;
            }
        }

        private int _EquipLevel = 0;
        public int EquipLevel
        {
            get
            {
                return this._EquipLevel;
            }
            set
            {
                this._EquipLevel = value;
            }
        }

        private int _RuneLevel = 0;
        public int RuneLevel
        {
            get
            {
                return this._RuneLevel;
            }
            set
            {
                this._RuneLevel = value;
            }
        }

        private int _EnergyLevel = 0;
        public int EnergyLevel
        {
            get
            {
                return this._EnergyLevel;
            }
            set
            {
                this._EnergyLevel = value;
            }
        }

        /// <summary>
        /// Kept as a raw int; nothing here converts it to a DateTime or relates it to
        /// NextEnergyRewardTime.
        /// </summary>
        private int _EnergyRewardUptime = 0;
        public int EnergyRewardUptime
        {
            get
            {
                return this._EnergyRewardUptime;
            }
            set
            {
                this._EnergyRewardUptime = value;
            }
        }

        private int _NextEnergyRewardTime = 0;
        public int NextEnergyRewardTime
        {
            get
            {
                return this._NextEnergyRewardTime;
            }
            set
            {
                this._NextEnergyRewardTime = value;
            }
        }

        /// <summary>
        /// No check here ties this count to any of the level fields.
        /// </summary>
        private int _UsedPoint = 0;
        public int UsedPoint
        {
            get
            {
                return this._UsedPoint;
            }
            set
            {
                this._UsedPoint = value;
            }
        }

        /// <summary>
        /// One of three parallel counters for grades 1, 2 and 3; another grade would need another
        /// field and property.
        /// </summary>
        private int _Grade1ChangeCount = 0;
        public int Grade1ChangeCount
        {
            get
            {
                return this._Grade1ChangeCount;
            }
            set
            {
                this._Grade1ChangeCount = value;
            }
        }

        private int _Grade2ChangeCount = 0;
        public int Grade2ChangeCount
        {
            get
            {
                return this._Grade2ChangeCount;
            }
            set
            {
                this._Grade2ChangeCount = value;
            }
        }

        private int _Grade3ChangeCount = 0;
        public int Grade3ChangeCount
        {
            get
            {
                return this._Grade3ChangeCount;
            }
            set
            {
                this._Grade3ChangeCount = value;
            }
        }

        /// <summary>
        /// Raw int time value; unlike ClearInfo, this class offers no DateTime conversion through
        /// TimeService.
        /// </summary>
        private int _SlotChangeTime = 0;
        public int SlotChangeTime
        {
            get
            {
                return this._SlotChangeTime;
            }
            set
            {
                this._SlotChangeTime = value;
            }
        }
    }
}
