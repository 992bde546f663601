/// <summary>
/// Carries one integer index, ReceivedIdx, set by the constructor.
/// </summary>
class PostboxReceiveRewardMessage : BaseMessage
{
    public PostboxReceiveRewardMessage(int idx)
    {
        ReceivedIdx = idx;
    }

    public int ReceivedIdx { get; set; }
}
