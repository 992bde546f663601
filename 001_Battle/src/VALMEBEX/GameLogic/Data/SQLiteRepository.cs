/*
 * Base for repositories loaded from SQLite, tracking whether the one-time load has run.
 */
namespace VALMEBEX.GameLogic.Data
{
	public abstract class SQLiteRepository : ISQLiteRepository
	{
		#region constructors

		protected SQLiteRepository()
		{
			onTheFlyCompleted = false;
		}
		#endregion constructors

		#region ISQLiteRepository

		/// <summary>
		/// Here it only sets the flag; later calls return at once.
		/// </summary>
		public virtual void OnTheFly()
		{
			if (onTheFlyCompleted == true)
				return;

			onTheFlyCompleted = true;
		}

		#endregion ISQLiteRepository

		protected bool onTheFlyCompleted;
	}
}
