/*
 * Reads starter team rows, each holding a team id, a localized name and description, a formation
 * number, five hero ids and an icon. Translate turns each row into an extended record: the
 * formation number becomes a FormationTypes value and the five hero columns become one array. The
 * repository singleton supplies each row's locale query and placeholder text. It can also gather
 * the distinct hero ids used across all teams.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

public class StarterTeamCsv : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int TeamId { get; set; }
	
	[LocaleText]
	public string Name { get; set; }
	
	[LocaleText]
	public string Description { get; set; }
	
	public int FormationType { get; set; }
	
	public int HeroId1 { get; set; }
	
	public int HeroId2 { get; set; }
	
	public int HeroId3 { get; set; }
	
	public int HeroId4 { get; set; }
	
	public int HeroId5 { get; set; }
	
	public string Icon { get; set; }

    [Ignore]
    public int PrimaryKey { get { return TeamId; } }

    [Ignore]
    public bool IsValid { get { return TeamId != 0; } }
}


public class StarterTeamCsvExt
{
	public int TeamId { get; set; }
	
	public string Name { get; set; }
	
	public string Description { get; set; }
	
	public VALMEBEX.GameLogic.Data.FormationTypes FormationType { get; set; }
	
	/// <summary>
	/// Always five slots, where index 0 to 4 holds HeroId1 to HeroId5. Translate fills every slot,
	/// including zeros.
	/// </summary>
	public int[] HeroId = new int[5];
	
	public string Icon { get; set; }
}


namespace A
{
    public class _J_StarterTeamCsvRepositories : LocaleCSVRepository<int, StarterTeamCsv, StarterTeamCsvExt>
    {
        private _J_StarterTeamCsvRepositories()
        {
        }

		public override StarterTeamCsvExt Translate(StarterTeamCsv csv)
		{
			StarterTeamCsvExt data = new StarterTeamCsvExt();
			
			data.TeamId = csv.TeamId;
			data.Name = csv.Name;
			data.Description = csv.Description;
			data.FormationType = (VALMEBEX.GameLogic.Data.FormationTypes)csv.FormationType;
			data.Icon = csv.Icon;
			
			data.HeroId[0] = csv.HeroId1;
			data.HeroId[1] = csv.HeroId2;
			data.HeroId[2] = csv.HeroId3;
			data.HeroId[3] = csv.HeroId4;
			data.HeroId[4] = csv.HeroId5;
			
			return data;
		}
		
        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as StarterTeamCsv;
            if (csv != null)
            {
                // Selects the locale row with the same TeamId, for example "select * from
                // <localeTable> where TeamId = 7" for team 7.
                return string.Format("select * from {0} where TeamId = {1}", localeTable, csv.TeamId);
            }

            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as StarterTeamCsv;
            if (csv != null)
            {
                // For column Name of team 7 this gives <StarterTeamCsv:Name.7>. Any other row type
                // gets an empty string.
                return string.Format("<{0}:{1}.{2}>", typeof(StarterTeamCsv).Name, column, csv.TeamId);
            }

            return string.Empty;
        }
		
        /// <summary>
        /// The heroes of all starter teams, each once, in team order.
        /// </summary>
        public System.Collections.Generic.List<int> GetStarterHeroIds()
        {
            var heroIds = new System.Collections.Generic.List<int>();
            foreach (int teamId in Ids)
            {
                foreach (int heroId in Find(teamId).HeroId)
                {
                    // Zero marks an empty slot and is left out, and Contains keeps only the first
                    // occurrence. Teams 1 = [5,7,0,0,0] and 2 = [7,9,0,0,0] give [5,7,9].
                    if (heroId != 0 && !heroIds.Contains(heroId))
                        heroIds.Add(heroId);
                }
            }
            return heroIds;
        }

        public static _J_StarterTeamCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            /// <summary>
            /// The single instance is created by the nested class's static initializer. The private
            /// constructor keeps other code from making more.
            /// </summary>
            internal static readonly _J_StarterTeamCsvRepositories instance = new _J_StarterTeamCsvRepositories();
        }
    }
}
