namespace VALMEBEX.GameLogic
{
	public static class Constants
	{
		/// <summary>
		/// The id that stands for "none" in the tables (a hero without prototype, an empty item slot).
		/// </summary>
		public const int InvalidId = 0;
	}
}
