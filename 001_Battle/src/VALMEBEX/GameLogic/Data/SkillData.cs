/*
 * Defines skill description classes shaped for Newtonsoft.Json: enums are written as strings
 * through StringEnumConverter, and ShouldSerialize methods leave out empty per-level lists.
 * SkillData holds the fields common to all skills, plus EffectTable, which maps each
 * SkillEventTypes value to one SkillAbilityData group of LogicEffectData entries. Subclasses add
 * fields for each kind of skill, such as projectiles, charges, traps, chains and passives. Several
 * projectile subclasses have constructors that copy a plain ProjectileSkillData into the more
 * specific type. SkillDataJSON is the row type keyed by skill id.
 */
using System;
using System.Collections.Generic;

namespace VALMEBEX.GameLogic.Data
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System.ComponentModel;
	using UnityEngine;
	using VALMEBEX.Core.NMath;

	/// <summary>
	/// One event's effect group: how and on which side it applies, its start delay, its dot count
	/// and interval, and the effects themselves.
	/// </summary>
	public class SkillAbilityData
	{
		public SkillAbilityData()
		{
			this.ApplyType = Skills.EffectApplyTypes.Immediate;
			this.TargetSide = Logic.TargetSide.Enemy;
			// The setter is private, so this list is the one that AddLogicEffect and other callers
			// append to.
			this.EffectData = new List<LogicEffectData>();
			this.StartDelay = 0;
			this.DotCount = 0;
			this.DotInterval = 0;
		}

		[JsonConverter(typeof(StringEnumConverter))]
		[DefaultValue(VALMEBEX.GameLogic.Skills.EffectApplyTypes.Immediate)]
		public Skills.EffectApplyTypes ApplyType { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public Logic.TargetSide TargetSide { get; set; }

		[DefaultValue(0)]
		public int StartDelay { get; set; }
		
		[DefaultValue(0)]
		public int DotCount { get; set; }

		[DefaultValue(0)]
		public int DotInterval { get; set; }

		public IList<LogicEffectData> EffectData { get; private set; }

		// EffectData에서 DamageEffectData를 찾아서 정보를 반환해준다.
		// 어차피 순수 데미지 요소는 한개가 존재하므로 별도로 저장할 필요가 없음.
		[JsonIgnore]
		public Skills.DamageTypes DamageType
		{
			get
			{
				// 방어코드 갈기기
				if( null == EffectData)
				{
					return Skills.DamageTypes.None;
				}

				// 전체 리턴을 하고 싶진 않으니 for loop 으로...
				for( int idx = 0; idx < EffectData.Count; ++idx )
				{
					// The as cast yields null for other effect kinds, so they are skipped; the
					// first damage effect wins, e.g. [heal, damage A, damage B] gives A's type,
					// and a list with none gives None.
					DamageEffectData convertTarget = EffectData[idx] as DamageEffectData;
					if( null != convertTarget )
					{
						return convertTarget.DamageType;
					}
				}

				return Skills.DamageTypes.None;
			}
		}
	}

	public class SkillData
	{
		public SkillData()
		{
			// A SkillId of -1 marks a skill whose id is not yet assigned.
			this.SkillId = -1;
			this.SkillType = SkillTypes.None;

			// Starts empty rather than null.
			this.UniqueName = string.Empty;

			this.StartCoolTimeByLevel = new List<int>();
			this.CoolTimeByLevel = new List<int>();
			this.TargetableRangeByLevel = new List<float>();

			// Each event type maps to at most one SkillAbilityData.
			this.EffectTable = new Dictionary<SkillEventTypes, SkillAbilityData>();
		}

		public int SkillId { get; set; }

		[DefaultValue(false)]
		public bool PassiveExecution { get; protected set; }

		[DefaultValue(MatchTypes.None)]
		[JsonConverter(typeof(StringEnumConverter))]
		// 스킬 시전 불가능 Match
		public MatchTypes DisabledMatchType { get; set; }

		[DefaultValue(SkillTypes.None)]
		public SkillTypes SkillType { get; set; }

		public string UniqueName { get; set; }

		public IList<int> StartCoolTimeByLevel { get; private set; }
		/// <summary>
		/// Newtonsoft.Json calls ShouldSerializeX methods and leaves the property out when they
		/// return false, so empty or null lists are not written.
		/// </summary>
		public bool ShouldSerializeStartCoolTimeByLevel() { return this.StartCoolTimeByLevel != null && this.StartCoolTimeByLevel.Count > 0; } 

		public IList<int> CoolTimeByLevel { get; private set; }
		public bool ShouldSerializeCoolTimeByLevel() { return this.CoolTimeByLevel != null && this.CoolTimeByLevel.Count > 0; } 

		[JsonConverter(typeof(StringEnumConverter))]
		[DefaultValue(Logic.TargetSide.None)]
		public Logic.TargetSide TargetSide { get; set; }

		// 최단거리 적과 이거리만큼 이상 떨어져있으면 발동안함
		public IList<float> TargetableRangeByLevel { get; private set; }
		public bool ShouldSerializeTargetableRangeByLevel() { return this.TargetableRangeByLevel != null && this.TargetableRangeByLevel.Count > 0; } 
		
		public IDictionary<SkillEventTypes, SkillAbilityData> EffectTable { get; private set; }

		/// <summary>
		/// Builds a new dictionary with the same entries; the SkillAbilityData values are shared by
		/// reference, so changing an ability through the copy also changes it in the source table.
		/// </summary>
		protected void CopyEffectTable( IDictionary<SkillEventTypes, SkillAbilityData> effectTable )
		{
			if( null == effectTable )
				throw new ArgumentNullException( "effectTable" );

			EffectTable = new Dictionary<SkillEventTypes, SkillAbilityData>( effectTable );
		}

		public void AddLogicEffect( SkillEventTypes type, LogicEffectData effect )
		{
			// Creates the group on first use with SkillAbilityData defaults (Immediate, Enemy,
			// zero timing); two calls with the same type give one group holding both effects.
			if( !EffectTable.ContainsKey( type ) )
			{
				EffectTable[ type ] = new SkillAbilityData();
			}

			EffectTable[ type ].EffectData.Add( effect );
		}
    }

	public class ProjectileSkillData : SkillData
	{
		public ProjectileSkillData() : base()
		{
			this.ProjectileType = Skills.ProjectileTypes.None;

			this.Shape = ShapeTypes.None;
			this.StartOffset = Vector2.zero;
			this.Piercing = false;
			this.WaitForProjectileExpire = false;

			this.WidthByLevel = new List<float>();
			this.HeightByLevel = new List<float>();
			this.SpeedByLevel = new List<float>();
			this.SplashRadiusByLevel = new List<float>();
			this.MaxDistanceByLevel = new List<float>();
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public Skills.ProjectileTypes ProjectileType { get; set; } 
		
		[JsonConverter(typeof(StringEnumConverter))]
		public ShapeTypes Shape { get; set; }

		public Vector2 StartOffset { get; set; }
		/// <summary>
		/// StartOffset is written only when it is not epsilon-equal to the zero vector.
		/// </summary>
		public bool ShouldSerializeStartOffset() { return !Core.NMath.MathHelper.EpsilonEqual( this.StartOffset, Vector2.zero ) ; } 
		
		[DefaultValue(false)]
		public bool Piercing { get; set; }

		[DefaultValue(false)]
		public bool WaitForProjectileExpire { get; set; }

		public IList<float> WidthByLevel { get; private set; }
		public bool ShouldSerializeWidthByLevel() { return this.WidthByLevel != null && this.WidthByLevel.Count > 0; } 
		
		public IList<float> HeightByLevel { get; private set; }
		/// <summary>
		/// HeightByLevel is written only for Rectangle shapes, even when the list has entries for
		/// other shapes.
		/// </summary>
		public bool ShouldSerializeHeightByLevel() { return this.Shape == ShapeTypes.Rectangle && this.HeightByLevel != null && this.HeightByLevel.Count > 0; } 
		
		public IList<float> SpeedByLevel { get; private set; }
		public bool ShouldSerializeSpeedByLevel() { return this.SpeedByLevel != null && this.SpeedByLevel.Count > 0; } 
		
		public IList<float> SplashRadiusByLevel { get; private set; }
		public bool ShouldSerializeSplashRadiusByLevel() { return this.SplashRadiusByLevel != null && this.SplashRadiusByLevel.Count > 0; } 
		
		public IList<float> MaxDistanceByLevel { get; private set; }
		public bool ShouldSerializeMaxDistanceByLevel() { return this.MaxDistanceByLevel != null && this.MaxDistanceByLevel.Count > 0; } 
	}

	public class PullingProjectileSkillData : ProjectileSkillData
	{
		public PullingProjectileSkillData() : base()
		{
			// Pulling projectiles default to waiting for the projectile to expire.
			this.WaitForProjectileExpire = true;
			this.PullSpeedByLevel = new List<float>();
		}

		/// <summary>
		/// this() runs first, so the lists exist before AddRange fills them; a null list in
		/// baseData makes AddRange throw. ProjectileType, WaitForProjectileExpire,
		/// DisabledMatchType and PassiveExecution are not copied and keep this()'s values.
		/// </summary>
		public PullingProjectileSkillData( ProjectileSkillData baseData ) : this()
		{
			if( null == baseData )
				throw new ArgumentNullException( "baseData" );

			this.SkillId = baseData.SkillId;
			this.SkillType = baseData.SkillType;
			this.UniqueName = baseData.UniqueName;
			this.TargetSide = baseData.TargetSide;

			this.Shape = baseData.Shape;
			this.StartOffset = baseData.StartOffset;
			this.Piercing = baseData.Piercing;

			( this.WidthByLevel as List<float> ).AddRange( baseData.WidthByLevel );
			( this.HeightByLevel as List<float> ).AddRange( baseData.HeightByLevel );
			( this.SpeedByLevel as List<float> ).AddRange( baseData.SpeedByLevel );
			( this.SplashRadiusByLevel as List<float> ).AddRange( baseData.SplashRadiusByLevel );
			( this.MaxDistanceByLevel as List<float> ).AddRange( baseData.MaxDistanceByLevel );

			( this.StartCoolTimeByLevel as List<int> ).AddRange( baseData.StartCoolTimeByLevel );
			( this.CoolTimeByLevel as List<int> ).AddRange( baseData.CoolTimeByLevel );
			( this.TargetableRangeByLevel as List<float> ).AddRange( baseData.TargetableRangeByLevel );

			// Replaces the empty table made by this() with one that shares ability objects with
			// baseData.
			CopyEffectTable( baseData.EffectTable );
		}

		public IList<float> PullSpeedByLevel { get; private set; }
	}

	public class BoomerangProjectileSkillData : ProjectileSkillData
	{
		public BoomerangProjectileSkillData() : base()
		{
			// Unlike the pulling type, this one fixes ProjectileType to Boomerang in its
			// constructor.
			ProjectileType = Skills.ProjectileTypes.Boomerang;
			WaitForProjectileExpire = true;
			ReturnSpeedByLevel = new List<float>();
			EndWaitFrame = 0;
		}

		/// <summary>
		/// Follows the same copy pattern; ProjectileType stays Boomerang because it is not copied
		/// from baseData.
		/// </summary>
		public BoomerangProjectileSkillData( ProjectileSkillData baseData ) : this()
		{
			if( null == baseData )
				throw new ArgumentNullException( "baseData" );

			this.SkillId = baseData.SkillId;
			this.SkillType = baseData.SkillType;
			this.UniqueName = baseData.UniqueName;
			this.TargetSide = baseData.TargetSide;

			this.Shape = baseData.Shape;
			this.StartOffset = baseData.StartOffset;
			this.Piercing = baseData.Piercing;

			( this.WidthByLevel as List<float> ).AddRange( baseData.WidthByLevel );
			( this.HeightByLevel as List<float> ).AddRange( baseData.HeightByLevel );
			( this.SpeedByLevel as List<float> ).AddRange( baseData.SpeedByLevel );
			( this.SplashRadiusByLevel as List<float> ).AddRange( baseData.SplashRadiusByLevel );
			( this.MaxDistanceByLevel as List<float> ).AddRange( baseData.MaxDistanceByLevel );

			( this.StartCoolTimeByLevel as List<int> ).AddRange( baseData.StartCoolTimeByLevel );
			( this.CoolTimeByLevel as List<int> ).AddRange( baseData.CoolTimeByLevel );
			( this.TargetableRangeByLevel as List<float> ).AddRange( baseData.TargetableRangeByLevel );

			CopyEffectTable( baseData.EffectTable );
		}

		public IList<float> ReturnSpeedByLevel { get; private set; }

		public int EndWaitFrame { get; set; }
	}

	public class MultipleMovingShotSkillData : ProjectileSkillData
	{
		public MultipleMovingShotSkillData() : base()
		{
		}

		/// <summary>
		/// Copies the shape and projectile lists but not the cooldown or targetable-range lists,
		/// which stay empty here; MovingDistance and MovingDirectionInDegree start at 0.
		/// </summary>
		public MultipleMovingShotSkillData( ProjectileSkillData baseData ) : this()
		{
			if( null == baseData )
				throw new ArgumentNullException( "baseData" );

			this.SkillId = baseData.SkillId;
			this.SkillType = baseData.SkillType;
			this.UniqueName = baseData.UniqueName;
			this.TargetSide = baseData.TargetSide;

			this.Shape = baseData.Shape;
			this.StartOffset = baseData.StartOffset;
			this.Piercing = baseData.Piercing;

			( this.WidthByLevel as List<float> ).AddRange( baseData.WidthByLevel );
			( this.HeightByLevel as List<float> ).AddRange( baseData.HeightByLevel );
			( this.SpeedByLevel as List<float> ).AddRange( baseData.SpeedByLevel );
			( this.SplashRadiusByLevel as List<float> ).AddRange( baseData.SplashRadiusByLevel );
			( this.MaxDistanceByLevel as List<float> ).AddRange( baseData.MaxDistanceByLevel );

			CopyEffectTable( baseData.EffectTable );
		}

		public float MovingDistance { get; set; }
		public float MovingDirectionInDegree { get; set; }
	}

	/// <summary>
	/// A charge skill keeps its own SplashRadiusByLevel, separate from the projectile one.
	/// </summary>
	public class ChargeSkillData : SkillData
	{
		public ChargeSkillData() : base()
		{
			this.ChargeSpeedByLevel = new List<float>();
			this.SplashRadiusByLevel = new List<float>();
			this.AttackPhaseTargetableRange = 0f;
		}

		public IList<float> ChargeSpeedByLevel { get; private set; }
		
		public IList<float> SplashRadiusByLevel { get; private set; }
		public bool ShouldSerializeSplashRadiusByLevel() { return this.SplashRadiusByLevel != null && this.SplashRadiusByLevel.Count > 0; } 

		// 이 범위 안에 오면 돌격을 종료한다. (0은 필요없음.)
		// 단, StateMachine을 Attack으로 전이하려는 스킬만 판단하므로 스킬 성격으로 고려해야함.
		[DefaultValue(0f)] 
		public float AttackPhaseTargetableRange { get; set; }
	}

	public class TeleportSkillData : SkillData
	{
		public TeleportSkillData() : base()
		{
			this.DistancePastTarget = 0f;
		}

		public float DistancePastTarget { get; set; }
	}
	
	public class DamagingChargeSkillData : SkillData
	{
		public DamagingChargeSkillData() : base()
		{
			// Defaults are a linear transition, zero radius, an empty distance list and no action
			// changes before or after the charge.
			this.TransitionType = TransitionType.Linear;

			this.EffectRadius = 0f;

			this.ChargeDistanceByLevel = new List<float>();

			this.ActionChangeBeforeCharge = false;
			this.ActionChangeAfterCharge = false;
		}

		[DefaultValue(TransitionType.Linear)]
		public TransitionType TransitionType { get; set; }
		
		[DefaultValue(false)]
		public bool ActionChangeBeforeCharge { get; set; }
		
		[DefaultValue(false)]
		public bool ActionChangeAfterCharge { get; set; }

		public float EffectRadius { get; set; }

		public IList<float> ChargeDistanceByLevel { get; private set; }
	}
	
	public class TrapSkillData : SkillData
	{
		public TrapSkillData() : base()
		{
			this.TriggerRadius = 0f;
			this.TrapDuration = 0;
			this.SetDelay = 0;
			// Traps default to being removed when triggered; the timing fields start at 0.
			this.DestroyOnTrigger = true;
		}

		public float TriggerRadius { get; set; }
		public int TrapDuration { get; set; }
		public int SetDelay { get; set; }
		public bool DestroyOnTrigger { get; set; }
	}

	public class DotTrapSkillData : TrapSkillData
	{
		public DotTrapSkillData() : base()
		{
			// CheckPeriod starts at 0 and is the only field this class adds to TrapSkillData.
			this.CheckPeriod = 0;
		}

		public int CheckPeriod { get; set; }
	}

	public class MusashiUltimateSkillData : SkillData
	{
		public MusashiUltimateSkillData() : base()
		{
			// Unlike most numeric fields here, these two start nonzero, at 2 and 5.
			this.DistancePastTarget = 2f;
			this.NextTargetSearchRange = 5f;
			this.HitCountByLevel = new List<int>();
		}
		
		public float DistancePastTarget { get; set; }
		public float NextTargetSearchRange { get; set; }
		public IList<int> HitCountByLevel { get; private set; }
	}
	
	public class ChainSkillData : SkillData
	{
		// default data.
		public ChainSkillData() : base()
		{
			// These lists have public setters, unlike most list properties in this file, so
			// callers can replace them, including with null; CanDuplicate starts false and
			// ChainTarget starts at its enum's zero value.
			this.ChainDelayByLevel = new List<int>();
			this.ChainCountLimitByLevel = new List<int>();
			this.ChainDistaceLimitByLevel = new List<float>();
			this.ChainEffectAmountRateByLevel = new List<float>();
		}

		// 체인 타겟 설정 방식. 가까운 적 또는 랜덤 특정
		[JsonConverter(typeof(StringEnumConverter))]
		public Character.SearchGoal ChainTarget { get; set; }
		
		public IList<int> ChainDelayByLevel { get; set; }
		
		public IList<float> ChainEffectAmountRateByLevel { get; set; }

		// 체인 수 제한
		public IList<int> ChainCountLimitByLevel { get; set;}
		
		// 체인 거리 제한
		public IList<float> ChainDistaceLimitByLevel { get; set; }

		// 연쇄될 때 중복 타겟 선택 가능 여부
		public bool CanDuplicate { get; set; }
	}

	public class PassiveSkillData : SkillData
	{
		public PassiveSkillData() : base()
		{
			// Marks every skill of this type for passive execution through the protected setter.
			PassiveExecution = true;
		}
	}

	/// <summary>
	/// A projectile that leaves an area hitting for a time; its splash radius does not grow with level.
	/// </summary>
	public class EnableTimedAreaProjectileSkillData : ProjectileSkillData
	{
		/// <summary>
		/// A single value that sits beside the inherited SplashRadiusByLevel list.
		/// </summary>
		public float SplashRadius { get; set; }
	}

	/// <summary>
	/// A charge that pushes through its targets, hitting them HitCount times.
	/// </summary>
	public class BulldozerSkillData : SkillData
	{
		public int HitCount { get; set; }
	}

	// key는 skill id
	public class SkillDataJSON : JsonSQLiteData<int>
	{
		/// <summary>
		/// Adds nothing to JsonSQLiteData&lt;int&gt;; the int key is the skill id.
		/// </summary>
		public SkillDataJSON() : base()
		{
		}
	}
}
