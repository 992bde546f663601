/*
 * Defines plain data holders in the GameData namespace: mutable classes made of private fields
 * behind get/set properties, plus one value-type struct, HeroSkin, with its own equality rules. No
 * property checks, clamps or converts the value it is given, so any int, including negative ones,
 * is stored as is. Classes start with every int at 0 and every string or dictionary at null,
 * because their constructors do nothing. HeroData keeps a skin as five loose ints, and HeroSkin
 * holds the same five values as a unit, but nothing here converts between the two. The League
 * classes nest dictionaries to form a lookup from one int key to another and then to a LeagueHour.
 */
using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// Flat record of one hero's state: identity, progression, three skill levels, five equipment
    /// slots, nine rune slots, condition values and skin values, each in its own field rather than
    /// in arrays or lists. A new instance reports 0 for every int property and null for
    /// GradeUpProgress until a caller assigns them.
    /// </summary>
    public class HeroData
    {
        private int idx;
        private int heroId;
        private int grade;
        private int level;
        private int xp;
        private int skill1Level;
        private int skill2Level;
        private int skill3Level;
        /// <summary>
        /// The equipment slots repeat in groups of three, Idx, Id and Enchant, numbered 1 to 5, and
        /// code that walks the slots has to name each property by its number because there is no
        /// indexer or collection.
        /// </summary>
        private int equipmentIdx1;
        private int equipmentId1;
        private int equipmentEnchant1;
        private int equipmentIdx2;
        private int equipmentId2;
        private int equipmentEnchant2;
        private int equipmentIdx3;
        private int equipmentId3;
        private int equipmentEnchant3;
        private int equipmentIdx4;
        private int equipmentId4;
        private int equipmentEnchant4;
        private int equipmentIdx5;
        private int equipmentId5;
        private int equipmentEnchant5;
        /// <summary>
        /// Nine rune slots, numbered 1 to 9, each holding only an Idx value with no matching Id or
        /// enchant field.
        /// </summary>
        private int runeIdx1;
        private int runeIdx2;
        private int runeIdx3;
        private int runeIdx4;
        private int runeIdx5;
        private int runeIdx6;
        private int runeIdx7;
        private int runeIdx8;
        private int runeIdx9;
        /// <summary>
        /// The only string field in HeroData. It stays null until set, so callers reading
        /// GradeUpProgress on a fresh instance must handle null.
        /// </summary>
        private string gradeUpProgress;
        private int conditionStep;
        private int conditionBuff;
        /// <summary>
        /// The condition fields and the time fields below are plain ints, and nothing here relates
        /// them to each other or to a clock.
        /// </summary>
        private int conditionBuffEndTime;
        private int conditionIdCurrent;
        private int conditionIdNext;
        private int conditionIdPrev;
        private int conditionStartTime;
        /// <summary>
        /// The same five values as the HeroSkin struct's fields, under the same names. Setting
        /// these does not create or update any HeroSkin.
        /// </summary>
        private int skinIdx;
        private int skinId;
        private int skinOptionEnchant1;
        private int skinOptionEnchant2;
        private int skinOptionEnchant3;
        private int heroMakeTime;

        public HeroData()
        {
        }

        public int Idx
        {
            get { return idx; }
            set { idx = value; }
        }

        public int HeroId
        {
            get { return heroId; }
            set { heroId = value; }
        }

        public int Grade
        {
            get { return grade; }
            set { grade = value; }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public int XP
        {
            get { return xp; }
            set { xp = value; }
        }

        public int Skill1_Level
        {
            get { return skill1Level; }
            set { skill1Level = value; }
        }

        public int Skill2_Level
        {
            get { return skill2Level; }
            set { skill2Level = value; }
        }

        public int Skill3_Level
        {
            get { return skill3Level; }
            set { skill3Level = value; }
        }

        public int EquipmentIdx1
        {
            get { return equipmentIdx1; }
            set { equipmentIdx1 = value; }
        }

        public int EquipmentId1
        {
            get { return equipmentId1; }
            set { equipmentId1 = value; }
        }

        public int EquipmentEnchant1
        {
            get { return equipmentEnchant1; }
            set { equipmentEnchant1 = value; }
        }

        public int EquipmentIdx2
        {
            get { return equipmentIdx2; }
            set { equipmentIdx2 = value; }
        }

        public int EquipmentId2
        {
            get { return equipmentId2; }
            set { equipmentId2 = value; }
        }

        public int EquipmentEnchant2
        {
            get { return equipmentEnchant2; }
            set { equipmentEnchant2 = value; }
        }

        public int EquipmentIdx3
        {
            get { return equipmentIdx3; }
            set { equipmentIdx3 = value; }
        }

        public int EquipmentId3
        {
            get { return equipmentId3; }
            set { equipmentId3 = value; }
        }

        public int EquipmentEnchant3
        {
            get { return equipmentEnchant3; }
            set { equipmentEnchant3 = value; }
        }

        public int EquipmentIdx4
        {
            get { return equipmentIdx4; }
            set { equipmentIdx4 = value; }
        }

        public int EquipmentId4
        {
            get { return equipmentId4; }
            set { equipmentId4 = value; }
        }

        public int EquipmentEnchant4
        {
            get { return equipmentEnchant4; }
            set { equipmentEnchant4 = value; }
        }

        public int EquipmentIdx5
        {
            get { return equipmentIdx5; }
            set { equipmentIdx5 = value; }
        }

        public int EquipmentId5
        {
            get { return equipmentId5; }
            set { equipmentId5 = value; }
        }

        public int EquipmentEnchant5
        {
            get { return equipmentEnchant5; }
            set { equipmentEnchant5 = value; }
        }

        public int RuneIdx1
        {
            get { return runeIdx1; }
            set { runeIdx1 = value; }
        }

        public int RuneIdx2
        {
            get { return runeIdx2; }
            set { runeIdx2 = value; }
        }

        public int RuneIdx3
        {
            get { return runeIdx3; }
            set { runeIdx3 = value; }
        }

        public int RuneIdx4
        {
            get { return runeIdx4; }
            set { runeIdx4 = value; }
        }

        public int RuneIdx5
        {
            get { return runeIdx5; }
            set { runeIdx5 = value; }
        }

        public int RuneIdx6
        {
            get { return runeIdx6; }
            set { runeIdx6 = value; }
        }

        public int RuneIdx7
        {
            get { return runeIdx7; }
            set { runeIdx7 = value; }
        }

        public int RuneIdx8
        {
            get { return runeIdx8; }
            set { runeIdx8 = value; }
        }

        public int RuneIdx9
        {
            get { return runeIdx9; }
            set { runeIdx9 = value; }
        }

        public string GradeUpProgress
        {
            get { return gradeUpProgress; }
            set { gradeUpProgress = value; }
        }

        public int ConditionStep
        {
            get { return conditionStep; }
            set { conditionStep = value; }
        }

        public int ConditionBuff
        {
            get { return conditionBuff; }
            set { conditionBuff = value; }
        }

        public int ConditionBuffEndTime
        {
            get { return conditionBuffEndTime; }
            set { conditionBuffEndTime = value; }
        }

        public int ConditionIdCurrent
        {
            get { return conditionIdCurrent; }
            set { conditionIdCurrent = value; }
        }

        public int ConditionIdNext
        {
            get { return conditionIdNext; }
            set { conditionIdNext = value; }
        }

        public int ConditionIdPrev
        {
            get { return conditionIdPrev; }
            set { conditionIdPrev = value; }
        }

        public int ConditionStartTime
        {
            get { return conditionStartTime; }
            set { conditionStartTime = value; }
        }

        public int SkinIdx
        {
            get { return skinIdx; }
            set { skinIdx = value; }
        }

        public int SkinId
        {
            get { return skinId; }
            set { skinId = value; }
        }

        public int SkinOptionEnchant1
        {
            get { return skinOptionEnchant1; }
            set { skinOptionEnchant1 = value; }
        }

        public int SkinOptionEnchant2
        {
            get { return skinOptionEnchant2; }
            set { skinOptionEnchant2 = value; }
        }

        public int SkinOptionEnchant3
        {
            get { return skinOptionEnchant3; }
            set { skinOptionEnchant3 = value; }
        }

        public int HeroMakeTime
        {
            get { return heroMakeTime; }
            set { heroMakeTime = value; }
        }
    }

    public partial struct HeroSkin
    {
        /// <summary>
        /// Mutable value type, so assignment, parameter passing and property getters all hand out
        /// copies, and changing a copy leaves the source unchanged. Two skins count as equal only
        /// when all five fields match.
        /// </summary>
        private int skinIdx;
        private int skinId;
        private int skinOptionEnchant1;
        private int skinOptionEnchant2;
        private int skinOptionEnchant3;

        /// <summary>
        /// The ": this()" call zero-initializes every backing field first, which lets the body
        /// assign through the properties inside a struct constructor. Parameters map in order to
        /// SkinIdx, SkinId and the three option enchants.
        /// </summary>
        public HeroSkin(int skinIdx, int skinId, int optionEnchant1, int optionEnchant2, int optionEnchant3)
            : this()
        {
            this.SkinIdx = skinIdx;
            this.SkinId = skinId;
            this.SkinOptionEnchant1 = optionEnchant1;
            this.SkinOptionEnchant2 = optionEnchant2;
            this.SkinOptionEnchant3 = optionEnchant3;
        }

        /// <summary>
        /// Holds the all-zero skin that Empty returns and that IsSet compares against. It has the
        /// same value as default(HeroSkin), since both have every field at 0.
        /// </summary>
        private static readonly HeroSkin emptySkin = new HeroSkin(0, 0, 0, 0, 0);

        /// <summary>
        /// Returns a copy of emptySkin, because HeroSkin is a struct. A caller that changes fields
        /// on the returned value does not alter the shared empty skin.
        /// </summary>
        public static HeroSkin Empty
        {
            get { return emptySkin; }
        }

        /// <summary>
        /// True when at least one of the five fields is non-zero. For example, new HeroSkin(0, 0,
        /// 0, 0, 2).IsSet is true, while default(HeroSkin).IsSet and new HeroSkin(0, 0, 0, 0,
        /// 0).IsSet are both false.
        /// </summary>
        public bool IsSet
        {
            get { return !this.IsSameAs(Empty); }
        }

        public int SkinIdx
        {
            get { return this.skinIdx; }
            set { this.skinIdx = value; }
        }

        public int SkinId
        {
            get { return this.skinId; }
            set { this.skinId = value; }
        }

        public int SkinOptionEnchant1
        {
            get { return this.skinOptionEnchant1; }
            set { this.skinOptionEnchant1 = value; }
        }

        public int SkinOptionEnchant2
        {
            get { return this.skinOptionEnchant2; }
            set { this.skinOptionEnchant2 = value; }
        }

        public int SkinOptionEnchant3
        {
            get { return this.skinOptionEnchant3; }
            set { this.skinOptionEnchant3 = value; }
        }

        /// <summary>
        /// Value equality through IsSameAs. Null, and any object that is not a boxed HeroSkin, give
        /// false rather than an exception.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is HeroSkin)
            {
                return this.IsSameAs((HeroSkin)obj);
            }
            return false;
        }

        /// <summary>
        /// Uses SkinIdx alone as the hash. This agrees with Equals, because equal skins always
        /// share SkinIdx. Skins that differ only in SkinId or the enchants share a hash but are not
        /// equal, so for example (4, 10, 0, 0, 0) and (4, 11, 0, 0, 0) both hash to 4.
        /// </summary>
        public override int GetHashCode()
        {
            return this.SkinIdx;
        }

        /// <summary>
        /// Compares all five fields with short-circuit &amp;&amp;, so the first mismatch, starting
        /// with SkinIdx, ends the check. Being strongly typed, it avoids the boxing Equals(object)
        /// incurs.
        /// </summary>
        public bool IsSameAs(HeroSkin other)
        {
            return this.SkinIdx == other.SkinIdx && this.SkinId == other.SkinId
                && this.SkinOptionEnchant1 == other.SkinOptionEnchant1
                && this.SkinOptionEnchant2 == other.SkinOptionEnchant2
                && this.SkinOptionEnchant3 == other.SkinOptionEnchant3;
        }
    }

    /// <summary>
    /// Record of one grade-up entry. The dates and progress time are plain ints, and nothing here
    /// checks that EndDate comes after StartDate or how ProgressTime relates to them.
    /// </summary>
    public class GradeUpInfo
    {
        private int gradeUpIdx;
        private int heroIdx;
        private int startDate;
        private int endDate;
        private int progressTime;

        public GradeUpInfo()
        {
        }

        public int GradeUpIdx
        {
            get { return gradeUpIdx; }
            set { gradeUpIdx = value; }
        }

        public int HeroIdx
        {
            get { return heroIdx; }
            set { heroIdx = value; }
        }

        public int StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public int EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        public int ProgressTime
        {
            get { return progressTime; }
            set { progressTime = value; }
        }
    }

    /// <summary>
    /// Pairs a currency type code with an amount. The upper-case property names are what callers
    /// use, while the backing fields use camel case.
    /// </summary>
    public class CurrencyAmount
    {
        private int currencyType;
        private int amount;

        public CurrencyAmount()
        {
        }

        public int CURRENCY_TYPE
        {
            get { return currencyType; }
            set { currencyType = value; }
        }

        public int AMOUNT
        {
            get { return amount; }
            set { amount = value; }
        }
    }

    /// <summary>
    /// Top level of a nested schedule lookup. The constructor does not create the dictionary, so
    /// Day is null until assigned.
    /// </summary>
    public class LeagueSchedule
    {
        /// <summary>
        /// Keys are ints chosen by whoever fills the dictionary. Nothing here limits their range or
        /// requires every key to be present.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, LeagueDay> day;

        public LeagueSchedule()
        {
        }

        public System.Collections.Generic.Dictionary<int, LeagueDay> Day
        {
            get { return day; }
            set { day = value; }
        }
    }

    /// <summary>
    /// Second level of the schedule lookup. Hour is null on a new instance, so code walking the
    /// schedule must check both Day and each LeagueDay.Hour.
    /// </summary>
    public class LeagueDay
    {
        /// <summary>
        /// The global:: prefix makes the compiler resolve LeagueHour from the global namespace, not
        /// from GameData.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, global::LeagueHour> hour;

        public LeagueDay()
        {
        }

        public System.Collections.Generic.Dictionary<int, global::LeagueHour> Hour
        {
            get { return hour; }
            set { hour = value; }
        }
    }

    /// <summary>
    /// Holds one team's league totals as separate ints. Nothing here keeps POINT or RANKING
    /// consistent with the win, loss, kill or damage counts, so whoever fills the record is
    /// responsible for that.
    /// </summary>
    public class LeagueTeamRecord
    {
        private int teamNo;
        private int point;
        private int matchWin;
        private int matchLose;
        private int kill;
        private int died;
        private int damage;
        private int teamPower;
        private int ranking;

        public LeagueTeamRecord()
        {
        }

        public int TEAM_NO
        {
            get { return teamNo; }
            set { teamNo = value; }
        }

        public int POINT
        {
            get { return point; }
            set { point = value; }
        }

        public int MATCHWIN
        {
            get { return matchWin; }
            set { matchWin = value; }
        }

        public int MATCHLOSE
        {
            get { return matchLose; }
            set { matchLose = value; }
        }

        public int KILL
        {
            get { return kill; }
            set { kill = value; }
        }

        public int DIED
        {
            get { return died; }
            set { died = value; }
        }

        public int DAMAGE
        {
            get { return damage; }
            set { damage = value; }
        }

        public int TEAMPOWER
        {
            get { return teamPower; }
            set { teamPower = value; }
        }

        public int RANKING
        {
            get { return ranking; }
            set { ranking = value; }
        }
    }

    /// <summary>
    /// Small pairing of a ranking with a team number. Both values are set independently of any
    /// LeagueTeamRecord that carries the same two fields.
    /// </summary>
    public class LeagueRanking
    {
        private int ranking;
        private int teamNo;

        public LeagueRanking()
        {
        }

        public int RANKING
        {
            get { return ranking; }
            set { ranking = value; }
        }

        public int TEAM_NO
        {
            get { return teamNo; }
            set { teamNo = value; }
        }
    }

    /// <summary>
    /// Record of one equipment piece. Enchant is not limited by MaxEnchant, and HeroIdx is just an
    /// int with no link to a HeroData object.
    /// </summary>
    public class EquipmentData
    {
        private int idx;
        private int equipmentId;
        private int enchant;
        private int xp;
        private int maxEnchant;
        private int heroIdx;
        /// <summary>
        /// Exposed through the Lock property as a string, not a bool, so it is null on a new
        /// instance and its meaning depends on the values callers store.
        /// </summary>
        private string lockState;

        public EquipmentData()
        {
        }

        public int Idx
        {
            get { return idx; }
            set { idx = value; }
        }

        public int EquipmentId
        {
            get { return equipmentId; }
            set { equipmentId = value; }
        }

        public int Enchant
        {
            get { return enchant; }
            set { enchant = value; }
        }

        public int XP
        {
            get { return xp; }
            set { xp = value; }
        }

        public int MaxEnchant
        {
            get { return maxEnchant; }
            set { maxEnchant = value; }
        }

        public int HeroIdx
        {
            get { return heroIdx; }
            set { heroIdx = value; }
        }

        public string Lock
        {
            get { return lockState; }
            set { lockState = value; }
        }
    }

    /// <summary>
    /// Generic inventory entry. Kind and ObjectId are opaque ints here, and Amount accepts any int,
    /// including 0 or negative values.
    /// </summary>
    public class InventoryItem
    {
        private int idx;
        private int kind;
        private int objectId;
        private int amount;

        public InventoryItem()
        {
        }

        public int Idx
        {
            get { return idx; }
            set { idx = value; }
        }

        public int Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public int ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }

        public int Amount
        {
            get { return amount; }
            set { amount = value; }
        }
    }
    /// <summary>
    /// Holds the star count for one area and a string for its reward state. Star has no upper or
    /// lower limit in this class.
    /// </summary>
    public class AreaStar
    {
        private int areaId;
        private int star;
        private string receivedReward;

        public AreaStar() { }

        public int AreaId
        {
            get { return areaId; }
            set { areaId = value; }
        }

        public int Star
        {
            get { return star; }
            set { star = value; }
        }

        /// <summary>
        /// Despite the "is" prefix, this property is a string, not a bool, and it is null until
        /// assigned.
        /// </summary>
        public string isReceivedReward
        {
            get { return receivedReward; }
            set { receivedReward = value; }
        }
    }

    /// <summary>
    /// Holds the two balances, GOLD and CASH, as 32-bit ints. No property here checks for overflow
    /// or negative values, so whoever updates them has to apply those limits.
    /// </summary>
    public class WealthInfo
    {
        private int gold;
        private int cash;

        public WealthInfo()
        {
        }

        public int GOLD
        {
            get { return gold; }
            set { gold = value; }
        }

        public int CASH
        {
            get { return cash; }
            set { cash = value; }
        }
    }
}
