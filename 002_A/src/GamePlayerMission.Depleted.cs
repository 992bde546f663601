using System.Linq;

public partial class GamePlayerMission
{
	// True once every growth mission's reward has been received (or none are held).
	public bool IsGrowMissionDepleted()
	{
		return GrowMissionDic.Values.All(mission => mission.IsReward);
	}
}
