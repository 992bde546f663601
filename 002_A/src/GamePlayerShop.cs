using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Services;

/// <summary>
/// 상점 데이터 컴포넌트
/// </summary>
public class GamePlayerShop
{
    /// <summary>
    /// 진입 주문서 구매 조건 정보
    /// </summary>
    public class PurchasingConditionInfo
    {
        /// <summary>
        /// PVE 스타 갯수
        /// </summary>
        public int PVEStar { get; set; }

        /// <summary>
        /// 현재 승급 티어
        /// </summary>
        public int LeagueGrade { get; set; }

        /// <summary>
        /// 누적 승수
        /// </summary>
        public int LeagueMatchWinTotal { get; set; }

        /// <summary>
        /// 시즌 승수
        /// </summary>
        public int LeagueMatchWinSeason { get; set; }

        /// <summary>
        /// 누적 득점 수
        /// </summary>
        public int LeagueScoreTotal { get; set; }

        /// <summary>
        /// 시즌 득점 수
        /// </summary>
        public int LeagueScoreSeason { get; set; }

        /// <summary>
        /// 시즌 최고 순위
        /// </summary>
        public int LeagueTopRanking { get; set; }

        /// <summary>
        /// 누적 연승 수
        /// </summary>
        public int LeagueStreakMatchWinTotal { get; set; }
    };

    #region GamePlayerShop
    /// <summary>
    /// 마지막으로 선택했던 상점의 탭: 주문서와 유물 상점의 탭이 다름.
    /// </summary>
    public SceneShop.ShopTabs SelectedTabOnSceneShop = SceneShop.ShopTabs.Gacha;
    #endregion

    #region 결제 관련
    /// <summary>
    /// 주문서 영웅 구매 조건.
    /// 주의: 시간만료시 반드시 재요청 할 것
    /// </summary>
    public PurchasingConditionInfo HeroBuyCondition;
    /// <summary>
    /// Only the Hour of this value is compared later, so it acts as the hour stamp for the last
    /// condition request.
    /// </summary>
    public DateTime HeroConditionLoadedTime;

    public GamePlayerShop()
    {
        HeroBuyCondition = new PurchasingConditionInfo();
        HeroConditionLoadedTime = DateTime.Now;
    }
    #endregion

    /// <summary>
    /// 구매 조건을 갱신한다
    /// </summary>
    /// <param name="data"></param>
    public void SyncPurchasingCondition(NetworkHandlerShopPurchasingCondition.Data data)
    {
        HeroBuyCondition.PVEStar = data.PVEStar;
        HeroBuyCondition.LeagueGrade = data.LeagueGrade;
        HeroBuyCondition.LeagueMatchWinTotal = data.LeagueMatchWinTotal;
        HeroBuyCondition.LeagueMatchWinSeason = data.LeagueMatchWinSeason;
        HeroBuyCondition.LeagueScoreTotal = data.LeagueScoreTotal;
        HeroBuyCondition.LeagueScoreSeason = data.LeagueScoreSeason;
        HeroBuyCondition.LeagueTopRanking = data.LeagueTopRanking;
        HeroBuyCondition.LeagueStreakMatchWinTotal = data.LeagueStreakMatchWinTotal;
    }

    /// <summary>
    /// 상품 구매 목록을 동기화
    /// </summary>
    /// <param name="productIds"></param>
    public void SyncPurchasedProducts(List<BuyListData> productIds)
    {
        // Clearing first makes this a full replace, so products missing from the new list no
        // longer count as purchased.
        PurchasedProductDic.Clear();

        if (productIds != null)
        {
            foreach (var id in productIds)
            {
                SyncPurchasedProduct(id);
            }
        }
    }

    /// <summary>
    /// 시간이 변경되었다면 재요청 한다
    /// </summary>
    public void CheckPurchaseCondition()
    {
        // Only the hour field is compared. A gap of exactly a whole day or more at the same hour
        // does not trigger a refresh.
        if (DateTime.Now.Hour != HeroConditionLoadedTime.Hour)
        {
            // The stamp is updated before the request, so a failed request is not retried until
            // the next hour changes.
            HeroConditionLoadedTime = DateTime.Now;
            // 결제 조건이 서버 시간과 미묘하게 차이나므로, 주기적으로 새로고침
            SendManager.SendShopPurchasingCondition();
            // The loading overlay is shown here and must be hidden by whoever handles the
            // condition response.
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        }
    }

    /// <summary>
    /// Dictionary에 구입한 아이템을 추가하거나 갱신함
    /// </summary>
    /// <param name="data"></param>
    public void SyncPurchasedProduct(BuyListData data)
    {
        if (!PurchasedProductDic.ContainsKey(data.ProductId))
        {
            PurchasedProductDic.Add(data.ProductId, data);
        }
        else
        {
            PurchasedProductDic[data.ProductId] = data;
        }
    }

