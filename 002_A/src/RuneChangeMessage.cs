/// <summary>
/// Message carrying one rune slot index for a rune change.
/// </summary>
public class RuneChangeMessage : BaseMessage
{
    public int runeSlotIndex;
    public RuneChangeMessage(int slot)
    {
        this.runeSlotIndex = slot;
    }
}
