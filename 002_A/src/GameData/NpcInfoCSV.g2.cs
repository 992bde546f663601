namespace GameData
{

public partial class NpcInfoRepository
{
	/// <summary>
	/// The entry shown for an NPC id with no row: no name and no sprite.
	/// </summary>
	public NpcInfoCSV GetNpcUnknownInfo()
	{
		return new NpcInfoCSV { Name = string.Empty, SpriteName = string.Empty };
	}
}

}
