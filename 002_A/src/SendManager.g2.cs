/// <summary>
/// SendManager's collection request (the collection screen asks for it when it opens).
/// </summary>
public static partial class SendManager
{
	// Collection
	public static int SendCollectionInfo() { return Send(Protocol.CollectionInfo, "collection", "info", null); }
}
