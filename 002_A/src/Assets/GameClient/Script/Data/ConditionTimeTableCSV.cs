/*
 * Holds one row of a time table keyed by ConditionId, with 96 integer columns named Hour1 through
 * Hour96. ConditionTimeTableRepository does not read the columns by name in code. It builds each
 * name as "Hour" plus a number from 1 to 96 and fetches the value by reflection into a map keyed 0
 * to 95. Renaming, retyping or removing one of these properties breaks that lookup at run time
 * rather than at compile time.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using SQLite;


namespace Assets.GameClient.Script.Data
{
    /// <summary>
    /// Implements the non-generic ISQLiteData and has no PrimaryKey property. The repository
    /// fetches a row by passing ConditionId to the store's Find.
    /// </summary>
    public class ConditionTimeTableCSV : ISQLiteData
    {
        public ConditionTimeTableCSV()
        {
        }

        /// <summary>
        /// This is the id passed to ConditionTimeTableRepository.Find. Each id has its own 96
        /// values.
        /// </summary>
        [PrimaryKey]
        public int ConditionId { get; set; }

        [Ignore]
        public bool IsValid
        {
            // A ConditionId of 0 makes the repository return null instead of building an hour map.
            get { return ConditionId != 0; }
        }

        /// <summary>
        /// Hour1 lands at key 0 in the repository's map. For example, Find(id)[0] is Hour1 and
        /// Find(id)[95] is Hour96.
        /// </summary>
        public int Hour1 { get; set; }
        public int Hour2 { get; set; }
        public int Hour3 { get; set; }
        public int Hour4 { get; set; }
        public int Hour5 { get; set; }
        public int Hour6 { get; set; }
        public int Hour7 { get; set; }
        public int Hour8 { get; set; }
        public int Hour9 { get; set; }
        public int Hour10 { get; set; }
        public int Hour11 { get; set; }
        public int Hour12 { get; set; }
        public int Hour13 { get; set; }
        public int Hour14 { get; set; }
        public int Hour15 { get; set; }
        public int Hour16 { get; set; }
        public int Hour17 { get; set; }
        public int Hour18 { get; set; }
        public int Hour19 { get; set; }
        public int Hour20 { get; set; }
        public int Hour21 { get; set; }
        public int Hour22 { get; set; }
        public int Hour23 { get; set; }
        public int Hour24 { get; set; }
        public int Hour25 { get; set; }
        public int Hour26 { get; set; }
        public int Hour27 { get; set; }
        public int Hour28 { get; set; }
        public int Hour29 { get; set; }
        public int Hour30 { get; set; }
        public int Hour31 { get; set; }
        public int Hour32 { get; set; }
        public int Hour33 { get; set; }
        public int Hour34 { get; set; }
        public int Hour35 { get; set; }
        public int Hour36 { get; set; }
        public int Hour37 { get; set; }
        public int Hour38 { get; set; }
        public int Hour39 { get; set; }
        public int Hour40 { get; set; }
        public int Hour41 { get; set; }
        public int Hour42 { get; set; }
        public int Hour43 { get; set; }
        public int Hour44 { get; set; }
        public int Hour45 { get; set; }
        public int Hour46 { get; set; }
        public int Hour47 { get; set; }
        public int Hour48 { get; set; }
        public int Hour49 { get; set; }
        public int Hour50 { get; set; }
        public int Hour51 { get; set; }
        public int Hour52 { get; set; }
        public int Hour53 { get; set; }
        public int Hour54 { get; set; }
        public int Hour55 { get; set; }
        public int Hour56 { get; set; }
        public int Hour57 { get; set; }
        public int Hour58 { get; set; }
        public int Hour59 { get; set; }
        public int Hour60 { get; set; }
        public int Hour61 { get; set; }
        public int Hour62 { get; set; }
        public int Hour63 { get; set; }
        public int Hour64 { get; set; }
        public int Hour65 { get; set; }
        public int Hour66 { get; set; }
        public int Hour67 { get; set; }
        public int Hour68 { get; set; }
        public int Hour69 { get; set; }
        public int Hour70 { get; set; }
        public int Hour71 { get; set; }
        public int Hour72 { get; set; }
        public int Hour73 { get; set; }
        public int Hour74 { get; set; }
        public int Hour75 { get; set; }
        public int Hour76 { get; set; }
        public int Hour77 { get; set; }
        public int Hour78 { get; set; }
        public int Hour79 { get; set; }
        public int Hour80 { get; set; }
        public int Hour81 { get; set; }
        public int Hour82 { get; set; }
        public int Hour83 { get; set; }
        public int Hour84 { get; set; }
        public int Hour85 { get; set; }
        public int Hour86 { get; set; }
        public int Hour87 { get; set; }
        public int Hour88 { get; set; }
        public int Hour89 { get; set; }
        public int Hour90 { get; set; }
        public int Hour91 { get; set; }
        public int Hour92 { get; set; }
        public int Hour93 { get; set; }
        public int Hour94 { get; set; }
        public int Hour95 { get; set; }
        /// <summary>
        /// The repository loop stops at 96, so an added Hour97 would never be read. Every value is
        /// cast to int, so each HourN property must stay an int.
        /// </summary>
        public int Hour96 { get; set; }
    }
}
