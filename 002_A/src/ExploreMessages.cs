// Show Page Message
internal class ShowPvEAreaMessage : BaseMessage
{
    private int areaId;

    /// <summary>
    /// Holds the area id for listeners that show a PvE area.
    /// </summary>
    public ShowPvEAreaMessage(int areaId)
    {
        this.areaId = areaId;
    }

    public int AreaId
    {
        get
        {
            return areaId;
        }
    }
}

// Hide Page Message
internal class HidePvEAreaMessage : BaseMessage
{
    /// <summary>
    /// Carries no data. BookController sends it when a drag passes IgnoreDragDelta, when a turn
    /// commits and when a chapter button is tapped.
    /// </summary>
    public HidePvEAreaMessage()
    {
    }
}

// Stage Panel Messages
internal class SelectPvEStageMessage : BaseMessage
{
    private int stageId;

    /// <summary>
    /// PanelStage handles this by refreshing its current area with StageId as the selection.
    /// </summary>
    public SelectPvEStageMessage(int stageId)
    {
        this.stageId = stageId;
    }

    public int StageId
    {
        get
        {
            return this.stageId;
        }
    }
}

internal class OpenStagePanelMessage : BaseMessage
{
    public OpenStagePanelMessage()
    {
    }
}

internal class StartStageMessage : BaseMessage
{
    private int stageId;

    public StartStageMessage(int stageId)
    {
        this.stageId = stageId;
    }

    public int StageId
    {
        get
        {
            return this.stageId;
        }
    }
}

internal class ReceivePvERewardMessage : BaseMessage
{
    public ReceivePvERewardMessage(NetworkHandlerPVEAreaReward.Data data)
    {
        Received = data;
    }

    /// <summary>
    /// Assigned only by the constructor.
    /// </summary>
    public NetworkHandlerPVEAreaReward.Data Received { get; private set; }
}
