/*
 * Message carrying a quest's reward list and a separately set RewardedQuestId, which stays 0
 * unless assigned.
 */
using System.Collections.Generic;

internal class QuestRewardMessage : BaseMessage
{
	public QuestRewardMessage(List<CommonObjectInfo> itemList)
	{
		this.RewardList = itemList;
	}

	public List<CommonObjectInfo> RewardList
	{
        get;
		set;
	}

	public int RewardedQuestId
	{
        get;
		set;
	}
}
