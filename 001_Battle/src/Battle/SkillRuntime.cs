/*
 * Turns skill and card data into runtime objects and decides whom card abilities hit.
 * SkillState.Create picks a runtime class from the data's type and reads level-dependent values,
 * while SkillAction and SkillFrameAction read named frames. TargetTracker holds a player's target
 * lock until Tick finds it expired or its hero gone. TargetSelector gathers heroes by side,
 * filters them by type and status, and orders them by id and then priority before cutting them to
 * a count. Ability uses it to find targets and queues one CloneFor result per effect and target on
 * LogicEffectProcessor. TryMakeEffect both picks and applies, TryFindTargetsFor only picks and
 * folds in the player's aim, and subclasses override Apply to repeat, chain or force targeting.
 */
namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    public partial class SkillState
    {
        /// <summary>
        /// The skill state class for a kind of skill data.
        /// </summary>
        public static SkillState Create(VALMEBEX.GameLogic.Data.SkillData data, int level)
        {
            // The first matching check wins, so data that is an instance of several listed types
            // gets the earliest one. The specific projectile kinds are tested before
            // ProjectileSkillData, and DotTrap before Trap. Anything unmatched gets a plain
            // SkillState.
            if (data is PullingProjectileSkillData) return new PullingProjectileSkill((PullingProjectileSkillData)data, level);
            if (data is BoomerangProjectileSkillData) return new BoomerangProjectileSkill((BoomerangProjectileSkillData)data, level);
            if (data is MultipleMovingShotSkillData) return new MultipleMovingShotSkill((MultipleMovingShotSkillData)data, level);
            if (data is ProjectileSkillData) return new ProjectileSkill2((ProjectileSkillData)data, level);
            if (data is ChargeSkillData) return new ChargeSkill((ChargeSkillData)data, level);
            if (data is TeleportSkillData) return new TeleportSkill((TeleportSkillData)data, level);
            if (data is DamagingChargeSkillData) return new DamagingChargeSkill((DamagingChargeSkillData)data, level);
            if (data is DotTrapSkillData) return new DotTrapSkill((DotTrapSkillData)data, level);
            if (data is TrapSkillData) return new TrapSkill((TrapSkillData)data, level);
            if (data is AreaSkillData) return new AreaSkill((AreaSkillData)data, level);
            if (data is MusashiUltimateSkillData) return new MusashiUltimateSkill((MusashiUltimateSkillData)data, level);
            return new SkillState(data, level);
        }

        /// <summary>
        /// Cool times (frames) and range at the skill's level.
        /// </summary>
        private void InitData()
        {
            this.mSkillId = this.mDesign.SkillId;
            // Cool times are in frames. Each value is read from its per-level list at the skill's
            // current Level.
            this.StartCoolTime = ByLevel(this.mDesign.StartCoolTimeByLevel, this.Level);
            this.CoolTime = ByLevel(this.mDesign.CoolTimeByLevel, this.Level);
            this.Range = ByLevel(this.mDesign.TargetableRangeByLevel, this.Level);
        }

        private static T ByLevel<T>(IList<T> values, int level)
        {
            // A null or empty list gives default(T), which is 0 for numbers; any other lookup is
            // left to SkillTypeCatalog.GetValueOrDefaultByClamp.
            return values == null || values.Count == 0 ? default(T) : SkillTypeCatalog.GetValueOrDefaultByClamp<T>(values, level);
        }

        internal void MarkNormalAttack()
        {
            // Only sets the flag; nothing shown here clears it.
            this.IsNormalAttackSkill = true;
        }

        /// <summary>
        /// The radius an area or splash skill hits around its target; 0 for single-target skills.
        /// </summary>
        public float AreaRadius
        {
            get
            {
                AreaSkill area = this as AreaSkill;
                if (area != null)
                {
                    // An EntireMap area returns float.MaxValue, so any distance test against it
                    // passes; other areas use Width as the radius. ProjectileSkill2 gives
                    // SplashRadius and every other skill gives 0.
                    return area.Shape == ShapeTypes.EntireMap ? float.MaxValue : area.Width;
                }
                ProjectileSkill2 projectile = this as ProjectileSkill2;
                return projectile != null ? projectile.SplashRadius : 0f;
            }
        }
    }

    public abstract partial class SkillAction
    {
        /// <summary>
        /// The frame of a named point of the action ("End", "Release", "Hit1"...); 0 when absent.
        /// </summary>
        protected int GetActionFrame(string key)
        {
            int frame;
            // A missing key returns 0, the same as a point set at frame 0.
            return this.ActionFrames.TryGetValue(key, out frame) ? frame : 0;
        }

        /// <summary>
        /// The hit frames in order: "Hit1".."HitN", else a bare "Hit", else the End frame.
        /// </summary>
        internal int[] HitFrames
        {
            get
            {
                var hits = new List<int>();
                // Numbering must be unbroken: Hit1 and Hit3 without Hit2 yield only Hit1's frame.
                // {Hit1:5, Hit2:9} gives [5,9], {Hit:7} gives [7], and no hit keys give
                // [Duration]. A bare Hit is ignored once Hit1 exists, and a new array is built on
                // each get.
                for (int i = 1; this.ActionFrames.ContainsKey("Hit" + i); i++)
                {
                    hits.Add(this.ActionFrames["Hit" + i]);
                }
                if (hits.Count == 0)
                {
                    hits.Add(this.ActionFrames.ContainsKey("Hit") ? this.ActionFrames["Hit"] : this.Duration);
                }
                return hits.ToArray();
            }
        }
    }

    internal partial class SkillFrameAction
    {
        protected int GetActionFrame(string key)
        {
            int frame;
            // A missing key returns 0.
            return this.ActionFrames.TryGetValue(key, out frame) ? frame : 0;
        }
    }

    public partial class TargetTracker
    {
        /// <summary>
        /// The player's chosen target holds for duration frames.
        /// </summary>
        internal void Lock(Hero2 target, int duration)
        {
            // A new lock replaces any earlier one, and the target list is reduced to the locked
            // hero alone.
            this.lockTarget = new TimedEffect<EntityId>(target.EntityId, duration);
            this.PlayerTarget = target;
            this.targets.Clear();
            this.targets.Add(target);
        }

        internal void Tick()
        {
            if (this.lockTarget == null)
            {
                return;
            }
            this.lockTarget.Tick();
            // When the countdown has expired, the player target is gone, or that target is dead,
            // the lock, the player target and the target list are all cleared together.
            if (this.lockTarget.IsExpired || this.PlayerTarget == null || this.PlayerTarget.IsDead)
            {
                this.lockTarget = null;
                this.PlayerTarget = null;
                this.targets.Clear();
            }
        }
    }

    public partial class TargetSelector
    {
        public TargetSelector ToTargetSelector()
        {
            // Returns this same instance, not a copy.
            return this;
        }

        /// <summary>
        /// The same rule seen from the other team: ally and enemy sides swap.
        /// </summary>
        public TargetSelector GetReversedTargetingRule()
        {
            // MemberwiseClone is a shallow copy, so reference fields are shared with the original.
            // Only the four Ally/Enemy flags swap; Self and Ally_ExceptSelf are kept as they are.
            // For example, Ally|Self becomes Enemy|Self.
            TargetSelector reversed = (TargetSelector)this.MemberwiseClone();
            TargetSide side = this.Side & ~(TargetSide.Ally | TargetSide.Enemy | TargetSide.Ally_TeamInvoker | TargetSide.Enemy_TeamInvoker);
            if ((this.Side & TargetSide.Ally) != 0) side |= TargetSide.Enemy;
            if ((this.Side & TargetSide.Enemy) != 0) side |= TargetSide.Ally;
            if ((this.Side & TargetSide.Ally_TeamInvoker) != 0) side |= TargetSide.Enemy_TeamInvoker;
            if ((this.Side & TargetSide.Enemy_TeamInvoker) != 0) side |= TargetSide.Ally_TeamInvoker;
            reversed.Side = side;
            return reversed;
        }

        /// <summary>
        /// The heroes this rule picks for a team (invoker may be that team's invoker or a hero):
        /// living heroes of the named sides, filtered by type and status, ordered by the priority
        /// (ties by id), at most SelectCount of them.
        /// </summary>
        public IList<Hero2> Select(BattleBase battle, TeamSide team, Hero2 invoker)
        {
            var candidates = new List<Hero2>();
            // Self adds the invoker only when one is given and it is not dead.
            if ((this.Side & TargetSide.Self) != 0 && invoker != null && !invoker.IsDead)
            {
                candidates.Add(invoker);
            }
            if ((this.Side & (TargetSide.Ally | TargetSide.Ally_ExceptSelf)) != 0)
            {
                // Self is left out only when Ally_ExceptSelf is set without Ally; with both flags,
                // Ally wins and the invoker is included. Enemies with Untargetable are dropped,
                // but allies are not filtered for it.
                bool exceptSelf = (this.Side & TargetSide.Ally) == 0;
                candidates.AddRange(battle.GetTeam(team).ActiveMembers.Where(h => !exceptSelf || h != invoker));
            }
            if ((this.Side & TargetSide.Enemy) != 0)
            {
                candidates.AddRange(battle.GetOpponent(team).ActiveMembers.Where(h => !h.HasStatus(HeroStatus.Untargetable)));
            }
            // Distinct removes the invoker when both Self and Ally added it.
            IEnumerable<Hero2> filtered = candidates.Distinct()
                .Where(h => this.TargetType == HeroTypes.All || (h.HeroType & this.TargetType) != 0)
                .Where(h => this.TargetStatus == HeroStatus.None || h.HasStatus(this.TargetStatus));
            // Ordering by id first gives a fixed start, so the shuffle repeats for the same
            // MersenneRandom state and the stable OrderBy below breaks priority ties by id.
            List<Hero2> ordered = filtered.OrderBy(h => h.EntityId).ToList();
            if (this.Priority == TargetPriority.Random)
            {
                ordered = ordered.FYShuffle(battle.MersenneRandom).ToList();
            }
            else if (this.Priority != TargetPriority.None)
            {
                Func<Hero2, float> key = h => this.PriorityKey(h, invoker);
                // Lowest sorts ascending; every other order, Equal included, sorts descending.
                // Equal with a PriorityValue then keeps only heroes whose key is within 0.001 of
                // that value.
                ordered = (this.PriorityOrder == PriorityOrder.Lowest ? ordered.OrderBy(key) : ordered.OrderByDescending(key)).ToList();
                if (this.PriorityOrder == PriorityOrder.Equal && this.PriorityValue.HasValue)
                {
                    ordered = ordered.Where(h => Math.Abs(key(h) - this.PriorityValue.Value) < 0.001f).ToList();
                }
            }
            // The count is capped at MaxSelectLimit; a SelectCount of 0 or less yields an empty
            // list.
            return ordered.Take(Math.Min(this.SelectCount, MaxSelectLimit)).ToList();
        }

        private float PriorityKey(Hero2 hero, Hero2 invoker)
        {
            HeroStats stat = hero.CurrentStat;
            switch (this.Priority)
            {
                case TargetPriority.PhysicalAttack: return stat.PhysicalAttack;
                case TargetPriority.MagicAttack: return stat.MagicAttack;
                case TargetPriority.Attack: return stat.PhysicalAttack + stat.MagicAttack;
                case TargetPriority.HitPoint: return hero.HitPoint;
                case TargetPriority.HitPointRate: return hero.HitPointRatio;
                case TargetPriority.MaxHitPoint: return hero.MaxHitPoint;
                case TargetPriority.Armor: return stat.Armor;
                case TargetPriority.MagicResist: return stat.MagicResist;
                case TargetPriority.Defence: return stat.Armor + stat.MagicResist;
                case TargetPriority.EvadeChance: return stat.EvadeChance;
                case TargetPriority.Level: return hero.Level;
                case TargetPriority.Grade: return hero.Grade;
                case TargetPriority.KillCount: return hero.KillCount;
                // Distance is 0 without a valid invoker, so every candidate ties and the id order
                // stands. Priorities not listed also return 0.
                case TargetPriority.Distance: return invoker == null || !invoker.IsValid ? 0f : (hero.Position - invoker.Position).magnitude;
                case TargetPriority.Condition: return (float)hero.Condition;
                case TargetPriority.BattlePower: return hero.TotalPower;
            }
            return 0f;
        }
    }

    public abstract partial class Ability
    {
        /// <summary>
        /// The heroes the targeting rule picks for the card's team.
        /// </summary>
        protected ICollection<EntityId> FindTargets(BattleBase battle, Hero2 invoker)
        {
            // Without a targeting rule there are no targets.
            IList<Hero2> picked = this.TargetingRule == null ? new List<Hero2>() : this.TargetingRule.Select(battle, this.InvokerTeam, invoker);
            return picked.Select(h => h.EntityId).ToList();
        }

        protected Hero2 Invoker(BattleBase battle)
        {
            // Effects come from the team's TeamInvoker, not from a hero chosen by the rule.
            return battle.GetTeam(this.InvokerTeam).TeamInvoker;
        }

        /// <summary>
        /// Queues this ability's effects from the team invoker on each target.
        /// </summary>
        internal virtual void Apply(BattleBase battle, ICollection<EntityId> targetIds)
        {
            // Ids that no longer resolve to a hero are skipped. For each target, every non-null
            // effect is enqueued as a CloneFor result for that invoker, target and card id;
            // targets form the outer loop.
            Hero2 invoker = this.Invoker(battle);
            foreach (EntityId id in targetIds)
            {
                Hero2 target = battle.FindHero(id);
                if (target == null)
                {
                    continue;
                }
                foreach (SkillEffect effect in this.LogicEffects.Where(e => e != null))
                {
                    battle.LogicEffectProcessor.Enqueue(effect.CloneFor(invoker, target, this.CardId));
                }
            }
        }

        /// <summary>
        /// The card's own choice: targets by the rule, effects queued.
        /// </summary>
        protected bool MakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds)
        {
            Hero2 invoker = this.Invoker(battle);
            // The team invoker must exist, since its EntityId is read here. When no target is
            // found, the method returns false and nothing is applied.
            invokerIds = new List<EntityId> { invoker.EntityId };
            targetIds = this.FindTargets(battle, invoker);
            if (targetIds.Count == 0)
            {
                return false;
            }
            this.Apply(battle, targetIds);
            return true;
        }

        /// <summary>
        /// The player's aim: the rule's own choice, with the aimed hero put first when the rule
        /// could pick it (it takes the place of the rule's last pick).
        /// </summary>
        protected bool FindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId aimedId)
        {
            Hero2 invoker = this.Invoker(battle);
            // The wide rule ignores priority and count, so any hero matching side, type and status
            // may be aimed at. Without a rule the list is empty, aimed stays null and SelectCount
            // is never read.
            IList<Hero2> allowed = this.TargetingRule == null ? new List<Hero2>() : new TargetSelectorWide(this.TargetingRule).Select(battle, this.InvokerTeam, invoker);
            Hero2 aimed = allowed.FirstOrDefault(h => h.EntityId == aimedId);
            var picked = this.FindTargets(battle, invoker).ToList();
            // Example: SelectCount 2, the rule picks [A,B] and the player aims at allowed C,
            // giving [C,A]. An aimed hero already picked, or one not allowed, leaves the rule's
            // picks unchanged. Nothing is applied here.
            if (aimed != null && !picked.Contains(aimed.EntityId))
            {
                picked.Insert(0, aimed.EntityId);
                if (picked.Count > this.TargetingRule.SelectCount)
                {
                    picked.RemoveAt(picked.Count - 1);
                }
            }
            targetIds = picked;
            return targetIds.Count > 0;
        }

        /// <summary>
        /// The rule with no count limit, to test whether an aimed hero is allowed.
        /// </summary>
        private class TargetSelectorWide : TargetSelector
        {
            internal TargetSelectorWide(TargetSelector rule)
            {
                // Side, TargetType and TargetStatus are copied, while priority fields keep their
                // defaults and the count becomes MaxSelectLimit.
                this.Side = rule.Side;
                this.TargetType = rule.TargetType;
                this.TargetStatus = rule.TargetStatus;
                this.SelectCount = MaxSelectLimit;
            }
        }
    }

    internal static class AbilityFactory
    {
        internal static Ability Create(int cardId, TeamSide team, CardAbilityData data, MersenneTwister random)
        {
            // The first match wins. Only the random damage and random life-gain kinds receive the
            // MersenneTwister, and unmatched data gets a NoEffectAbility built from its rule.
            if (data is RandomDamageAbilityData) return new LogicEffectAbility(cardId, team, (RandomDamageAbilityData)data, random);
            if (data is RandomGainLifeAbilityData) return new LogicEffectAbility(cardId, team, (RandomGainLifeAbilityData)data, random);
            if (data is ConditionalLogicEffectAbilityData) return new ConditionalEffectAbility(cardId, team, (ConditionalLogicEffectAbilityData)data);
            if (data is CreateBattleGroundObjectAbilityData) return new CreateBattleGroundObjectAbility(cardId, team, (CreateBattleGroundObjectAbilityData)data);
            if (data is DOTLogicEffectAbilityData) return new DotEffectAbility(cardId, team, (DOTLogicEffectAbilityData)data);
            if (data is FactoredLogicEffectAbilityData) return new FactoredEffectAbility(cardId, team, (FactoredLogicEffectAbilityData)data);
            if (data is PivotChainAbilityData) return new PivotChainAbility(cardId, team, (PivotChainAbilityData)data);
            if (data is TargetChangeAbilityData) return new TargetChangeAbility(cardId, team, (TargetChangeAbilityData)data);
            if (data is LogicEffectAbilityData) return new LogicEffectAbility(cardId, team, (LogicEffectAbilityData)data);
            return new NoEffectAbility(cardId, team, data.TargetingRule);
        }
    }

    internal partial class LogicEffectAbility
    {
        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class ConditionalEffectAbility
    {
        /// <summary>
        /// Takes effect only while its trigger condition holds.
        /// </summary>
        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds)
        {
            // The condition is tested again on each call. When it fails, both lists are empty and
            // no effect is queued.
            if (!TriggerConditions.Test(battle, this.InvokerTeam, this._triggerCondition))
            {
                invokerIds = new List<EntityId>();
                targetIds = new List<EntityId>();
                return false;
            }
            return this.MakeEffect(battle, out invokerIds, out targetIds);
        }

        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds)
        {
            // The aim path uses the same trigger-condition gate as TryMakeEffect.
            if (!TriggerConditions.Test(battle, this.InvokerTeam, this._triggerCondition))
            {
                targetIds = new List<EntityId>();
                return false;
            }
            return this.FindTargetsFor(battle, out targetIds, invokerIds);
        }
    }

    internal partial class CreateBattleGroundObjectAbility
    {
        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class DotEffectAbility
    {
        /// <summary>
        /// The effects land DotCount times on the same targets (once when the count is 0).
        /// </summary>
        internal override void Apply(BattleBase battle, ICollection<EntityId> targetIds)
        {
            // Math.Max makes a count of 0 or less apply once. A count of 3 runs base.Apply three
            // times, each time queuing every effect on every target.
            for (int i = 0; i < Math.Max(1, this._dotCount); i++)
            {
                base.Apply(battle, targetIds);
            }
        }

        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class FactoredEffectAbility
    {
        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class PivotChainAbility
    {
        /// <summary>
        /// The pivot effects hit the targets; the chain effects then jump to up to MaxChainCount
        /// heroes nearest the pivot, allies and/or enemies as the card says.
        /// </summary>
        internal override void Apply(BattleBase battle, ICollection<EntityId> targetIds)
        {
            // Pivot effects are queued before any chain effect.
            base.Apply(battle, targetIds);
            Hero2 invoker = this.Invoker(battle);
            foreach (EntityId id in targetIds)
            {
                Hero2 pivot = battle.FindHero(id);
                if (pivot == null)
                {
                    continue;
                }
                IEnumerable<Hero2> around = Enumerable.Empty<Hero2>();
                // The chain sides are taken from the pivot's own side, not the card's team, and
                // with neither flag set nothing chains.
                if (this.AllyChain) around = around.Concat(battle.GetTeam(pivot.Side).ActiveMembers);
                if (this.EnemyChain) around = around.Concat(battle.GetOpponent(pivot.Side).ActiveMembers);
                // Neighbours are ordered by squared distance, which gives the same order as
                // distance without a square root, and ties go by id. The pivot is excluded, and a
                // hero near two pivots can be chained twice.
                foreach (Hero2 next in around.Where(h => h != pivot).OrderBy(h => (h.Position - pivot.Position).sqrMagnitude).ThenBy(h => h.EntityId).Take(this.MaxChainCount))
                {
                    foreach (SkillEffect effect in this.ChainEffects.Where(e => e != null))
                    {
                        battle.LogicEffectProcessor.Enqueue(effect.CloneFor(invoker, next, this.CardId));
                    }
                }
            }
        }

        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class TargetChangeAbility
    {
        /// <summary>
        /// The subjects (picked by TargetChangedSubject) turn on the chosen target for Duration.
        /// </summary>
        internal override void Apply(BattleBase battle, ICollection<EntityId> targetIds)
        {
            base.Apply(battle, targetIds);
            // Only the first target that still resolves to a hero is used for forced targeting.
            Hero2 target = targetIds.Select(battle.FindHero).FirstOrDefault(h => h != null);
            if (target == null || this.TargetChangedSubject == null)
            {
                return;
            }
            foreach (Hero2 subject in this.TargetChangedSubject.Select(battle, this.InvokerTeam, this.Invoker(battle)))
            {
                // Only subjects on the other side from the target are locked onto it; subjects on
                // the target's own side are skipped.
                if (subject.Side != target.Side)
                {
                    subject.LockTarget(target, this.Duration);
                }
            }
        }

        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }

    internal partial class NoEffectAbility
    {
        /// <summary>
        /// TryMakeEffect goes through the shared MakeEffect path, so this ability still finds
        /// targets and queues whatever LogicEffects it holds.
        /// </summary>
        public override bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds) { return this.MakeEffect(battle, out invokerIds, out targetIds); }
        public override bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds) { return this.FindTargetsFor(battle, out targetIds, invokerIds); }
    }
}
