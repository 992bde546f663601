/*
 * Holds one row of hero stats, keyed by the three-part combination of HeroId, Grade and stat_type.
 * GetHashCode folds that key into one int, IsValid is derived from that hash, and both are marked
 * so they are not stored as columns. The enum indexer lets callers read or write any stat through
 * a HeroStatTypes value instead of naming the property.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    public class HeroStatTableCSV : ISQLiteData
    {
        public HeroStatTableCSV() { return; }

        /// <summary>
        /// HeroId, Grade and stat_type together form the composite key, so a hero has one row per
        /// grade and stat_type pair.
        /// </summary>
        [CompositePrimaryKey]
        public int HeroId { get; set; }
        
        public string Name { get; set; }

        [CompositePrimaryKey]
        public int Grade { get; set; }

        [CompositePrimaryKey]
        public  int stat_type { get; set; }

        /// <summary>
        /// IsValid is false whenever the combined key hash is zero, and it is recomputed on every
        /// read from the current key values.
        /// </summary>
        [SQLite.Ignore]
        [Computed]
        public bool IsValid { get { return GetHashCode() != 0; } }
        
        public long MaxHitPoint { get; set; }
        public int MaxMana { get; set; }
        public int Armor { get; set; }
        public int MagicResist { get; set; }
        public float CriticalChance { get; set; }
        public float CriticalPower { get; set; }
        public float EvadeChance { get; set; }
        public float PhysicalAttack { get; set; }
        public float MagicAttack { get; set; }
        
        public float BodyRadius { get; set; }
        public float MaxSpeed { get; set; }
        public int MaxRotation { get; set; }
        public float AttackSpeed { get; set; }

        public override int GetHashCode() { return HashKeyGenerator(HeroId, Grade, stat_type); }
        /// <summary>
        /// Seeds at 0, then for each key multiplies by 397 and XORs in the value. int.GetHashCode
        /// returns the value itself, and overflow wraps. For id 1, grade 2 and stat_type 3 the
        /// steps are 1, then 397 ^ 2 = 399, then 158403 ^ 3 = 158400.
        /// </summary>
        public static int HashKeyGenerator(int id, int grade, int stat_type)
        {
            int hashCode = 0;
            hashCode = (hashCode * 397) ^ id.GetHashCode();
            hashCode = (hashCode * 397) ^ grade.GetHashCode();
            hashCode = (hashCode * 397) ^ stat_type.GetHashCode();
            return hashCode;
        }

        [Computed]
        [SQLite.Ignore]
        public float this[HeroStatTypes statType] // Support for enum [case statTypes ...]
        {
            get
            {
                // Every stat is returned as a float, so the long and int stats are converted. Any
                // enum value not listed here reads as 0.
                switch (statType)
                {
                    case HeroStatTypes.MaxHitPoint: return MaxHitPoint; 
                    case HeroStatTypes.MaxMana: return MaxMana;
                    case HeroStatTypes.Armor: return Armor;
                    case HeroStatTypes.MagicResist: return MagicResist;
                    case HeroStatTypes.CriticalChance: return CriticalChance;
                    case HeroStatTypes.CriticalPower: return CriticalPower;
                    case HeroStatTypes.EvadeChance: return EvadeChance;
                    case HeroStatTypes.PhysicalAttack: return PhysicalAttack;
                    case HeroStatTypes.MagicAttack: return MagicAttack;

                    case HeroStatTypes.BodyRadius: return BodyRadius;
                    case HeroStatTypes.MaxSpeed: return MaxSpeed;
                    case HeroStatTypes.MaxRotation: return MaxRotation;
                    case HeroStatTypes.AttackSpeed: return AttackSpeed;

                    default: return 0;
                }
            }
            set
            {
                // Integer stats are cast from the float, which truncates toward zero, so writing
                // 12.7 to Armor stores 12. Enum values not listed here are silently ignored.
                switch (statType)
                {
                    case HeroStatTypes.MaxHitPoint: MaxHitPoint = (long) value; break;
                    case HeroStatTypes.MaxMana: MaxMana = (int)value; break;
                    case HeroStatTypes.Armor: Armor = (int)value; break;
                    case HeroStatTypes.MagicResist: MagicResist = (int)value; break;
                    case HeroStatTypes.CriticalChance: CriticalChance = value; break;
                    case HeroStatTypes.CriticalPower: CriticalPower = value; break;
                    case HeroStatTypes.EvadeChance: EvadeChance = value; break;

                    case HeroStatTypes.PhysicalAttack: PhysicalAttack = value; break;
                    case HeroStatTypes.MagicAttack: MagicAttack = value; break;

                    case HeroStatTypes.BodyRadius: BodyRadius = value; break;
                    case HeroStatTypes.MaxSpeed: MaxSpeed = value; break;
                    case HeroStatTypes.MaxRotation: MaxRotation = (int)value; break;
                    case HeroStatTypes.AttackSpeed: AttackSpeed = value; break;

                }
            }
        }
    }
}
