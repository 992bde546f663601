/*
 * Shop row as the client uses it: what is sold, its price and discount window, display data and
 * purchase limits. GetRestrictionDictionary turns the nine limit properties into a map that holds
 * only the limits that are set.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class ShopTable
{
    /// <summary>
    /// Numeric values line up with the BannerTag column, since ShopRepository casts that integer to
    /// this enum; 0 means no tag.
    /// </summary>
    public enum eShopBannerTag
    {
        None = 0,
        Hit,        // HIT
        New,        // NEW
        Sale,       // SALE
    }

    /// <summary>
    /// One member for each limit property below; GetRestrictionDictionary uses them as keys.
    /// </summary>
    public enum eShopPurchaseRestrictionType
    {
        AccountRank = 0, // 계정 별 레벨! 배틀 레벨!
        PVEStar,
        LeagueGrade,
        LeagueMatchWinTotal,
        LeagueMatchWinSeason,
        LeagueScoreTotal,
        LeagueScoreSeason,
        LeagueTopRanking,
        LeagueStreakMatchWinTotal,
    }

    /// <summary>
    /// ShopRepository casts the ShopType column to this enum, and GetList filters by it; 0 is None.
    /// </summary>
    public enum eShopType
    {
        None = 0,
        Normal,
        Arena_3vs3,
        Arena_5vs5,
    }
    public int ShopId { get; set; }
    public string Description { get; set; }      // 아마도 Locale
    public ObjectKind Kind { get; set; }
    public int ObjectId { get; set; }
    public int Amount { get; set; }
    public CurrencyType PriceCurrencyType { get; set; }
    public int PriceAmount { get; set; }
    public bool Visible { get; set; }            // 비젼이 아니라 visible
    /// <summary>
    /// Both stay at default(DateTime) when the CSV cell is blank.
    /// </summary>
    public DateTime DiscountStart { get; set; }
    public DateTime DiscountEnd { get; set; }
    public int DiscountPriceAmount { get; set; }
    public bool IsInventory { get; set; }        // JSON으로 인벤에 넣어야 하나?
    public bool Disable { get; set; }
    #region 구매 조건 레벨

    /// <summary>
    /// Only limits above 0 are added, so 0 or a negative value means no limit. AccountRank 10,
    /// PVEStar 0 and LeagueGrade 3 give two entries: AccountRank with 10 and LeagueGrade with 3. A
    /// new dictionary is built on each call.
    /// </summary>
    public Dictionary<eShopPurchaseRestrictionType, int> GetRestrictionDictionary()
    {
        var restrictionDictionary = new Dictionary<eShopPurchaseRestrictionType, int>();
        if (AccountRank > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.AccountRank, AccountRank);
        }
        if (PVEStar > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.PVEStar, PVEStar);
        }
        if (LeagueGrade > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueGrade, LeagueGrade);
        }
        if (LeagueMatchWinTotal > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueMatchWinTotal, LeagueMatchWinTotal);
        }
        if (LeagueMatchWinSeason > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueMatchWinSeason, LeagueMatchWinSeason);
        }
        if (LeagueScoreTotal > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueScoreTotal, LeagueScoreTotal);
        }
        if (LeagueScoreSeason > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueScoreSeason, LeagueScoreSeason);
        }
        if (LeagueTopRanking > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueTopRanking, LeagueTopRanking);
        }
        if (LeagueStreakMatchWinTotal > 0)
        {
            restrictionDictionary.Add(eShopPurchaseRestrictionType.LeagueStreakMatchWinTotal, LeagueStreakMatchWinTotal);
        }
        return restrictionDictionary;
    }

    public int AccountRank { get; set; }                    //계정 레벨제한
    public int PVEStar { get; set; }                        //PVE 별 개수 제한
    public int LeagueGrade { get; set; }                    //리그 승급 승급 제한
    public int LeagueMatchWinTotal { get; set; }            //리그의 '총' 승리 경기수 제한
    public int LeagueMatchWinSeason { get; set; }           //리그의 '이번시즌' 승리 경기수 제한
    public int LeagueScoreTotal { get; set; }               //리그의 '총' 획득 승점 제한
    public int LeagueScoreSeason { get; set; }              //리그의 '이번시즌' 획득 승점 제한
    public int LeagueTopRanking { get; set; }               //리그의 '1등' 입력
    public int LeagueStreakMatchWinTotal { get; set; }      //리그의 연승 수 제한

    #endregion
    public eShopType ShopType { get; set; }
    public string Icon { get; set; }
    /// <summary>
    /// Has z = 0 whenever ShopRepository.Translate sets it; x and y come from the IconOffset
    /// column.
    /// </summary>
    public Vector3 IconOffset { get; set; }
    public string IconBg { get; set; }
    public eShopBannerTag BannerTag { get; set; }
}
