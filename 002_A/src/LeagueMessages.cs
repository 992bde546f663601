/// <summary>
/// Two message payloads, each a BaseMessage holding one public field set by its constructor;
/// TeamAnalysisSchedulePanel listens for LeagueScheduleMessage.
/// </summary>
public class LeagueCheckTeamMessage : BaseMessage
{
    public NetworkHandlerLeagueCheckTeam.Data data;

    public LeagueCheckTeamMessage(NetworkHandlerLeagueCheckTeam.Data data)
    {
        this.data = data;
    }
}

public class LeagueScheduleMessage : BaseMessage
{
    public GameData.LeagueSchedule schedule;

    public LeagueScheduleMessage(GameData.LeagueSchedule scheduleObj)
    {
        this.schedule = scheduleObj;
    }
}
