/*
 * Holds one hero's statistics for a single battle as settable counters, dictionaries and logs.
 * Properties marked JsonIgnore derive totals from these each time they are read, so they are
 * computed rather than serialized. Every constructor chains to the four-argument one, which zeroes
 * the counters, creates empty collections and marks the hero alive by setting DeadLogicFrame to
 * int.MinValue. IsDead and AliveIndicator track death only by comparing against that sentinel
 * value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

namespace Battle
{
	/// <summary>
	///     Hero runtime data.
	/// </summary>
	public class HeroBattleStats
	{
		/// <summary>
		/// Passes EntityId.Invalid and -1 for each id; Json.NET can use this public parameterless
		/// constructor when it deserializes.
		/// </summary>
		public HeroBattleStats()
			: this(EntityId.Invalid, -1, -1, -1) {}

		/// <summary>
		/// The skin comes from HeroSetting.GetDefaultSkinId for the given hero, and the position is
		/// -1.
		/// </summary>
		public HeroBattleStats(EntityId uid, int heroId)
			: this(uid, heroId, HeroSetting.GetDefaultSkinId(heroId), -1) {}

		public HeroBattleStats(EntityId uid, int heroId, int skinId, int positionId)
		{
			InstanceId = uid;
            HeroId = heroId;
			SkinId = skinId;
		    HeroIndex = positionId;
			// int.MinValue is the sentinel for alive, and IsDead compares against it. Level,
			// Grade, Condition, HitPoint, NormalAttack and NormalAttackGiven are not set here, so
			// they keep their type defaults.
			DeadLogicFrame = int.MinValue;
			MaxAttack = 0;
			HealTaken = 0;
		    HealGiven = 0;
		    PhysicalAttack = 0;
            MagicAttack = 0;
		    MagicAttackGiven = 0;
		    PhysicalAttackGiven = 0;

		    MagicDamageTaken = 0;
		    PhysicalDamageTaken = 0;

		    MagicDamageReduced = 0;
		    PhysicalDamageReduced = 0;

            // These instances are created once here, and their properties have private setters, so
            // callers fill them in rather than replace them.
            KillLog = new IntStringList();
            ReviveLog = new IntStringCollection();
            SkillUsage = new Dictionary<SkillTypes, int>();
            EquippedItems = new Dictionary<ItemSlot, int>();

            AttackCounts = new Dictionary<long, int>();
            DamageCounts = new Dictionary<long, int>();
		}

		#region fields - per battle

		public EntityId InstanceId {get; set;}

	    /// <summary>
	    ///     which position in the team the hero is at
	    /// </summary>
	    public int HeroIndex { get; set; }

        /// <summary>
        /// Read from InstanceId on every access; only InstanceId is written to JSON.
        /// </summary>
        [JsonIgnore]
		public int InstanceUniqueId
		{
			get
			{
				return InstanceId.UniqueId;
			}
		}

		public int HeroId {get; set;} // 英雄配置ID

        public int SkinId {get; set;}

		public int Level {get; set;}

		public int Grade {get; set;}

		[JsonConverter(typeof (Newtonsoft.Json.Converters.StringEnumConverter))]
		public HeroCondition Condition {get; set;}

		/// <summary>
		///     ItemSlot - ItemSNO
		/// </summary>
		public IDictionary<ItemSlot, int> EquippedItems {get; private set;}

		public long HitPoint {get; set;}

		public int MaxAttack {get; set;}

		public int PhysicalAttack {get; set;}

		public int PhysicalAttackGiven {get; set;}

		public int PhysicalDamageTaken {get; set;}

		public int PhysicalDamageReduced {get; set;}

		public int NormalAttack {get; set;}

		public int NormalAttackGiven {get; set;}

		[JsonIgnore]
		public int NetAttack
		{
			get
			{
				// For example, physical 100, magic 50 and normal 30 give 120.
				return this.PhysicalAttack + this.MagicAttack - this.NormalAttack;
			}
		}

		[JsonIgnore]
		public int ExtraAttackGiven
		{
			get
			{
				// For example, 80 physical given, 40 magic given and 30 normal given give 120 - 30
				// = 90.
				return this.TotalAttackGiven - this.NormalAttackGiven;
			}
		}

		public int MagicAttack {get; set;}

		public int MagicAttackGiven {get; set;}

		public int MagicDamageTaken {get; set;}

		public int MagicDamageReduced {get; set;}

		public long HealGiven {get; set;}

		public long HealTaken {get; set;}

		[JsonIgnore]
		public int TotalAttackGiven
		{
			get
			{
				return this.PhysicalAttackGiven + this.MagicAttackGiven;
			}
		}

		[JsonIgnore]
		public int TotalDamageTaken
		{
			get
			{
				return this.PhysicalDamageTaken + this.MagicDamageTaken;
			}
		}

		[JsonIgnore]
		public int UnusedPhysicalAttack
		{
			get
			{
				// Attack produced minus attack given. This goes negative when more was given than
				// produced.
				return this.PhysicalAttack - this.PhysicalAttackGiven;
			}
		}

		[JsonIgnore]
		public int UnusedMagicAttack
		{
			get
			{
				return this.MagicAttack - this.MagicAttackGiven;
			}
		}

		[JsonIgnore]
		public int UnusedAttack
		{
			get
			{
				return this.UnusedPhysicalAttack + this.UnusedMagicAttack;
			}
		}

		[JsonIgnore]
		public int TotalDamageReduced
		{
			get
			{
				return this.PhysicalDamageReduced + this.MagicDamageReduced;
			}
		}

		public IDictionary<SkillTypes, int> SkillUsage {get; private set;}

		public IDictionary<long, int> AttackCounts {get; private set;}

		[JsonIgnore]
		public int TotalAttackCount
		{
			get
			{
				var sum = 0;
				// Adds the count for every key. An empty dictionary gives 0.
				foreach (var value in this.AttackCounts.Values)
				{
					sum += value;
				}

				return sum;
			}
		}

		public IDictionary<long, int> DamageCounts {get; private set;}

		[JsonIgnore]
		public int TotalDamageCount
		{
			get
			{
				var sum = 0;
				foreach (var value in this.DamageCounts.Values)
				{
					sum += value;
				}

				return sum;
			}
		}

		[JsonIgnore]
		public int SkillUseCount
		{
			get
			{
				int sum = 0;
				// Walks the enum's declared values, skips types with no entry and skips Damage.
				// For example, {Damage: 4, other type: 2} gives 2. A key that is not a declared
				// enum value is never added.
				foreach (SkillTypes type in Enum.GetValues(typeof (SkillTypes)))
				{
					if (!this.SkillUsage.ContainsKey(type))
					{
						continue;
					}

					if (type == SkillTypes.Damage)
					{
						continue;
					}

					sum += this.SkillUsage[type];
				}

				return sum;
			}
		}

        public IntStringList KillLog {get; private set;}

		[JsonIgnore]
		public int KillCount
		{
			// One kill per KillLog entry.
			get {return this.KillLog.Count;}
		}

		public int DeadLogicFrame {get; set;}

        public IntStringCollection ReviveLog {get; private set;}

		[JsonIgnore]
		public bool IsDead
		{
			get
			{
				return this.DeadLogicFrame != int.MinValue;
			}
		}

		/// <summary>
		/// Gives 1 for alive and 0 for dead. It has no JsonIgnore, so unlike IsDead it is written
		/// to JSON. TeamBattleStats.AliveHeroCount counts the heroes whose value is 1.
		/// </summary>
		public int AliveIndicator
		{
			get
			{
				return this.IsDead ? 0 : 1;
			}
		}
		#endregion
	}
}
