namespace HTMLEngine
{
	// error Level
	public  enum  HtLogLevel
	{
		/// <summary>
		/// The levels run from 0 in order of severity, so they compare numerically.
		/// </summary>
		Debug,
		Info,
		Warning,
		Error
	}
}
