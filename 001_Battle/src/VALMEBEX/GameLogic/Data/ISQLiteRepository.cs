/*
 * Contract for a repository exposing one parameterless OnTheFly operation.
 */
namespace VALMEBEX.GameLogic.Data
{
	public interface ISQLiteRepository
	{
		void OnTheFly();
	}
}
