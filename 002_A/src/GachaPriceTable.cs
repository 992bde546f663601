/*
 * Maps gacha price rows into GachaPriceTable objects. Integer columns become CurrencyType and
 * banner tag enums, and the discount text columns become DateTime values. The repository is
 * locale-aware: LocaleQuery selects a row's localized text by GachaId, and DefaultLocaleText
 * builds a placeholder for text that is missing. Items loads the data through OnTheFly, and the
 * two kind queries are built on top of Items.
 */
using Assets.GameClient.Script.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// The typed form handed to callers. Its discount dates stay at default(DateTime) when the source
/// columns are blank.
/// </summary>
public class GachaPriceTable
{
	public int GachaId { get; set; }
	public string GachaKind { get; set; }
	public int GachaNumber { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public CurrencyType PriceCurrencyType { get; set; }
	public int PriceAmount { get; set; }
	public DateTime DiscountStart { get; set; }
	public DateTime DiscountEnd { get; set; }
	public int DiscountPriceAmount { get; set; }
	public string IconSmall { get; set; }
	public string Icon { get; set; }
	public string IconBg { get; set; }
	public ShopTable.eShopBannerTag BannerTag { get; set; }
}

/// <summary>
/// Raw row. Enums are stored as ints and dates as text. Name is the one column marked LocaleText.
/// </summary>
public class GachaPriceCSV : LocaleCSVData, ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int GachaId { get; set; }
	public string GachaKind { get; set; }
	public int GachaNumber { get; set; }
	[LocaleText]
	public string Name { get; set; }
	public string Description { get; set; }
	public int PriceCurrencyType { get; set; }
	public int PriceAmount { get; set; }
	public string DiscountStart { get; set; }
	public string DiscountEnd { get; set; }
	public int DiscountPriceAmount { get; set; }
	public string IconSmall { get; set; }
	public string Icon { get; set; }
	public string IconBg { get; set; }
	public int BannerTag { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey{ get { return GachaId; } }
	[SQLite.Ignore]
	public bool IsValid { get { return !(GachaId == 0); } }
}

public class GachaPriceSQLiteRepository : LocaleCSVRepository<int, GachaPriceCSV, GachaPriceTable>
{
	private GachaPriceSQLiteRepository() { }

	override public GachaPriceTable Translate(GachaPriceCSV clientCsv)
	{
		GachaPriceTable newTable = new GachaPriceTable();

		newTable.GachaId = clientCsv.GachaId;
		newTable.GachaKind = clientCsv.GachaKind;
		newTable.GachaNumber = clientCsv.GachaNumber;
		newTable.Name = clientCsv.Name;
		newTable.Description = clientCsv.Description;
		newTable.IconSmall = clientCsv.IconSmall;
		// The cast does no range check, so an int with no matching CurrencyType member is stored
		// as it is.
		newTable.PriceCurrencyType = (CurrencyType)clientCsv.PriceCurrencyType;
		newTable.PriceAmount = clientCsv.PriceAmount;
		// A null, empty or whitespace-only date leaves DiscountStart at DateTime.MinValue. Any
		// other text goes through DateTime.Parse with the current culture, which throws if the
		// text cannot be parsed.
		if (clientCsv.DiscountStart != null && !string.IsNullOrEmpty(clientCsv.DiscountStart.Trim()))
			newTable.DiscountStart = DateTime.Parse(clientCsv.DiscountStart);
		if (clientCsv.DiscountEnd != null && !string.IsNullOrEmpty(clientCsv.DiscountEnd.Trim()))
			newTable.DiscountEnd = DateTime.Parse(clientCsv.DiscountEnd);
		newTable.DiscountPriceAmount = clientCsv.DiscountPriceAmount;
		newTable.Icon = clientCsv.Icon;
		newTable.IconBg = clientCsv.IconBg;
		// Unchecked cast, the same as PriceCurrencyType.
		newTable.BannerTag = (ShopTable.eShopBannerTag)clientCsv.BannerTag;

		return newTable;
	}

	/// <summary>
	/// Builds the lookup for a row's localized text from the locale table name and the row's
	/// GachaId. Any other row type gets an empty string.
	/// </summary>
	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		GachaPriceCSV csv = sourceCSV as GachaPriceCSV;
		if (csv != null)
			return string.Format("select * from {0} where GachaId = {1}", localeTable, csv.GachaId);
		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		GachaPriceCSV csv = sourceCSV as GachaPriceCSV;
		if (csv != null)
			return string.Format("<{0}:{1}.{2}>", typeof(GachaPriceCSV).Name, column, csv.GachaId);
		return string.Empty;
	}

	public ICollection<GachaPriceTable> Items
	{
		get
		{
			// OnTheFly runs before the values are read, so callers never need to trigger loading
			// themselves.
			OnTheFly();
			return dataTable.Values;
		}
	}

	/// <summary>
	/// The price rows of one gacha kind.
	/// </summary>
	public IEnumerable<GachaPriceTable> GetSelectedKind(string kind)
	{
		// The match is exact and case-sensitive. The filter is deferred, so it runs against Items
		// each time the result is enumerated.
		return Items.Where(item => item.GachaKind == kind);
	}

	/// <summary>
	/// Every gacha kind, once each, in table order.
	/// </summary>
	public IEnumerable<string> GetAllKind()
	{
		// Deferred as well; a kind stored as null also appears once in the result.
		return Items.Select(item => item.GachaKind).Distinct();
	}

	public static GachaPriceSQLiteRepository Instance { get { return Nested.instance; } }

	class Nested
	{
		static Nested() { }
		static internal readonly GachaPriceSQLiteRepository instance = new GachaPriceSQLiteRepository();
	}
}
