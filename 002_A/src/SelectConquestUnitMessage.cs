/*
 * Broadcasts the selected conquest index; the list panel sends int.MinValue when empty.
 */
using UnityEngine;

internal class SelectConquestUnitMessage : BaseMessage
{
    public SelectConquestUnitMessage(int idx)
    {
        ConquestIdx = idx;
    }

    public int ConquestIdx { get; set; }
}
