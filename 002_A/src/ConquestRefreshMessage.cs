using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries the server's conquest list; the list panel syncs it into the player's conquest
/// component.
/// </summary>
internal class ConquestRefreshMessage : BaseMessage
{
    public ConquestRefreshMessage(List<ConquestInfo> list)
    {
        ConquestList = list;
    }

    public List<ConquestInfo> ConquestList { get; private set; }
}
