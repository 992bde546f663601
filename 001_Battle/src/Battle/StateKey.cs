/*
 * Immutable value identifying a state by left and right ids and their active flags, usable as a
 * dictionary or set key. IsMarked is stored but ignored by both Equals and GetHashCode, so two
 * keys differing only in that flag are equal.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;
	using System;

	public struct StateKey : IEquatable<StateKey>
	{
		private readonly long leftId;
		private readonly long rightId;
		private readonly bool isLeftActive;
		private readonly bool isRightActive;
		private readonly bool isMarked;

		public StateKey (long leftId, long rightId, bool isLeftActive, bool isRightActive, bool isMarked)
		{
			this.leftId = leftId;
			this.rightId = rightId;
			this.isLeftActive = isLeftActive;
			this.isRightActive = isRightActive;
			this.isMarked = isMarked;
		}

		public long LeftId {
			get {
				return this.leftId;
			}
		}

		public long RightId {
			get {
				return this.rightId;
			}
		}

		public bool IsLeftActive {
			get {
				return this.isLeftActive;
			}
		}

		public bool IsRightActive {
			get {
				return this.isRightActive;
			}
		}

		public bool IsMarked {
			get {
				return this.isMarked;
			}
		}

		public override bool Equals (object obj)
		{
			if (!(obj is StateKey)) {
				return false;
			}
			return this.Equals ((StateKey)obj);
		}

		public override int GetHashCode ()
		{
			// Each step multiplies by 397 and XORs in the next field, wrapping on overflow in the
			// default unchecked context. For LeftId 1, RightId 2 and both flags false: 1, then 397
			// XOR 2 = 399, then 399*397 = 158403, then 158403*397 = 62885991.
			int hash = 0;
			hash = hash * 397 ^ this.LeftId.GetHashCode ();
			hash = hash * 397 ^ this.RightId.GetHashCode ();
			hash = hash * 397 ^ this.IsLeftActive.GetHashCode ();
			return hash * 397 ^ this.IsRightActive.GetHashCode ();
		}

		public bool Equals (StateKey other)
		{
			return this.LeftId == other.LeftId && this.RightId == other.RightId && this.IsLeftActive == other.IsLeftActive && this.IsRightActive == other.IsRightActive;
		}
	}

}
