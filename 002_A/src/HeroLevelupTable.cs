using System.Collections.Generic;

/// <summary>
/// Runtime form of one level row; the experience values are held in a list indexed by grade.
/// </summary>
public class HeroLevelupTable
{
  public HeroLevelupTable()
  {
  }

  public int Level { get; set; }

  /// <summary>
  /// 진급 그레이드에 따른 강화에 필요한 경험치 테이블
  /// </summary>
  public List<int> ExpForGrade { get; set; }
}
