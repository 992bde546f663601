/*
 * Message payloads for rune assembly: the hero index and slot of a completed assembly, and the
 * slot RuneSlot sends when an unlocked, empty slot is clicked.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class RuneAssembleCompleteMessage : BaseMessage
{
    public int heroIndex;
    public int runeSlot;
    public RuneAssembleCompleteMessage(int heroIndex, int slot)
    {
        this.heroIndex = heroIndex;
        this.runeSlot = slot;
    }
}

public class RuneReassembleMessage : BaseMessage
{
    public int runeSlotIndex;
    public RuneReassembleMessage(int slotIndex)
    {
        this.runeSlotIndex = slotIndex;
    }
}
