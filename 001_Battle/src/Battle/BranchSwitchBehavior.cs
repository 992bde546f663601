namespace Battle
{
	using System;

	/// <summary>
	/// A sequence whose branch start index comes either from a fixed number or from a callback
	/// evaluated at construction.
	/// </summary>
	public class BranchSwitchBehavior :  SequenceBehavior
	{
		/// <summary>
		/// The switch behavior.
		/// </summary>
		private Func<int> switchBehavior;

		/// <summary>
		/// The start of branch.
		/// </summary>
		private int switchStart = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.BranchSwitchBehavior"/> class.
		/// </summary>
		public BranchSwitchBehavior() : base(null)
		{
			// With no switch callback, BehaviorName cannot be read on this instance, since it
			// dereferences SwitchBehavior.
			SwitchBehavior = null;
			BranchingStart = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.BranchSwitchBehavior"/> class.
		/// </summary>
		/// <param name="_childTests">_child behaviors.</param>
		public BranchSwitchBehavior(params Behavior[] _childTests) : this(0, _childTests)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.BranchSwitchBehavior"/> class.
		/// </summary>
		/// <param name="_switchBehavior">_switch behavior.</param>
		/// <param name="_childTests">_child behaviors.</param>
		public BranchSwitchBehavior(Func<int> _switchBehavior, params Behavior[] _childTests) : base(_childTests)
		{
			// The callback is required here, because it is invoked immediately below.
			if (null == _switchBehavior) 
			{
				throw new ArgumentNullException("switchBehavior");
			}

			SwitchBehavior = _switchBehavior;
			// The callback runs once, at construction. Later changes in its return value do not
			// update BranchingStart unless it is set again.
			BranchingStart = _switchBehavior();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.BranchSwitchBehavior"/> class.
		/// </summary>
		/// <param name="_switchStart">_switch start.</param>
		/// <param name="_childTests">_child behaviors.</param>
		public BranchSwitchBehavior(int _switchStart, params Behavior[] _childTests) : base(_childTests)
		{
			// With a fixed start there is no callback, so BehaviorName needs SwitchBehavior to be
			// non-null and cannot be read.
			SwitchBehavior = null;
			BranchingStart = _switchStart;
		}

		/// <summary>
		/// Gets or sets the switch behavior.
		/// </summary>
		/// <value>The switch behavior.</value>
		public Func<int> SwitchBehavior
		{
			get
			{
				return switchBehavior;
			}

			// Set only by the constructors, so the callback stays fixed for the life of the
			// instance.
			private set
			{
				switchBehavior = value;
			}
		}

		/// <summary>
		/// Gets or sets the branching start.
		/// </summary>
		/// <value>The branching start.</value>
		public int BranchingStart
		{
			get
			{
				return switchStart;
			}

			// Publicly settable, so the start index can be changed after construction. No range
			// check is made against the child count.
			set
			{
				switchStart = value;
			}
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				// Throws NullReferenceException when the instance was built without a switch
				// callback.
				return SwitchBehavior.Method.Name;
			}
		}

		#endregion
	}
}
