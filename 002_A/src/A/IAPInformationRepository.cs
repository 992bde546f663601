/*
 * Converts in-app purchase product rows into IAPInformationTable objects and answers product
 * queries by tab category. Translate maps each row field by field: it parses the tab name into an
 * enum, turns event date text into local time, and packs kind, object id and amount into one
 * CommonItemObject. LocaleQuery builds the lookup by ProductId for a product's localised text, and
 * DefaultLocaleText builds the placeholder used when that text is missing. ProductIds, Products
 * and GetList each call OnTheFly before reading dataTable, so the data loads on first access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;

namespace A
{
  /// <summary>
  /// 인앱결제 판매 정보 저장소
  /// </summary>
  public class IAPInformationRepository : LocaleCSVRepository<int, IAPInformationCSV, IAPInformationTable>
  {
    private IAPInformationRepository()
    {
    }

    public override IAPInformationTable Translate(IAPInformationCSV csv)
    {
      var clientCSV = new IAPInformationTable();
      clientCSV.ProductId = csv.ProductId;
      try
      {
        // Enum.Parse throws on a null, empty or unknown name, and matching is case-sensitive, so
        // "cash" also fails. The catch then falls back to IAPCategory.None and logs the error
        // instead of dropping the row.
        clientCSV.TabCategory = (IAPInformationTable.IAPCategory)Enum.Parse(typeof(IAPInformationTable.IAPCategory), csv.TabCategory);
      }
      catch (Exception e)
      {
        clientCSV.TabCategory = IAPInformationTable.IAPCategory.None;
        DebugTools.Log(e.Message);
        DebugTools.Log(e.StackTrace);
      }
      clientCSV.GroupId = csv.GroupId;
      clientCSV.iOS_MarketId = csv.iOS_MarketId;
      clientCSV.AOS_MarketId = csv.AOS_MarketId;
      clientCSV.Title = csv.Title;
      clientCSV.iOS_PriceText = csv.iOS_PriceText;
      clientCSV.AOS_PriceText = csv.AOS_PriceText;
      clientCSV.Icon = csv.Icon;
      // Any nonzero value counts as visible.
      clientCSV.Visible = csv.Visible != 0;
      clientCSV.BannerTag = (ShopTable.eShopBannerTag)csv.BannerTag;
      clientCSV.Goods = new CommonItemObject
      {
        Kind = csv.Kind,
        ObjectId = csv.ObjectId,
        Amount = csv.Amount,
      };
      clientCSV.BonusAmount = csv.BonusAmount;
      clientCSV.EventTitle = csv.EventTitle;
      // Null or empty text leaves EventStart at DateTime's default value.
      if (!string.IsNullOrEmpty(csv.EventStart))
      {
        // Parses the text as a date, converts it to UTC, and takes the whole seconds since
        // UnixEpoch, truncated to int. It then converts that timestamp back to local time.
        clientCSV.EventStart = TimeService.UnixTimeStampToLocalTime((int)(DateTime.Parse(csv.EventStart.ToString()).ToUniversalTime() - TimeService.UnixEpoch).TotalSeconds);
      }
      if (!string.IsNullOrEmpty(csv.EventEnd))
      {
        clientCSV.EventEnd = TimeService.UnixTimeStampToLocalTime((int)(DateTime.Parse(csv.EventEnd.ToString()).ToUniversalTime() - TimeService.UnixEpoch).TotalSeconds);
      }
      clientCSV.ExpireDay = csv.ExpireDay;
      clientCSV.RepeatCount = csv.RepeatCount;
      clientCSV.RepeatType = (IAPInformationTable.IAPRepeatType)csv.RepeatType;
      clientCSV.RewardTableCSV = csv.RewardTableCSV;
      return clientCSV;
    }

    public override string LocaleQuery(LocaleCSVData sourceCSV)
    {
      var csv = sourceCSV as IAPInformationCSV;
      if (csv != null)
      {
        // The id is inserted unquoted; for example, ProductId 101 gives "... where ProductId =
        // 101". A row of any other type yields an empty string.
        return string.Format("select * from {0} where ProductId = {1}", localeTable, csv.ProductId);
      }
      return string.Empty;
    }

    public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
    {
      var csv = sourceCSV as IAPInformationCSV;
      if (csv != null)
      {
        // For ProductId 101 and column Title this gives "<IAPInformationCSV:Title.101>".
        return string.Format("<{0}:{1}.{2}>", typeof (IAPInformationCSV).Name, column, csv.ProductId);
      }
      return string.Empty;
    }

    public IEnumerable<int> ProductIds
    {
      get
      {
        OnTheFly();
        return dataTable.Keys;
      }
    }

    public IEnumerable<IAPInformationTable> Products
    {
      get
      {
        OnTheFly();
        return dataTable.Values;
      }
    }

    /// <summary>
    /// The products of one tab category; hidden ones only when includeInvisible is set.
    /// </summary>
    public List<IAPInformationTable> GetList(IAPInformationTable.IAPCategory category, bool includeInvisible)
    {
      // A new list is built on each call, so adding to or removing from it leaves the repository's
      // data unchanged.
      List<IAPInformationTable> list = new List<IAPInformationTable>();
      foreach (IAPInformationTable table in Products)
      {
        if (table.TabCategory == category && (includeInvisible || table.Visible))
          list.Add(table);
      }
      return list;
    }

    public static IAPInformationRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly IAPInformationRepository instance;

      static Holder()
      {
        instance = new IAPInformationRepository();
      }
    }
  }
}
