using System.Collections.Generic;

public partial class SkinEnchantCostTypeRepository
{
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
