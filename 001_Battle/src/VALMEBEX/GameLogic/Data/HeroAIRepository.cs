/*
 * Keeps per-hero AI definitions as raw JSON objects keyed by hero id, all held in one file. Load
 * fills the table from that file, or starts empty when the file does not exist. DumpToFile
 * replaces one hero's entry and then rewrites the whole table to disk. The table is null until
 * Load runs, so every other member needs Load to be called first.
 */
using System.IO;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Character;


namespace VALMEBEX.GameLogic.Data
{
    public class HeroAIRepository
    {
        private Dictionary<int, JObject> heroAITable;

        private HeroAIRepository()
        {
            
        }


        #region Override Methods

        /// <summary>
        /// A missing file gives an empty table rather than an error.
        /// </summary>
        public void Load(string filePath)
        {
            if (File.Exists(filePath))
            {
                string jsonString = TextFileHelper.Load(filePath);
                this.heroAITable = JsonConvert.DeserializeObject<Dictionary<int, JObject>>(jsonString);
            }
            else {
                this.heroAITable = new Dictionary<int, JObject>();
            }
        }

        #endregion Override Methods



        #region Manual Method

        /// <summary>
        /// Replaces the entry for idHero and then serializes the entire table. The written file
        /// therefore holds every hero loaded or dumped since Load, not just this one.
        /// </summary>
        public void DumpToFile(string filePath, JObject jObj, int idHero) {
            if (heroAITable.ContainsKey(idHero))
            {
                heroAITable.Remove(idHero);
            }
            heroAITable[idHero] = jObj;
            string jsonString = JsonConvert.SerializeObject(heroAITable, Formatting.Indented);
            TextFileHelper.Save(filePath, jsonString);
        }

        public bool TryGetValue(int value, out JObject data) {
            return heroAITable.TryGetValue(value, out data);
        }

        /// <summary>
        /// Returns null when the hero has no entry.
        /// </summary>
        public JObject Find(int heroId) {
            JObject obj = null;
            heroAITable.TryGetValue(heroId, out obj);
            return obj;
        }

        #endregion Manual Method


        #region IDataRepository

        public static HeroAIRepository Instance
        {
            get { return HeroAIRepository.Nested.instance; }
        }

        #endregion IDataRepository

        class Nested
        {
            static internal readonly HeroAIRepository instance = new HeroAIRepository();
        }
    }

}
