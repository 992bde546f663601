namespace Battle
{
	using System;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public class OneArgConditionBehavior<T0> : Behavior
	{
		private Func<T0, bool> m_test;
		private T0 m_0;

		public OneArgConditionBehavior(Func<T0, bool> test, T0 p0)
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

		public override string[] GetArgumentStrings()
		{
			string[] result = new string[] {
				m_0.ToString()
			};

			return result;
		}

		/// <summary>
		/// Maps the predicate's true to Success. False, or any exception thrown by the predicate,
		/// becomes Failure.
		/// </summary>
		public override BehaviorResult Execute()
		{
			bool result = true;
			try 
			{
				bool returnValue = m_test(m_0);
				if (false == returnValue)
				{
					this.Result = BehaviorResult.Failure;
					return this.Result;
				}

				// Once false has returned above, returnValue is true here, so this branch returns
				// Success.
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
