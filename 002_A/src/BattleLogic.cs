using Battle;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// A battle run to its end without a view: GamePlayer runs a server's match again with it to
/// check the server's winner (IsMatchResultEqualsServer).
/// </summary>
public class BattleLogic
{
	private MatchSetting setting;
	private BattleBase battle;

	public BattleLogic(MatchSetting setting)
	{
		this.Init(setting);
	}

	/// <summary>
	/// The next Prepare runs this setting (with its RandomSeed as it is then).
	/// </summary>
	public void Init(MatchSetting setting)
	{
		this.setting = setting;
		this.battle = null;
	}

	public void Prepare()
	{
		this.battle = new PlainBattle(this.setting);
		this.battle.Run();
	}

	/// <summary>
	/// A setting read from a file is cleaned before it is played: empty hero slots go.
	/// </summary>
	public static void CheckOrigSetting(MatchSetting setting)
	{
		setting.LeftTeam.RemoveInvalid();
		setting.RightTeam.RemoveInvalid();
	}

	public MatchResult BattleSummary { get { return this.battle.BattleSummary; } }

	public Team LeftTeam { get { return this.battle.LeftTeam; } }

	public Team RightTeam { get { return this.battle.RightTeam; } }
}
