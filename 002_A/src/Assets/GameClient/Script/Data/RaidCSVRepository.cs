/*
 * Turns raid enemy rows, keyed by RaidId, into RaidEnemyTable objects and builds an enemy team
 * from them. RaidEnemyCSV keeps the stored columns as plain ints and strings.
 * RaidEnemyCSVRepository.Translate turns one row into a RaidEnemyTable: it folds the hero columns
 * into a HeroSetting and casts the int codes to MatchTypes and FormationTypes. GetEnemyTeamSetting
 * looks up a raid through the inherited Find and wraps its single enemy hero in a TeamSetting.
 * Callers share one repository through Instance.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;
using UnityEngine;
using VALMEBEX.Core;
using VALMEBEX.GameLogic.Character;

public class RaidEnemyTable
{
    /// <summary>
    /// Built from the row's HeroId, HeroLevel, Grade and IsBoss columns by
    /// TranslateEnemyIDtoHeroSetting; the other properties are copied or cast from columns of the
    /// same name.
    /// </summary>
    public HeroSetting EnemySetting { get; set; }
    public int Battlecount { get; set; }
    public int CountCool { get; set; }

    public MatchTypes MatchType { get; set; }
    
    public string MapId { get; set; }
    public string groundid { get; set; }
    public string DirectionId { get; set; }
    public int BossStrategyCard { get; set; }

    /// <summary>
    /// DefaultValue only records metadata and does not set the property, so a new instance holds
    /// the enum's zero value until Translate assigns both formations from the row.
    /// </summary>
    [System.ComponentModel.DefaultValue(FormationTypes.Two_Three)]
    public VALMEBEX.GameLogic.Data.FormationTypes PlayerFormation{ get; set; }
    [System.ComponentModel.DefaultValue( FormationTypes.Raid_Boss )]
    public VALMEBEX.GameLogic.Data.FormationTypes BossFormation { get; set; }

	public RaidEnemyTable()
	{	}
}

namespace Assets.GameClient.Script.Data
{
	using VALMEBEX.GameLogic.Data;
	using SQLite;
	using UnityEngine;


	/// <summary>
	/// One stored raid enemy row; its match and formation columns stay plain ints here and become
	/// enums only in Translate.
	/// </summary>
	public class RaidEnemyCSV : ISQLiteData, ISQLiteData<int>
	{
		[PrimaryKey]
		public int	RaidId				{ get; set; }
		public int HeroId { get; set; }
        public int IsBoss { get; set; }
        public int HeroLevel { get; set; }
		public int	Grade				{ get; set; }

		public int	BattleCount			{ get; set; }        
        public int CountCool { get; set; }
        public int MatchType { get; set; }
		public string MapId { get; set; }
		public string groundid { get; set; }
		public string DirectionId { get; set; }
        public int BossStrategyCard { get; set; }
        public int PlayerFormation { get; set; }
        public int BossFormation { get; set; }
               

		/// <summary>
		/// Ignored by the SQLite mapping, so it adds no column; it gives RaidId as the repository
		/// key.
		/// </summary>
		[IgnoreAttribute]
		[CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
		public int PrimaryKey { get { return RaidId; } }

		/// <summary>
		/// A row whose RaidId is 0 counts as invalid.
		/// </summary>
		[CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
        [IgnoreAttribute]
        public bool IsValid { get { return RaidId != 0; } }
	}
}

/// <summary>
/// RaidEnemyTable Repository
/// </summary>
public partial class RaidEnemyCSVRepository : SQLiteRepository<int, Assets.GameClient.Script.Data.RaidEnemyCSV, RaidEnemyTable>, IDataRepository
{
	RaidEnemyCSVRepository() {}

	/// <summary>
	/// Builds a new RaidEnemyTable on each call. Int codes are cast with no range check, so an
	/// undefined number such as 99 still becomes a MatchTypes or FormationTypes value.
	/// </summary>
	public override RaidEnemyTable Translate(Assets.GameClient.Script.Data.RaidEnemyCSV csv )
	{
		// A missing row yields null, not an empty table.
		if( csv == null )
		{
			return null;
		}

		return new RaidEnemyTable
		{
            EnemySetting = TranslateEnemyIDtoHeroSetting( csv ),
			Battlecount = csv.BattleCount,
			CountCool = csv.CountCool,
			MatchType = (MatchTypes)csv.MatchType,
			MapId = csv.MapId,
			groundid = csv.groundid,
			DirectionId = csv.DirectionId,
            BossStrategyCard = csv.BossStrategyCard,
			BossFormation = (FormationTypes)csv.BossFormation,
			PlayerFormation = (FormationTypes)csv.PlayerFormation
		};
	}

	/// <summary>
	/// The raid's enemy hero: its id, level, grade and boss flag from the row.
	/// </summary>
	static HeroSetting TranslateEnemyIDtoHeroSetting(Assets.GameClient.Script.Data.RaidEnemyCSV csv)
	{
		HeroSetting setting = new HeroSetting(csv.HeroId);
		setting.Level = csv.HeroLevel;
		setting.Grade = csv.Grade;
		// Any nonzero IsBoss, for example 2, counts as a boss.
		setting.IsBoss = csv.IsBoss != 0;
		return setting;
	}

	public static RaidEnemyCSVRepository Instance
	{
		get { return Nested.instance; }
	}
	/// <summary>
	/// The instance is created when Nested is first used through Instance, and the private
	/// constructor keeps it the only one.
	/// </summary>
	class Nested { static internal readonly RaidEnemyCSVRepository instance = new RaidEnemyCSVRepository(); }

	/// <summary>
	/// The raid's enemy team: its hero in the boss formation with the boss's strategy card; null for an unknown raid.
	/// </summary>
	public TeamSetting GetEnemyTeamSetting(int raidId)
	{
		// Find is the inherited lookup; an unknown raid id gives null here, and so null to the
		// caller.
		RaidEnemyTable table = Find(raidId);
		if (table == null)
			return null;

		// A BossStrategyCard of 0 means no card and gives a null array; a value of 5 gives a
		// one-element array holding 5.
		int[] cards = table.BossStrategyCard != 0 ? new int[] { table.BossStrategyCard } : null;
		// The team holds exactly one hero, the row's enemy, placed in BossFormation;
		// PlayerFormation is not used here.
		return TeamSettingFactory.Create(0, "raid", 0, new HeroSetting[] { table.EnemySetting }, cards, HeroOrder.None, 0, table.BossFormation, 0, 0, 0);
	}
}
