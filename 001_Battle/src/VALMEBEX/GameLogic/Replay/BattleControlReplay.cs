/*
 * Records player control inputs of a match, keyed by frame, alongside the match settings and an
 * optional error text. Each Add method creates the frame's snapshot the first time that frame is
 * used and then appends to it, so inputs in one frame accumulate: two AddSetTarget calls for frame
 * 10 yield one snapshot holding two target entries.
 */
namespace VALMEBEX.GameLogic.Replay
{
	using Battle;
	using VALMEBEX.GameLogic.Data;
	using VALMEBEX.GameLogic.Logic;
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class BattleControlReplay
	{
		public BattleControlReplay ()
		{
			this.MatchSetting = null;
			this.ControlSnapshots = new Dictionary<int, FrameControlSnapshot> ();
		}

		public BattleControlReplay (MatchSetting matchSetting)
		{
			this.MatchSetting = matchSetting;
			this.ControlSnapshots = new Dictionary<int, FrameControlSnapshot> ();
		}

		public MatchSetting MatchSetting { get; set; }

		public Dictionary<int, FrameControlSnapshot> ControlSnapshots { get; set; }

		public string ErrorData { get; set; }

		public void AddSetTarget (int frame, IDictionary<EntityId, EntityId> targets, int duration)
		{
			FrameControlSnapshot snapshot;
			if (!this.ControlSnapshots.ContainsKey (frame)) {
				snapshot = new FrameControlSnapshot (frame);
				this.ControlSnapshots.Add (frame, snapshot);
			}
			SetTargetSnapshot value = new SetTargetSnapshot (targets, duration);
			this.ControlSnapshots [frame].SetTargets.Add (value);
		}

		public void AddHardCastCard (int frame, int cardId, EntityId targetId)
		{
			FrameControlSnapshot snapshot;
			if (!this.ControlSnapshots.ContainsKey (frame)) {
				snapshot = new FrameControlSnapshot (frame);
				this.ControlSnapshots.Add (frame, snapshot);
			}
			HardCastCardSnapshot hardCastCardSnapshot;
			hardCastCardSnapshot = default(HardCastCardSnapshot);
			// The struct is filled through a local copy and then added by value, so the list holds
			// its own copy of the card id and target.
			HardCastCardSnapshot filledSnapshot = hardCastCardSnapshot;
			filledSnapshot.CardId = cardId;
			filledSnapshot.TargetId = targetId;
			hardCastCardSnapshot = filledSnapshot;
			this.ControlSnapshots [frame].HardCastCards.Add (hardCastCardSnapshot);
		}
	}

}
