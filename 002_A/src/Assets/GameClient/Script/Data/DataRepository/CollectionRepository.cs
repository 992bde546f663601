/*
 * Serves collection rows as CollectionCSVEx objects through a single shared instance. The
 * SQLiteRepository base loads the rows into dataTable, calling Translate for each. FindBy then
 * filters them by collection type.
 */
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class CollectionRepository : SQLiteRepository<int, CollectionCSV, CollectionCSVEx>, IDataRepository
    {
        private CollectionRepository()
        {
        }

        /// <summary>
        /// Decoding of CollectionCategory happens in the CollectionCSVEx constructor. Each stored
        /// value is built once per row here.
        /// </summary>
        public override CollectionCSVEx Translate(CollectionCSV csv)
        {
            return new CollectionCSVEx(csv);
        }

        /// <summary>
        /// The entries of one collection type, in list sort order.
        /// </summary>
        public System.Collections.Generic.List<CollectionCSVEx> FindBy(int collectionType)
        {
            // Loads the table before dataTable is read; without this call, an early FindBy could
            // see an empty table.
            OnTheFly();
            var list = new System.Collections.Generic.List<CollectionCSVEx>();
            var keys = new System.Collections.Generic.List<int>(dataTable.Keys);
            // Dictionary enumeration order is not defined, so sorting the keys gives results in
            // ascending key order. For example, keys 5, 1 and 3 are visited as 1, 3, 5.
            keys.Sort();
            foreach (int key in keys)
            {
                if (dataTable[key].CollectionType == collectionType)
                    list.Add(dataTable[key]);
            }
            return list;
        }

        public static CollectionRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        /// <summary>
        /// The static constructor runs on first use of Instance. Together with the private
        /// constructor, this gives one shared repository.
        /// </summary>
        private class InstanceHolder
        {
            internal static readonly CollectionRepository instance;

            static InstanceHolder()
            {
                instance = new CollectionRepository();
            }

            public InstanceHolder()
            {
            }
        }
    }
}
