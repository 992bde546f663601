namespace VALMEBEX.GameLogic.Data
{
	public interface ISQLiteData
	{
		/// <summary>
		/// Ignore keeps this computed property out of the SQLite table mapping.
		/// </summary>
		[global::Battle.Computed][SQLite.Ignore] bool IsValid { get; }
	}

	// Prerequisite is that T should be class.
	public interface ISQLiteData<T> : ISQLiteData
	{
		[global::Battle.Computed][SQLite.Ignore] T PrimaryKey { get; }
	}
}
