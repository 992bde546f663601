/*
 * Collects all the changes recorded for one battle frame, with one collection per kind of event.
 * The constructor stores the frame number and gives each property a new, empty collection. The
 * setters are private, so those collection objects stay the same for the object's whole life, and
 * callers fill them by adding to them. All of them are Lists except LogicEffectHitSnapshots, which
 * is a HashSet using HitSnapshotComparer. That set keeps one copy of equal hits and promises no
 * order, while the Lists keep duplicates and the order items were added in.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Replay;

namespace Battle
{
	/// <summary>
	/// Properties typed IList allow reading and inserting by index. Those typed ICollection offer
	/// callers only Add, Remove, Contains, Count and enumeration, even though a List sits behind
	/// all of them but one.
	/// </summary>
	public class FrameChanges
	{
		#region Frame

		/// <summary>
		/// Set by the constructor without any check, so a negative or repeated frame number is
		/// stored as given; the public setter can replace it later.
		/// </summary>
		int frame;
		public int Frame
		{
			get { return this.frame; }
			set { this.frame = value; }
		}

		#endregion

		#region PlacementChanges

		/// <summary>
		/// PlacementChange is a struct, so adding one stores a copy; changing a value read back
		/// from the list does not change the stored entry.
		/// </summary>
		IList<PlacementChange> placementChanges;
		public IList<PlacementChange> PlacementChanges
		{
			get { return this.placementChanges; }
			private set { this.placementChanges = value; }
		}

		#endregion

		#region BehaviorChanges

		IList<VALMEBEX.GameLogic.Replay.BehaviorSnapshot> behaviorChanges;
		public IList<VALMEBEX.GameLogic.Replay.BehaviorSnapshot> BehaviorChanges
		{
			get { return this.behaviorChanges; }
			private set { this.behaviorChanges = value; }
		}

		#endregion

		#region TargetChanges

		/// <summary>
		/// A List sits behind this ICollection, so the same entity and target pair added twice is
		/// kept twice.
		/// </summary>
		ICollection<VALMEBEX.GameLogic.Replay.TargetSnapshot> targetChanges;
		public ICollection<VALMEBEX.GameLogic.Replay.TargetSnapshot> TargetChanges
		{
			get { return this.targetChanges; }
			private set { this.targetChanges = value; }
		}

		#endregion

		#region SkillDestChanges

		IList<VALMEBEX.GameLogic.Replay.SkillDestSnapshot> skillDestChanges;
		public IList<VALMEBEX.GameLogic.Replay.SkillDestSnapshot> SkillDestChanges
		{
			get { return this.skillDestChanges; }
			private set { this.skillDestChanges = value; }
		}

		#endregion

		#region SkillActionCancelledSnapshots

		ICollection<VALMEBEX.GameLogic.Replay.SkillActionCancelledSnapshot> skillActionCancelledSnapshots;
		public ICollection<VALMEBEX.GameLogic.Replay.SkillActionCancelledSnapshot> SkillActionCancelledSnapshots
		{
			get { return this.skillActionCancelledSnapshots; }
			private set { this.skillActionCancelledSnapshots = value; }
		}

		#endregion

		#region StatusAddedSnapshots

		IList<VALMEBEX.GameLogic.Replay.StatusAddedSnapshot> statusAddedSnapshots;
		public IList<VALMEBEX.GameLogic.Replay.StatusAddedSnapshot> StatusAddedSnapshots
		{
			get { return this.statusAddedSnapshots; }
			private set { this.statusAddedSnapshots = value; }
		}

		#endregion

		#region StatusRemovedSnapshots

		ICollection<VALMEBEX.GameLogic.Replay.StatusRemovedSnapshot> statusRemovedSnapshots;
		public ICollection<VALMEBEX.GameLogic.Replay.StatusRemovedSnapshot> StatusRemovedSnapshots
		{
			get { return this.statusRemovedSnapshots; }
			private set { this.statusRemovedSnapshots = value; }
		}

		#endregion

		#region StatChanges

		ICollection<StatChangeInfo> statChanges;
		public ICollection<StatChangeInfo> StatChanges
		{
			get { return this.statChanges; }
			private set { this.statChanges = value; }
		}

		#endregion

		#region BuffChanges

		ICollection<BuffStatKey> buffChanges;
		/// <summary>
		/// buff改变相关
		/// </summary>
		/// <value>The buff changes.</value>
		public ICollection<BuffStatKey> BuffChanges
		{
			get { return this.buffChanges; }
			private set { this.buffChanges = value; }
		}

		#endregion

		#region PassiveExecutionTriggerdSnapshots

		ICollection<VALMEBEX.GameLogic.Replay.PassiveExecutionTriggerdSnapshot> passiveExecutionTriggerdSnapshots;
		public ICollection<VALMEBEX.GameLogic.Replay.PassiveExecutionTriggerdSnapshot> PassiveExecutionTriggerdSnapshots
		{
			get { return this.passiveExecutionTriggerdSnapshots; }
			private set { this.passiveExecutionTriggerdSnapshots = value; }
		}

		#endregion

		#region GameObjectCreatedSnapshots

		IList<GameObjectEvent> gameObjectCreatedSnapshots;
		public IList<GameObjectEvent> GameObjectCreatedSnapshots
		{
			get { return this.gameObjectCreatedSnapshots; }
			private set { this.gameObjectCreatedSnapshots = value; }
		}

		#endregion

		#region GameObjectRemovedSnapshots

		ICollection<GameObjectKey> gameObjectRemovedSnapshots;
		public ICollection<GameObjectKey> GameObjectRemovedSnapshots
		{
			get { return this.gameObjectRemovedSnapshots; }
			private set { this.gameObjectRemovedSnapshots = value; }
		}

		#endregion

		#region SummonHeroSnapshots

		IList<VALMEBEX.GameLogic.Replay.SummonHeroSnapshot> summonHeroSnapshots;
		public IList<VALMEBEX.GameLogic.Replay.SummonHeroSnapshot> SummonHeroSnapshots
		{
			get { return this.summonHeroSnapshots; }
			private set { this.summonHeroSnapshots = value; }
		}

		#endregion

		#region UnSummonHeroSnapshots

		ICollection<VALMEBEX.GameLogic.Replay.UnSummonHeroSnapshot> unSummonHeroSnapshots;
		public ICollection<VALMEBEX.GameLogic.Replay.UnSummonHeroSnapshot> UnSummonHeroSnapshots
		{
			get { return this.unSummonHeroSnapshots; }
			private set { this.unSummonHeroSnapshots = value; }
		}

		#endregion

		#region LogicEffectHitSnapshots

		/// <summary>
		/// ICollection.Add on the HashSet behind this property returns nothing, so a hit equal to
		/// one already stored is dropped without any signal.
		/// </summary>
		ICollection<SkillEffectInfo> logicEffectHitSnapshots;
		public ICollection<SkillEffectInfo> LogicEffectHitSnapshots
		{
			get { return this.logicEffectHitSnapshots; }
			private set { this.logicEffectHitSnapshots = value; }
		}

		#endregion

		#region HitPointChangeSnapshots

		IList<DamageInfo> hitPointChangeSnapshots;
		public IList<DamageInfo> HitPointChangeSnapshots
		{
			get { return this.hitPointChangeSnapshots; }
			private set { this.hitPointChangeSnapshots = value; }
		}

		#endregion

		#region KillSnapshots

		IList<KillInfo> killSnapshots;
		public IList<KillInfo> KillSnapshots
		{
			get { return this.killSnapshots; }
			private set { this.killSnapshots = value; }
		}

		#endregion

		#region StrategyCardSnapshots

		IList<CardUsage> strategyCardSnapshots;
		public IList<CardUsage> StrategyCardSnapshots
		{
			get { return this.strategyCardSnapshots; }
			private set { this.strategyCardSnapshots = value; }
		}

		#endregion

		/// <summary>
		/// For example, new FrameChanges(12) gives Frame 12 with all eighteen collections empty and
		/// none null, so readers can enumerate any of them at once.
		/// </summary>
		public FrameChanges( int frame )
		{
			this.Frame = frame;
			this.PlacementChanges = new List<PlacementChange>();
			this.BehaviorChanges = new List<BehaviorSnapshot>();
			this.TargetChanges = new List<TargetSnapshot>();
			this.SkillDestChanges = new List<SkillDestSnapshot>();
			this.SkillActionCancelledSnapshots = new List<SkillActionCancelledSnapshot>();
			this.StatusAddedSnapshots = new List<StatusAddedSnapshot>();
			this.StatusRemovedSnapshots = new List<StatusRemovedSnapshot>();
			this.StatChanges = new List<StatChangeInfo>();
			this.BuffChanges = new List<BuffStatKey>();
			this.PassiveExecutionTriggerdSnapshots = new List<PassiveExecutionTriggerdSnapshot>();
			// HitSnapshotComparer passes straight through to SkillEffectInfo's own Equals and
			// GetHashCode, so that type decides what counts as a duplicate hit.
			this.LogicEffectHitSnapshots = new HashSet<SkillEffectInfo>( new HitSnapshotComparer() );
			this.HitPointChangeSnapshots = new List<DamageInfo>();
			this.KillSnapshots = new List<KillInfo>();
			this.GameObjectCreatedSnapshots = new List<GameObjectEvent>();
			this.GameObjectRemovedSnapshots = new List<GameObjectKey>();
			this.SummonHeroSnapshots = new List<SummonHeroSnapshot>();
			this.UnSummonHeroSnapshots = new List<UnSummonHeroSnapshot>();
			this.StrategyCardSnapshots = new List<CardUsage>();
		}
	}
}
