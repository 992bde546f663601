/// <summary>
/// The game data a logged-in session reads: cleared on logout, which closes the table database
/// (csvdb.db) so that the next login opens the one it downloads.
/// </summary>
public class GameDataCache
{
	private static readonly GameDataCache instance = new GameDataCache();

	public static GameDataCache Instance
	{
		get { return instance; }
	}

	public void Clear()
	{
		Battle.SqliteStore.Instance.Close();
	}
}
