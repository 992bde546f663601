/// <summary>
/// The meta/info reply (GameplayDBFileMetadataCheckTask): where csvdb.db is, its CRC, and the gameplay files with their
/// versions, in the fields the Auth reply's Data also carries.
/// </summary>
public class MetadataRoot : RootObjectBase
{
	public NetworkHandlerAuth.Data Data { get; set; }
}
