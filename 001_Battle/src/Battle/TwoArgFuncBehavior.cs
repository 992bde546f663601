namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public class TwoArgFuncBehavior<T0, T1> : Behavior
	{
		private Func<T0, T1, BehaviorResult> m_test;
		private T0 m_0;
		private T1 m_1;

		public TwoArgFuncBehavior()
		{
		}

		public TwoArgFuncBehavior(Func<T0, T1, BehaviorResult> test, T0 p0, T1 p1)
		{
			m_test = test;
			m_0 = p0;
			m_1 = p1;
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				return m_test.Method.Name;
			}
		}

		/// <summary>
		/// One string per bound argument, in parameter order. A null argument makes ToString throw.
		/// </summary>
		public override string[] GetArgumentStrings()
		{
			string[] result = new string[] {
				m_0.ToString(),
				m_1.ToString()
			};

			return result;
		}
			
		public override BehaviorResult Execute()
		{
			// Failure is stored before the call. If the callback throws, Failure is what gets
			// stored and returned.
			this.Result = BehaviorResult.Failure;
			try
			{
				this.Result = m_test(m_0, m_1);

				return this.Result;
			}
			catch (Exception)
			{
				// The exception is swallowed, and the Failure set before the call is returned.
				return this.Result;
			}
		}

		#endregion
	}
}
