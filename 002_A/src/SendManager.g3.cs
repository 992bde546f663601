using System;

/// <summary>
/// The quest reward request (Protocol.MissionQuestReward) and the gacha draw (Protocol.ShopGacha).
/// </summary>
public static partial class SendManager
{
	public static int SendShopGacha(int gachaId) { return Send(Protocol.ShopGacha, "shop", "gacha", new { gachaId = gachaId }); }
	public static int SendMissionQuestReward(int missionId) { return Send(Protocol.MissionQuestReward, "mission", "quest_reward", new { missionId = missionId }); }
}
