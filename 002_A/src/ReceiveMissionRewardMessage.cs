/*
 * Message that carries a list of reward objects; SceneMission listens for it.
 */
using System.Collections.Generic;

internal class ReceiveMissionRewardMessage : BaseMessage
{
    public List<CommonObjectInfo> Rewards { get; private set; }
    
    public ReceiveMissionRewardMessage(List<CommonObjectInfo> rewards)
    {
        Rewards = rewards;
    }
}
