/*
 * Describes strategy cards: a localized name and two descriptions, a sort order, a resource
 * folder, a weekly use count and integer flags for PVE, league, starter and group. The repository
 * singleton builds each card's locale query and placeholder text. It also exposes the loaded cards
 * and their ids.
 */
using System.Linq;

using SQLite;
using VALMEBEX.GameLogic.Character;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class StrategyCardInfoCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int StrategyCardId { get; set; }
	
	public int SortingOrder { get; set; }
	
	[LocaleText]
	public string Name { get; set; }
	
	public string ResDir { get; set; }
	
	public int WeeklyUseCount { get; set; }
	
	public int ForPVE { get; set; }
	
	public int ForLeague { get; set; }
	
	public int IsStarter { get; set; }
	
	public int GroupID { get; set; }
	
	[LocaleText]
	public string Desc { get; set; }
	
	[LocaleText]
	public string GetDesc { get; set; }

    [Ignore]
    public int PrimaryKey { get { return StrategyCardId; } }

    [Ignore]
    public bool IsValid { get { return StrategyCardId != 0; } }
}


namespace A
{
    public class CS_StrategyCardInfoCsvRepositories : LocaleCSVRepository<int, StrategyCardInfoCSV>
    {
        private CS_StrategyCardInfoCsvRepositories()
        {
        }

        public ICollection<StrategyCardInfoCSV> strategies
        {
            get
            {
                // Runs the full load first, so every valid card is in the returned collection.
                OnTheFly();
    
                return dataTable.Values;
            }
        }
    
        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as StrategyCardInfoCSV;
            if (csv != null)
            {
                // Fetches the locale row with the same StrategyCardId.
                return string.Format("select * from {0} where StrategyCardId = {1}", localeTable, csv.StrategyCardId);
            }
    
            return string.Empty;
        }
    
        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as StrategyCardInfoCSV;
            if (csv != null)
            {
                // For column Desc of card 12 this gives <StrategyCardInfoCSV:Desc.12>. Any other
                // row type gets an empty string.
                return string.Format("<{0}:{1}.{2}>", typeof(StrategyCardInfoCSV).Name, column, csv.StrategyCardId);
            }
    
            return string.Empty;
        }

        public static CS_StrategyCardInfoCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        public ICollection<int> ids
        {
            // Unlike strategies, this does not run OnTheFly. It lists only cards already loaded,
            // and none before any load.
            get { return dataTable.Keys; }
        }
     
        private class Nested
        {
            internal static readonly CS_StrategyCardInfoCsvRepositories instance = new CS_StrategyCardInfoCsvRepositories();
        }
    }
}
