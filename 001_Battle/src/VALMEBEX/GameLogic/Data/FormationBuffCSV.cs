/*
 * Flattens a FormationBuff into a row for an SQLite table. The copy constructor stores each enum
 * field as its integer value. PrimaryKey exposes the row's id for ISQLiteData<int>. A row built
 * with the parameterless constructor keeps id 0 and so reports IsValid as false.
 */
using System;

using Battle;
using SQLite;


namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// One row of the FormationBuffCSV table; FormationBuff is built from it.
    /// </summary>
    public class FormationBuffCSV
        : ISQLiteData
        , ISQLiteData<int>
    {
        public FormationBuffCSV()
        {
        }

        public FormationBuffCSV(FormationBuff data)
        {
            // A null source throws ArgumentNullException instead of producing an all-default row.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.FormationBuffId = data.FormationBuffId;
            // Enum fields are stored as integers, so the column holds the number and code that
            // reads the row must cast it back.
            this.FormationBuffPosition = (int)data.FormationBuffPosition;
            this.FormationBuffLevel = data.FormationBuffLevel;
            this.FormationTotalLevel = data.FormationTotalLevel;
            this.NextId = data.NextId;
            // There are three fixed buff slots, each holding a type stored as int and a float
            // value.
            this.BuffType1 = (int)data.BuffType1;
            this.BuffValue1 = data.BuffValue1;
            this.BuffType2 = (int)data.BuffType2;
            this.BuffValue2 = data.BuffValue2;
            this.BuffType3 = (int)data.BuffType3;
            this.BuffValue3 = data.BuffValue3;
            this.CostKind = data.CostKind;
            this.CostObjectId = data.CostObjectId;
            this.CostAmount = data.CostAmount;
        }

        /// <summary>
        /// FormationBuffId is the table key, so each id names exactly one row.
        /// </summary>
        [PrimaryKey]
        public int FormationBuffId { get; set; }

        public int FormationBuffPosition { get; set; }

        public int FormationBuffLevel { get; set; }

        public int FormationTotalLevel { get; set; }

        public int NextId { get; set; }

        public int BuffType1 { get; set; }

        public float BuffValue1 { get; set; }

        public int BuffType2 { get; set; }

        public float BuffValue2 { get; set; }

        public int BuffType3 { get; set; }

        public float BuffValue3 { get; set; }

        public int CostKind { get; set; }

        public int CostObjectId { get; set; }

        public int CostAmount { get; set; }

        /// <summary>
        /// Ignore keeps this property and PrimaryKey out of the table's columns, because both are
        /// derived from FormationBuffId.
        /// </summary>
        [Ignore]
        [Computed]
        public bool IsValid
        {
            // A zero id marks an unset row, such as one from the parameterless constructor.
            get { return (this.FormationBuffId != 0); }
        }

        [Computed]
        [Ignore]
        public int PrimaryKey
        {
            get { return this.FormationBuffId; }
        }
    }
}
