/*
 * Loads a per-grade CSV table into one shared repository keyed by grade; each row gives a grade's
 * level cap, rune slot count and skill level limit. HeroGradeUpCsv is the row type, and its fields
 * start at Constants.InvalidId until parsed. Lookups go through TryGetValue, which calls the base
 * class's OnTheFly first, and return 0 for a grade with no row.
 */
using VALMEBEX.GameLogic.Character;
using System;
using System.Globalization;
using System.Linq;

namespace VALMEBEX.GameLogic.Data
{
    public class HeroGradeUpCsv : ISQLiteData, ISQLiteData<int>
    {
        /// <summary>
        /// Starting every field at Constants.InvalidId lets IsValid tell a filled row from a blank
        /// one.
        /// </summary>
        public HeroGradeUpCsv()
        {
            HeroGrade = Constants.InvalidId;
            MaxLevel = Constants.InvalidId;
            RuneSlot = Constants.InvalidId;
            SkillLevelLimit = Constants.InvalidId;
        }

        [SQLite.PrimaryKey]
        public int HeroGrade
        {
            get;
            set;
        }

        public int MaxLevel
        {
            get;
            set;
        }

        public int RuneSlot
        {
            get;
            set;
        }

        public int SkillLevelLimit
        {
            get;
            set;
        }

        /// <summary>
        /// SQLite.Ignore keeps this derived value out of the mapped columns, so it is never stored
        /// or read back.
        /// </summary>
        [Battle.Computed]
        [SQLite.Ignore]
        public bool IsValid
        {
            get
            {
                // Only HeroGrade and MaxLevel are required; RuneSlot and SkillLevelLimit may stay
                // invalid.
                return (HeroGrade != Constants.InvalidId) &&
                       (MaxLevel != Constants.InvalidId);
            }
        }

        [Battle.Computed]
        [SQLite.Ignore]
        public int PrimaryKey
        {
            // The grade doubles as the table key, matching the PrimaryKey attribute on HeroGrade.
            get
            {
                return HeroGrade;
            }
        }
    }

    public class HeroGradeUpCsvRepository : VALMEBEX.GameLogic.Data.SQLiteRepository<int, HeroGradeUpCsv>, IDataRepository
    {
        private HeroGradeUpCsvRepository()
        {
        }

        public void Load(string filePath)
        {
            // Existing rows are dropped first, so Load replaces the table rather than merging into
            // it.
            if (this.HasData)
            {
                this.dataTable.Clear();
            }

            string csvText = VALMEBEX.Core.IO.TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

            System.IO.StringReader reader = null;
            try
            {
                reader = new System.IO.StringReader(csvText);
                // Cells are read below by column name from the header row.
                using (Battle.CsvReader csvReader = new Battle.CsvReader(reader, true))
                {
                    // From here the finally block leaves the StringReader alone. It disposes it
                    // only if the CsvReader constructor threw before this line.
                    reader = null;

                    while (csvReader.Read())
                    {
                        HeroGradeUpCsv csv = new HeroGradeUpCsv();
                        // Invariant culture keeps parsing independent of the device locale. A
                        // non-numeric cell makes Convert.ToInt32 throw and aborts the load.
                        csv.HeroGrade = System.Convert.ToInt32(csvReader["HeroGrade"], System.Globalization.CultureInfo.InvariantCulture);
                        csv.MaxLevel = System.Convert.ToInt32(csvReader["MaxLevel"], System.Globalization.CultureInfo.InvariantCulture);
                        csv.RuneSlot = System.Convert.ToInt32(csvReader["RuneSlot"], System.Globalization.CultureInfo.InvariantCulture);
                        csv.SkillLevelLimit = System.Convert.ToInt32(csvReader["SkillLevelLimit"], System.Globalization.CultureInfo.InvariantCulture);
                        // Add throws on a repeated grade, so each grade may appear only once in
                        // the file. A failure leaves the rows read so far in the table and
                        // onTheFlyCompleted unchanged.
                        this.dataTable.Add(csv.HeroGrade, csv);
                    }
                }

                this.onTheFlyCompleted = true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        public int FindHeroMaxLevel(int grade)
        {
            HeroGradeUpCsv gradeUpCsv;
            if (this.TryGetValue(grade, out gradeUpCsv))
            {
                return gradeUpCsv.MaxLevel;
            }
            // Returns 0 for an unknown grade, like the other Find methods.
            return 0;
        }

        public int FindHeroRuneSlotCount(int grade)
        {
            HeroGradeUpCsv gradeUpCsv;
            if (this.TryGetValue(grade, out gradeUpCsv))
            {
                return gradeUpCsv.RuneSlot;
            }
            return 0;
        }

        public int FindHeroSkillLevelLimit(int grade)
        {
            HeroGradeUpCsv gradeUpCsv;
            if (this.TryGetValue(grade, out gradeUpCsv))
            {
                return gradeUpCsv.SkillLevelLimit;
            }
            return 0;
        }

        public int FindHeroGradeForRuneSlotIndex(int slotIndex)
        {
            // Grades are visited in ascending order, so the lowest grade whose rune slot count
            // reaches slotIndex is returned. With grades 1, 2 and 3 holding 1, 2 and 4 slots,
            // slotIndex 3 gives grade 3. A slotIndex above every count gives 0.
            var sortedKeys = this.dataTable.Keys.OrderBy(grade => grade);
            foreach (var grade in sortedKeys)
            {
                HeroGradeUpCsv gradeUpCsv;
                if (!this.TryGetValue(grade, out gradeUpCsv))
                    continue;

                if (gradeUpCsv.RuneSlot >= slotIndex)
                {
                    return grade;
                }
            }
            return 0;
        }

        public bool TryGetValue(int grade, out HeroGradeUpCsv csv)
        {
            // Every lookup in this class passes through here.
            this.OnTheFly(grade);
            return this.dataTable.TryGetValue(grade, out csv);
        }

        public static HeroGradeUpCsvRepository Instance
        {
            get { return Nested.instance; }
        }

        private void CheckMaxLevelTable()
        {
            foreach (var data in this.dataTable)
            {
                // Each grade is compared only with the next consecutive grade, whose MaxLevel must
                // be strictly higher. Grades 1 and 2 both capped at 30 produce a warning, and a
                // gap in the grade numbers skips the comparison.
                if (this.dataTable.ContainsKey(data.Key + 1))
                {
                    int nextMaxLevel = this.dataTable[data.Key + 1].MaxLevel;
                    if (data.Value.MaxLevel < nextMaxLevel) continue;

                    VALMEBEX.Core.Diagnostics.FMLogger.Warning("[HeroStatRepository] max level table invalid [{0}/{1}] -> [{2}/{3}]",
                        data.Key, data.Value, data.Key + 1, nextMaxLevel);
                }
            }
        }

        private class Nested
        {
            /// <summary>
            /// The single shared instance; the private constructor rules out any others.
            /// </summary>
            internal static readonly HeroGradeUpCsvRepository instance = new HeroGradeUpCsvRepository();
        }
    }
}
