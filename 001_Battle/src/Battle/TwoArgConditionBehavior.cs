namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public class TwoArgConditionBehavior<T0, T1> : Behavior
	{
		private Func<T0, T1, bool> m_test;
		private T0 m_0;
		private T1 m_1;

		public TwoArgConditionBehavior(Func<T0, T1, bool> test, T0 p0, T1 p1)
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

		public override string[] GetArgumentStrings()
		{
			string[] result = new string[] {
				m_0.ToString(),
				m_1.ToString()
			};

			return result;
		}

		/// <summary>
		/// A true result from the predicate gives Success. False, or an exception, gives Failure,
		/// and the exception is not propagated.
		/// </summary>
		public override BehaviorResult Execute()
		{
			bool result = true;
			try 
			{
				bool returnValue = m_test(m_0, m_1);
				if (false == returnValue)
				{
					this.Result = BehaviorResult.Failure;
					return this.Result;
				}

				// Only true reaches this point, so Success is returned here.
				if (returnValue == result)
				{
					this.Result = BehaviorResult.Success;
					return this.Result;
				}

				this.Result = BehaviorResult.Failure;
				return this.Result;
			}
			catch (Exception)
			{
				this.Result = BehaviorResult.Failure;
				return this.Result;
			}
		}

		#endregion
	}
}
