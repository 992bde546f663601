/*
 * Immutable event data naming a logic frame and the EntityId of a target; both values are fixed at
 * construction and stored without validation.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;
	using System;

	public class DeathEventArgs : EventArgs
	{
		private int logicFrame;
		private EntityId targetId;

		public DeathEventArgs (int logicFrame, EntityId targetId)
		{
			this.LogicFrame = logicFrame;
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

		public EntityId TargetId {
			get {
				return this.targetId;
			}
			private set {
				this.targetId = value;
			}
		}
	}

}
