/*
 * Row contracts carrying a string data payload, with the generic form adding a typed id key.
 */
namespace VALMEBEX.GameLogic.Data
{
	public interface IJsonSQLiteData
	{
		string data { get; set; }
	}

	public interface IJsonSQLiteData<TKey> : IJsonSQLiteData
	{
		TKey id { get; set; }
	}
}
