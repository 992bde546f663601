namespace Battle
{
	using System.Collections.Generic;
	using VALMEBEX.Core.NMath;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public partial class SelectorBehavior : Behavior
	{
		/// <summary>
		/// The behavior.
		/// </summary>
		private List<Behavior> behaviors;

		/// <summary>
		/// The index.
		/// </summary>
		private int index = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.SelectorBehavior"/> class.
		/// </summary>
		/// <param name="_childBehaviors">Child behaviors.</param>
		public SelectorBehavior(params Behavior[] _childBehaviors)
		{
			// A null params array gives an empty list rather than null, so Children is never null.
			if (null == _childBehaviors) 
			{
				behaviors = new List<Behavior>();
				return;
			}

			// The list copies the array, so later changes to the caller's array do not reach the
			// children.
			behaviors = new List<Behavior>(_childBehaviors);
		}

		/// <summary>
		/// Gets the child behaviors.
		/// </summary>
		/// <value>The child behaviors.</value>
		public IList<Behavior> Children
		{
			// Returns the live list, so changes through Children alter this selector's children.
			get
			{
				return behaviors;
			}
		}
	}
}
