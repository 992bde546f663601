namespace Battle
{
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	/// <summary>
	/// Behavior holder.
	/// </summary>
	public class BehaviorHolder
	{
		private BranchSwitchBehavior m_behavior;
		private BehaviorResult m_result;

		/// <summary>
		/// The switch behavior is stored as given, including null.
		/// </summary>
		public BehaviorHolder(BranchSwitchBehavior behavior)
		{
			m_behavior = behavior;
		}

		/// <summary>
		/// Stored apart from the held behavior. Setting it neither runs nor changes that behavior.
		/// </summary>
		public BehaviorResult Result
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
	}
}
