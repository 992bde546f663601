namespace Battle
{
	using System;
	using System.Collections.Generic;
	using VALMEBEX.Core.NMath;

	/// <summary>
	/// Random selector behavior.
	/// </summary>
	public partial class RandomSelectorBehavior : Behavior
	{
		/// <summary>
		/// The behaviors.
		/// </summary>
		private List<Behavior> test;

		/// <summary>
		/// The random.
		/// </summary>
		private MersenneTwister random;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.RandomSelectorBehavior"/> class.
		/// </summary>
		/// <param name="_childTests">Child behaviors.</param>
		public RandomSelectorBehavior(params Behavior[] _childTests) : this(null, _childTests)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.RandomSelectorBehavior"/> class.
		/// </summary>
		/// <param name="mt">Mt.</param>
		/// <param name="_childTests">Child behaviors.</param>
		public RandomSelectorBehavior(MersenneTwister mt, params Behavior[] _childTests)
		{
			// Without a supplied generator, one is seeded from the current millisecond (0 to 999).
			// Two selectors made in the same millisecond get the same sequence.
			if (null == mt) 
			{
				random = new MersenneTwister(System.DateTime.Now.Millisecond);
			}
			else 
			{
				// A supplied generator is shared, so selectors given the same instance draw from
				// one stream.
				random = mt;
			}

			// A null params array gives an empty child list, so Children is never null.
			if (null == _childTests)
			{
				test = new List<Behavior>();
				return;
			}

			// The children are copied into a new list, detached from the caller's array.
			test = new List<Behavior>(_childTests);
		}

		/// <summary>
		/// Gets the child behaviors.
		/// </summary>
		/// <value>The child behaviors.</value>
		public IEnumerable<Behavior> Children
		{
			// Exposed only for enumeration, with no index access.
			get
			{
				return test;
			}
		}
	}
}
