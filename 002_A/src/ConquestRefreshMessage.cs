/*
 * Carries a list of conquest data that ConquestListPanel syncs into ConquestComponent.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ConquestRefreshMessage : BaseMessage
{
    public ConquestRefreshMessage(List<A.ConquestInfo> list)
    {
        ConquestList = list;
    }

    public List<A.ConquestInfo> ConquestList { get; private set; }
}
