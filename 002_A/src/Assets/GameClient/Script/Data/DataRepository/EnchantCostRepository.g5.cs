using System.Collections.Generic;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public partial class EnchantCostRepository
    {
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
