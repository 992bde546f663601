using VALMEBEX.GameLogic.Data;

/// <summary>
/// Builds the match settings that the client starts battles with.
/// </summary>
public static class MatchSettingUtility
{
	/// <summary>
	/// A friendly battle runs as a league match (SceneBattleFriend): the player's league team on the
	/// left against the friend's team.
	/// </summary>
	public static MatchSetting CreateFriendBattleSetting(TeamSetting friendTeamSetting)
	{
		TeamSetting myTeamSetting = new TeamSetting(GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchTypes.League));
		return new MatchSetting(new MatchMetadata(), MatchTypes.League, "default", myTeamSetting, friendTeamSetting);
	}
}
