/*
 * Message type that carries a single hide flag to its listeners.
 */
using UnityEngine;

public class HideExploreBookMessage : BaseMessage
{
    public bool bHide;

    public HideExploreBookMessage(bool _bHide)
    {
        bHide = _bHide;
    }
}
