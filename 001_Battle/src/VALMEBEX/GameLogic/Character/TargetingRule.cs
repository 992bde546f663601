/*
 * Keeps one process-wide table that maps each SearchGoal to its TargetSelector. The table is read
 * from a JSON file and written back with each goal's integer value as the key, in ascending order.
 * Load replaces the whole table and sets the onTheFlyCompleted flag. TryGetValue and Find call
 * OnTheFly before reading the table. SetValue edits the table in memory only, until DumpToFile
 * saves it.
 */
using System.Collections.Generic;

using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;
using System.Text;
using Battle;


namespace VALMEBEX.GameLogic.Character
{
    public class TargetingRuleCacheJson : JsonSQLiteData<int>
    {
        public TargetingRuleCacheJson(){ }
    }

    public class TargetingRuleCache : JSONSQLiteRepository<int, TargetingRuleCacheJson, SearchGoal, TargetSelector>
    {
        /// <summary>
        /// The nested holder builds the instance the first time Instance is read, through the
        /// runtime's static initialization.
        /// </summary>
        private static class Nested
        {
            internal static readonly TargetingRuleCache instance = new TargetingRuleCache();
        }

        private TargetingRuleCache()
        {
        }

        public void Load(string filePath)
        {
            Load(filePath, Encoding.UTF8);
        }

        public void Load(string filePath, Encoding encoding)
        {
            // Only the previous dictionary object is emptied; the deserialized dictionary then
            // replaces dataTable outright.
            if (this.dataTable != null)
                this.dataTable.Clear();

            string jsonString = TextFileHelper.Load(filePath, encoding);
            this.dataTable = JsonConvert.DeserializeObject<IDictionary<SearchGoal, TargetSelector>>(jsonString,JsonSettings.AutoTypeSettings);
            this.onTheFlyCompleted = true;
        }

        public override int TranslateValueKeyToJsonKey(SearchGoal key)
        {
            return (int)key;
        }

        public override SearchGoal TranslateJsonKeyToTValueKey(int key)
        {
            return (SearchGoal)key;
        }

        public bool TryGetValue(SearchGoal goal, out TargetSelector data)
        {
            OnTheFly(goal);
            return this.dataTable.TryGetValue(goal, out data);
        }

        /// <summary>
        /// Returns null when the goal has no rule, because a failed TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public TargetSelector Find(SearchGoal goal)
        {
            TargetSelector targetingRuleData = null;
            TryGetValue(goal, out targetingRuleData);

            return targetingRuleData;
        }

        public static TargetingRuleCache Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public void SetValue(SearchGoal goal, TargetSelector rule)
        {
            // Adds a rule or overwrites an existing one without calling OnTheFly.
            dataTable[goal] = rule;
        }

        public override void DumpToFile(string filePath)
        {
            // Keys are re-keyed by their int values, so goals 5, 1 and 3 are saved in the order 1,
            // 3, 5.
            IDictionary<int, TargetSelector> dict = new SortedDictionary<int, TargetSelector>();
            foreach (var kvp in this.dataTable)
            {
                dict.Add((int)kvp.Key, kvp.Value);
            }
            string jsonString = JsonConvert.SerializeObject(dict, Newtonsoft.Json.Formatting.Indented,JsonSettings.AutoTypeSettings);
            TextFileHelper.Save(filePath, jsonString);
        }
    }
}