    /// <summary>
    /// 일반 상점 구입제한 조건 타입 
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetShopPurchaseRestrictionCurrentValue(ShopTable.eShopPurchaseRestrictionType type)
    {
        switch (type)
        {
            case ShopTable.eShopPurchaseRestrictionType.AccountRank:
                // Account rank and PVE stars are read live from the player. The league values come
                // from the last synced HeroBuyCondition.
                return GamePlayer.Instance.PlayerRank;

            case ShopTable.eShopPurchaseRestrictionType.PVEStar:
                return GamePlayer.Instance.PVEComponent.GetAllClearStarCount();

            case ShopTable.eShopPurchaseRestrictionType.LeagueGrade:
                return HeroBuyCondition.LeagueGrade;

            case ShopTable.eShopPurchaseRestrictionType.LeagueMatchWinTotal:
                return HeroBuyCondition.LeagueMatchWinTotal;

            case ShopTable.eShopPurchaseRestrictionType.LeagueMatchWinSeason:
                return HeroBuyCondition.LeagueMatchWinSeason;

            case ShopTable.eShopPurchaseRestrictionType.LeagueScoreTotal:
                return HeroBuyCondition.LeagueScoreTotal;

            case ShopTable.eShopPurchaseRestrictionType.LeagueScoreSeason:
                return HeroBuyCondition.LeagueScoreSeason;

            case ShopTable.eShopPurchaseRestrictionType.LeagueTopRanking:
                return HeroBuyCondition.LeagueTopRanking;

            case ShopTable.eShopPurchaseRestrictionType.LeagueStreakMatchWinTotal:
                return HeroBuyCondition.LeagueStreakMatchWinTotal;

            default:
                // Unknown restriction types report 0, while the check overload treats them as
                // passed.
                return 0;
        }
    }

