namespace Battle
{
	using System;
	using System.Runtime.CompilerServices;
	using VALMEBEX.Core.NMath;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public partial class ThresholdBehavior : Behavior
	{
		/// <summary>
		/// The weight.
		/// </summary>
		private float weight;

		/// <summary>
		/// The weight function.
		/// </summary>
		private Func<float> weightFunction;

		/// <summary>
		/// The child behavior.
		/// </summary>
		private Behavior test;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.ThresholdBehavior"/> class.
		/// </summary>
		/// <param name="_weight">Weight.</param>
		/// <param name="_weightFunc">Weight function.</param>
		/// <param name="_childTest">Child behavior.</param>
		public ThresholdBehavior(float _weight, Func<float> _weightFunc, Behavior _childTest)
		{
			// Both a fixed weight and a weight function are kept. Neither these nor the child are
			// checked for null.
			weight = _weight;
			weightFunction = _weightFunc;
			test = _childTest;
		}
	}
}
