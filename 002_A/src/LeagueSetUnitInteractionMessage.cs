/// <summary>
/// Message naming one league set by its day, hour and set number.
/// </summary>
class LeagueSetUnitInteractionMessage: BaseMessage
{
	public int Day;
	public int Hour;
	public int SetNo;
	public LeagueSetUnitInteractionMessage(
		int day,
		int hour,
		int set)
	{
		Day = day;
		Hour = hour;
		SetNo = set;
	}
}
