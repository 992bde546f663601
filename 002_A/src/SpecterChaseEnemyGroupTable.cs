/*
 * Turns enemy group rows into SpecterChaseEnemyGroupTable objects that keep their five enemy set
 * ids in a list. The singleton repository fills its table either through the base class or from a
 * CSV file via Load. Lookups go by stage and group through Find. GetEnemySet and
 * GetEnemySetHeroSetting resolve each listed id through SpecterChaseEnemySetRepository, giving
 * enemy rows or HeroSetting objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;

public class SpecterChaseEnemyGroupTable
{
    /// <summary>
    /// EnemyId keeps the five row slots in column order, including zeros.
    /// </summary>
    public List<int> EnemyId = new List<int>();

    public SpecterChaseEnemyGroupTable()
        : base()
    {
    }

    public int Id { set; get; }

    public int GroupId { set; get; }

    public int Stage { set; get; }
}

public class SpecterChaseEnemyGroupTableRepository : 
    SQLiteRepository<int, SpecterChaseEnemyGroupCSV, SpecterChaseEnemyGroupTable>, IDataRepository
{
    private SpecterChaseEnemyGroupTableRepository()
        : base()
    {
    }

    public static SpecterChaseEnemyGroupTableRepository Instance
    {
        get
        {
            return SpecterChaseEnemyGroupTableRepository.Nested.instance;
        }
    }

    /// <summary>
    /// Replaces the table's contents with the rows parsed from a UTF-8 CSV file. Rows with Id 0 are
    /// skipped, and for a repeated Id the first row wins. It then sets onTheFlyCompleted.
    /// </summary>
    public void Load(string filePath)
    {
        this.dataTable.Clear();

        string sqlText = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

        IList<SpecterChaseEnemyGroupCSV> csvs = Battle.CsvParser.Parse<SpecterChaseEnemyGroupCSV>(sqlText);

        foreach (SpecterChaseEnemyGroupCSV csv in csvs)
        {
            if (csv.Id == 0)
                continue;

            if (this.dataTable.ContainsKey(csv.Id))
                continue;

            SpecterChaseEnemyGroupTable data = Translate(csv);

            this.dataTable.Add(csv.Id, data);
        }

        this.onTheFlyCompleted = true;
    }


    /// <summary>
    /// Always yields exactly five EnemyId entries in column order, so list positions match the
    /// columns EnemyId1 to EnemyId5.
    /// </summary>
    public override SpecterChaseEnemyGroupTable Translate(SpecterChaseEnemyGroupCSV csv)
    {
        SpecterChaseEnemyGroupTable table = new SpecterChaseEnemyGroupTable();
        table.Id = csv.Id;
        table.GroupId = csv.GroupId;
        table.Stage = csv.Stage;
        table.EnemyId.Clear();
        table.EnemyId.Add(csv.EnemyId1);
        table.EnemyId.Add(csv.EnemyId2);
        table.EnemyId.Add(csv.EnemyId3);
        table.EnemyId.Add(csv.EnemyId4);
        table.EnemyId.Add(csv.EnemyId5);
        return table;
    }

    /// <summary>
    /// Scans the whole table for the first entry with this stage and group. Dictionary order is
    /// unspecified, so with duplicates any one of them may be returned. A default pair, with key 0
    /// and a null value, means nothing matched.
    /// </summary>
    public SpecterChaseEnemyGroupTable Find(int stageId, int group)
    {
        OnTheFly();
        KeyValuePair<int, SpecterChaseEnemyGroupTable> value = this.dataTable.FirstOrDefault(
            e => e.Value.Stage == stageId && e.Value.GroupId == group);

        if (value.Equals(default(KeyValuePair<int, SpecterChaseEnemyGroupTable>)))
            return null;

        return value.Value;
    }

    /// <summary>
    /// Set ids whose lookup returns null are dropped, so the result can hold fewer than five
    /// entries and is empty when the group is not found.
    /// </summary>
    public ICollection<SpecterChaseEnemySetCSV> GetEnemySet(int stageId, int group)
    {
        List<SpecterChaseEnemySetCSV> enemyList = new List<SpecterChaseEnemySetCSV>();

        SpecterChaseEnemyGroupTable table = Find(stageId, group);
        if (table != null)
        {
            foreach (int enemySetId in table.EnemyId)
            {
                SpecterChaseEnemySetCSV set = SpecterChaseEnemySetRepository.Instance.Find(enemySetId);
                if (set != null)
                    enemyList.Add(set);
            }
        }

        return enemyList;
    }

    /// <summary>
    /// HeroIndex is the slot position and keeps counting past slots that yield no setting. For ids
    /// [11, 0, 13, 0, 0] where only 11 and 13 resolve, the settings get indexes 0 and 2.
    /// </summary>
    public ICollection<HeroSetting> GetEnemySetHeroSetting(int stageId, int group)
    {
        List<HeroSetting> enemyList = new List<HeroSetting>();

        SpecterChaseEnemyGroupTable table = Find(stageId, group);
        if( table != null )
        {
            int addTroopIndex = 0;
            foreach( int enemySetId in table.EnemyId)
            {
                HeroSetting setting = SpecterChaseEnemySetRepository.Instance.GetForHeroSetting(enemySetId);
                if (setting != null)
                {
                    setting.HeroIndex = addTroopIndex;
                    enemyList.Add( setting );
                }
                ++addTroopIndex;
            }
        }

        return enemyList;
    }

    /// <summary>
    /// Calls the base OnTheFly overload for this id before the dictionary lookup.
    /// </summary>
    public bool TryGetValue(int id, out SpecterChaseEnemyGroupTable data)
    {
        this.OnTheFly(id);
        return this.dataTable.TryGetValue(id, out data);
    }

    private class Nested
    {
        internal static readonly SpecterChaseEnemyGroupTableRepository instance;

        static Nested()
        {
            SpecterChaseEnemyGroupTableRepository.Nested.instance = new SpecterChaseEnemyGroupTableRepository();
        }
    }
}
