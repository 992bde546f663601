using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 스킬 설명 정보 CSV
/// </summary>
public class SkillInfoCSV : LocaleCSVData, ISQLiteData<int>
{
    [PrimaryKey]
    public int SkillId { get; set; }
    /// <summary>
    /// Name is not localized; LocalName and Description come from the locale table.
    /// </summary>
    public string Name { get; set; }

    [LocaleText]
    public string LocalName { get; set; }

    [LocaleText]
    [CSVDelimiter(";")]
    public string Description { get; set; }

    [Ignore]
    public int PrimaryKey
    {
        get { return SkillId; }
    }

    [Ignore]
    public bool IsValid
    {
        get { return SkillId != 0; }
    }

    /// <summary>
    /// 빈 CSV 팩토리 메서드
    /// 스킬 정보가 존재하지 않는 스킬을 사용했을 때 디버그에 보여주기 좋게 임시로 만들어 내기 위해 사용
    /// </summary>
    /// <returns></returns>
    public static SkillInfoCSV CreateEmptyCsv()
    {
        return new SkillInfoCSV()
        {
            SkillId = -1,
            Name = string.Empty,
            LocalName = string.Empty,
            Description = string.Empty
        };
    }
}
