namespace Battle
{
	/// <summary>
	/// Behavior with a single child.
	/// </summary>
	public partial class SingleChildBehavior : Behavior
	{
		/// <summary>
		/// The child behavior.
		/// </summary>
		private Behavior child;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.SingleChildBehavior"/> class.
		/// </summary>
		/// <param name="_child">Child behavior.</param>
		public SingleChildBehavior(Behavior _child)
		{
			// The child is stored as given. Null is accepted and returned unchanged by Child.
			child = _child;
		}

		/// <summary>
		/// Gets the child behavior.
		/// </summary>
		/// <value>The child behavior.</value>
		public Behavior Child
		{
			get
			{
				return child;
			}
		}
	}
}
