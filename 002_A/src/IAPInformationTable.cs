using System;

/// <summary>
/// 인앱결제 판매 정보
/// </summary>
public class IAPInformationTable
{
  public enum IAPCategory
  {
    None,
    /// <summary>
    /// Cash Tab
    /// </summary>
    Cash,
    /// <summary>
    /// Package Tab
    /// </summary>
    Package,
    /// <summary>
    /// Month Tab
    /// </summary>
    Month,
    /// <summary>
    /// Normal Package
    /// </summary>
    NormalPackage,
    /// <summary>
    /// Tapjoy Tab
    /// </summary>
    Tapjoy,
  }

  /// <summary>
  /// Limits how often a product can be bought; Period uses EventStart and EventEnd.
  /// </summary>
  public enum IAPRepeatType
  {
    None,
    /// <summary>
    /// 계정 1회 구매
    /// </summary>
    Account,
    /// <summary>
    /// 하루에 1개씩 구매가능
    /// </summary>
    Day,
    /// <summary>
    /// 7일에 1개씩 구매가능
    /// </summary>
    Week,
    /// <summary>
    /// 30일에 1개씩 구매가능
    /// </summary>
    Month,
    /// <summary>
    /// 구매기간 Start ~ End
    /// </summary>
    Period,
  }

  public IAPInformationTable()
  {
  }

  /// <summary>
  /// 제품 ID
  /// </summary>
  public int ProductId { get; set; }

  /// <summary>
  /// IAP 탭 카테고리
  /// </summary>
  public IAPInformationTable.IAPCategory TabCategory { get; set; }

  /// <summary>
  /// 그룹 ID
  /// </summary>
  public int GroupId { get; set; }

  /// <summary>
  /// iOS 실제 상품 ID (시트에 등록한 구글상품 ID와 일치해야함)
  /// </summary>
  public string iOS_MarketId { get; set; }

  /// <summary>
  /// 안드로이드 실제 상품 ID (시트에 등록한 구글상품 ID와 일치해야함)
  /// </summary>
  public string AOS_MarketId { get; set; }

  /// <summary>
  /// 상품 이름
  /// </summary>
  public string Title { get; set; }

  /// <summary>
  /// iOS 가격텍스트
  /// </summary>
  public string iOS_PriceText { get; set; }

  /// <summary>
  /// AOS 가격텍스트
  /// </summary>
  public string AOS_PriceText { get; set; }

  /// <summary>
  /// 아이콘 스프라이트명
  /// </summary>
  public string Icon { get; set; }

  /// <summary>
  /// 상점 표시여부
  /// </summary>
  public bool Visible { get; set; }

  /// <summary>
  /// 베너태그
  /// </summary>
  public ShopTable.eShopBannerTag BannerTag { get; set; }

  /// <summary>
  /// 판매아이템
  /// </summary>
  public CommonItemObject Goods { get; set; }

  /// <summary>
  /// Bonus Amount (overwrite Goods.Amount)
  /// </summary>
  public int BonusAmount { get; set; }

  /// <summary>
  /// 이벤트 이름
  /// </summary>
  public string EventTitle { get; set; }

  /// <summary>
  /// 이벤트 시작일
  /// </summary>
  public DateTime EventStart { get; set; }

  /// <summary>
  /// 이벤트 종료일
  /// </summary>
  public DateTime EventEnd { get; set; }

  /// <summary>
  /// 소멸 일수
  /// </summary>
  public int ExpireDay { get; set; }

  /// <summary>
  /// 반복횟수
  /// </summary>
  public int RepeatCount { get; set; }

  /// <summary>
  /// 반복타입
  /// </summary>
  public IAPInformationTable.IAPRepeatType RepeatType { get; set; }

  /// <summary>
  /// 지급 테이블
  /// </summary>
  public string RewardTableCSV { get; set; }

}
