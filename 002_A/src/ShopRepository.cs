/*
 * Singleton shop repository that translates each ShopCSV row into a ShopTable, with locale text
 * looked up by ShopId. Every query method calls OnTheFly first, which runs the base load and then
 * picks the monthly accumulating package from the loaded tables, so lookups work without an
 * explicit load. GetList and FindByObject filter the tables and sort by ShopId.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// 상점 관련 정보를 가지고 있는 리포지토리
/// 과금형 아이템도 여기에서 처리합니다.
/// </summary>
public partial class ShopRepository : LocaleCSVRepository<int, ShopCSV, ShopTable>
{
    #region 멤버변수

    private ShopTable mPurchasePackage = null;
    private ShopTable mAdPackage = null;
    private ShopTable mComebackEventPackage = null;
    private ShopTable mMonthlyAccumulatePackage = null;

    #endregion

    #region 초기화


    private ShopRepository()
    {
        mPurchasePackage = null;
        mAdPackage = null;
        mComebackEventPackage = null;
    }

    public static ShopRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new ShopRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly ShopRepository instance;
    }

    #endregion

    public override ShopTable Translate(ShopCSV csv)
    {
        ShopTable table = new ShopTable();
        table.ShopId = csv.ShopId;
        table.Description = csv.Description;
        // Integer columns are cast straight to enums, so a value with no named member is kept as a
        // plain number.
        table.Kind = (ObjectKind)csv.Kind;
        table.ObjectId = csv.ObjectId;
        table.Amount = csv.Amount;
        table.PriceCurrencyType = (CurrencyType)csv.PriceCurrencyType;
        table.PriceAmount = csv.PriceAmount;
        // Visible, IsInventory and Disable are true only for values above 0, so negative values
        // count as false.
        table.Visible = csv.Visible > 0;

        // Blank or missing discount dates leave DiscountStart and DiscountEnd at
        // default(DateTime); any other text goes to DateTime.Parse.
        if (csv.DiscountStart != null && csv.DiscountStart.Trim() != string.Empty)
        {
            table.DiscountStart = DateTime.Parse(csv.DiscountStart);
        }

        if (csv.DiscountEnd != null && csv.DiscountEnd.Trim() != string.Empty)
        {
            table.DiscountEnd = DateTime.Parse(csv.DiscountEnd);
        }

        table.DiscountPriceAmount = csv.DiscountPriceAmount;
        table.IsInventory = csv.IsInventory > 0;
        table.Disable = csv.Disable > 0;
        table.AccountRank = csv.AccountRank;            // 계정 레벨
        table.PVEStar = csv.PVEStar;                    // PVE 스타
        table.LeagueGrade = csv.LeagueGrade;            //리그 승급제한
        table.LeagueMatchWinTotal = csv.LeagueMatchWinTotal;//리그 총 승리수
        table.LeagueMatchWinSeason = csv.LeagueMatchWinSeason;//리그 시즌 승리수
        table.LeagueScoreTotal = csv.LeagueScoreTotal;      //리그 총 승점
        table.LeagueScoreSeason = csv.LeagueScoreSeason;    //리그 승점
        table.LeagueTopRanking = csv.LeagueTopRanking;      //리그 1등
        table.LeagueStreakMatchWinTotal = csv.LeagueStreakMatchWinTotal; //리그 연승
        table.ShopType = (ShopTable.eShopType)csv.ShopType;
        table.Icon = csv.Icon;

        // IconOffset is parsed as two integers separated by a comma: 10,-5 gives (10, -5, 0),
        // while an empty value, a part count other than two, or a non-integer part such as 1.5
        // gives Vector3.zero.
        if (string.IsNullOrEmpty(csv.IconOffset))
        {
            table.IconOffset = Vector3.zero;
        }
        else
        {
            string[] iconOffset = csv.IconOffset.Split(',');
            if (iconOffset.Length == 2)
            {
                int x, y;
                if (int.TryParse(iconOffset[0], out x) && int.TryParse(iconOffset[1], out y))
                {
                    table.IconOffset = new Vector3(x, y, 0);
                }
                else
                {
                    table.IconOffset = Vector3.zero;
                }
            }
            else
            {
                table.IconOffset = Vector3.zero;
            }
        }

        table.IconBg = csv.IconBg;
        table.BannerTag = (ShopTable.eShopBannerTag)csv.BannerTag;

        return table;
    }

    public override string LocaleQuery(LocaleCSVData sourceCSV)
    {
        var csv = sourceCSV as ShopCSV;
        if (csv != null)
        {
            return string.Format("select * from {0} where ShopId = {1}", localeTable, csv.ShopId);
        }

        return string.Empty;
    }

    public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
    {
        var csv = sourceCSV as ShopCSV;
        if (csv != null)
        {
            // For shop 7 and column Description, this gives ShopCSV:Description.7 in angle
            // brackets.
            return string.Format("<{0}:{1}.{2}>", typeof(ShopCSV).Name, column, csv.ShopId);
        }

        return string.Empty;
    }

    public override void OnTheFly()
    {
        // The base load must come first, because the package is picked from the tables it fills;
        // the package is picked again on every OnTheFly call, not only the first.
        base.OnTheFly();
        SetMonthlyAccumulatePackage();
    }

    /// <summary>
    /// The package that accumulates over the month: the shop's package box row, or null.
    /// </summary>
    private void SetMonthlyAccumulatePackage()
    {
        // Takes the first KIND_PACKAGE_BOX table in the order the values enumerate, not by ShopId,
        // or null when there is none.
        mMonthlyAccumulatePackage = dataTable.Values.FirstOrDefault(table => table.Kind == ObjectKind.KIND_PACKAGE_BOX);
    }

    /// <summary>
    /// The rows of one shop type, in ShopId order.
    /// </summary>
    public List<ShopTable> GetList(ShopTable.eShopType shopType)
    {
        OnTheFly();
        return dataTable.Values.Where(table => table.ShopType == shopType).OrderBy(table => table.ShopId).ToList();
    }

    /// <summary>
    /// The rows of one shop type that sell this kind of object, in ShopId order.
    /// </summary>
    public List<ShopTable> GetList(ObjectKind kind, ShopTable.eShopType shopType)
    {
        // Reuses the sorted list for the shop type, so the result stays in ShopId order.
        return GetList(shopType).Where(table => table.Kind == kind).ToList();
    }

    /// <summary>
    /// The first row (by ShopId) that sells this object, or null.
    /// </summary>
    public ShopTable FindByObject(ObjectKind kind, int objectId)
    {
        OnTheFly();
        // When several rows sell the same object, the one with the lowest ShopId is returned.
        return dataTable.Values.Where(table => table.Kind == kind && table.ObjectId == objectId).OrderBy(table => table.ShopId).FirstOrDefault();
    }

    public IEnumerable<int> ShopList
    {
        get
        {
            OnTheFly();
            // The keys are returned as the table holds them, without sorting.
            return dataTable.Keys;
        }
    }

}
