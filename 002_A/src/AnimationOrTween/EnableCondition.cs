namespace AnimationOrTween
{
	/// <summary>
	/// All three values are explicit. DoNothing is 0, so an unset field of this type reads as
	/// DoNothing.
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// If the object is disabled, it won't do anything.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// If the object is currently disabled, it will play the 'forward' animation.
		/// In this case, OnActivateEnable/OnActivateDisable determine the behaviour of the object when "Forward" animation finishes.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Starting state doesn't matter. It will play the 'forward' animation.
		/// In this case, OnActivateEnable/OnActivateDisable determine the behaviour of the object when "Forward" animation finishes.
		/// </summary>

		IgnoreDisabledState = 2,
	}
}
