/*
 * Looks up the expected reward, given as a kind, an object id and an amount, for a combination of
 * league rank, league grade and vote type. On first use the repository reads every valid row into
 * a plain list, and FindExpect scans that list.
 */
using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;
using SQLite;

public class TournamentExpectCsv : ISQLiteData
{
	[CompositePrimaryKey]
	public int LeagueRank { get; set; }
	
	[CompositePrimaryKey]
	public int LeagueGrade { get; set; }

	[CompositePrimaryKey]
	public int VoteType { get; set; }	
	
    [Ignore]
    public bool IsValid { get { return LeagueRank != 0 && LeagueGrade != 0 && VoteType != 0; } }
	
	public int Reward_Kind { get; set; }
	
	public int Reward_ObjectId { get; set; }
	
	public int Reward_Amount { get; set; }
}

namespace A
{
    public class _J_TournamentExpectCsvRepositories : SQLiteRepository, IDataRepository
    {
        private List<TournamentExpectCsv> list;
		
        private _J_TournamentExpectCsvRepositories()
            : base()
        {
            list = new List<TournamentExpectCsv>();
        }
		
        public override void OnTheFly()
        {
            if (onTheFlyCompleted)
            {
                return;
            }

			var csvs = Battle.SqliteStore.Instance.Query<TournamentExpectCsv>();
            // A null result leaves the completed flag unset, so a later call queries again.
            if (csvs == null)
            {
                return;
            }
		
            foreach (var data in csvs)
            {
                // Drops rows in which any of the three key parts is zero.
                if (data == null || !data.IsValid)
                {
                    continue;
                }
		
                // Repeated keys are not checked here. FindExpect then returns the earliest such
                // row in query order.
                list.Add(data);
            }
		
            onTheFlyCompleted = true;
        }

        /// <summary>
        /// The expected reward for a league rank, league grade and vote type, or null.
        /// </summary>
        public TournamentExpectCsv FindExpect(int leagueRank, int leagueGrade, int voteType)
        {
            OnTheFly();
            return list.Find(csv => csv.LeagueRank == leagueRank && csv.LeagueGrade == leagueGrade && csv.VoteType == voteType);
        }

        public static _J_TournamentExpectCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        public bool HasData
        {
            // Reports only what has already been loaded. It does not run OnTheFly, so it stays
            // false until a lookup has run.
            get { return list != null && list.Count > 0; }
        }

        public void CheckValidity()
        {
        }
		
        private class Nested
        {
            internal static readonly _J_TournamentExpectCsvRepositories instance = new _J_TournamentExpectCsvRepositories();
        }
    }
}
