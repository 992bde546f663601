namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public class OneArgFuncBehavior<T0> : Behavior
	{
		private Func<T0, BehaviorResult> m_test;
		private T0 m_0;

		public OneArgFuncBehavior()
		{
		}

		public OneArgFuncBehavior(Func<T0, BehaviorResult> test, T0 p0)
		{
			m_test = test;
			m_0 = p0;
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
				m_0.ToString()
			};

			return result;
		}
			
		public override BehaviorResult Execute()
		{
			// Failure is stored first, so a callback that throws leaves Failure as both the stored
			// and the returned result.
			this.Result = BehaviorResult.Failure;
			try
			{
				this.Result = m_test(m_0);

				return this.Result;
			}
			catch (Exception)
			{
				// The exception is swallowed. Result still holds the Failure set before the call.
				return this.Result;
			}
		}

		#endregion
	}
}
