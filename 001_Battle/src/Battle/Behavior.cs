namespace Battle
{
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	/// <summary>
	/// Base of all behaviors.
	/// </summary>
	public abstract partial class Behavior
	{
		/// <summary>
		/// Each Execute override stores its outcome here before returning it, so this holds the
		/// most recent result.
		/// </summary>
		private BehaviorResult m_result;

		public abstract BehaviorResult Execute();

		protected Behavior()
		{
		}

		protected BehaviorResult Result
		{
			get
			{
				return m_result;
			}
			set
			{
				m_result = value;
			}
		}

		/// <summary>
		/// Empty by default. Subclasses report the name of the method they wrap.
		/// </summary>
		public virtual string BehaviorName
		{
			get
			{
				return string.Empty;
			}
		}
	}
}
