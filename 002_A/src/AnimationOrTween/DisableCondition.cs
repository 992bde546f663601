namespace AnimationOrTween
{
	/// <summary>
	/// Optionally disables a game object after it finished playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Don't disable the game object automatically.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the game object after PlayForward finishes playback.
		/// </summary>

		DisableAfterForward = 1,

		/// <summary>
		/// Disable the game object after PlayReverse finishes playback.
		/// </summary>

		DisableAfterReverse = -1,
	}
}
