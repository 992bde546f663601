/// <summary>
/// Message that carries one stage id, set by the constructor and still writable afterwards.
/// </summary>
class PVEResultPopupSelectStageMessage : BaseMessage
{
    public PVEResultPopupSelectStageMessage(int id)
    {
        this.SelectedStageId = id;
    }

    public int SelectedStageId {
        get;
        set;
    }
}
