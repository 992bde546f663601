/*
 * Defines battle summary score rows read from CSV with a localized title and description, and a
 * singleton repository that translates each row into a BattleSummaryScoreTable keyed by index.
 * Translation casts the index to a BattleSummaryScoreCategory and splits the comma-separated value
 * and title columns into paired lists. The repository also builds the per-row SQL for localized
 * text and a placeholder for columns other than titlename.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using GameData;
using SQLite;

public class BattleSummaryScoreCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
    [PrimaryKey]
    public int Index { get; set; }
    public string category { get; set; }
    public string value { get; set; }

    [LocaleText]
    public string titlename { get; set; }

    [LocaleText]
    public string description { get; set; }

    public string background { get; set; }

    [Battle.Computed]
    [Ignore]
    public int PrimaryKey
    {
        get
        {
            return Index;
        }
    }

    [Battle.Computed]
    [Ignore]
    public bool IsValid { get { return Index != default(int); } }
}

namespace GameData
{
    public class BattleSummaryScoreRepository : LocaleCSVRepository<int, BattleSummaryScoreCSV, BattleSummaryScoreTable>
    {
        // Static singleton property
        public static BattleSummaryScoreRepository Instance { get { return Nested.instance; } }

        private class Nested
        {
            internal static readonly BattleSummaryScoreRepository instance;

            static Nested()
            {
                instance = new BattleSummaryScoreRepository();
            }
        }

        // Private constructor to prevent instance creation
        private BattleSummaryScoreRepository()
        {
            // The translated tables are stored here, keyed by int.
            dataTable = new Dictionary<int, BattleSummaryScoreTable>();
        }

        public override BattleSummaryScoreTable Translate(BattleSummaryScoreCSV csv)
        {
            var newdata = new BattleSummaryScoreTable();

            newdata.Index = (BattleSummaryScoreCategory)csv.Index;
            newdata.description = csv.description;
            newdata.background = csv.background;

            // For example, value 10,20,30 with titlename A,B,C gives Value 10, 20, 30 and
            // TitleName A, B, C. If the counts differ, as with 10,20 and A, both lists stay empty.
            // A piece that is not an integer makes Int32.Parse throw.
            var valueString = csv.value.Split(',');
            var titleNameString = csv.titlename.Split(',');

            if (valueString.Length == titleNameString.Length)
            {
                foreach (var item in valueString)
                {
                    newdata.Value.Add(Int32.Parse(item));
                }

                foreach (var item in titleNameString)
                {
                    newdata.TitleName.Add(item);
                }
            }

            return newdata;
        }

        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as BattleSummaryScoreCSV;
            if (csv != null)
            {
                // Index is wrapped in backticks because INDEX is an SQL keyword.
                return string.Format("select * from {0} where `Index` = {1}", localeTable, csv.Index);
            }
            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as BattleSummaryScoreCSV;
            if (csv != null)
            {
                // For titlename, the row's own text is returned instead of a placeholder.
                if (column.Equals("titlename"))
                {
                    return csv.titlename;
                }

                // Other columns get a placeholder such as <BattleSummaryScoreCSV:description.5>
                // for index 5.
                return string.Format("<{0}:{1}.{2}>", typeof(BattleSummaryScoreCSV).Name, column, csv.Index);
            }
            return string.Empty;
        }
    }
}
