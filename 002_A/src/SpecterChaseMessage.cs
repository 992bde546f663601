/*
 * Message types. One carries a first-time flag and a match setting to continue from. The reset and
 * reward-received messages carry no data.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class SpecterChaseListReceivedMessage : BaseMessage
{
    public bool IsFirstTime = false;
    public MatchSetting ContinueMatchSetting = null;


    public SpecterChaseListReceivedMessage(bool isFirstTime, MatchSetting setting)
    {
		IsFirstTime = isFirstTime;
        ContinueMatchSetting = setting;
    }
}

public class SpecterChaseResetMessage : BaseMessage
{
}

public class SpecterChaseRewardReceivedMessage : BaseMessage
{
}
