/// <summary>
/// Message with no payload, sent when an equipment tree entry is clicked.
/// </summary>
public class CollectionTreeItemClickMessage : BaseMessage
{

}
