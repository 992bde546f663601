/*
 * Row type for UI text keyed by TextId, which PrimaryKey also returns. IsValid rejects a TextId of
 * 0, and Description is linked to the Contents column by LocaleTextDesc.
 */
using VALMEBEX.GameLogic.Data;
using GameData;
using SQLite;

public class UITextCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
    [SQLite.PrimaryKey]
    public int TextId { get; set; }

    [LocaleTextDesc("Contents")]
    public string Description { get; set; }

    [LocaleText]
    public string Contents { get; set; }

    [Battle.Computed]
    [Ignore]
    public int PrimaryKey
    {
        get { return TextId; }
    }

    [Battle.Computed]
    [Ignore]
    public bool IsValid
    {
        get { return TextId != 0; }
    }
}
