/// <summary>
/// A message type with no payload; its type alone is the signal.
/// </summary>
class BattleResumeMessage : BaseMessage
{
    public BattleResumeMessage()
    {
    }
}
