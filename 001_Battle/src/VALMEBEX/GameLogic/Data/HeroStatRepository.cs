/*
 * Serves per-hero stat rows keyed by hero id, grade and a row type, where type 1 holds base values
 * and type 2 holds per-level increments, and combines them into HeroStats for a requested level.
 * All rows sit in one dictionary that Load fills from a CSV file and that lookups top up on a miss
 * by reading single rows from SqliteStore. The onTheFlyCompleted flag is set at the end of Load in
 * this class and decides whether grade ranges come from SQL queries or from cached rows. Editing
 * helpers add empty rows and write the table back as sorted CSV, and a validity pass logs warnings
 * for gaps, grade-to-grade decreases and out-of-range values without changing any data.
 */
using VALMEBEX.Core.NMath;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.Core;
using VALMEBEX.Core.IO;
using System.Reflection;
using System.Linq.Expressions;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// Reached through Instance. Reads go through FindHeroStatCSV, which may add rows to the cache,
    /// so even lookups change state.
    /// </summary>
    public class HeroStatRepository : SQLiteRepository, IDataRepository
    {
        /// <summary>
        /// Cache of every row loaded from CSV, fetched on the fly or added by AddNewStat. Rows are
        /// inserted under their GetHashCode but looked up under HashKeyGenerator(heroId, grade,
        /// type), so a row is found only when those two values agree.
        /// </summary>
        private Dictionary<int, HeroStatTableCSV> csvDataTable = new Dictionary<int, HeroStatTableCSV>();

        /// <summary>
        /// Private so the single object held by Nested is the only instance; callers use Instance.
        /// </summary>
        private HeroStatRepository() { }

        #region Load CSV

        /// <summary>
        /// Loads the max-level table, then the stat rows, and only then sets onTheFlyCompleted,
        /// which switches GetMinGrade and GetMaxGrade from SQL queries to the cached rows. If
        /// either load throws, the flag is not set by this call.
        /// </summary>
        public void Load(string maxlevelDataPath, string filePath)
        {
            // Find reads this table to cap levels, so it has to be loaded alongside the stat rows.
            LoadHeroMaxLevelData(maxlevelDataPath);
            LoadHeroStatData(filePath);
            
            onTheFlyCompleted = true;
        }

        /// <summary>
        /// Loads HeroGradeUpCsvRepository at most once: when it already has data the path is
        /// ignored, so a later Load with a different max-level file keeps the first file's data.
        /// </summary>
        private void LoadHeroMaxLevelData(string filePath)
        {
            if (HeroGradeUpCsvRepository.Instance.HasData)
            {
                return;
            }

            HeroGradeUpCsvRepository.Instance.Load(filePath);
        }

        private void LoadHeroStatData(string filePath)
        {
            // HasData also counts rows fetched on the fly, so those are dropped along with any
            // earlier CSV load; the table is replaced, not merged.
            if (HasData)
            {
                csvDataTable.Clear();
            }

            // Reads the whole file as UTF-8 and parses each CSV record into a row object.
            string data = TextFileHelper.Load(filePath, Encoding.UTF8);
            IList<HeroStatTableCSV> rows = CsvParser.Parse<HeroStatTableCSV>(data);

            for (int i = 0; i < rows.Count; i++)
            {
                // Dictionary.Add throws on a repeated key, so two records with the same hero id,
                // grade and type stop the load part-way, leaving the rows added so far in the
                // table and onTheFlyCompleted unset.
                csvDataTable.Add(rows[i].GetHashCode(), rows[i]);
            }
        }

        #endregion

        #region IDataRepository Methods

        /// <summary>
        /// Builds stats for one hero at a grade and level as base plus increment times (level - 1).
        /// Grade is clamped into the hero's own grade range and level into 1 up to the max level
        /// for that grade, so out-of-range requests are served at the nearest valid value instead
        /// of failing. Returns null when either row for the clamped grade is missing.
        /// </summary>
        public HeroStats Find(int heroId, int grade, int level)
        {
            // Grade is clamped first because the level cap below depends on the clamped grade.
            grade = MathHelper.Clamp(grade, this.GetMinGrade(heroId), this.GetMaxGrade(heroId));
            // Example: with a max level of 30 for the clamped grade, level 45 is computed as 30
            // and level 0 as 1; the returned Level holds the clamped value, not the requested one.
            level = MathHelper.Clamp(level, 1, HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(grade));

            // Type 1 is the base row, the values at level 1.
            HeroStatTableCSV baseStat = FindHeroStatCSV(heroId, grade, 1);
            if (baseStat == null)
            {
                return null;
            }

            // Type 2 holds the amount each stat gains per level above 1.
            HeroStatTableCSV levelStat = FindHeroStatCSV(heroId, grade, 2);
            if (levelStat == null)
            {
                return null;
            }

            HeroStats result = new HeroStats()
            {
                HeroId = heroId,
                Grade = grade,
                Level = level,
            };

            // Walks every HeroStatTypes value and reads it through the indexers on both the CSV
            // rows and HeroStats.
            foreach(HeroStatTypes statType in Enum.GetValues(typeof(HeroStatTypes)))
            {
                // None and Max are not read from the rows.
                if (statType == HeroStatTypes.None || statType == HeroStatTypes.Max)
                {
                    continue;
                }

                // LifeSteal is never filled from the table; it keeps whatever value a new
                // HeroStats holds.
                if (statType == HeroStatTypes.LifeSteal)
                {
                    continue;
                }

                // Assignment rather than addition, so any starting value in the new HeroStats is
                // replaced.
                result[statType] = baseStat[statType];
                // Example: base PhysicalAttack 100 and per-level 12 at level 5 give 100 + 12 × 4 =
                // 148; at level 1 the increment adds nothing.
                result[statType] += (levelStat[statType] * (level - 1));
            }

            return result;
        }

        /// <summary>
        /// Returns only the per-level increment row for the clamped grade, wrapped as HeroStats
        /// with Level fixed at 1; no base values are added and the max-level table is not
        /// consulted. Returns null when that row is missing.
        /// </summary>
        public HeroStats FindLevelStat(int heroId, int grade)
        {
            grade = MathHelper.Clamp(grade, this.GetMinGrade(heroId), this.GetMaxGrade(heroId));

            HeroStatTableCSV stat = FindHeroStatCSV(heroId, grade, 2);
            if (stat == null)
            {
                return null;
            }

            HeroStats result = new HeroStats()
            {
                HeroId = heroId,
                Grade = grade,
                Level = 1,
            };

            foreach (HeroStatTypes statType in Enum.GetValues(typeof(HeroStatTypes)))
            {
                if (statType == HeroStatTypes.None || statType == HeroStatTypes.Max)
                {
                    continue;
                }

                if (statType == HeroStatTypes.LifeSteal)
                {
                    continue;
                }

                // Copies the raw increment; None, Max and LifeSteal are skipped exactly as in
                // Find.
                result[statType] = stat[statType];
            }

            return result;
        }

        /// <summary>
        /// The single read path for rows: OnTheFly first gets a chance to pull the row from SQLite,
        /// then the cache is read. Returns null when neither source has a valid row.
        /// </summary>
        private HeroStatTableCSV FindHeroStatCSV(int heroId, int grade, int statType)
        {
            // May add a row to csvDataTable as a side effect.
            OnTheFly(heroId, grade, statType);

            HeroStatTableCSV stat = null;
            if (!csvDataTable.TryGetValue(HeroStatTableCSV.HashKeyGenerator(heroId, grade, statType), out stat))
            {
                return null;
            }

            return stat;
        }

        /// <summary>
        /// Fetches one row on demand. A cache hit returns at once; on a miss it asks SqliteStore
        /// for the first matching row and caches it if it exists and reports IsValid. Misses are
        /// not remembered, so repeated lookups of an absent row query SQLite every time.
        /// </summary>
        private void OnTheFly(int heroId, int grade, int statType)
        {
            if (csvDataTable.ContainsKey(HeroStatTableCSV.HashKeyGenerator(heroId, grade, statType)))
            {
                return;
            }

            // Expression tree matching all three key parts, with heroId, grade and statType
            // captured from the parameters; it is handed to FindFirst rather than run here.
            System.Linq.Expressions.Expression<Func<HeroStatTableCSV, bool>> predicate =
                csv => csv.HeroId == heroId && csv.Grade == grade && csv.stat_type == statType;
            HeroStatTableCSV row = SqliteStore.Instance.FindFirst<HeroStatTableCSV>(predicate);
            // A row failing IsValid is neither cached nor returned, so FindHeroStatCSV reports it
            // as missing.
            if (row != null && row.IsValid)
            {
                csvDataTable.Add(row.GetHashCode(), row);
            }
        }

        /// <summary>
        /// Lowest grade recorded for a hero, or 0 when Contains fails, which is also logged as an
        /// error. While onTheFlyCompleted is false it asks SQLite for the hero's rows in ascending
        /// grade and takes the first; afterwards it looks only at rows already cached.
        /// </summary>
        public int GetMinGrade(int heroId)
        {
            // Contains checks only for a grade 6 base row, so a hero lacking that row gets 0 here
            // even if lower grades exist, and Find then clamps the grade to 0.
            if (!this.Contains(heroId))
            {
                FMLogger.Error("no stat for heroId : {0}", heroId);
                return 0;
            }

            // Until Load finishes, the cache may hold only rows fetched one at a time, so the full
            // grade list comes from SQLite instead.
            if (!onTheFlyCompleted)
            {
                // heroId is an int, so concatenation adds only digits; the table name is the row
                // type's class name.
                string query =
                    "select * from " + typeof(HeroStatTableCSV).Name +
                    " where heroid = " + heroId +
                    " order by grade asc";

                IList<HeroStatTableCSV> rows = SqliteStore.Instance.Query<HeroStatTableCSV>(query);

                // A null result gives 0, the same value as an unknown hero.
                if (rows == null)
                {
                    return 0;
                }

                // Ascending order puts the lowest grade first; type 1 and type 2 rows of that
                // grade share it, so either row serves.
                return rows[0].Grade;
            }
            else
            {
                // Each grade can appear twice in the cache, once per type, which does not change
                // the first element after sorting.
                IEnumerable<int> grades =
                    from pair in csvDataTable
                    where pair.Value.HeroId == heroId
                    orderby pair.Value.Grade
                    select pair.Value.Grade;

                // FirstOrDefault yields 0 when no cached row matches the hero.
                return grades.FirstOrDefault();
            }
        }

        /// <summary>
        /// Mirror of GetMinGrade using descending order, giving the highest grade; an unknown hero
        /// or a null query result gives 0 in the same way.
        /// </summary>
        public int GetMaxGrade(int heroId)
        {
            if (!this.Contains(heroId))
            {
                FMLogger.Error("no stat for heroId : {0}", heroId);
                return 0;
            }

            // Same switch as in GetMinGrade: SQL until Load has set the flag, cached rows after.
            if (!onTheFlyCompleted)
            {
                string query =
                    "select * from " + typeof(HeroStatTableCSV).Name +
                    " where heroid = " + heroId +
                    " order by grade desc";

                IList<HeroStatTableCSV> rows = SqliteStore.Instance.Query<HeroStatTableCSV>(query);

                if (rows == null)
                {
                    return 0;
                }

                // Descending order puts the highest grade first.
                return rows[0].Grade;
            }
            else
            {
                IEnumerable<int> grades =
                    from pair in csvDataTable
                    where pair.Value.HeroId == heroId
                    orderby pair.Value.Grade descending
                    select pair.Value.Grade;

                return grades.FirstOrDefault();
            }
        }

        /// <summary>
        /// A hero counts as present only when its grade 6 base row can be found. Going through
        /// FindHeroStatCSV, the check may fetch and cache that row from SQLite.
        /// </summary>
        public bool Contains(int heroId)
        {
            return this.FindHeroStatCSV(heroId, 6, 1) != null;
        }

        public bool HasData
        {
            // True when at least one row is cached, whatever its source.
            get { return this.csvDataTable != null && this.csvDataTable.Count > 0; }
        }

        /// <summary>
        /// Shared instance held by Nested.
        /// </summary>
        public static HeroStatRepository Instance
        {
            get { return Nested.instance; }
        }

        #endregion

        #region Dump Data

        /// <summary>
        /// Writes every cached row, including rows fetched on the fly and rows from AddNewStat, to
        /// one CSV file in hero, grade and type order.
        /// </summary>
        public void DumpToFile(string strPath)
        {
            // Sorted by GetSortedKey so the file order does not depend on dictionary order.
            var orderd = from statData in csvDataTable
                         orderby GetSortedKey(statData.Value)
                         select statData.Value;

            string data = CsvParser.Serialize<HeroStatTableCSV>(orderd);

            TextFileHelper.Save(strPath, data);
        }

        private static int GetSortedKey(HeroStatTableCSV data)
        {
            // Example: hero 10012, grade 3, type 2 gives 1001200 + 30 + 2 = 1001232. The order
            // matches hero, grade, type only while grade and type stay below 10; larger values
            // spill into the next digit.
            return data.HeroId * 100 + data.Grade * 10 + data.stat_type;
        }

        #endregion

        #region Write/Edit Data

        /// <summary>
        /// Adds rows for grades 1 through 6.
        /// </summary>
        public bool AddNewStat(int heroId)
        {
            return AddNewStat(heroId, 1);
        }

        /// <summary>
        /// Creates empty type 1 and type 2 rows for each grade from minGrade up to 6, leaving every
        /// stat at its default for later editing. Returns false and adds nothing itself when
        /// Contains already finds a grade 6 base row.
        /// </summary>
        public bool AddNewStat(int heroId, int minGrade)
        {
            if (this.Contains(heroId))
            {
                return false;
            }

            // Example: minGrade 0 becomes 1 and creates 12 rows; minGrade 4 creates rows for
            // grades 4, 5 and 6, six in all.
            minGrade = MathHelper.Clamp(minGrade, 1, 6);
            for (int grade = minGrade; grade <= 6; ++grade)
            {
                HeroStatTableCSV baseStat = new HeroStatTableCSV()
                {
                    HeroId = heroId,
                    Grade = grade,
                    stat_type = 1,
                };
                // Dictionary.Add throws on a key already present; Contains guards only the grade 6
                // base key, so cached rows for lower grades make this throw after the earlier
                // grades were added.
                this.csvDataTable.Add(baseStat.GetHashCode(), baseStat);

                // Per-level partner of the base row, so each grade gets both rows that Find needs.
                HeroStatTableCSV levelStat = new HeroStatTableCSV()
                {
                    HeroId = heroId,
                    Grade = grade,
                    stat_type = 2,
                };
                this.csvDataTable.Add(levelStat.GetHashCode(), levelStat);
            }

            return true;
        }

        #endregion

        #region Check Data Validity

        /// <summary>
        /// Runs three checks in turn; all findings go to FMLogger warnings and nothing is returned
        /// or changed in the table.
        /// </summary>
        public void CheckValidity()
        {
            CheckContinuity();
            CheckStatAscendine();
            CheckStatMinMax();
        }

        /// <summary>
        /// For each hero, walks every grade from its min to its max and warns when a grade has only
        /// one of its two rows, or when a grade right after a complete one lacks either row.
        /// </summary>
        private void CheckContinuity()
        {
            // Distinct hero ids in first-seen order; List.Contains scans the whole list for each
            // row.
            List<int> heroIdList = new List<int>();

            foreach (var pair in this.csvDataTable)
            {
                if (!heroIdList.Contains(pair.Value.HeroId))
                {
                    heroIdList.Add(pair.Value.HeroId);
                }
            }

            foreach (var heroId in heroIdList)
            {
                // These go through Contains, so a hero with no grade 6 base row yields 0 and 0 and
                // only grade 0 is examined; while onTheFlyCompleted is false they also query
                // SQLite.
                int minGrade = this.GetMinGrade(heroId);
                int maxGrade = this.GetMaxGrade(heroId);
                bool lastPrepared = false;

                // Inclusive at both ends.
                for (int grade = minGrade; grade <= maxGrade; ++grade)
                {
                    // ContainsKey reads the cache directly, so unlike FindHeroStatCSV no SQLite
                    // fetch happens here.
                    bool baseStatExists = this.csvDataTable.ContainsKey(HeroStatTableCSV.HashKeyGenerator(heroId, grade, 1));
                    bool levelStatExists = this.csvDataTable.ContainsKey(HeroStatTableCSV.HashKeyGenerator(heroId, grade, 2));

                    // XOR is true only when exactly one of the two rows exists.
                    if (baseStatExists ^ levelStatExists)
                    {
                        FMLogger.Warning(
                            "[HeroStatRepository] Missing Data. heroId/grade [{0}/{1}] baseStatExists/levelStatExists [{2}/{3}]",
                            heroId, grade, baseStatExists, levelStatExists);
                    }

                    // Example: grades 2 and 3 complete and grade 4 with neither row gives this
                    // warning at grade 4 but not the XOR one; an empty grade 5 then gets no
                    // warning, because lastPrepared is false by then.
                    if (lastPrepared && (!baseStatExists || !levelStatExists))
                    {
                        FMLogger.Warning(
                            "[HeroStatRepository] Missing Data heroId [{0}] Grade [{1}] stat not exists", heroId, grade);
                    }

                    // Carries this grade's completeness into the next iteration.
                    lastPrepared = baseStatExists && levelStatExists;
                }
            }
        }

        /// <summary>
        /// For each hero, compares each base row with the base row of the next lower grade present,
        /// then does the same for per-level rows, warning for every listed stat that went down.
        /// Only neighbours in grade order are compared, so a missing grade is stepped over: grade 2
        /// is compared straight with grade 4.
        /// </summary>
        private void CheckStatAscendine()
        {
            List<int> heroIdList = new List<int>();

            foreach (var pair in this.csvDataTable)
            {
                if (!heroIdList.Contains(pair.Value.HeroId))
                {
                    heroIdList.Add(pair.Value.HeroId);
                }
            }

            foreach (var heroId in heroIdList)
            {
                // Check BaseStat Gap
                var baseStatOrderList =
                    from pair in this.csvDataTable
                    where pair.Value.HeroId == heroId && pair.Value.stat_type == 1
                    orderby pair.Value.Grade
                    select pair.Value;

                // The first row in grade order has nothing to compare with and only seeds
                // prevBaseStat.
                HeroStatTableCSV prevBaseStat = null;
                foreach (var stat in baseStatOrderList)
                {
                    if (prevBaseStat == null)
                    {
                        prevBaseStat = stat;
                        continue;
                    }

                    // Warns only on a strict decrease; equal values pass. The same test repeats
                    // for each stat below.
                    if (prevBaseStat.Armor > stat.Armor)
                    {
                        FMLogger.Warning(
                            "[HeroStatRepository] BaseStat Armor Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                            heroId, stat.Grade, stat.Armor, prevBaseStat.Grade, prevBaseStat.Armor);
                    }
                    if (prevBaseStat.AttackSpeed > stat.AttackSpeed)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat AttackSpeed Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.AttackSpeed, prevBaseStat.Grade, prevBaseStat.AttackSpeed);
                    }
                    if (prevBaseStat.BodyRadius > stat.BodyRadius)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat BodyRadius Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.BodyRadius, prevBaseStat.Grade, prevBaseStat.BodyRadius);
                    }
                    if (prevBaseStat.CriticalChance > stat.CriticalChance)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat CriticalChance Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.CriticalChance, prevBaseStat.Grade, prevBaseStat.CriticalChance);
                    }
                    if (prevBaseStat.CriticalPower > stat.CriticalPower)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat CriticalPower Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.CriticalPower, prevBaseStat.Grade, prevBaseStat.CriticalPower);
                    }
                    if (prevBaseStat.EvadeChance > stat.EvadeChance)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat EvadeChance Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.EvadeChance, prevBaseStat.Grade, prevBaseStat.EvadeChance);
                    }
                    if (prevBaseStat.MagicAttack > stat.MagicAttack)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MagicAttack Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MagicAttack, prevBaseStat.Grade, prevBaseStat.MagicAttack);
                    }
                    if (prevBaseStat.MagicResist > stat.MagicResist)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MagicResist Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MagicResist, prevBaseStat.Grade, prevBaseStat.MagicResist);
                    }
                    if (prevBaseStat.MaxHitPoint > stat.MaxHitPoint)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MaxHitPoint Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxHitPoint, prevBaseStat.Grade, prevBaseStat.MaxHitPoint);
                    }
                    // MaxMana is compared here, though the range checks further down do not test
                    // it.
                    if (prevBaseStat.MaxMana > stat.MaxMana)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MaxMana Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxMana, prevBaseStat.Grade, prevBaseStat.MaxMana);
                    }
                    if (prevBaseStat.MaxRotation > stat.MaxRotation)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MaxRotation Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxRotation, prevBaseStat.Grade, prevBaseStat.MaxRotation);
                    }
                    if (prevBaseStat.MaxSpeed > stat.MaxSpeed)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat MaxSpeed Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxSpeed, prevBaseStat.Grade, prevBaseStat.MaxSpeed);
                    }
                    if (prevBaseStat.PhysicalAttack > stat.PhysicalAttack)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] BaseStat PhysicalAttack Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.PhysicalAttack, prevBaseStat.Grade, prevBaseStat.PhysicalAttack);
                    }

                    // Moves the comparison forward one grade.
                    prevBaseStat = stat;
                }

                // Check LevelStat Gap
                var levelStatOrderList =
                    from pair in this.csvDataTable
                    where pair.Value.HeroId == heroId && pair.Value.stat_type == 2
                    orderby pair.Value.Grade
                    select pair.Value;

                // Same pass over the per-level rows, comparing the same thirteen stats.
                HeroStatTableCSV prevLevelStat = null;
                foreach (var stat in levelStatOrderList)
                {
                    // As above, the lowest grade only seeds the comparison.
                    if (prevLevelStat == null)
                    {
                        prevLevelStat = stat;
                        continue;
                    }

                    if (prevLevelStat.Armor > stat.Armor)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat Armor Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.Armor, prevLevelStat.Grade, prevLevelStat.Armor);
                    }
                    if (prevLevelStat.AttackSpeed > stat.AttackSpeed)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat AttackSpeed Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.AttackSpeed, prevLevelStat.Grade, prevLevelStat.AttackSpeed);
                    }
                    if (prevLevelStat.BodyRadius > stat.BodyRadius)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat BodyRadius Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.BodyRadius, prevLevelStat.Grade, prevLevelStat.BodyRadius);
                    }
                    if (prevLevelStat.CriticalChance > stat.CriticalChance)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat CriticalChance Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.CriticalChance, prevLevelStat.Grade, prevLevelStat.CriticalChance);
                    }
                    if (prevLevelStat.CriticalPower > stat.CriticalPower)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat CriticalPower Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.CriticalPower, prevLevelStat.Grade, prevLevelStat.CriticalPower);
                    }
                    if (prevLevelStat.EvadeChance > stat.EvadeChance)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat EvadeChance Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.EvadeChance, prevLevelStat.Grade, prevLevelStat.EvadeChance);
                    }
                    if (prevLevelStat.MagicAttack > stat.MagicAttack)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MagicAttack Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MagicAttack, prevLevelStat.Grade, prevLevelStat.MagicAttack);
                    }
                    if (prevLevelStat.MagicResist > stat.MagicResist)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MagicResist Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MagicResist, prevLevelStat.Grade, prevLevelStat.MagicResist);
                    }
                    if (prevLevelStat.MaxHitPoint > stat.MaxHitPoint)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MaxHitPoint Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxHitPoint, prevLevelStat.Grade, prevLevelStat.MaxHitPoint);
                    }
                    if (prevLevelStat.MaxMana > stat.MaxMana)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MaxMana Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxMana, prevLevelStat.Grade, prevLevelStat.MaxMana);
                    }
                    if (prevLevelStat.MaxRotation > stat.MaxRotation)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MaxRotation Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxRotation, prevLevelStat.Grade, prevLevelStat.MaxRotation);
                    }
                    if (prevLevelStat.MaxSpeed > stat.MaxSpeed)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat MaxSpeed Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.MaxSpeed, prevLevelStat.Grade, prevLevelStat.MaxSpeed);
                    }
                    if (prevLevelStat.PhysicalAttack > stat.PhysicalAttack)
                    {
                        FMLogger.Warning(
                             "[HeroStatRepository] LevelStat PhysicalAttack Decreasing. heroId [{0}] Grade [{1}] stat [{2}] < Grade [{3}] stat [{4}] ",
                             heroId, stat.Grade, stat.PhysicalAttack, prevLevelStat.Grade, prevLevelStat.PhysicalAttack);
                    }

                    // Moves the per-level comparison forward one grade.
                    prevLevelStat = stat;
                }
            }
        }

        /// <summary>
        /// Picks a range check by hero id band: below 13000 and strictly between 13001 and 14000
        /// use the hero and monster limits, strictly between 15000 and 16000 the raid boss limits.
        /// Ids 13000, 13001, 14000 through 15000 and 16000 upward match no band and get no range
        /// check. The bands don't overlap, so each row is checked at most once.
        /// </summary>
        private void CheckStatMinMax()
        {
            foreach (var pair in this.csvDataTable)
            {
                // 공격력, 방어력, 마방력, 체력, 이속, 크리확률, 크리 데미지, 공속, 회전, 체형
                if (pair.Value.HeroId < 13000)
                {
                    // Example: hero 12500 falls in this first band.
                    CheckHeroAndMonsterStat(pair.Value);
                } 
                // 공격력, 방어력, 마방력, 체력, 이속, 크리확률, 크리 데미지, 공속, 회전, 체형
                if (13001 < pair.Value.HeroId && pair.Value.HeroId < 14000)
                {
                    CheckHeroAndMonsterStat(pair.Value);
                }
                // 공격력, 방어력, 마방력, 체력
                if (15000 < pair.Value.HeroId && pair.Value.HeroId < 16000)
                {
                    // Example: hero 15500 falls here and gets the shorter raid boss check.
                    CheckRaidBossStat(pair.Value);
                }
            }
        }

        /// <summary>
        /// Checks one row against inclusive bounds, so a value passes when Min &lt;= value &lt;=
        /// Max. Base rows use the HeroBaseStat limits, per-level rows the HeroLevelStat limits, and
        /// any other type gets one warning. Twelve stats are tested per row type.
        /// </summary>
        private void CheckHeroAndMonsterStat(HeroStatTableCSV stat)
        {
            // Limits are read from ValidDataLimitRepository on every call.
            ValidDataLimit limit = ValidDataLimitRepository.Instance.Data;

            if (stat.stat_type == 1)
            {
                // Example: with bounds 100 and 5000, MaxHitPoint 5000 passes and 5001 warns.
                if (limit.HeroBaseStatMaxHitPointMin > stat.MaxHitPoint || stat.MaxHitPoint > limit.HeroBaseStatMaxHitPointMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MaxHitPoint. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxHitPoint, limit.HeroBaseStatMaxHitPointMin, limit.HeroBaseStatMaxHitPointMax);
                }
                if (limit.HeroBaseStatArmorMin > stat.Armor || stat.Armor > limit.HeroBaseStatArmorMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat Armor. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.Armor, limit.HeroBaseStatArmorMin, limit.HeroBaseStatArmorMax);
                }
                if (limit.HeroBaseStatMagicResistMin > stat.MagicResist || stat.MagicResist > limit.HeroBaseStatMagicResistMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MagicResist. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicResist, limit.HeroBaseStatMagicResistMin, limit.HeroBaseStatMagicResistMax);
                }
                if (limit.HeroBaseStatCriticalChanceMin > stat.CriticalChance || stat.CriticalChance > limit.HeroBaseStatCriticalChanceMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat CriticalChance. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.CriticalChance, limit.HeroBaseStatCriticalChanceMin, limit.HeroBaseStatCriticalChanceMax);
                }
                if (limit.HeroBaseStatCriticalPowerMin > stat.CriticalPower || stat.CriticalPower > limit.HeroBaseStatCriticalPowerMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat CriticalPower. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.CriticalPower, limit.HeroBaseStatCriticalPowerMin, limit.HeroBaseStatCriticalPowerMax);
                }
                if (limit.HeroBaseStatEvadeChanceMin > stat.EvadeChance || stat.EvadeChance > limit.HeroBaseStatEvadeChanceMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat EvadeChance. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.EvadeChance, limit.HeroBaseStatEvadeChanceMin, limit.HeroBaseStatEvadeChanceMax);
                }
                if (limit.HeroBaseStatPhysicalAttackMin > stat.PhysicalAttack || stat.PhysicalAttack > limit.HeroBaseStatPhysicalAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat PhysicalAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.PhysicalAttack, limit.HeroBaseStatPhysicalAttackMin, limit.HeroBaseStatPhysicalAttackMax);
                }
                if (limit.HeroBaseStatMagicAttackMin > stat.MagicAttack || stat.MagicAttack > limit.HeroBaseStatMagicAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MagicAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicAttack, limit.HeroBaseStatMagicAttackMin, limit.HeroBaseStatMagicAttackMax);
                }
                if (limit.HeroBaseStatBodyRadiusMin > stat.BodyRadius || stat.BodyRadius > limit.HeroBaseStatBodyRadiusMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat BodyRadius. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.BodyRadius, limit.HeroBaseStatBodyRadiusMin, limit.HeroBaseStatBodyRadiusMax);
                }
                if (limit.HeroBaseStatMaxSpeedMin > stat.MaxSpeed || stat.MaxSpeed > limit.HeroBaseStatMaxSpeedMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MaxSpeed. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxSpeed, limit.HeroBaseStatMaxSpeedMin, limit.HeroBaseStatMaxSpeedMax);
                }
                if (limit.HeroBaseStatMaxRotationMin > stat.MaxRotation || stat.MaxRotation > limit.HeroBaseStatMaxRotationMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MaxRotation. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxRotation, limit.HeroBaseStatMaxRotationMin, limit.HeroBaseStatMaxRotationMax);
                }
                if (limit.HeroBaseStatAttackSpeedMin > stat.AttackSpeed || stat.AttackSpeed > limit.HeroBaseStatAttackSpeedMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat AttackSpeed. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.AttackSpeed, limit.HeroBaseStatAttackSpeedMin, limit.HeroBaseStatAttackSpeedMax);
                }
            }
            else if (stat.stat_type == 2)
            {
                // Per-level rows are held to their own, separate set of bounds over the same
                // twelve stats.
                if (limit.HeroLevelStatMaxHitPointMin > stat.MaxHitPoint || stat.MaxHitPoint > limit.HeroLevelStatMaxHitPointMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat MaxHitPoint. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxHitPoint, limit.HeroLevelStatMaxHitPointMin, limit.HeroLevelStatMaxHitPointMax);
                }
                if (limit.HeroLevelStatArmorMin > stat.Armor || stat.Armor > limit.HeroLevelStatArmorMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat Armor. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.Armor, limit.HeroLevelStatArmorMin, limit.HeroLevelStatArmorMax);
                }
                if (limit.HeroLevelStatMagicResistMin > stat.MagicResist || stat.MagicResist > limit.HeroLevelStatMagicResistMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat MagicResist. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicResist, limit.HeroLevelStatMagicResistMin, limit.HeroLevelStatMagicResistMax);
                }
                if (limit.HeroLevelStatCriticalChanceMin > stat.CriticalChance || stat.CriticalChance > limit.HeroLevelStatCriticalChanceMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat CriticalChance. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.CriticalChance, limit.HeroLevelStatCriticalChanceMin, limit.HeroLevelStatCriticalChanceMax);
                }
                if (limit.HeroLevelStatCriticalPowerMin > stat.CriticalPower || stat.CriticalPower > limit.HeroLevelStatCriticalPowerMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat CriticalPower. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.CriticalPower, limit.HeroLevelStatCriticalPowerMin, limit.HeroLevelStatCriticalPowerMax);
                }
                if (limit.HeroLevelStatEvadeChanceMin > stat.EvadeChance || stat.EvadeChance > limit.HeroLevelStatEvadeChanceMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat EvadeChance. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.EvadeChance, limit.HeroLevelStatEvadeChanceMin, limit.HeroLevelStatEvadeChanceMax);
                }
                if (limit.HeroLevelStatPhysicalAttackMin > stat.PhysicalAttack || stat.PhysicalAttack > limit.HeroLevelStatPhysicalAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat PhysicalAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.PhysicalAttack, limit.HeroLevelStatPhysicalAttackMin, limit.HeroLevelStatPhysicalAttackMax);
                }
                if (limit.HeroLevelStatMagicAttackMin > stat.MagicAttack || stat.MagicAttack > limit.HeroLevelStatMagicAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat MagicAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicAttack, limit.HeroLevelStatMagicAttackMin, limit.HeroLevelStatMagicAttackMax);
                }
                if (limit.HeroLevelStatBodyRadiusMin > stat.BodyRadius || stat.BodyRadius > limit.HeroLevelStatBodyRadiusMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat BodyRadius. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.BodyRadius, limit.HeroLevelStatBodyRadiusMin, limit.HeroLevelStatBodyRadiusMax);
                }
                if (limit.HeroLevelStatMaxSpeedMin > stat.MaxSpeed || stat.MaxSpeed > limit.HeroLevelStatMaxSpeedMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat MaxSpeed. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxSpeed, limit.HeroLevelStatMaxSpeedMin, limit.HeroLevelStatMaxSpeedMax);
                }
                if (limit.HeroLevelStatMaxRotationMin > stat.MaxRotation || stat.MaxRotation > limit.HeroLevelStatMaxRotationMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat MaxRotation. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxRotation, limit.HeroLevelStatMaxRotationMin, limit.HeroLevelStatMaxRotationMax);
                }
                if (limit.HeroLevelStatAttackSpeedMin > stat.AttackSpeed || stat.AttackSpeed > limit.HeroLevelStatAttackSpeedMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid LevelStat AttackSpeed. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.AttackSpeed, limit.HeroLevelStatAttackSpeedMin, limit.HeroLevelStatAttackSpeedMax);
                }
            }
            else
            {
                // Reports rows whose type is neither 1 nor 2.
                FMLogger.Warning(
                    "[HeroStatRepository] invalid stat type. heroId [{0}] grade [{1}] has stattype [{2}]",
                    stat.HeroId, stat.Grade, stat.stat_type);
            }

        }

        /// <summary>
        /// Range check for raid boss rows, covering only hit points, armor, magic resist and the
        /// two attack stats of base rows.
        /// </summary>
        private void CheckRaidBossStat(HeroStatTableCSV stat)
        {
            // Uses the RaidBoss limits, inclusive as in the hero check.
            ValidDataLimit limit = ValidDataLimitRepository.Instance.Data;

            if (stat.stat_type == 1)
            {
                // Example: a value equal to RaidBossBaseStatMaxHitPointMax passes; one above it
                // warns.
                if (limit.RaidBossBaseStatMaxHitPointMin > stat.MaxHitPoint || stat.MaxHitPoint > limit.RaidBossBaseStatMaxHitPointMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MaxHitPoint. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MaxHitPoint, limit.RaidBossBaseStatMaxHitPointMin, limit.RaidBossBaseStatMaxHitPointMax);
                }
                if (limit.RaidBossBaseStatArmorMin > stat.Armor || stat.Armor > limit.RaidBossBaseStatArmorMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat Armor. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.Armor, limit.RaidBossBaseStatArmorMin, limit.RaidBossBaseStatArmorMax);
                }
                if (limit.RaidBossBaseStatMagicResistMin > stat.MagicResist || stat.MagicResist > limit.RaidBossBaseStatMagicResistMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MagicResist. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicResist, limit.RaidBossBaseStatMagicResistMin, limit.RaidBossBaseStatMagicResistMax);
                }
                if (limit.RaidBossBaseStatPhysicalAttackMin > stat.PhysicalAttack || stat.PhysicalAttack > limit.RaidBossBaseStatPhysicalAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat PhysicalAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.PhysicalAttack, limit.RaidBossBaseStatPhysicalAttackMin, limit.RaidBossBaseStatPhysicalAttackMax);
                }
                if (limit.RaidBossBaseStatMagicAttackMin > stat.MagicAttack || stat.MagicAttack > limit.RaidBossBaseStatMagicAttackMax)
                {
                    FMLogger.Warning(
                        "[HeroStatRepository] Invalid BaseStat MagicAttack. heroId [{0}] Grade [{1}] stat [{2}] not inside [{3} ~ {4}]",
                        stat.HeroId, stat.Grade, stat.MagicAttack, limit.RaidBossBaseStatMagicAttackMin, limit.RaidBossBaseStatMagicAttackMax);
                }
            }
            else if (stat.stat_type == 2)
            {
                // Level 이 없다.
            }
            else
            {
                // Per-level rows pass without checks here; only types other than 1 and 2 are
                // reported.
                FMLogger.Warning(
                    "[HeroStatRepository] invalid stat type. heroId [{0}] grade [{1}] has stattype [{2}]",
                    stat.HeroId, stat.Grade, stat.stat_type);
            }

        }

        #endregion

        /// <summary>
        /// Holder whose static field creates the single instance when the runtime initializes this
        /// type, which it does once.
        /// </summary>
        private class Nested
        {
            internal static readonly HeroStatRepository instance = new HeroStatRepository();
        }
    }
}
