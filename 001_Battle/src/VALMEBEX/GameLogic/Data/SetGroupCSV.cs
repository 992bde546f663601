using VALMEBEX.Core;
using SQLite;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// One row of the set table. The slot columns hold member item ids and the option columns are
    /// numbered by piece count.
    /// </summary>
    public class SetGroupCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
    {
        public SetGroupCSV()
        {
            // 0 marks an empty slot or an unset option type.
            Weapon = 0;
            Head = 0;
            Body = 0;
            Shoes = 0;
            Accessory = 0;
            // Option numbering starts at 2 because a bonus needs at least two pieces.
            SetOptionType2 = 0;
            SetOptionType3 = 0;
            SetOptionType4 = 0;
            SetOptionType5 = 0;
            SetName = string.Empty;
        }

        [PrimaryKey]
        public int ItemSetId { get; set; }

        /// <summary>
        /// 무기
        /// </summary>
        public int Weapon { get; set; }

        /// <summary>
        /// 머리
        /// </summary>
        public int Head { get; set; }

        /// <summary>
        /// 갑옷
        /// </summary>
        public int Body { get; set; }

        /// <summary>
        /// 신발
        /// </summary>
        public int Shoes { get; set; }

        /// <summary>
        /// 악세사리
        /// </summary>
        public int Accessory { get; set; }

        /// <summary>
        /// 후보스탯2
        /// </summary>
        public int SetOptionType2 { get; set; }

        /// <summary>
        /// 후보스탯2 값
        /// </summary>
        public float SetOptionValue2 { get; set; }

        /// <summary>
        /// 후보스탯3
        /// </summary>
        public int SetOptionType3 { get; set; }

        /// <summary>
        /// 후보스탯3 값
        /// </summary>
        public float SetOptionValue3 { get; set; }

        /// <summary>
        /// 후보스탯4
        /// </summary>
        public int SetOptionType4 { get; set; }

        /// <summary>
        /// 후보스탯4 값
        /// </summary>
        public float SetOptionValue4 { get; set; }

        /// <summary>
        /// 후보스탯5
        /// </summary>
        public int SetOptionType5 { get; set; }

        /// <summary>
        /// 후보스탯5 값
        /// </summary>
        public float SetOptionValue5 { get; set; }

        /// <summary>
        /// 세트 명
        /// </summary>
        [LocaleText]
        public string SetName { get; set; }

        #region ISQLiteData

        [Computed]
        [Ignore]
        public int PrimaryKey
        {
            get { return ItemSetId; }
        }

        [Ignore]
        [Computed]
        public bool IsValid
        {
            // A row with id 0 counts as invalid.
            get { return (ItemSetId != 0); }
        }


        #endregion

    }
}
