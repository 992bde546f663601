/*
 * Groups an enchant type id with MaxTable, an int-to-int map that starts empty.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

public class EnchantTable
{
    public Dictionary<int, int> MaxTable = new Dictionary<int, int>();

    public EnchantTable()
    {
    }

    public int EnchantTypeId { get; set; }
}
