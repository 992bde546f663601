/*
 * Turns CSV rows into read-only formation buff records and serves them through one shared
 * repository instance. Load reads a UTF-8 file, parses it into FormationBuffCSV rows, wraps each
 * row in a FormationBuff and stores it under its FormationBuffId, then sets onTheFlyCompleted.
 * Records are found by id or by position and level, and both lookups call OnTheFly before they
 * read the table. GetBuffOptions turns a record's three buff type and value slots into an
 * ItemOptionList that the item code can consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using SQLite;

using Battle;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Items;


namespace VALMEBEX.GameLogic.Data
{
    // ~このファイルは、CSV(自動生成)をコピーして利用します
    public class FormationBuff
    {
        /// <summary>
        /// Copies every column once, and the properties have private setters, so a record does not
        /// change after it is built. The integer position and buff type columns are cast to enums
        /// without a range check, so an unknown number becomes an enum value with no name rather
        /// than an error.
        /// </summary>
        public FormationBuff(FormationBuffCSV csv)
        {
            if (csv == null)
            {
                throw new ArgumentNullException("csv");
            }

            this.FormationBuffId = csv.FormationBuffId; 
            this.FormationBuffLevel = csv.FormationBuffLevel; 
            this.FormationBuffPosition = (FormationBuffPositionType)csv.FormationBuffPosition; 
            this.BuffType1 = (ItemStatType)csv.BuffType1; 
            this.BuffValue1 = csv.BuffValue1; 
            this.BuffType2 = (ItemStatType)csv.BuffType2; 
            this.BuffValue2 = csv.BuffValue2; 
            this.BuffType3 = (ItemStatType)csv.BuffType3; 
            this.BuffValue3 = csv.BuffValue3; 
            this.FormationTotalLevel = csv.FormationTotalLevel; 
            this.CostKind = csv.CostKind; 
            this.CostObjectId = csv.CostObjectId; 
            this.CostAmount = csv.CostAmount; 
            this.NextId = csv.NextId; 
        }

        // Auto Generated below --->

        /// <summary>
        /// フォーメーションバフID:(内部ID)
        /// </summary>
        public int FormationBuffId { get; private set; }

        /// <summary>
        /// An id of zero marks a record as invalid. A row whose FormationBuffId is 0 still loads,
        /// but it reports false here.
        /// </summary>
        public bool IsValid
        {
            get { return (this.FormationBuffId != 0); }
        }

        /// <summary>
        /// フォーメーションバフ:レベル
        /// </summary>
        public int FormationBuffLevel { get; private set; }

        /// <summary>
        /// フォーメーションバフ:配置位置
        /// </summary>
        public FormationBuffPositionType FormationBuffPosition { get; private set; }

        /// <summary>
        /// バフ識別1
        /// </summary>
        public ItemStatType BuffType1 { get; private set; }

        /// <summary>
        /// バフ数値1
        /// </summary>
        public float BuffValue1 { get; private set; }

        /// <summary>
        /// バフ識別2
        /// </summary>
        public ItemStatType BuffType2 { get; private set; }

        /// <summary>
        /// バフ数値2
        /// </summary>
        public float BuffValue2 { get; private set; }

        /// <summary>
        /// バフ識別3
        /// </summary>
        public ItemStatType BuffType3 { get; private set; }

        /// <summary>
        /// バフ数値3
        /// </summary>
        public float BuffValue3 { get; private set; }

        /// <summary>
        /// ( フォーメーションバフ消費数計算用)
        /// </summary>
        public int FormationTotalLevel { get; private set; }

        /// <summary>
        /// 消費資源種類
        /// </summary>
        public int CostKind { get; private set; }

        /// <summary>
        /// 消費品ID(発注情報ID)
        /// </summary>
        public int CostObjectId { get; private set; }

        /// <summary>
        /// 消費数量
        /// </summary>
        public int CostAmount { get; private set; }

        /// <summary>
        /// (次のフォーメーションレベルのID情報)
        /// </summary>
        public int NextId { get; private set; }

        /// <summary>
        /// Checks the slots in order 1, 2, 3 and skips any slot whose type is None, even when its
        /// value is nonzero. For example, slot 1 holding some stat with 5, slot 2 None and slot 3
        /// holding a stat with 2 gives two options. A new list is built on each call, and it is
        /// empty when all three types are None.
        /// </summary>
        public ItemOptionList GetBuffOptions()
        {
            ItemOptionList options = new ItemOptionList();

            if (this.BuffType1 != ItemStatType.None)
            {
                options.AddOption(this.BuffType1, this.BuffValue1);
            }
            if (this.BuffType2 != ItemStatType.None)
            {
                options.AddOption(this.BuffType2, this.BuffValue2);
            }
            if (this.BuffType3 != ItemStatType.None)
            {
                options.AddOption(this.BuffType3, this.BuffValue3);
            }

            return options;
        }
    
    }

    // ~このファイルは、CSV(自動生成)をコピーして利用します
    public class FormationBuffRepository : SQLiteRepository<int, FormationBuffCSV, FormationBuff>, IDataRepository
    {
        /// <summary>
        /// The constructor is private, so Nested.instance is the only way to get a repository.
        /// </summary>
        private FormationBuffRepository()
        {

        }


        #region Override Methods

        /// <summary>
        /// Existing entries are cleared first, so a reload replaces the table instead of merging
        /// into it. Unlike Add, rows are added here without first removing an entry that has the
        /// same id.
        /// </summary>
        public void Load(string filePath)
        {
            if (this.HasData)
            {
                this.dataTable.Clear();
            }

            string csvString = TextFileHelper.Load(filePath, Encoding.UTF8);
            System.Collections.Generic.IList<FormationBuffCSV> dataCSV = CsvParser.Parse<FormationBuffCSV>(csvString);
            foreach (FormationBuffCSV csvItem in dataCSV)
            {
                this.dataTable.Add(csvItem.FormationBuffId, new FormationBuff(csvItem) );
            }

            // This is set only after every row has been stored.
            this.onTheFlyCompleted = true;
        }

        public override FormationBuff Translate(FormationBuffCSV csv)
        {
            return new FormationBuff(csv);
        }

        /// <summary>
        /// This is the reverse of Translate and relies on the FormationBuffCSV constructor that
        /// takes a FormationBuff.
        /// </summary>
        public override FormationBuffCSV Encode(FormationBuff data)
        {
            return new FormationBuffCSV(data);
        }



        #endregion Override Methods


        #region Manual Method

        /// <summary>
        /// Returns null when the table is null or the id is absent. OnTheFly(id) runs before the
        /// lookup.
        /// </summary>
        public FormationBuff Find(int id)
        {
            if (this.dataTable == null)
            {
                return null;
            }
            this.OnTheFly(id);
            FormationBuff result = null;
            if (this.dataTable.TryGetValue(id, out result))
            {
                return result;
            }
            return null;
        }

        #endregion Manual Method



        #region IDataRepository

        public static FormationBuffRepository Instance
        {
            get { return FormationBuffRepository.Nested.instance; }
        }

        public IEnumerable<int> Ids
        {
            get { return this.dataTable.Keys; }
        }

        #endregion IDataRepository



        #region Auto Generated below --->

        /// <summary>
        /// A null row is ignored. An entry with the same id is removed first, so the last row added
        /// for an id wins.
        /// </summary>
        public void Add(FormationBuffCSV data)
        {
            if (data == null)
            {
                return;
            }

            if (this.dataTable.ContainsKey(data.FormationBuffId))
            {
                this.dataTable.Remove(data.FormationBuffId);
            }

            this.dataTable.Add(data.FormationBuffId, new FormationBuff(data));
        }


        /// <summary>
        /// Scans every entry in a linear pass after calling OnTheFly without an argument. If
        /// several records share a position and level, the first one met in enumeration order is
        /// returned. If none match, the result is null.
        /// </summary>
        public FormationBuff FindByPositionAndLevel(FormationBuffPositionType position, int level)
        {
            if (this.dataTable == null)
            {
                return null;
            }
            this.OnTheFly();

            var containData = this.dataTable.Where(data => data.Value.FormationBuffPosition == position && data.Value.FormationBuffLevel == level);
            if (containData.Any())
            {
                return containData.First().Value;
            }
            return null;
        }

        #endregion


        /// <summary>
        /// Nested's static field holds the single repository. The runtime creates it when it
        /// initializes Nested's type, no later than the first read of Instance.
        /// </summary>
        class Nested
        {
            static internal readonly FormationBuffRepository instance = new FormationBuffRepository();
        }
    }
}
