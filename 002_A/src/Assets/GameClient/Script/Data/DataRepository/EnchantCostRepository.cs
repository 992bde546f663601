using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    /// <summary>
    /// Maps (EnchantLevel, EquipmentGrade) to cost. The store starts empty; the first Find loads it
    /// from EnchantCostCSV.
    /// </summary>
    public class EnchantCostRepository : SQLiteRepository, IDataRepository
    {
        private Dictionary<KeyValuePair<int, int>, EnchantCostTable> costTables;

        public bool HasData
        {
            get
            {
                return costTables != null && costTables.Count > 0;
            }
        }

        private EnchantCostRepository()
        {
            costTables = new Dictionary<KeyValuePair<int, int>, EnchantCostTable>();
        }

        public static EnchantCostRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        private class InstanceHolder
        {
            internal static readonly EnchantCostRepository instance;

            static InstanceHolder()
            {
                instance = new EnchantCostRepository();
            }

            public InstanceHolder()
            {
            }
        }

        public void CheckValidity()
        {
        }

        /// <summary>
        /// Reads every valid EnchantCostCSV row once; a select that returns null is tried again on the next call.
        /// </summary>
        public override void OnTheFly()
        {
            if (onTheFlyCompleted)
            {
                return;
            }

            IList<EnchantCostCSV> rows = Battle.SqliteStore.Instance.Query<EnchantCostCSV>();
            if (rows == null)
            {
                return;
            }

            foreach (EnchantCostCSV row in rows)
            {
                if (row != null && row.IsValid && !costTables.ContainsKey(row.GenerateKey()))
                {
                    costTables.Add(row.GenerateKey(), new EnchantCostTable { CurrencyType = (Assets.GameClient.Script.Base.CurrencyType)row.CurrencyType, Amount = row.Amount });
                }
            }

            onTheFlyCompleted = true;
        }

        /// <summary>
        /// The cost of one enchant step, keyed by (EnchantLevel, EquipmentGrade); null when the table has no such row.
        /// </summary>
        public EnchantCostTable Find(KeyValuePair<int, int> key)
        {
            OnTheFly();
            EnchantCostTable table;
            return costTables.TryGetValue(key, out table) ? table : null;
        }
    }
}
