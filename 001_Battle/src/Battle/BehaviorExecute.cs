namespace Battle
{
	using System;
	using System.Linq;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	// Execute of the behaviour tree nodes: one tick of the node, Running until it settles.

	public abstract partial class Behavior
	{
		/// <summary>
		/// The arguments a node was built with, as text; nodes without arguments give none.
		/// </summary>
		public virtual string[] GetArgumentStrings()
		{
			return new string[0];
		}
	}

	public partial class SelectorBehavior
	{
		/// <summary>
		/// Runs children in order from the one still running; the first success ends the selector.
		/// </summary>
		public override BehaviorResult Execute()
		{
			for (; this.index < this.behaviors.Count; this.index++)
			{
				BehaviorResult result = this.behaviors[this.index].Execute();
				if (result == BehaviorResult.Running)
				{
					return this.Result = result;
				}
				if (result == BehaviorResult.Success)
				{
					this.index = 0;
					return this.Result = result;
				}
			}
			this.index = 0;
			return this.Result = BehaviorResult.Failure;
		}
	}

	public partial class SequenceBehavior
	{
		/// <summary>
		/// Runs children in order from the one still running; the first failure ends the sequence.
		/// </summary>
		public override BehaviorResult Execute()
		{
			for (; this.index < this.tests.Count; this.index++)
			{
				BehaviorResult result = this.tests[this.index].Execute();
				if (result == BehaviorResult.Running)
				{
					return this.Result = result;
				}
				if (result == BehaviorResult.Failure)
				{
					this.index = 0;
					return this.Result = result;
				}
			}
			this.index = 0;
			return this.Result = BehaviorResult.Success;
		}
	}

	public partial class RandomSelectorBehavior
	{
		/// <summary>
		/// Tries the children in a random order drawn from the generator; the first that does not
		/// fail decides.
		/// </summary>
		public override BehaviorResult Execute()
		{
			var order = this.test.ToList();
			while (order.Count > 0)
			{
				int pick = this.random.Next(order.Count);
				BehaviorResult result = order[pick].Execute();
				if (result != BehaviorResult.Failure)
				{
					return this.Result = result;
				}
				order.RemoveAt(pick);
			}
			return this.Result = BehaviorResult.Failure;
		}
	}

	public partial class ThresholdBehavior
	{
		/// <summary>
		/// The child runs only while the weight function reaches the threshold weight.
		/// </summary>
		public override BehaviorResult Execute()
		{
			if (this.weightFunction() < this.weight)
			{
				return this.Result = BehaviorResult.Failure;
			}
			return this.Result = this.test.Execute();
		}
	}

	public partial class TaggedBehavior
	{
		public override BehaviorResult Execute()
		{
			return this.Result = this.child.Execute();
		}
	}

	public partial class SingleChildBehavior
	{
		public override BehaviorResult Execute()
		{
			return this.Result = this.child.Execute();
		}
	}

	public partial class MethodBehavior
	{
		/// <summary>
		/// Calls the method with the parsed arguments; a bool result maps to success or failure.
		/// </summary>
		public override BehaviorResult Execute()
		{
			return this.Result = BehaviorMethods.ToResult(this.method.Invoke(this.m_obj, this.m_methodParms));
		}
	}

	public partial class ParsedMethodBehavior
	{
		public override BehaviorResult Execute()
		{
			return this.Result = BehaviorMethods.ToResult(this.m_method.Invoke(this.m_obj, this.m_methodParms));
		}
	}

	public partial class ZeroArgConditionBehavior
	{
		public override BehaviorResult Execute()
		{
			return this.Result = this.m_test() ? BehaviorResult.Success : BehaviorResult.Failure;
		}
	}

	public partial class ZeroArgFuncBehavior
	{
		public override BehaviorResult Execute()
		{
			return this.Result = this.m_test();
		}
	}

	internal static class BehaviorMethods
	{
		internal static BehaviorResult ToResult(object value)
		{
			if (value is BehaviorResult)
			{
				return (BehaviorResult)value;
			}
			if (value is bool)
			{
				return (bool)value ? BehaviorResult.Success : BehaviorResult.Failure;
			}
			return BehaviorResult.Success;
		}
	}
}
