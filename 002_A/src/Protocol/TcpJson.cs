/*
 * Plain data holders for a login reply. LoginResult nests a UserInfo, a HeroSync and a
 * RankUpResult alongside other objects and collections, while FormationInfo stands apart from the
 * others. Every class has a public parameterless constructor and get/set properties over private
 * fields, with no validation, copying or computed values. Because nothing is initialised,
 * reference members stay null and int members stay 0 until a caller assigns them, so readers must
 * check each nested level before dereferencing it.
 */
namespace TcpJson {
    /// <summary>
    /// Pairs a list of hero records with a dictionary keyed by int. Nothing in this class links the
    /// two, so a key in the dictionary need not match any entry in the list, and either one may be
    /// set without the other.
    /// </summary>
    public class HeroSync
    {
        /// <summary>
        /// Null until HeroList is assigned, so code that iterates it must check for null first; an
        /// empty list and a null list are separate states.
        /// </summary>
        private System.Collections.Generic.List<GameData.HeroData> heroList;
        /// <summary>
        /// Dictionary keys are unique, so one int key holds at most one progress entry; reading a
        /// missing key through the indexer throws, and TryGetValue avoids that.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, GameData.GradeUpInfo> heroGradeUpProgress;
        public HeroSync() { }
        /// <summary>
        /// Get and set pass the list reference straight through, so a list assigned here and later
        /// changed by its owner shows the same changes through HeroList, and the reverse also
        /// holds.
        /// </summary>
        public System.Collections.Generic.List<GameData.HeroData> HeroList
        {
            get
            {
                return heroList;
            }
            set
            {
                heroList = value;
            }
        }
        public System.Collections.Generic.Dictionary<int, GameData.GradeUpInfo> HeroGradeUpProgress
        {
            get
            {
                return heroGradeUpProgress;
            }
            set
            {
                heroGradeUpProgress = value;
            }
        }
    }
    /// <summary>
    /// Reports a rank value with a reward list and an int time value. The three members are
    /// independent, so a producer may fill any subset and a reader cannot assume that a non-zero
    /// NewRank implies a non-null Reward.
    /// </summary>
    public class RankUpResult
    {
        private int newRank;
        /// <summary>
        /// May be null or empty; the class treats both as valid and does not tie the number of
        /// rewards to the rank.
        /// </summary>
        private System.Collections.Generic.List<global::CommonObjectInfo> reward;
        /// <summary>
        /// Kept as a plain int rather than a date type; no unit or epoch is fixed here, so any
        /// conversion belongs to the code that reads it.
        /// </summary>
        private int leagueStartTime;
        /// <summary>
        /// A fresh instance reports NewRank 0, Reward null and LeagueStartTime 0.
        /// </summary>
        public RankUpResult() { }
        public int NewRank
        {
            get
            {
                return newRank;
            }
            set
            {
                newRank = value;
            }
        }
        /// <summary>
        /// Returns the stored list instance itself, so adding to the returned list changes this
        /// object's reward list too.
        /// </summary>
        public System.Collections.Generic.List<global::CommonObjectInfo> Reward
        {
            get
            {
                return reward;
            }
            set
            {
                reward = value;
            }
        }
        public int LeagueStartTime
        {
            get
            {
                return leagueStartTime;
            }
            set
            {
                leagueStartTime = value;
            }
        }
    }
    /// <summary>
    /// Top-level holder in this group: Sync, RankUp and UserInfo are objects of the sibling
    /// classes, so a read such as Sync.HeroList needs a null guard on Sync and again on HeroList.
    /// </summary>
    public class LoginResult
    {
        /// <summary>
        /// An int, not a DateTime; the class attaches no unit or time zone to it.
        /// </summary>
        private int timestamp;
        private UserInfo userInfo;
        private global::MissionNode mission;
        private global::InventoryUpdate inventoryUpdate;
        /// <summary>
        /// List of records; null and empty are both accepted and are not told apart here.
        /// </summary>
        private System.Collections.Generic.List<global::PostBoxLastIdx> postBoxLastIdx;
        /// <summary>
        /// Keyed by int with unique keys; the indexer throws on a missing key, so optional lookups
        /// should use TryGetValue or ContainsKey.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, A.EventInfo> eventTask;
        private HeroSync sync;
        /// <summary>
        /// Left null unless a producer assigns it; the class itself never creates a RankUpResult.
        /// </summary>
        private RankUpResult rankUp;
        /// <summary>
        /// Stored as given, with no format or length check; null, empty and any other text are all
        /// accepted by the setter.
        /// </summary>
        private string loginKey;
        public LoginResult() { }
        public int Timestamp
        {
            get
            {
                return timestamp;
            }
            set
            {
                timestamp = value;
            }
        }
        public UserInfo UserInfo
        {
            get
            {
                return userInfo;
            }
            set
            {
                userInfo = value;
            }
        }
        public global::MissionNode Mission
        {
            get
            {
                return mission;
            }
            set
            {
                mission = value;
            }
        }
        public global::InventoryUpdate InventoryUpdate
        {
            get
            {
                return inventoryUpdate;
            }
            set
            {
                inventoryUpdate = value;
            }
        }
        public System.Collections.Generic.List<global::PostBoxLastIdx> PostBoxLastIdx
        {
            get
            {
                return postBoxLastIdx;
            }
            set
            {
                postBoxLastIdx = value;
            }
        }
        /// <summary>
        /// Hands back the same dictionary that was assigned, so entries added or removed elsewhere
        /// are visible here without reassigning.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, A.EventInfo> EventTask
        {
            get
            {
                return eventTask;
            }
            set
            {
                eventTask = value;
            }
        }
        public HeroSync Sync
        {
            get
            {
                return sync;
            }
            set
            {
                sync = value;
            }
        }
        public RankUpResult RankUp
        {
            get
            {
                return rankUp;
            }
            set
            {
                rankUp = value;
            }
        }
        public string LoginKey
        {
            get
            {
                return loginKey;
            }
            set
            {
                loginKey = value;
            }
        }
    }
    /// <summary>
    /// Flat record of account values: counters, inventory sizes, index values and several int time
    /// values, plus one string. Every numeric member is an int, so a value outside int range cannot
    /// be held, and adding to counters such as Gold or Cash wraps on overflow in an unchecked
    /// context instead of failing.
    /// </summary>
    public class UserInfo
    {
        private int accountNo;
        private int gold;
        private int cash;
        private int energy;
        /// <summary>
        /// This and the other time-like members (CreateDate, ModifyDate and the Uptime or Time
        /// fields) are ints with no unit set by this class; compare them only with values taken
        /// from the same source.
        /// </summary>
        private int energyUptime;
        private int socialPoint;
        private int rank;
        private int xp;
        private int createDate;
        private int modifyDate;
        /// <summary>
        /// Sizes are plain ints with no lower bound; the setter accepts zero or negative values
        /// unchanged.
        /// </summary>
        private int equipmentInventorySize;
        private int usableItemInventorySize;
        private int gachaMileageCount;
        private int gachaMileageUptime;
        private int arenaTicket;
        private int arenaTicketUpTime;
        private int arenaMedal;
        /// <summary>
        /// The only string member; it is kept exactly as assigned, with no URL parsing and no
        /// replacement of null by an empty string.
        /// </summary>
        private string profileImageURL;
        private int treasureDungeonRewardUptime;
        /// <summary>
        /// Stored independently of MainHeroSkinIdx below; setting one never changes or checks the
        /// other.
        /// </summary>
        private int mainHeroIdx;
        private int mainHeroSkinIdx;
        private int treasureGachaTicket;
        private int researchPoint;
        private int magicStonePoint;
        private int postBoxLastCheckTime;
        private int skinPoint;
        private int specterResetTicket;
        private int specterResetTicketReceiveTime;
        private int formationLevelUpPoint;
        private int eventDropPoint;
        private int dropEventNo;
        /// <summary>
        /// Leaves every member at its default, so a new UserInfo reports 0 Gold, 0 Cash, 0
        /// AccountNo and a null ProfileImageURL.
        /// </summary>
        public UserInfo() { }
        public int AccountNo
        {
            get
            {
                return accountNo;
            }
            set
            {
                accountNo = value;
            }
        }
        public int Gold
        {
            get
            {
                return gold;
            }
            set
            {
                gold = value;
            }
        }
        public int Cash
        {
            get
            {
                return cash;
            }
            set
            {
                cash = value;
            }
        }
        public int Energy
        {
            get
            {
                return energy;
            }
            set
            {
                energy = value;
            }
        }
        public int EnergyUptime
        {
            get
            {
                return energyUptime;
            }
            set
            {
                energyUptime = value;
            }
        }
        public int SocialPoint
        {
            get
            {
                return socialPoint;
            }
            set
            {
                socialPoint = value;
            }
        }
        public int Rank
        {
            get
            {
                return rank;
            }
            set
            {
                rank = value;
            }
        }
        public int XP
        {
            get
            {
                return xp;
            }
            set
            {
                xp = value;
            }
        }
        public int CreateDate
        {
            get
            {
                return createDate;
            }
            set
            {
                createDate = value;
            }
        }
        public int ModifyDate
        {
            get
            {
                return modifyDate;
            }
            set
            {
                modifyDate = value;
            }
        }
        public int EquipmentInventorySize
        {
            get
            {
                return equipmentInventorySize;
            }
            set
            {
                equipmentInventorySize = value;
            }
        }
        public int UsableItemInventorySize
        {
            get
            {
                return usableItemInventorySize;
            }
            set
            {
                usableItemInventorySize = value;
            }
        }
        public int GachaMileageCount
        {
            get
            {
                return gachaMileageCount;
            }
            set
            {
                gachaMileageCount = value;
            }
        }
        public int GachaMileageUptime
        {
            get
            {
                return gachaMileageUptime;
            }
            set
            {
                gachaMileageUptime = value;
            }
        }
        public int ArenaTicket
        {
            get
            {
                return arenaTicket;
            }
            set
            {
                arenaTicket = value;
            }
        }
        public int ArenaTicketUpTime
        {
            get
            {
                return arenaTicketUpTime;
            }
            set
            {
                arenaTicketUpTime = value;
            }
        }
        public int ArenaMedal
        {
            get
            {
                return arenaMedal;
            }
            set
            {
                arenaMedal = value;
            }
        }
        /// <summary>
        /// Returns null on a fresh instance; callers that build a request or load an image from it
        /// must handle that case.
        /// </summary>
        public string ProfileImageURL
        {
            get
            {
                return profileImageURL;
            }
            set
            {
                profileImageURL = value;
            }
        }
        public int TreasureDungeonRewardUptime
        {
            get
            {
                return treasureDungeonRewardUptime;
            }
            set
            {
                treasureDungeonRewardUptime = value;
            }
        }
        public int MainHeroIdx
        {
            get
            {
                return mainHeroIdx;
            }
            set
            {
                mainHeroIdx = value;
            }
        }
        public int MainHeroSkinIdx
        {
            get
            {
                return mainHeroSkinIdx;
            }
            set
            {
                mainHeroSkinIdx = value;
            }
        }
        public int TreasureGachaTicket
        {
            get
            {
                return treasureGachaTicket;
            }
            set
            {
                treasureGachaTicket = value;
            }
        }
        public int ResearchPoint
        {
            get
            {
                return researchPoint;
            }
            set
            {
                researchPoint = value;
            }
        }
        public int MagicStonePoint
        {
            get
            {
                return magicStonePoint;
            }
            set
            {
                magicStonePoint = value;
            }
        }
        public int PostBoxLastCheckTime
        {
            get
            {
                return postBoxLastCheckTime;
            }
            set
            {
                postBoxLastCheckTime = value;
            }
        }
        public int SkinPoint
        {
            get
            {
                return skinPoint;
            }
            set
            {
                skinPoint = value;
            }
        }
        public int SpecterResetTicket
        {
            get
            {
                return specterResetTicket;
            }
            set
            {
                specterResetTicket = value;
            }
        }
        public int SpecterResetTicketReceiveTime
        {
            get
            {
                return specterResetTicketReceiveTime;
            }
            set
            {
                specterResetTicketReceiveTime = value;
            }
        }
        public int FormationLevelUpPoint
        {
            get
            {
                return formationLevelUpPoint;
            }
            set
            {
                formationLevelUpPoint = value;
            }
        }
        public int EventDropPoint
        {
            get
            {
                return eventDropPoint;
            }
            set
            {
                eventDropPoint = value;
            }
        }
        public int DropEventNo
        {
            get
            {
                return dropEventNo;
            }
            set
            {
                dropEventNo = value;
            }
        }
    }
    /// <summary>
    /// Describes one formation: a string category, five hero slots, a type id and three buff
    /// values. None of the members is checked against another, so any combination of slots and
    /// buffs can be stored.
    /// </summary>
    public class FormationInfo
    {
        /// <summary>
        /// No set of allowed categories is enforced; any string, including null, is kept as is.
        /// </summary>
        private string category;
        /// <summary>
        /// The five slots are separate fields rather than an array, so code that loops over them
        /// has to read HeroIdx1 to HeroIdx5 by name. An unset slot reads 0, the int default, and
        /// nothing here distinguishes that from an assigned 0.
        /// </summary>
        private int heroIdx1;
        private int heroIdx2;
        private int heroIdx3;
        private int heroIdx4;
        private int heroIdx5;
        /// <summary>
        /// Plain int; it is not validated against the buff fields or the hero slots.
        /// </summary>
        private int formationTypeId;
        /// <summary>
        /// Front, rear and common buffs are separate ints with no relation enforced; setting one
        /// leaves the others unchanged.
        /// </summary>
        private int formationBuffFront;
        private int formationBuffRear;
        private int formationBuffCommon;
        public FormationInfo() { }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public int HeroIdx1
        {
            get
            {
                return heroIdx1;
            }
            set
            {
                heroIdx1 = value;
            }
        }
        public int HeroIdx2
        {
            get
            {
                return heroIdx2;
            }
            set
            {
                heroIdx2 = value;
            }
        }
        public int HeroIdx3
        {
            get
            {
                return heroIdx3;
            }
            set
            {
                heroIdx3 = value;
            }
        }
        public int HeroIdx4
        {
            get
            {
                return heroIdx4;
            }
            set
            {
                heroIdx4 = value;
            }
        }
        public int HeroIdx5
        {
            get
            {
                return heroIdx5;
            }
            set
            {
                heroIdx5 = value;
            }
        }
        public int FormationTypeId
        {
            get
            {
                return formationTypeId;
            }
            set
            {
                formationTypeId = value;
            }
        }
        public int FormationBuffFront
        {
            get
            {
                return formationBuffFront;
            }
            set
            {
                formationBuffFront = value;
            }
        }
        public int FormationBuffRear
        {
            get
            {
                return formationBuffRear;
            }
            set
            {
                formationBuffRear = value;
            }
        }
        public int FormationBuffCommon
        {
            get
            {
                return formationBuffCommon;
            }
            set
            {
                formationBuffCommon = value;
            }
        }
    }
}
