/*
 * Groups the control inputs recorded for one frame: target assignments and hard-cast cards, each
 * in its own list.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Replay;
	using System.Collections.Generic;

	public class FrameControlSnapshot
	{
		private int frame;
		private ICollection<SetTargetSnapshot> setTargets;
		private ICollection<HardCastCardSnapshot> hardCastCards;

		public FrameControlSnapshot (int frame)
		{
			this.Frame = frame;
			// Both collections start empty and can only be replaced internally, but callers add to
			// them through the returned interfaces, as the replay recorder does.
			this.SetTargets = new List<SetTargetSnapshot> ();
			this.HardCastCards = new List<HardCastCardSnapshot> ();
		}

		public int Frame {
			get {
				return this.frame;
			}
			set {
				this.frame = value;
			}
		}

		public ICollection<SetTargetSnapshot> SetTargets {
			get {
				return this.setTargets;
			}
			private set {
				this.setTargets = value;
			}
		}

		public ICollection<HardCastCardSnapshot> HardCastCards {
			get {
				return this.hardCastCards;
			}
			private set {
				this.hardCastCards = value;
			}
		}
	}

}
