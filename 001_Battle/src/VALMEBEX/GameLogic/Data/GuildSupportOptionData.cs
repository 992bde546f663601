/*
 * Defines guild support options, each made of an id, a hero class, a stat to add to and an amount.
 * Three types cover this: a row type for CSV and SQLite storage, a typed counterpart with enum
 * fields, and a repository keyed by id. A row becomes a GuildSupportOption by casting its ints to
 * HeroTypes and ItemStatType, and the CSV constructor casts them back. Load reads a UTF-8 CSV,
 * stores each converted row under its id and sets onTheFlyCompleted. Find calls OnTheFly(id) and
 * returns null when the id is absent.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Newtonsoft.Json;
using Battle;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Items;
using SQLite;


namespace VALMEBEX.GameLogic.Data
{
    public class GuildSupportOptionCSV
        : ISQLiteData
        , ISQLiteData<int>
    {
        /// <summary>
        /// The parameterless constructor lets a row be created first and have its properties set
        /// afterwards.
        /// </summary>
        public GuildSupportOptionCSV()
        {
        }


        /// <summary>
        /// Copies from the typed option. Enum fields are stored as their underlying integers, so
        /// converting a row through this constructor and back keeps the same values.
        /// </summary>
        public GuildSupportOptionCSV(GuildSupportOption data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.id = data.id;
            this.Class = (int)data.Class;
            this.OptionType = (int)data.OptionType;
            this.OptionAddValue = data.OptionAddValue;
        }

        // Auto Generated below -->


        /// <summary>
        /// ギルド(内部ID)
        /// </summary>
        [PrimaryKey]
        public int id{
            get;
            set;
        }

        /// <summary>
        /// The sqlite-net Ignore attribute keeps this out of the table's columns. An id of zero
        /// marks the row invalid.
        /// </summary>
        [Ignore]
        [Computed]
        public bool IsValid
        {
            get { return (this.id != 0); }
        }

        /// <summary>
        /// ジョブ
        /// </summary>
        public int Class {
            get;
            set;
        }

        /// <summary>
        /// 加算対象ステータス
        /// </summary>
        public int OptionType {
            get;
            set;
        }

        /// <summary>
        /// 加算ステータス数値
        /// </summary>
        public float OptionAddValue {
            get;
            set;
        }

        /// <summary>
        /// Exposes id under the name PrimaryKey. It is ignored by the mapping so that no second
        /// column holds the same value.
        /// </summary>
        [Computed]
        [Ignore]
        public int PrimaryKey
        {
            get
            {
                return this.id;
            }
        }

    }


    public class GuildSupportOption
    {
        #region Auto Generated below -->

        /// <summary>
        /// The integer columns are cast to enums without a check, so an unknown class or stat
        /// number is kept as an unnamed enum value. A null row throws.
        /// </summary>
        public GuildSupportOption(GuildSupportOptionCSV csv)
        {
            if (csv == null)
            {
                throw new ArgumentNullException("csv");
            }

            this.id = csv.id;
            this.Class = (HeroTypes)csv.Class;
            this.OptionType = (ItemStatType)csv.OptionType;
            this.OptionAddValue = csv.OptionAddValue;

        }


        /// <summary>
        /// ギルド(内部ID)
        /// </summary>
        public int id {
            get;
            set;
        }

        /// <summary>
        /// ジョブ
        /// </summary>
        public HeroTypes Class {
            get;
            set;
        }

        /// <summary>
        /// 加算対象ステータス
        /// </summary>
        public ItemStatType OptionType {
            get;
            set;
        }

        /// <summary>
        /// 加算ステータス数値
        /// </summary>
        public float OptionAddValue {
            get;
            set;
        }

        #endregion
    }


    public class GuildSupportOptionRepository : SQLiteRepository<int, GuildSupportOptionCSV, GuildSupportOption>, IDataRepository
    {
        private GuildSupportOptionRepository()
        {
            
        }
        

        /// <summary>
        /// Clears any loaded data first, so a reload replaces the table. Each row is stored under
        /// its id.
        /// </summary>
        public void Load(string filePath)
        {
            if (this.HasData)
            {
                this.dataTable.Clear();
            }

            string csvString = TextFileHelper.Load(filePath, Encoding.UTF8);
            System.Collections.Generic.IList<GuildSupportOptionCSV> dataCSV = CsvParser.Parse<GuildSupportOptionCSV>(csvString);
            foreach (GuildSupportOptionCSV csvItem in dataCSV)
            {
                this.dataTable.Add(csvItem.id, new GuildSupportOption(csvItem) );
            }

            this.onTheFlyCompleted = true;
        }


        /// <summary>
        /// This performs the same conversion that Load applies to each row.
        /// </summary>
        public override GuildSupportOption Translate(GuildSupportOptionCSV csv)
        {
            return new GuildSupportOption(csv);
        }


        #region Auto Generate Method

        /// <summary>
        /// Returns null when the table is null or the id is absent. OnTheFly(id) runs before the
        /// lookup.
        /// </summary>
        public GuildSupportOption Find(int id)
        {
            if (this.dataTable == null)
            {
                return null;
            }
            this.OnTheFly(id);
            GuildSupportOption result = null;
            if (this.dataTable.TryGetValue(id, out result))
            {
                return result;
            }
            return null;
        }


        #endregion Auto Generate Method



        #region IDataRepository

        public static GuildSupportOptionRepository Instance
        {
            get { return GuildSupportOptionRepository.Nested.instance; }
        }

        #endregion IDataRepository

        /// <summary>
        /// This holds the single repository, created when the runtime initializes Nested.
        /// </summary>
        class Nested
        {
            static internal readonly GuildSupportOptionRepository instance = new GuildSupportOptionRepository();
        }

    }
}
