/*
 * Loads every common object row from the SQLite store once, localizes it, and keeps it in a
 * dictionary keyed by the (Kind, ObjectId) pair. Each lookup method calls OnTheFly first, so the
 * table loads on first use. Find and TryGetValue do exact pair lookups. FindAll filters by kind,
 * and FindRunePiece narrows FindAll's result by Option1 and Grade. LocaleQuery and
 * DefaultLocaleText give the base class the row-specific locale query and fallback text.
 */
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using System.Linq;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class CommonObjectTableRepository : LocaleCSVRepository, IDataRepository
    {
        /// <summary>
        /// Keyed by CommonObjectTableCSV.GenerateKey. KeyValuePair compares both ints, so (3, 7)
        /// and (7, 3) are different entries.
        /// </summary>
        private Dictionary<KeyValuePair<int, int>, CommonObjectTableCSV> commonObjects;

        private CommonObjectTableRepository()
        {
            commonObjects = new Dictionary<KeyValuePair<int, int>, CommonObjectTableCSV>();
        }

        /// <summary>
        /// If the query returns null, the completed flag stays false, so the next lookup tries the
        /// load again. Rows with a zero Kind or ObjectId are skipped.
        /// </summary>
        public override void OnTheFly()
        {
            if (onTheFlyCompleted)
            {
                return;
            }

            IList<CommonObjectTableCSV> clientCsvs = Battle.SqliteStore.Instance.Query<CommonObjectTableCSV>();
            if (clientCsvs == null)
            {
                return;
            }

            foreach (CommonObjectTableCSV clientCsv in clientCsvs)
            {
                if (clientCsv == null || !clientCsv.IsValid)
                {
                    continue;
                }

                // Localization runs before the duplicate check, so a duplicate row is localized
                // and then discarded.
                ApplyLocale(clientCsv);

                // data 저장.
                KeyValuePair<int, int> key = clientCsv.GenerateKey();
                // When two rows share the same (Kind, ObjectId), the first one read is kept and
                // later ones are ignored.
                if (commonObjects.ContainsKey(key))
                {
                    continue;
                }

                commonObjects.Add(key, clientCsv);
            }

            // Set only after the whole list has been processed, so later calls return at once.
            onTheFlyCompleted = true;
        }

        protected override string LocaleQuery<T>(T sourceCSV)
        {
            CommonObjectTableCSV csv = sourceCSV as CommonObjectTableCSV;
            if (csv != null)
            {
                // Both values are ints, so the text is digits only. For example, Kind 3 and
                // ObjectId 7 give "select * from <localeTable> where Kind = 3 and ObjectId = 7".
                return string.Format("select * from {0} where Kind = {1} and ObjectId = {2}", localeTable, csv.Kind, csv.ObjectId);
            }

            // Any other row type gets an empty query.
            return string.Empty;
        }
        protected override string DefaultLocaleText<T>(T sourceCSV, string column)
        {
            CommonObjectTableCSV csv = sourceCSV as CommonObjectTableCSV;
            if (csv != null)
            {
                // For the Name column of Kind 3 and ObjectId 7, this gives
                // "<CommonObjectTableCSV:Name.Kind:3/ObjectId:7>".
                return string.Format("<{0}:{1}.Kind:{2}/ObjectId:{3}>", typeof(CommonObjectTableCSV).Name, column, csv.Kind, csv.ObjectId);
            }

            return string.Empty;
        }

        /// <summary>The row of an object by its kind and id; null when there is none.</summary>
        public CommonObjectTableCSV Find(int kind, int objectId)
        {
            return Find(new KeyValuePair<int, int>(kind, objectId));
        }

        public CommonObjectTableCSV Find(KeyValuePair<int, int> key)
        {
            CommonObjectTableCSV csv;
            // The bool result is not needed here: on a miss, TryGetValue sets csv to null, which
            // is returned.
            TryGetValue(key, out csv);
            return csv;
        }

        public bool TryGetValue(KeyValuePair<int, int> key, out CommonObjectTableCSV csv)
        {
            OnTheFly();
            return commonObjects.TryGetValue(key, out csv);
        }

        /// <summary>
        /// Every row of one kind, in table order.
        /// </summary>
        public List<CommonObjectTableCSV> FindAll(int kind)
        {
            OnTheFly();
            // Scans every stored row on each call and returns a new list, so callers may change
            // the list without touching the cache.
            return commonObjects.Values.Where(csv => csv.Kind == kind).ToList();
        }

        /// <summary>
        /// The rune piece object of a rune type (Option1) and grade, or null.
        /// </summary>
        public CommonObjectTableCSV FindRunePiece(int runeType, int runeGrade)
        {
            // List.Find returns the first row whose Option1 and Grade both match, or null when
            // none does.
            return FindAll((int)Assets.GameClient.Script.Base.ObjectKind.KIND_RUNEPIECE).Find(csv => csv.Option1 == runeType && csv.Grade == runeGrade);
        }

        public bool HasData
        {
            // Does not trigger loading, so this is false until some lookup has run OnTheFly.
            get { return commonObjects != null && commonObjects.Count > 0; }
        }

        public static CommonObjectTableRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        private class InstanceHolder
        {
            internal static readonly CommonObjectTableRepository instance;

            static InstanceHolder()
            {
                instance = new CommonObjectTableRepository();
            }

            public InstanceHolder()
            {
            }
        }

        public void CheckValidity()
        {
        }
    }
}
