/*
 * Keeps deserialized tutorials in a SortedDictionary keyed by id, read from TutorialJson rows in
 * the SQLite store. OnTheFly(key) loads one tutorial on demand. OnTheFly() loads every row not yet
 * cached and then marks the repository complete, and Tables runs it before returning the
 * dictionary. Each load also records which TutorialTable properties came out non-null.
 */
namespace GameData
{
	using Assets.GameClient.Script.Data;
	using VALMEBEX.GameLogic.Data;
	using Newtonsoft.Json;
	using System.Collections.Generic;

    public class TutorialRepository : JSONSQLiteRepository<int, TutorialJson, TutorialTable> 
    {
        public TutorialRepository()
        {
            dataTable = new SortedDictionary<int, TutorialTable>();
        }

        public override void OnTheFly(int key)
        {
            // A tutorial already loaded, whether singly or by the full pass, is not read or parsed
            // again.
            if (dataTable.ContainsKey(key))
            {
                return;
            }

            var json = Battle.SqliteStore.Instance.Find<TutorialJson>(key);
            if (json == null)
            {
                return;
            }

            // A row with empty data adds nothing to the cache, so a later call for the same key
            // queries the store again.
            if (string.IsNullOrEmpty(json.data))
            {
                return;
            }

            var table = JsonConvert.DeserializeObject<TutorialTable>(json.data);
            CacheTableColumnNames(json.id, table);
            dataTable.Add(key, table);
        }

        public override void OnTheFly()
        {
            // 이미 가공된 경우 재처리하지 않도록 처리
            if (onTheFlyCompleted)
                return;

            {
                var sources = Battle.SqliteStore.Instance.Query<TutorialJson>();
                if (sources != null)
                {
                    foreach (TutorialJson json in sources)
                    {
                        if (json == null || string.IsNullOrEmpty(json.data)) { continue; }

                        // Skips ids already loaded by OnTheFly(key), and later rows with a
                        // repeated id, so Add does not throw on a duplicate key.
                        if ( dataTable.ContainsKey(json.id) )
                        { continue; }

						var table = JsonConvert.DeserializeObject<TutorialTable>(json.data);
                        CacheTableColumnNames(json.id, table);
                        dataTable.Add(json.id, table);
                    }
                }
            }

            // 가공을 완료한 경우 true로 설정
            onTheFlyCompleted = true;
        }

        /// <summary>
        /// The columns each tutorial row fills (its properties that are not null), by tutorial id.
        /// </summary>
        private readonly Dictionary<int, List<string>> tableColumnNames = new Dictionary<int, List<string>>();

        private void CacheTableColumnNames(int id, TutorialTable table)
        {
            var names = new List<string>();
            // Value-type properties such as prev_id or development can never be null, so every
            // tutorial lists them. Only string, list and array properties drop out when they are
            // null.
            foreach (var property in typeof(TutorialTable).GetProperties())
            {
                if (property.GetValue(table, null) != null)
                    names.Add(property.Name);
            }
            // Uses indexer assignment, so a repeat call for the same id replaces the earlier list
            // instead of throwing.
            tableColumnNames[id] = names;
        }

        public IDictionary<int, TutorialTable> Tables
        {
            get {
                OnTheFly();
                return dataTable;
            }
        }

        public static TutorialRepository Instance
        {
            get {
                return SingletonHolder.instance;
            }
        }

        private class SingletonHolder
        {
            internal static readonly TutorialRepository instance;

            static SingletonHolder()
            {
                instance = new TutorialRepository();
            }
        }
    }
}
