namespace Battle
{
	using System.Collections.Generic;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	/// <summary>
	/// Sequence behavior.
	/// </summary>
	public partial class SequenceBehavior : Behavior
	{
		/// <summary>
		/// The behaviors.
		/// </summary>
		private List<Behavior> tests;

		/// <summary>
		/// The index.
		/// </summary>
		private int index = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.SequenceBehavior"/> class.
		/// </summary>
		/// <param name="_childTests">Child behaviors.</param>
		public SequenceBehavior(params Behavior[] _childTests)
		{
			// A null params array gives an empty list, so Children is never null.
			if (null == _childTests) 
			{
				tests = new List<Behavior>();
				return;
			}

			// The list copies the array. Later edits to the caller's array do not affect the
			// sequence.
			tests = new List<Behavior>(_childTests);
		}

		/// <summary>
		/// Gets the child behaviors.
		/// </summary>
		/// <value>The child behaviors.</value>
		public IList<Behavior> Children
		{
			// Returns the live list, so edits through Children change the sequence.
			get
			{
				return tests;
			}
		}
	}
}
