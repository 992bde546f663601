/// <summary>
/// Sent by RuneSlot with the index of a clicked, equipped slot.
/// </summary>
public class ShowRuneReleasePopupMessage : BaseMessage
{
    public int runeSlotIndex;
    public ShowRuneReleasePopupMessage(int slotIndex)
    {
        this.runeSlotIndex = slotIndex;
    }
}
