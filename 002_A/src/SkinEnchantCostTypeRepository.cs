using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class SkinEnchantCostTypeRepository : SQLiteRepository, IDataRepository
{
    private Dictionary<KeyValuePair<int, int>, SkinEnchantCostTypeCSV> costTable;

    private SkinEnchantCostTypeRepository() :
        base()
    {
        this.costTable = new Dictionary<KeyValuePair<int, int>, SkinEnchantCostTypeCSV>();
    }

    /// <summary>
    /// Builds costTable once; after completion later calls return right away.
    /// </summary>
    public override void OnTheFly()
    {
        if (this.onTheFlyCompleted == true)
            return;

        IList<SkinEnchantCostTypeCSV> csvs = Battle.SqliteStore.Instance.Query<SkinEnchantCostTypeCSV>();

        // On a null result the flag stays false, so the next call tries again.
        if (csvs == null)
            return;

        foreach (SkinEnchantCostTypeCSV csv in csvs)
        {
            if (csv == null)
                continue;
            if (false == csv.IsValid)
                continue;

            KeyValuePair<int, int> key = csv.GenerateKey();
            // If a key appears twice, the first row is kept and later ones are skipped.
            if (this.costTable.ContainsKey(key))
                continue;

            this.costTable.Add(key, csv);
        }

        this.onTheFlyCompleted = true;
    }

    /// <summary>
    /// The cost row for this (cost type, enchant count) key, or null.
    /// </summary>
    public SkinEnchantCostTypeCSV Find(KeyValuePair<int, int> key)
    {
        OnTheFly();
        SkinEnchantCostTypeCSV csv;
        costTable.TryGetValue(key, out csv);
        return csv;
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
        get { return costTable != null && costTable.Count > 0; }
    }

    public static SkinEnchantCostTypeRepository Instance
    {
        get
        {
            return SkinEnchantCostTypeRepository.Nested.instance;
        }
    }

    private class Nested
    {
        internal static readonly SkinEnchantCostTypeRepository instance;

        static Nested()
        {
            SkinEnchantCostTypeRepository.Nested.instance = new SkinEnchantCostTypeRepository();
        }
    }

    /// <summary>
    /// How many times an option of this cost type can be enchanted: one cost row per enchant step,
    /// keyed by the enchant count it starts from, so the number of rows of that type.
    /// </summary>
    public int GetMaxEnchantCountByCostType(int costTypeId)
    {
        OnTheFly();
        int count = 0;
        foreach (KeyValuePair<int, int> key in this.costTable.Keys)
        {
            if (key.Key == costTypeId)
                ++count;
        }
        return count;
    }
}
