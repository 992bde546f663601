/*
 * Loads tournament reward rows from the SQLite store once, localizes each one, wraps it in
 * TournamentRewardCsvExt and serves the results filtered by league grade. FindRewardList calls
 * OnTheFly first, so the table fills on first use. LocaleQuery and DefaultLocaleText give the base
 * repository the lookup query and the fallback text for a row, both keyed by Rank and LeagueGrade.
 */
namespace GameData
{
    using VALMEBEX.GameLogic.Data;
    using System.Collections.Generic;

    public class TournamentRewardRepository : LocaleCSVRepository, IDataRepository 
    {
        private List<TournamentRewardCsvExt> _table = new List<TournamentRewardCsvExt>();

        private TournamentRewardRepository()
        {
        }

        public override void OnTheFly()
        {
            // 이미 가공된 경우 재처리하지 않도록 처리
            if (onTheFlyCompleted)
                return;

            var rawList = Battle.SqliteStore.Instance.Query<TournamentRewardCsv>();
            // Returns without setting onTheFlyCompleted, so the next call tries the load again.
            if (rawList == null)
            {
                return;
            }

            foreach (var rawData in rawList)
            {
                if (rawData == null || false == rawData.IsValid) { continue; }

                ApplyLocale(rawData);
                var ext = new TournamentRewardCsvExt(rawData);

                _table.Add(ext);
            }

            // 가공을 완료한 경우 true로 설정
            onTheFlyCompleted = true;
        }

        protected override string LocaleQuery<T>(T sourceCSV)
        {
            var sourceData = sourceCSV as TournamentRewardCsv;
            if (sourceData != null)
            {
                return string.Format("select * from {0} where Rank = {1} and LeagueGrade = {2}", localeTable, sourceData.Rank, sourceData.LeagueGrade);
            }
            return string.Empty;
        }

        protected override string DefaultLocaleText<T>(T sourceCSV, string column)
        {
            var source = sourceCSV as TournamentRewardCsv;
            if (source != null)
            {
                // For example, column X of a row with Rank 1 and LeagueGrade 2 gives
                // <TournamentRewardCsv:X.Rank:1/LeagueGrade:2>.
                return string.Format("<{0}:{1}.Rank:{2}/LeagueGrade:{3}>", typeof(TournamentRewardCsv).Name, column, source.Rank, source.LeagueGrade);
            }
            return string.Empty;
        }

        /// <summary>
        /// The reward rows of one league grade, in table order.
        /// </summary>
        public List<TournamentRewardCsvExt> FindRewardList(int leagueGrade)
        {
            OnTheFly();
            return _table.FindAll(ext => ext.LeagueGrade == leagueGrade);
        }

        public static TournamentRewardRepository Instance
        {
            get {
                return SingletonHolder.instance;
            }
        }

        /// <summary>
        /// Does not load anything itself, so it stays false until FindRewardList or another caller
        /// has run OnTheFly.
        /// </summary>
        public bool HasData { get { return _table != null && _table.Count > 0; } }

        public void CheckValidity()
        {
        }

        /// <summary>
        /// The static constructor of this nested class creates the one instance the first time
        /// Instance is read. The private constructor stops other code from creating more.
        /// </summary>
        private class SingletonHolder
        {
            internal static readonly TournamentRewardRepository instance;

            static SingletonHolder()
            {
                instance = new TournamentRewardRepository();
            }
        }
    }
}
