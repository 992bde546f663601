/// <summary>
/// Player entry in the schedule's PlayerInfo map; IsNPC is an int, not a bool.
/// </summary>
public class TournamentSchedulePlayerInfo
{
	public int Idx
	{
		get;
		set;
	}

	public int PlayerNo
	{
		get;
		set;
	}

	public int IsNPC
	{
		get;
		set;
	}

	public string TEAM_NAME
	{
		get;
		set;
	}

	public NetworkHandlerLeague.ProfileImage PROFILE_IMAGE
	{
		get;
		set;
	}
}