    /// <summary>
    /// 일반 상점 구입제한 조건 체크 처리
    /// </summary>
    /// <param name="table"></param>
    /// <returns></returns>
    public bool IsShopPurchaseRestrictionOk(ShopTable table)
    {
        if (table == null)
        {
            return false;
        }

        var purchaseRestrictDic = table.GetRestrictionDictionary();
        if (purchaseRestrictDic.Count > 0)
        {
            foreach (var kvp in purchaseRestrictDic)
            {
                // The table overload passes the table's required value as count, so each entry
                // must satisfy current >= required.
                if (!IsShopPurchaseRestrictionOk(kvp.Key, kvp.Value) == true)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 일반 상점 구입제한 조건 체크 처리
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsShopPurchaseRestrictionOk(ShopTable.eShopPurchaseRestrictionType type)
    {
        return IsShopPurchaseRestrictionOk(type, GetShopPurchaseRestrictionCurrentValue(type));
    }

    /// <summary>
    /// 일반 상점 구입제한 조건 체크 처리
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool IsShopPurchaseRestrictionOk(ShopTable.eShopPurchaseRestrictionType type, int count)
    {
        switch (type)
        {
            case ShopTable.eShopPurchaseRestrictionType.AccountRank:
                return GamePlayer.Instance.PlayerRank >= count;

            case ShopTable.eShopPurchaseRestrictionType.PVEStar:
                return GamePlayer.Instance.PVEComponent.GetAllClearStarCount() >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueGrade:
                return HeroBuyCondition.LeagueGrade >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueMatchWinTotal:
                return HeroBuyCondition.LeagueMatchWinTotal >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueMatchWinSeason:
                return HeroBuyCondition.LeagueMatchWinSeason >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueScoreTotal:
                return HeroBuyCondition.LeagueScoreTotal >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueScoreSeason:
                return HeroBuyCondition.LeagueScoreSeason >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueTopRanking:
                return HeroBuyCondition.LeagueTopRanking >= count;

            case ShopTable.eShopPurchaseRestrictionType.LeagueStreakMatchWinTotal:
                return HeroBuyCondition.LeagueStreakMatchWinTotal >= count;

            default:
                // Unknown restriction types never block a purchase.
                return true;
        }
    }

    /// <summary>
    /// 보유 여부
    /// </summary>
    /// <returns></returns>
    public bool IsOwned(ShopTable table)
    {
        // Only heroes and strategy cards can be owned. Every other kind reports false.
        if (table.Kind == Assets.GameClient.Script.Base.ObjectKind.KIND_HERO)
        {
            return GamePlayer.Instance.HeroesComponent.IsHeroExist(table.ObjectId);
        }
        else if (table.Kind == Assets.GameClient.Script.Base.ObjectKind.KIND_STRATEGYCARD)
        {
            return GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(table.ObjectId);
        }

        return false;
    }

    #region Purchase Log
    /// <summary>
    /// 키: 상품 아이디 , 객체: 구매 결과 정보
    /// </summary>
    private Dictionary<int, BuyListData> PurchasedProductDic = new Dictionary<int, BuyListData>();

    /// <summary>
    /// 구매한 상품 아이디 리스트 반환
    /// </summary>
    /// <returns></returns>
    public ICollection<int> GetPurchasedProductIdList()
    {
        // This is the live key collection of the dictionary, and it changes with later syncs.
        return PurchasedProductDic.Keys;
    }

    /// <summary>
    /// 입력된 상품아이디를 구입했는지: 패키지 판매 기간 체크용
    /// </summary>
    /// <returns></returns>
    public bool HasPurchasedProduct(int productId)
    {
        return PurchasedProductDic.ContainsKey(productId);
    }

    /// <summary>
    /// 기간 한정 패키지 판매 기간 종료 운영상 마지막 날
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public DateTime GetEndDayOfProduct(int productId)
    {
        if (PurchasedProductDic.ContainsKey(productId))
        {
            return TimeService.UnixTimeStampToServerTime(PurchasedProductDic[productId].DayEnd);
        }

        // A product that was never bought yields DateTime.MinValue, which is earlier than any
        // server time.
        return default(DateTime);
    }

    /// <summary>
    /// 구입한 시간
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public DateTime GetBuyTimeOfProduct(int productId)
    {
        if (PurchasedProductDic.ContainsKey(productId))
        {
            return TimeService.UnixTimeStampToServerTime(PurchasedProductDic[productId].BuyTime);
        }

        return default(DateTime);
    }

    /// <summary>
    /// 구입한 수량
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public int GetPurchasedCount(int productId)
    {
        if (PurchasedProductDic.ContainsKey(productId))
        {
            var result = A.IAPInformationRepository.Instance.Find(productId);
            var server = GamePlayer.Instance.serverTime;
            var buyTime = GetBuyTimeOfProduct(productId);

            // The stored count only applies within the current repeat window of the product.
            // Outside that window the count reads as 0, with no server reset needed.
            switch (result.RepeatType)
            {
                case IAPInformationTable.IAPRepeatType.Day:
                    if (buyTime.Date != server.Date)
                        return 0;
                    else
                        return PurchasedProductDic[productId].Count;

                case IAPInformationTable.IAPRepeatType.Week:
                    var myCal = System.Globalization.CultureInfo.InvariantCulture.Calendar;
                    // Weeks start on Monday and use the FirstFullWeek rule. Only the week number
                    // is compared, so the same week number in different years counts as the same
                    // window.
                    var nWeekOfYearFrom = myCal.GetWeekOfYear(buyTime, System.Globalization.CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
                    var nWeekOfYearTo = myCal.GetWeekOfYear(server, System.Globalization.CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);

                    if (nWeekOfYearFrom != nWeekOfYearTo)
                    {
                        return 0;
                    }
                    else
                    {
                        return PurchasedProductDic[productId].Count;
                    }

                case IAPInformationTable.IAPRepeatType.Month:
                    if (buyTime.Year != server.Year || buyTime.Month != server.Month)
                        return 0;
                    else
                        return PurchasedProductDic[productId].Count;

                case IAPInformationTable.IAPRepeatType.Period:
                    var endDay = GetEndDayOfProduct(productId);
                    // A product id of 0 never expires here and always keeps its count.
                    if (productId != 0 && endDay < GamePlayer.Instance.serverTime)
                    {
                        return 0;
                    }
                    else
                    {
                        return PurchasedProductDic[productId].Count;
                    }

                default:
                    return PurchasedProductDic[productId].Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// 그룹 아이디를 이용해서 구입 수량까지 체크해서 구입한 개수를 가져옴
    /// 일일 한정, 주간 한정 뱃지 등에 사용
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public int GetGroupPurchasedCountByGroupId(int groupId)
    {
        var groupValue = 0;

        var ids = A.IAPInformationRepository.Instance.Products.Where(product => product.GroupId == groupId).Select(product => product.ProductId);
        foreach (var item in ids)
        {
            // Each product is counted within its own repeat window, so the group total mixes
            // expired and live entries correctly.
            groupValue += GetPurchasedCount(item);
        }

        return groupValue;
    }

    /// <summary>
    /// 상품아이디를 이용해서 구매 수량을 체크해서 구매한 개수를 가져옴
    /// GetGroupPurchasedCountByGroupId를 상품아이디로 대체한 함수
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public int GetGroupPurchasedCountByProductID(int productId)
    {
        var table = A.IAPInformationRepository.Instance.Find(productId);
        // Unknown products count as 0 purchases, which lets CanBuyNormalPackage allow them if the
        // repeat count is above 0.
        return (table != null) ? GetGroupPurchasedCountByGroupId(table.GroupId) : 0;
    }
    #endregion

    /// <summary>
    /// 일반 패키지의 경우 지정된 기간동안 반복구매가 가능.  중복 구매 불가 패키지인지 여부
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public bool CanBuyNormalPackage(int productId)
    {
        var row = A.IAPInformationRepository.Instance.Find(productId);
        return CanBuyNormalPackage(row);
    }

    /// <summary>
    /// 현재 상품을 구매할 수 있는지: 반복구매 가능 횟수 체크
    /// </summary>
    /// <param name="table"></param>
    /// <returns></returns>
    public bool CanBuyNormalPackage(IAPInformationTable table)
    {
        if (table == null)
        {
            return false;
        }

        // 중복구매 불가
        if (table.RepeatType == IAPInformationTable.IAPRepeatType.None)
        {
            // RepeatType None is always allowed here, and any limit on it is not checked.
            return true;
        }

        // 반복구매
        return (table.RepeatCount > GetGroupPurchasedCountByProductID(table.ProductId));
    }

    /// <summary>
    /// 주문서 구매 대상에 새로운 획득 대상이 있는지 체크
    /// </summary>
    /// <returns></returns>
    public bool AnyHeroCanBuyFromShop()
    {
        var checkedHeroList = new List<int>(GetCheckHeroList());
        var ownCheckHeroList = new List<int>(GetHeroListCanBuy());

        // The result is true when a buyable hero exists that was not yet recorded as seen.
        // Recorded heroes that are no longer buyable do not matter.
        var result = ownCheckHeroList.Except(checkedHeroList);
        return result.Count() > 0;
    }

    /// <summary>
    /// 현재 주문서 구매 가능한 대상을 갱신
    /// </summary>
    public void SetHeroCanBuyListChecked()
    {
        var checkedHeroList = new List<int>(GetCheckHeroList());
        var ownCheckHeroList = new List<int>(GetHeroListCanBuy());

        var result = ownCheckHeroList.Except(checkedHeroList);
        // Storage is written only when something new appears, so a shrinking buyable list keeps
        // the older, larger record.
        if (result.Count() == 0)
        {
            return;
        }

        var buyCanHeroList = new System.Text.StringBuilder();
        for (int i = 0; i < ownCheckHeroList.Count; i++)
        {
            // The whole current buyable list is stored as "id;" entries, for example "12;40;".
            // This replaces the earlier record, so previously seen ids that are not currently
            // buyable are dropped.
            buyCanHeroList.AppendFormat("{0};", ownCheckHeroList[i]);
        }

        var str = buyCanHeroList.ToString();
        GamePlayer.Instance.SetClientStringData("ShopCodition_Hero", str, true);
    }

    /// <summary>
    /// 현재 주문서 구매 체크된 전체 목록
    /// </summary>
    /// <returns></returns>
    private IEnumerable<int> GetCheckHeroList()
    {
        var strList = GamePlayer.Instance.GetClientStringData("ShopCodition_Hero");
        // The trailing ";" yields an empty last piece, which TryParse skips. Any non-numeric piece
        // is skipped the same way.
        var strArr = strList.Split(char.Parse(";"));
        var list = new List<int>();

        for (int i = 0; i < strArr.Length; i++)
        {
            int heroId = 0;
            if (int.TryParse(strArr[i], out heroId))
            {
                list.Add(heroId);
            }
        }

        return list.OrderBy(item => item);
    }

    /// <summary>
    /// 현재 구매 가능한 주문서 영웅 전체 목록
    /// </summary>
    /// <returns></returns>
    private IEnumerable<int> GetHeroListCanBuy()
    {
        var heroList = new List<int>();
        var ownHeroList = new List<int>(GamePlayer.Instance.HeroesComponent.GetOwnedHeroIds());

        var heroShops = ShopRepository.Instance.GetList(Assets.GameClient.Script.Base.ObjectKind.KIND_HERO, ShopTable.eShopType.Normal);
        for (int i = 0; i < heroShops.Count; ++i)
        {
            ShopTable shop = heroShops[i];

            // Owned heroes are excluded, so buying a hero removes it from the candidates.
            if (ownHeroList.Contains(shop.ObjectId) == true)
            {
                continue;
            }

            var restrictDic = shop.GetRestrictionDictionary();
            // Heroes with no restrictions are never listed as newly buyable.
            if (restrictDic == null || restrictDic.Count < 1)
            {
                continue;
            }

            var isConditionOk = true;
            foreach (var kvp in restrictDic)
            {
                var playerCount = GetShopPurchaseRestrictionCurrentValue(kvp.Key);
                // Every restriction must be met. A missing value counts as 0 through
                // GetShopPurchaseRestrictionCurrentValue.
                isConditionOk &= playerCount >= kvp.Value;
            }

            if (isConditionOk)
            {
                heroList.Add(shop.ObjectId);
            }
        }

        return heroList.OrderBy(item => item);
    }
}
