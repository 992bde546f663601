/*
 * Contract for a data store that reports whether it holds data and runs its own validity check.
 */
namespace VALMEBEX.GameLogic.Data
{
	public interface IDataRepository
	{
		bool HasData { get; }
		void CheckValidity();
	}
}
