/*
 * Defines the small value records a replay keeps for each kind of battle event: behaviour
 * switches, targets, skill destinations, statuses added or removed, cancelled skills, orders,
 * triggered cards, summons, unsummons and passive triggers. Each struct compares field by field.
 * Most of them hash by folding each field's hash into a running total that is multiplied by 397
 * and XORed, inside unchecked. The static IsEqual and IsNotEqual helpers just forward to Equals.
 * Structs that carry a position, a direction or a team side also implement IMirrorable. Their
 * Mirror copies the record and passes only those fields through MathHelper.Mirror or
 * BlankRecord.Mirror.
 */
using System;
using Battle;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace VALMEBEX.GameLogic.Replay
{
	#region Behavior Changes

	/// <summary>
	/// Used to record all behavior transition behaviors, includes position, behavior enum and action state enum
	/// </summary>
	[System.Serializable]
	public struct BehaviorSnapshot : IMirrorable<BehaviorSnapshot>, IEquatable<BehaviorSnapshot>
	{
		/// <summary>
		/// Identifies the unit that changed behaviour. It is compared with
		/// the EntityId == operator.
		/// </summary>
		public EntityId EntityId { get; set; }

		/// <summary>
		/// Record the position of the entity when the behavior was executed
		/// </summary>
		[NonSerialized]
		Vector2 myPosition;
		/// <summary>
		/// The backing field is marked NonSerialized, so the runtime's field-based serialization of
		/// this Serializable struct leaves the position out.
		/// </summary>
		public Vector2 MyPosition
		{
			get { return this.myPosition; }
			set { this.myPosition = value; }
		}

		/// <summary>
		/// Record which kind of behavior is performed
		/// </summary>
		[JsonConverter( typeof( StringEnumConverter ) )]
		public BehaviorTypes Behavior { get; set; }

		/// <summary>
		/// Record the action state when performing this behavior
		/// </summary>
		public ActionState ActionState { get; set; }

		/// <summary>
		/// Only MyPosition is mirrored; the entity, the behaviour and the action state are copied
		/// unchanged.
		/// </summary>
		public BehaviorSnapshot Mirror()
		{
			return new BehaviorSnapshot
			{
				EntityId = this.EntityId,
				ActionState = this.ActionState,
				Behavior = this.Behavior,
				MyPosition = MathHelper.Mirror( this.MyPosition ),
			};
		}

		/// <summary>
		/// Null, or any object that is not a boxed BehaviorSnapshot, gives false; otherwise the
		/// object is unboxed and passed to the typed Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(!(obj is BehaviorSnapshot))
				return false;

			return Equals((BehaviorSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				// With result at 0, this step leaves just the EntityId hash. Each later step
				// multiplies by 397 and XORs in the next field, so hashes 1 then 2 give 399.
				// unchecked lets the multiplication wrap rather than throw, even in a checked
				// build.
				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ myPosition.GetHashCode();
				result = (result * 397) ^ Behavior.GetHashCode();
				result = (result * 397) ^ ActionState.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		/// <summary>
		/// The field myPosition and the property MyPosition read the same stored value, so equality
		/// covers entity, position, behaviour and action state.
		/// </summary>
		public bool Equals( BehaviorSnapshot other )
		{
			return (EntityId == other.EntityId) && myPosition == other.MyPosition && Behavior == other.Behavior && ActionState == other.ActionState;
		}

		/// <summary>
		/// A static form of Equals that can be passed as a method group; IsNotEqual below returns
		/// its negation.
		/// </summary>
		public static bool IsEqual( BehaviorSnapshot a, BehaviorSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( BehaviorSnapshot a, BehaviorSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region Target Changes

	/// <summary>
	/// Pairs an entity with the entity it targets. It holds only ids, which the other Mirror
	/// methods copy unchanged, so it has no Mirror of its own.
	/// </summary>
	[System.Serializable]
	public struct TargetSnapshot : IEquatable<TargetSnapshot>
	{
		public EntityId EntityId { get; set; }

		public EntityId TargetId { get; set; }

		public override bool Equals(object obj)
		{
			if(!(obj is TargetSnapshot))
				return false;

			return Equals((TargetSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				// Order matters: hashes 1 and 2 fold to 1*397 ^ 2 = 399, but with the two swapped
				// they give 2*397 ^ 1 = 795.
				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ TargetId.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( TargetSnapshot other )
		{
			// Both ids must match, so a pair with entity and target swapped is a different
			// snapshot.
			return (EntityId == other.EntityId) && (TargetId == other.TargetId);
		}

		public static bool IsEqual( TargetSnapshot a, TargetSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( TargetSnapshot a, TargetSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region SkillDest Changes

	/// <summary>
	/// Records which destination was selected when an entity(kindly a hero) performed a skill(kindly directional skill)
	/// </summary>
	[System.Serializable]
	public struct SkillDestSnapshot : IEquatable<SkillDestSnapshot>, IMirrorable<SkillDestSnapshot>
	{
		/// <summary>
		/// Hero EntityId
		/// </summary>
		public EntityId EntityId { get; set; }

		/// <summary>
		/// Selected destination
		/// </summary>
		[NonSerialized]
		Vector2 position;
		public Vector2 Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		/// <summary>
		/// The destination is mirrored so that it names the same spot from the other side; EntityId
		/// is kept.
		/// </summary>
		public SkillDestSnapshot Mirror()
		{
			return new SkillDestSnapshot
			{
				EntityId = this.EntityId,
				Position = MathHelper.Mirror( this.Position ),
			};
		}

		public override bool Equals(object obj)
		{
			if(!(obj is SkillDestSnapshot))
				return false;

			return Equals((SkillDestSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ Position.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( SkillDestSnapshot other )
		{
			return (EntityId == other.EntityId) && Position == other.Position;
		}

		public static bool IsEqual( SkillDestSnapshot a, SkillDestSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( SkillDestSnapshot a, SkillDestSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region Status Changes

	/// <summary>
	/// Records one status application: the receiving entity, the status, the invoker, a source id,
	/// the HasImmune and HasResisted flags, ReduceRate, Duration, and a Direction, Distance and
	/// Transition.
	/// </summary>
	[System.Serializable]
	public struct StatusAddedSnapshot : IEquatable<StatusAddedSnapshot>, IMirrorable<StatusAddedSnapshot>
	{
		public EntityId EntityId { get; set; }

		public HeroStatus Status { get; set; }

		public EntityId InvokerId { get; set; }

		public int SourceId { get; set; }

		public bool HasImmune { get; set; }

		public bool HasResisted { get; set; }

		public float ReduceRate { get; set; }

		public int Duration { get; set; }
		public Vector2 Direction { get; set; }
		public float Distance { get; set; }

		public TransitionType Transition { get; set; }

		/// <summary>
		/// Only Direction is mirrored. Distance, the ids, the flags, the rate and the duration are
		/// copied as they are.
		/// </summary>
		public StatusAddedSnapshot Mirror()
		{
			return new StatusAddedSnapshot
			{
				EntityId = this.EntityId,
				Status = this.Status,
				InvokerId = this.InvokerId,
				SourceId = this.SourceId,
				HasImmune = this.HasImmune,
				HasResisted = this.HasResisted,
				ReduceRate = this.ReduceRate,
				Duration = this.Duration,
				Direction = MathHelper.Mirror( this.Direction ),
				Distance = this.Distance,
				Transition = this.Transition,
			};
		}

		public override bool Equals(object obj)
		{
			if(!(obj is StatusAddedSnapshot))
				return false;

			return Equals((StatusAddedSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				// Folds all eleven properties in the order they are declared, using the same 397
				// multiply and XOR as the other snapshots.
				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ Status.GetHashCode();
				result = (result * 397) ^ InvokerId.GetHashCode();
				result = (result * 397) ^ SourceId.GetHashCode();
				result = (result * 397) ^ HasImmune.GetHashCode();
				result = (result * 397) ^ HasResisted.GetHashCode();
				result = (result * 397) ^ ReduceRate.GetHashCode();
				result = (result * 397) ^ Duration.GetHashCode();
				result = (result * 397) ^ Direction.GetHashCode();
				result = (result * 397) ^ Distance.GetHashCode();
				result = (result * 397) ^ Transition.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		/// <summary>
		/// Equal only when every one of the eleven properties matches, with ReduceRate and Distance
		/// compared as exact floats.
		/// </summary>
		public bool Equals( StatusAddedSnapshot other )
		{
			return (EntityId == other.EntityId) && Status == other.Status &&
							(InvokerId == other.InvokerId) && Status == other.Status &&
							SourceId == other.SourceId && Status == other.Status &&
							HasImmune == other.HasImmune && Status == other.Status &&
							HasResisted == other.HasResisted && ReduceRate == other.ReduceRate &&
							Duration == other.Duration &&
							Direction == other.Direction &&
							Distance == other.Distance &&
							Transition == other.Transition;
		}

		public static bool IsEqual( StatusAddedSnapshot a, StatusAddedSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( StatusAddedSnapshot a, StatusAddedSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region Skill Action Cancelled Changes

	/// <summary>
	/// Names the entity and the id of the skill whose action was cancelled; with no position or
	/// side in it, it has no Mirror.
	/// </summary>
	[System.Serializable]
	public struct SkillActionCancelledSnapshot : IEquatable<SkillActionCancelledSnapshot>
	{
		public EntityId EntityId { get; set; }

		public int SkillId { get; set; }

		public override bool Equals(object obj)
		{
			if(!(obj is SkillActionCancelledSnapshot))
				return false;

			return Equals((SkillActionCancelledSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ SkillId.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( SkillActionCancelledSnapshot other )
		{
			return (EntityId == other.EntityId) && SkillId == other.SkillId;
		}

		public static bool IsEqual( SkillActionCancelledSnapshot a, SkillActionCancelledSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( SkillActionCancelledSnapshot a, SkillActionCancelledSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	/// <summary>
	/// Keeps only the entity and the status, so two removals of the same status from the same
	/// entity compare equal.
	/// </summary>
	[System.Serializable]
	public struct StatusRemovedSnapshot : IEquatable<StatusRemovedSnapshot>
	{
		public EntityId EntityId { get; set; }

		public HeroStatus Status { get; set; }

		public override bool Equals(object obj)
		{
			if(!(obj is StatusRemovedSnapshot))
				return false;

			return Equals((StatusRemovedSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ Status.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( StatusRemovedSnapshot other )
		{
			return (EntityId == other.EntityId) && Status == other.Status;
		}

		public static bool IsEqual( StatusRemovedSnapshot a, StatusRemovedSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( StatusRemovedSnapshot a, StatusRemovedSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region Order Changes

	/// <summary>
	/// Pairs an entity with a HeroOrder value. FrameChanges has no collection of this type.
	/// </summary>
	[System.Serializable]
	public struct OrderSnapshot : IEquatable<OrderSnapshot>
	{
		public EntityId EntityId { get; set; }

		public HeroOrder Order { get; set; }

		public override bool Equals(object obj)
		{
			if(!(obj is OrderSnapshot))
				return false;

			return Equals((OrderSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ Order.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( OrderSnapshot other )
		{
			return (EntityId == other.EntityId) && Order == other.Order;
		}

		public static bool IsEqual( OrderSnapshot a, OrderSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( OrderSnapshot a, OrderSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	#region Card Triggered Changes

	/// <summary>
	/// Names a card by id and the team that used it. Mirror passes the team through
	/// BlankRecord.Mirror and keeps CardId.
	/// </summary>
	[System.Serializable]
	public struct CardTriggeredSnapshot : IEquatable<CardTriggeredSnapshot>, IMirrorable<CardTriggeredSnapshot>
	{
		public TeamSide UsedTeam { get; set; }

		public int CardId { get; set; }

		public CardTriggeredSnapshot Mirror()
		{
			return new CardTriggeredSnapshot
			{
				UsedTeam = BlankRecord.Mirror( this.UsedTeam ),
				CardId = this.CardId,
			};
		}

		public override bool Equals(object obj)
		{
			if(!(obj is CardTriggeredSnapshot))
				return false;

			return Equals((CardTriggeredSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ UsedTeam.GetHashCode();
				result = (result * 397) ^ CardId.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( CardTriggeredSnapshot other )
		{
			return UsedTeam == other.UsedTeam && CardId == other.CardId;
		}

		public static bool IsEqual( CardTriggeredSnapshot a, CardTriggeredSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( CardTriggeredSnapshot a, CardTriggeredSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	#endregion

	[Serializable]
	public struct SummonHeroSnapshot : IMirrorable<SummonHeroSnapshot>, IEquatable<SummonHeroSnapshot>
	{
		/// <summary>
		/// 哪方发动谁
		/// </summary>
		public TeamSide UsedTeam { get; set; }

		/// <summary>
		/// 召唤者Id
		/// </summary>
		public EntityId SummonerId { get; set; }

		/// <summary>
		/// 设置信息
		/// </summary>
		public HeroSetting Setting { get; set; }

		/// <summary>
		/// 召唤位置
		/// </summary>
		public Vector2 Position { get; set; }

		/// <summary>
		/// 朝向
		/// </summary>
		public Vector2 Direction { get; set; }

		/// <summary>
		/// Team, position and direction are mirrored together, so the summon keeps its spot and
		/// facing relative to the other side. The summoner id and the Setting object pass through
		/// unchanged.
		/// </summary>
		public SummonHeroSnapshot Mirror()
		{
			return new SummonHeroSnapshot
			{
				UsedTeam = BlankRecord.Mirror( this.UsedTeam ),
				SummonerId = this.SummonerId,
				Setting = this.Setting,
				Position = MathHelper.Mirror( this.Position ),
				Direction = MathHelper.Mirror( this.Direction ),
			};
		}

		public override bool Equals(object obj)
		{
			if(!(obj is SummonHeroSnapshot))
				return false;

			return Equals((SummonHeroSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;
				result = (result * 397) ^ UsedTeam.GetHashCode();
				result = (result * 397) ^ SummonerId.GetHashCode();
				// When Setting is null this step is skipped, and the hash covers only team,
				// summoner, position and direction.
				if(Setting != null)
					result = (result * 397) ^ Setting.GetHashCode();
				result = (result * 397) ^ Position.GetHashCode();
				result = (result * 397) ^ Direction.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		/// <summary>
		/// Setting matches only when ReferenceEquals holds: the same object, or both null. Two
		/// different settings with equal contents make the snapshots unequal.
		/// </summary>
		public bool Equals( SummonHeroSnapshot other )
		{
			return UsedTeam == other.UsedTeam && (SummonerId == other.SummonerId) && 
					ReferenceEquals( Setting, other.Setting ) && 
							Position == other.Position && Direction == other.Direction;
		}

		public static bool IsEqual( SummonHeroSnapshot a, SummonHeroSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( SummonHeroSnapshot a, SummonHeroSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	/// <summary>
	/// Holds only the id of the hero being unsummoned. The private setter means only the
	/// constructor sets it, and a default instance carries a default EntityId.
	/// </summary>
	[Serializable]
	public struct UnSummonHeroSnapshot : IEquatable<UnSummonHeroSnapshot>
	{
		/// <summary>
		/// Chaining to this() first sets every field to its default, which the language requires
		/// before an auto-property can be assigned in a struct constructor.
		/// </summary>
		public UnSummonHeroSnapshot( EntityId unSummonedHeroId )
			: this()
		{
			this.UnSummonedHeroId = unSummonedHeroId;
		}

		public EntityId UnSummonedHeroId { get; private set; }

		public override bool Equals(object obj)
		{
			if(!(obj is UnSummonHeroSnapshot))
				return false;

			return Equals((UnSummonHeroSnapshot)obj);
		}

		public override int GetHashCode()
		{
			// The hash is the id's own hash, with no folding, since the id is the only field.
			return UnSummonedHeroId.GetHashCode();
		}

		#region IEquatable implementation

		public bool Equals( UnSummonHeroSnapshot other )
		{
			return (UnSummonedHeroId == other.UnSummonedHeroId);
		}

		public static bool IsEqual( UnSummonHeroSnapshot a, UnSummonHeroSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( UnSummonHeroSnapshot a, UnSummonHeroSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}

	/// <summary>
	/// Records a passive trigger for an entity by source id, plus an IsActivated flag. Two triggers
	/// of the same source on the same entity with different flags count as different snapshots.
	/// </summary>
	[Serializable]
	public struct PassiveExecutionTriggerdSnapshot : IEquatable<PassiveExecutionTriggerdSnapshot>
	{
		/// <summary>
		/// this() clears every field before the three private-set properties are assigned, and
		/// nothing outside the struct can change them afterwards.
		/// </summary>
		public PassiveExecutionTriggerdSnapshot( EntityId entityId, int sourceId, bool isActivated )
			: this()
		{
			this.EntityId = entityId;
			this.SourceId = sourceId;
			this.IsActivated = isActivated;
		}

		public EntityId EntityId { get; private set; }

		public int SourceId { get; private set; }

		public bool IsActivated { get; private set; }

		public override bool Equals(object obj)
		{
			if(!(obj is PassiveExecutionTriggerdSnapshot))
				return false;

			return Equals((PassiveExecutionTriggerdSnapshot)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = 0;

				result = (result * 397) ^ EntityId.GetHashCode();
				result = (result * 397) ^ SourceId.GetHashCode();
				result = (result * 397) ^ IsActivated.GetHashCode();

				return result;
			}
		}

		#region IEquatable implementation

		public bool Equals( PassiveExecutionTriggerdSnapshot other )
		{
			return (EntityId == other.EntityId) && SourceId == other.SourceId && IsActivated == other.IsActivated;
		}

		public static bool IsEqual( PassiveExecutionTriggerdSnapshot a, PassiveExecutionTriggerdSnapshot b )
		{
			return a.Equals( b );
		}

		public static bool IsNotEqual( PassiveExecutionTriggerdSnapshot a, PassiveExecutionTriggerdSnapshot b )
		{
			return !a.Equals( b );
		}

		#endregion
	}
}
