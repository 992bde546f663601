using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public partial class RaidEnemyCSVRepository
{
	/// <summary>
	/// The raid's enemy team: its hero in the boss formation with the boss's strategy card; null for an unknown raid.
	/// </summary>
	public TeamSetting GetEnemyTeamSetting(int raidId)
	{
		RaidEnemyTable table = Find(raidId);
		if (table == null)
			return null;

		int[] cards = table.BossStrategyCard != 0 ? new int[] { table.BossStrategyCard } : null;
		return TeamSettingFactory.Create(0, "raid", 0, new HeroSetting[] { table.EnemySetting }, cards, HeroOrder.None, 0, table.BossFormation, 0, 0, 0);
	}
}
