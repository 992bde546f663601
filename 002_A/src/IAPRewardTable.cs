using System.Collections.Generic;

/// <summary>
/// 인앱 결제 확률형 지급 정보
/// </summary>
public class IAPRewardTable
{
  public int ProductId { get; set; }

  /// <summary>
  /// Translated from the integer IsDaily column; this class stores only the flag.
  /// </summary>
  public bool IsDaily { get; set; }

  /// <summary>
  /// 보상 아이템 리스트
  /// </summary>
  public List<CommonItemObject> RewardList = new List<CommonItemObject>();
}
