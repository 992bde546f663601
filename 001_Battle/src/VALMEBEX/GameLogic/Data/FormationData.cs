/*
 * Holds formation definitions keyed by FormationTypes, read from and written to a JSON object
 * whose keys are the enum's integer values. Load deserializes the whole file with AutoTypeSettings
 * and replaces the table. DumpToFile copies the table into an int-keyed dictionary and writes
 * indented JSON with the same settings. The two Translate overrides map keys between int and
 * FormationTypes, and Instance returns the one shared repository.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;

using Battle;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Character;
using SQLite;


namespace VALMEBEX.GameLogic.Data
{
    public class FormationJson : JsonSQLiteData<int>
    {
    }


    public class FormationRepository : Data.JSONSQLiteRepository<int, FormationJson, FormationTypes, Formation>
    {
        private FormationRepository()
        {
            
        }

        class Nested
        {
            static internal readonly FormationRepository instance = new FormationRepository();
        }


        #region Override Method

        public void Load(string filePath)
        {
            this.Load(filePath, Encoding.UTF8);
        }


        /// <summary>
        /// Clearing empties the old dictionary object, which is then replaced by the deserialized
        /// one. Anything still holding the old reference therefore sees it empty. A file containing
        /// only null leaves the table null.
        /// </summary>
        public void Load(string filePath, Encoding encoding)
        {
            if (this.dataTable != null)
            {
                this.dataTable.Clear();
            }

            string jsonString = TextFileHelper.Load(filePath, encoding);
            this.dataTable = JsonConvert.DeserializeObject<Dictionary<FormationTypes, Formation>>(jsonString, JsonSettings.AutoTypeSettings);

            this.onTheFlyCompleted = true;
        }


        /// <summary>
        /// Keys map by plain cast, so an enum value whose number is 3 maps to 3 and back. No range
        /// check is made in either direction.
        /// </summary>
        public override int TranslateValueKeyToJsonKey(FormationTypes key)
        {
            return (int)key;
        }


        public override FormationTypes TranslateJsonKeyToTValueKey(int key)
        {
            return (FormationTypes)key;
        }


        /// <summary>
        /// OnTheFly(key) runs before the lookup. The result is false when the key is absent.
        /// </summary>
        public bool TryGetValue(FormationTypes key,out Formation data)
        {
            this.OnTheFly(key);

            return this.dataTable.TryGetValue(key, out data);
        }


        #endregion Override Method



        #region Manual Method


        public static FormationRepository Instance
        {
            get { return FormationRepository.Nested.instance; }
        }


        public IEnumerable<FormationTypes> FormationNames
        {
            get
            {
                return this.dataTable.Keys;
            }
        }


        /// <summary>
        /// The formation is stored under its own Type. A null argument throws.
        /// </summary>
        public void Add(Formation data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.dataTable.Add(data.Type, data);
        }

        public void Remove(FormationTypes type)
        {
            this.dataTable.Remove(type);
        }


        /// <summary>
        /// Keys are converted to their integer values before they are serialized, so the written
        /// file uses numeric keys.
        /// </summary>
        public override void DumpToFile(string filePath)
        {
            Dictionary<int,Formation> encodeTable = new Dictionary<int,Formation>();
            foreach (var item in this.dataTable)
            {
                encodeTable.Add((int)item.Key,item.Value);
            }

            {    // JSON Serialize
                string JsonString = JsonConvert.SerializeObject(encodeTable, Formatting.Indented, JsonSettings.AutoTypeSettings);
                TextFileHelper.Save(filePath, JsonString);
            }
        }

        #endregion Manual Method
    }
}
