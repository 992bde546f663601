/*
 * Holds one row of the enchant table keyed by EnchantTypeId, with 25 int columns named Enchant1
 * through Enchant25. An EnchantTypeId of 0 marks the row as invalid. PrimaryKey exposes that id
 * for ISQLiteData<int>, and Ignore keeps it out of the column mapping.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic;
using SQLite;

public class EnchantTableCSV : ISQLiteData<int>
{
    public EnchantTableCSV()
    {
    }

    [PrimaryKey]
    public int EnchantTypeId { get; set; }			//	강화 타입 아이디

    [Ignore]
    public bool IsValid
    {
        get { return EnchantTypeId != 0; }
    }

    /// <summary>
    /// Columns are numbered from 1 with no gaps, and each holds one int per enchant step of this
    /// type.
    /// </summary>
    public int Enchant1 { get; set; }
    public int Enchant2 { get; set; }
    public int Enchant3 { get; set; }
    public int Enchant4 { get; set; }
    public int Enchant5 { get; set; }
    public int Enchant6 { get; set; }
    public int Enchant7 { get; set; }
    public int Enchant8 { get; set; }
    public int Enchant9 { get; set; }
    public int Enchant10 { get; set; }
    public int Enchant11 { get; set; }
    public int Enchant12 { get; set; }
    public int Enchant13 { get; set; }
    public int Enchant14 { get; set; }
    public int Enchant15 { get; set; }
    public int Enchant16 { get; set; }
    public int Enchant17 { get; set; }
    public int Enchant18 { get; set; }
    public int Enchant19 { get; set; }
    public int Enchant20 { get; set; }
    public int Enchant21 { get; set; }
    public int Enchant22 { get; set; }
    public int Enchant23 { get; set; }
    public int Enchant24 { get; set; }
    /// <summary>
    /// Enchant25 is the last column, so a row covers exactly 25 numbered values.
    /// </summary>
    public int Enchant25 { get; set; }

    [Ignore]
    public int PrimaryKey
    {
        get { return EnchantTypeId; }
    }
}
