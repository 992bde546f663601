using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 상점 정보 CSV
/// </summary>
public class ShopCSV : LocaleCSVData, ISQLiteData<int>
{
    [PrimaryKey]
    public int ShopId { get; set; }

    /// <summary>
    /// Filled in from the locale table by ShopId.
    /// </summary>
    [LocaleText]
    public string Description { get; set; }
    public int Kind { get; set; }
    public int ObjectId { get; set; }
    public int Amount { get; set; }
    public int PriceCurrencyType { get; set; }
    public int PriceAmount { get; set; }
    /// <summary>
    /// Visible, IsInventory and Disable are int flags; any value greater than 0 counts as true.
    /// </summary>
    public int Visible { get; set; }
    /// <summary>
    /// Kept as strings and parsed into DateTime in ShopRepository.Translate.
    /// </summary>
    public string DiscountStart { get; set; }
    public string DiscountEnd { get; set; }
    public int DiscountPriceAmount { get; set; }
    public int IsInventory { get; set; }
    public int Disable { get; set; }
    public int AccountRank { get; set; }                // 계정 별 레벨! 배틀 레벨!
    public int PVEStar { get; set; }                    // PVE 별 개수 제한
    public int LeagueGrade{ get; set; }                 //리그 승급 승급 제한
    public int LeagueMatchWinTotal{ get; set; }         //리그의 '총' 승리 경기수 제한
    public int LeagueMatchWinSeason{ get; set; }        //리그의 '이번시즌' 승리 경기수 제한
    public int LeagueScoreTotal{ get; set; }            //리그의 '총' 획득 승점 제한
    public int LeagueScoreSeason { get; set; }          //리그의 '이번시즌' 획득 승점 제한
    public int LeagueTopRanking{ get; set; }            //리그의 '1등' 입력
    public int LeagueStreakMatchWinTotal{ get; set; }   //리그의 연승 수 제한
    public int ShopType { get; set; }
    public string Icon { get; set; }
    /// <summary>
    /// Expected format is "x,y" with integers, for example "12,-4". Anything else falls back to
    /// zero.
    /// </summary>
    public string IconOffset { get; set; }
    public string IconBg { get; set; }
    public int BannerTag { get; set; }

    [Ignore]
    public int PrimaryKey
    {
        get { return ShopId; }
    }

    [Ignore]
    public bool IsValid
    {
        get { return ShopId != 0; }
    }
}
