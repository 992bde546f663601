namespace Battle
{
	/// <summary>
	/// Tagged behavior.
	/// </summary>
	public partial class TaggedBehavior : Behavior
	{
		/// <summary>
		/// The tag.
		/// </summary>
		private int tag;

		/// <summary>
		/// The index.
		/// </summary>
		private int index;

		/// <summary>
		/// The child behavior.
		/// </summary>
		private Behavior child;

		/// <summary>
		/// Initializes a new instance of the <see cref="Battle.TaggedBehavior"/> class.
		/// </summary>
		/// <param name="_tag">Tag.</param>
		/// <param name="_child">Child behavior.</param>
		public TaggedBehavior(int _tag, Behavior _child)
		{
			// index is not set by this constructor and stays 0. The child is stored as given,
			// including null.
			tag = _tag;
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
