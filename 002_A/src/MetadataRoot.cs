using System.Collections.Generic;

/// <summary>
/// The meta/info reply (GameplayDBFileMetadataCheckTask): where csvdb.db is, its CRC, and the gameplay files with their versions.
/// </summary>
public class MetadataRoot : RootObjectBase
{
	public GameplayDBFileMetadataPacket Data { get; set; }
}

public class GameplayDBFileMetadataPacket
{
	public string RawDataURL { get; set; }
	public string RawDataCRC { get; set; }
	public List<GameplayFileInfo> RawDataInfo { get; set; }
}
