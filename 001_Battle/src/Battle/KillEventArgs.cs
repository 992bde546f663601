/*
 * Immutable event data carrying a logic frame plus two entity ids, one for the killer and one for
 * the target; the summon tracker's handler for a battle's DamageDealt event receives this type.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;
	using System;

	public class KillEventArgs : EventArgs
	{
		private int logicFrame;
		private VALMEBEX.GameLogic.Logic.EntityId killerId;
		private VALMEBEX.GameLogic.Logic.EntityId targetId;

		/// <summary>
		/// No argument is validated; each is stored as passed.
		/// </summary>
		public KillEventArgs (int logicFrame, VALMEBEX.GameLogic.Logic.EntityId killerId, VALMEBEX.GameLogic.Logic.EntityId targetId)
		{
			this.LogicFrame = logicFrame;
			this.KillerId = killerId;
			this.TargetId = targetId;
		}

		public int LogicFrame {
			get {
				return this.logicFrame;
			}
			private set {
				this.logicFrame = value;
			}
		}

		public VALMEBEX.GameLogic.Logic.EntityId KillerId {
			get {
				return this.killerId;
			}
			private set {
				this.killerId = value;
			}
		}

		public VALMEBEX.GameLogic.Logic.EntityId TargetId {
			get {
				return this.targetId;
			}
			private set {
				this.targetId = value;
			}
		}
	}

}
