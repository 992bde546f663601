/*
 * A mutable value pairing a card id with a target entity id, compared by both fields; == and !=
 * delegate to Equals.
 */
namespace VALMEBEX.GameLogic.Replay
{
	using VALMEBEX.GameLogic.Logic;
	using System;

	[Serializable]
	public struct HardCastCardSnapshot : IEquatable<HardCastCardSnapshot>
	{
		public int CardId { get; set; }

		public EntityId TargetId { get; set; }

		public override bool Equals (object obj)
		{
			if (!(obj is HardCastCardSnapshot)) {
				return false;
			}
			return this.Equals ((HardCastCardSnapshot)obj);
		}

		public override int GetHashCode ()
		{
			int hash = 0;
			// With the zero seed this step yields the card id's hash, so for CardId 5 the result
			// is 1985 XOR the target's hash.
			hash = hash * 397 ^ this.CardId.GetHashCode ();
			return hash * 397 ^ this.TargetId.GetHashCode ();
		}

		public bool Equals (HardCastCardSnapshot other)
		{
			return this.CardId == other.CardId && (this.TargetId == other.TargetId);
		}

		public static bool operator == (HardCastCardSnapshot left, HardCastCardSnapshot right)
		{
			return left.Equals (right);
		}

		public static bool operator != (HardCastCardSnapshot left, HardCastCardSnapshot right)
		{
			return !left.Equals (right);
		}
	}

}
