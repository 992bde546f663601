/*
 * Defines a weekly arena reward row (a ranking type, a rank range, and a kind, object id and
 * amount) plus a lazily built singleton repository that exposes the loaded rows.
 */
using VALMEBEX.GameLogic.Data;
using GameData;
using SQLite;

public class ArenaWeeklyRewardCSV : ISQLiteData
{
    public int RankingType { get; set; }
    public int RankingStart { get; set; }
    public int RankingEnd { get; set; }
    [Ignore]
    [Battle.Computed]
    public bool IsValid { get { return RankingType != default(int) && RankingStart > -1 && RankingEnd != default(int); } }
    public int Kind { get; set; }
    public int ObjectId { get; set; }
    public int Amount { get; set; }
}

namespace GameData
{
    public class ArenaWeeklyRewardRepository : SQLiteRepository<ArenaWeeklyRewardCSV>, IDataRepository
    {

        // Static singleton property
        public static ArenaWeeklyRewardRepository Instance { get { return Nested.instance; } }

        private class Nested
        {
            internal static readonly ArenaWeeklyRewardRepository instance;

            static Nested()
            {
                instance = new ArenaWeeklyRewardRepository();
            }
        }

        /// <summary>
        /// Every valid reward row, in table order.
        /// </summary>
        public System.Collections.Generic.IList<ArenaWeeklyRewardCSV> Values
        {
            // OnTheFly runs before the list is returned. The repository's own list is handed out,
            // so changes made by callers reach its rows.
            get { OnTheFly(); return dataList; }
        }

        // Private constructor to prevent instance creation
        private ArenaWeeklyRewardRepository()
        {
        }
    }
}
