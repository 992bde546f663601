/*
 * Singleton repository that reads background themes from JSON, grouped by combat type, and keeps a
 * second index of every theme item by map id. The JSON keys are combat type names. LoadResource
 * walks the loaded themes, stamps each item with its theme code and fills the item index. Each
 * accessor calls OnTheFly first, which reloads the base data and then rebuilds the item index, in
 * that order.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;
using System;
using VALMEBEX.Core.Diagnostics;

namespace GameData
{
    public partial class BackgroundResourceRepository : JSONSQLiteRepository<string, BackgroundResourceDataJson, CombatTypes, List<BackgroundResourceTheme>>
    {
        // Static singleton property
        public static BackgroundResourceRepository Instance { get { return Nested.instance; } }

        private class Nested
        {
            internal static readonly BackgroundResourceRepository instance;

            static Nested()
            {
                instance = new BackgroundResourceRepository();
            }
        }

        private Dictionary<string, BackgroundResourceItem> m_ItemTable;
        public BackgroundResourceRepository()
        {
            // Also creates m_ItemTable, which OnTheFly later clears without a null check.
            LoadResource();
        }

        public bool HasItems
        {
            // Does not call OnTheFly, so it reflects only what has been indexed so far.
            get { return m_ItemTable != null && m_ItemTable.Count > 0; }
        }

        public override void OnTheFly()
        {
            if (onTheFlyCompleted)
                return;

            // Both tables are emptied before reloading. base.OnTheFly must fill dataTable before
            // LoadResource indexes it.
            dataTable.Clear();
            m_ItemTable.Clear();
            base.OnTheFly();
            LoadResource();
        }

        /// <summary>
        /// Indexes every theme's items by map id (theme code and item number); each item takes its
        /// theme's code.
        /// </summary>
        private void LoadResource()
        {
            if (m_ItemTable == null)
                m_ItemTable = new Dictionary<string, BackgroundResourceItem>();

            foreach (var themes in dataTable.Values)
            {
                foreach (var theme in themes)
                {
                    if (theme.items == null)
                        continue;
                    foreach (var item in theme.items)
                    {
                        item.themeCode = theme.themeCode;
                        // themeCode is assigned first because the map id includes it. Items that
                        // share a map id overwrite each other, and the last one walked wins.
                        m_ItemTable[item.GetMapId()] = item;
                    }
                }
            }
        }

        #region JSON
        public override string TranslateValueKeyToJsonKey(CombatTypes key)
        {
            return key.ToString();
        }

        public override CombatTypes TranslateJsonKeyToTValueKey(string key)
        {
            try
            {
                // Parsing ignores letter case. An unknown key is logged and maps to
                // CombatTypes.none, so several bad keys would all land on none.
                return (CombatTypes)Enum.Parse(typeof(CombatTypes), key, true);
            }
            catch (Exception ex)
            {
                FMLogger.Error(ex, "[{0}] not defined enum of FormationTypes", key);
            }
            return CombatTypes.none;
        }
        #endregion

        public IDictionary<CombatTypes, List<BackgroundResourceTheme>> ThemeTable
        {
            get
            {
                OnTheFly();
                return dataTable;
            }
        }

        public IDictionary<string, BackgroundResourceItem> ItemTable
        {
            get
            {
                OnTheFly();
                return m_ItemTable;
            }
        }

        public IEnumerable<string> ItemNames
        {
            get
            {
                OnTheFly();
                return m_ItemTable.Keys;
            }
        }
    }
}
