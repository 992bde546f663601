namespace Battle
{
	using System;

	public partial class ZeroArgConditionBehavior : Behavior
	{
		private Func<bool> m_test;

		public ZeroArgConditionBehavior(Func<bool> test)
		{
			m_test = test;
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				// Named after the predicate's underlying method. For a lambda this is the
				// generated method name.
				return m_test.Method.Name;
			}
		}

		#endregion
	}
}
