/*
 * Holds a skin row with a hero id, localized names, asset names, a visibility flag, an optional
 * sale window stored as text, a price and a grade. The computed properties are not stored. They
 * parse the window's dates and check the current server date against them.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

[SerializationType(SerializationTypes.UseAttribute)]
public class SkinClientCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
    [PrimaryKey]
    public int SkinId { set; get; }

    public int HeroId { set; get; }

    [LocaleText]
    public string skinname { set; get; }

    [LocaleText]
    public string localname { set; get; }

    public string textureDir { set; get; }

    public string modelPrefabName { set; get; }

    public string effectPrefabName { set; get; }

    public string animationTag { set; get; }

    public int Visible { set; get; }

    public string SellStart { set; get; }

    /// <summary>
    /// DateTime.Parse uses the current culture and throws on null, empty or unreadable text.
    /// </summary>
    [Ignore]
    [Battle.Computed]
    public System.DateTime SellStartDateTime
    {
        get
        {
            return System.DateTime.Parse(SellStart);
        }
    }

    public string SellEnd { set; get; }

    [Ignore]
    [Battle.Computed]
    public System.DateTime SellEndDateTime
    {
        get
        {
            return System.DateTime.Parse(SellEnd);
        }
    }

    /// <summary>
    /// True only when both SellStart and SellEnd are empty. If just one is empty, IsInBuyPeriod
    /// still parses both and the empty one throws.
    /// </summary>
    [Battle.Computed]
    [Ignore]
    public bool HasNoPeriodLimit
    {
        get
        {
            return string.IsNullOrEmpty(SellEnd) && string.IsNullOrEmpty(SellStart);
        }
    }

    /// <summary>
    /// Compares calendar dates only, with both ends included. A skin whose SellEnd is the current
    /// server date stays buyable for that whole day.
    /// </summary>
    [Ignore]
    [Battle.Computed]
    public bool IsInBuyPeriod
    {
        get 
        {
            if (HasNoPeriodLimit)
                return true;

            return GamePlayer.Instance.serverTime.Date >= SellStartDateTime.Date 
                && GamePlayer.Instance.serverTime.Date <= SellEndDateTime.Date;
        }
    }

    public int PriceCurrencyType { set; get; }

    public int PriceAmount { set; get; }

    public int Grade { set; get; }

    /// <summary>
    /// PrimaryKey satisfies ISQLiteData&lt;int&gt; by returning the skin id.
    /// </summary>
    [Ignore]    [Battle.Computed]
    public int PrimaryKey
    {
        get
        {
            return SkinId;
        }
    }

    [Ignore]
    [Battle.Computed]
    public bool IsValid
    {
        get
        {
            return SkinId != 0;
        }
    }
}
