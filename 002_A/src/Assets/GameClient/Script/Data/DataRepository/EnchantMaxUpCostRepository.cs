/*
 * Keeps a single shared map from (int, int) pairs to EnchantMaxUpCostTable values. HasData reports
 * whether the map holds anything, and the constructor starts it empty.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class EnchantMaxUpCostRepository : SQLiteRepository, IDataRepository
    {
        /// <summary>
        /// KeyValuePair equality compares both ints in order. A key must therefore follow
        /// EnchantMaxUpCostCSV.GenerateKey's order of EquipmentGrade then EnchantMax.
        /// </summary>
        private Dictionary<KeyValuePair<int, int>, EnchantMaxUpCostTable> costTables;

        public bool HasData
        {
            get
            {
                return costTables != null && costTables.Count > 0;
            }
        }

        private EnchantMaxUpCostRepository()
        {
            costTables = new Dictionary<KeyValuePair<int, int>, EnchantMaxUpCostTable>();
        }

        public static EnchantMaxUpCostRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        /// <summary>
        /// The static constructor creates the one instance on first access to Instance.
        /// </summary>
        private class InstanceHolder
        {
            internal static readonly EnchantMaxUpCostRepository instance;

            static InstanceHolder()
            {
                instance = new EnchantMaxUpCostRepository();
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
