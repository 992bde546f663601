/*
 * Maps one skill-upgrade row keyed by skill level, with its gold cost and required item id and
 * count. Skill level 0 marks a row invalid.
 */
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 영웅 스킬 강화
/// </summary>
public class HeroSkillUpgradeCSV : ISQLiteData, ISQLiteData<int>
{
  public HeroSkillUpgradeCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int SkillLevel { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    get { return SkillLevel != (default(int)); }
  }

  public int CostGold { get; set; }

  public int ItemId { get; set; }

  public int ItemCount { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public int PrimaryKey
  {
    get { return SkillLevel; }
  }
}
