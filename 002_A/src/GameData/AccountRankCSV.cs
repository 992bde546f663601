/*
 * Defines a localized account rank row (rank, exp, energy and localized contents text) and a
 * lazily created singleton repository over those rows, keyed by rank. The repository builds the
 * per-row SQL for localized text and the placeholder text for a column, and computes the largest
 * energy value across ranks.
 */
using VALMEBEX.GameLogic.Data;
using GameData;
using SQLite;

public class AccountRankCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
    [PrimaryKey]
    public int rank { get; set; }

    public int exp { get; set; }

    public int energy { get; set; }

    [LocaleText]
    public string contentsinfo { get; set; }

    /// <summary>
    /// Primary key of this data.
    /// </summary>
    [Ignore]
    [Battle.Computed]
    public int PrimaryKey
    {
        get
        {
            return rank;
        }
    }

    [Ignore]
    [Battle.Computed]
    public bool IsValid { get { return rank != default(int); } }
}

namespace GameData
{
    public class AccountRankRepository : LocaleCSVRepository<int, AccountRankCSV>, IDataRepository
    {

        // Static singleton property
        public static AccountRankRepository Instance { get { return Nested.instance; } }

        /// <summary>
        /// The nested class's static constructor runs on first access to Instance, so the
        /// repository is built lazily and only once.
        /// </summary>
        private class Nested
        {
            internal static readonly AccountRankRepository instance;

            static Nested()
            {
                instance = new AccountRankRepository();
            }
        }

        /// <summary>
        /// The highest energy cap of any rank (0 for an empty table).
        /// </summary>
        public int GetMaxEnergy()
        {
            // For example, energies 10, 30 and 20 give 30; because max starts at 0, all-negative
            // energies also give 0.
            OnTheFly();
            int max = 0;
            foreach (AccountRankCSV csv in dataTable.Values)
            {
                if (csv.energy > max)
                    max = csv.energy;
            }
            return max;
        }

        // Private constructor to prevent instance creation
        private AccountRankRepository()
        {
        }

        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as AccountRankCSV;
            if (csv != null)
            {
                // The rank is formatted straight into the SQL; a source that is not an
                // AccountRankCSV yields an empty query.
                return string.Format("select * from {0} where rank = {1}", localeTable, csv.rank);
            }
            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as AccountRankCSV;
            if (csv != null)
            {
                // For example, rank 3 and column contentsinfo give
                // <AccountRankCSV:contentsinfo.3>.
                return string.Format("<{0}:{1}.{2}>", typeof(AccountRankCSV).Name, column, csv.rank);
            }
            return string.Empty;
        }
    }
}
