namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public class ThreeArgFuncBehavior<T0, T1, T2> : Behavior
	{
		private Func<T0, T1, T2, BehaviorResult> m_test;
		private T0 m_0;
		private T1 m_1;
		private T2 m_2;

		public ThreeArgFuncBehavior()
		{
		}

		public ThreeArgFuncBehavior(Func<T0, T1, T2, BehaviorResult> test, T0 p0, T1 p1, T2 p2)
		{
			m_test = test;
			m_0 = p0;
			m_1 = p1;
			m_2 = p2;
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
		/// Three strings, in parameter order. Any null argument makes ToString throw.
		/// </summary>
		public override string[] GetArgumentStrings()
		{
			string[] result = new string[] {
				m_0.ToString(),
				m_1.ToString(),
				m_2.ToString()
			};

			return result;
		}
			
		public override BehaviorResult Execute()
		{
			// Failure is stored before the call. A throwing callback therefore yields Failure, and
			// the exception does not propagate.
			this.Result = BehaviorResult.Failure;
			try
			{
				this.Result = m_test(m_0, m_1, m_2);

				return this.Result;
			}
			catch (Exception)
			{
				// The exception is swallowed. Result keeps the Failure set before the call.
				return this.Result;
			}
		}

		#endregion
	}
}
