using System.Linq;

public partial class SkinEnchantCostTypeRepository
{
    /// <summary>
    /// How many times an option of this cost type can be enchanted: one cost row for each enchant
    /// level it can be raised from.
    /// </summary>
    public int GetMaxEnchantCountByCostType(int enchantCostTypeId)
    {
        OnTheFly();
        return this.costTable.Keys.Count(key => key.Key == enchantCostTypeId);
    }
}
