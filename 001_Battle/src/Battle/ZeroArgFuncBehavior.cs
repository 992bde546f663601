namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public partial class ZeroArgFuncBehavior : Behavior
	{
		private Func<BehaviorResult> m_test;

		public ZeroArgFuncBehavior()
		{
		}

		public ZeroArgFuncBehavior(Func<BehaviorResult> test)
		{
			m_test = test;
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				// The name of the method behind the delegate. For a lambda this is the
				// compiler-generated method name.
				return m_test.Method.Name;
			}
		}

		#endregion
	}
}
