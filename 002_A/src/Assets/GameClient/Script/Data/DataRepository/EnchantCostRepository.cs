using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    /// <summary>
    /// Maps (EnchantLevel, EquipmentGrade) to cost. The store starts empty, and nothing shown fills
    /// it, so HasData stays false until something else loads it.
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
        /// The cost of one enchant step, keyed by (EnchantLevel, EquipmentGrade); null when the table has no such row.
        /// </summary>
        public EnchantCostTable Find(KeyValuePair<int, int> key)
        {
            EnchantCostTable table;
            return costTables.TryGetValue(key, out table) ? table : null;
        }
    }
}
