/*
 * Indexes FrameChanges by their Frame number, so adding a second item whose frame is already
 * present is rejected with an ArgumentException.
 */
namespace Battle
{
	using System;
	using System.Collections.ObjectModel;

	internal class FrameKeyedCollection : KeyedCollection<int, FrameChanges>
	{
		public FrameKeyedCollection ()
		{
		}

		protected override int GetKeyForItem (FrameChanges item)
		{
			if (item == null) {
				throw new ArgumentNullException ("item");
			}
			return item.Frame;
		}
	}

}
