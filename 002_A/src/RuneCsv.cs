/*
 * One rune definition read from SQLite, keyed by RuneID, with its grade, type, stat range and sell
 * value. Name is locale text; for rune 12, RuneRepository formats its default text as
 * RuneCsv:Name.12 in angle brackets.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 룬 정보 CSV
/// </summary>
public class RuneCsv : LocaleCSVData, ISQLiteData<int>
{
    [PrimaryKey]
    public int RuneID { get; set; }
    public int RuneGrade { get; set; }
    public int RuneType { get; set; }
    public int Stat { get; set; }
    public float StatMinValue { get; set; }
    public float StatMaxValue { get; set; }
    public float StatStepUnit { get; set; }
    public int SellValue { get; set; }
    public string Icon { get; set; }

    [Ignore]
    public int PrimaryKey { get { return RuneID; } }

    [Ignore]
    public bool IsValid
    {
        get { return RuneID != 0; }
    }

    #region 로컬라이징

    [LocaleText]
    public string Name { get; set; }

    #endregion
}
