/*
 * Turns skill data into effect objects and resolves them against heroes. The factories map each
 * data entry to an effect class at a skill level. A hero clones these templates per target and
 * enqueues the copies on the bus, which on Resolve sorts them and applies damage, healing,
 * statuses, stat changes or status removal, writing damage and healing into the per-hero battle
 * statistics. StatusManager keeps permanent and timed statuses, and StatTracker rebuilds a hero's
 * current stats from its defaults whenever a stat change starts or runs out. The Hero2 and
 * ItemStats parts connect both to the hero.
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
    using VALMEBEX.GameLogic.Skills;

    // Effects: built from their data by the factories, queued on the battle's LogicEffectProcessor
    // and resolved in ResolvePriority order.

    public static class LogicEffectFactory
    {
        /// <summary>
        /// The effect of one data entry at a level (1 = the first entry of each ByLevel list).
        /// Data kinds with no effect class give null.
        /// </summary>
        public static SkillEffect CreateLogicEffect(LogicEffectData data, int level)
        {
            // The checks are type tests in a fixed order, and a data class derived from one of the
            // earlier types would take that earlier branch.
            if (data is DamageEffectData)
            {
                return new DamageEffect((DamageEffectData)data, level);
            }
            if (data is GainLifeEffectData)
            {
                return new GainLifeEffect((GainLifeEffectData)data, level);
            }
            if (data is LifeStealEffectData)
            {
                return new LifeStealEffect((LifeStealEffectData)data, level);
            }
            if (data is KnockBackEffectData)
            {
                return new KnockBackEffect((KnockBackEffectData)data, level);
            }
            StatChangeEffectData statChange = data as StatChangeEffectData;
            if (statChange != null)
            {
                // Amount and duration come from the ByLevel lists at this level; the duration is
                // handed on unchanged to the stat tracker, which counts it down once per frame
                // through TickStats.
                return new StatChangeEffect(statChange.StatType, statChange.EvalType,
                    SkillTypeCatalog.GetValueOrDefaultByClamp<float>(statChange.AmountByLevel, level), SkillTypeCatalog.GetValueOrDefaultByClamp<int>(statChange.DurationByLevel, level));
            }
            StatusAddEffectData statusAdd = data as StatusAddEffectData;
            if (statusAdd != null)
            {
                // An empty probability list defaults the probability to 100.
                int probability = statusAdd.ProbabilityByLevel.Count > 0 ? SkillTypeCatalog.GetValueOrDefaultByClamp<int>(statusAdd.ProbabilityByLevel, level) : 100;
                return new StatusEffect2(SkillTypeCatalog.GetValueOrDefaultByClamp<int>(statusAdd.DurationByLevel, level), statusAdd.TargetStatus, probability);
            }
            StatusRemoveEffectData statusRemove = data as StatusRemoveEffectData;
            if (statusRemove != null)
            {
                // Removal carries no level data, so every level removes the same status.
                return new TargetStatusEffect(statusRemove.TargetStatus);
            }
            return null;
        }

        /// <summary>
        /// Passes its second argument on as the level.
        /// </summary>
        public static SkillEffect Create(LogicEffectData data, int index)
        {
            return CreateLogicEffect(data, index);
        }
    }

    public static class EffectFactory
    {
        /// <summary>
        /// The effects of one skill event: immediate, or damage over time.
        /// </summary>
        public static SkillEffect2 Create(SkillAbilityData data, int skillId, int level)
        {
            // Only DamageOverTime gets the over-time carrier; every other apply type gets an
            // ImmediateEffect.
            SkillEffect2 effect = data.ApplyType == EffectApplyTypes.DamageOverTime ? (SkillEffect2)new DamageOverTimeEffect(data) : new ImmediateEffect();
            effect.SourceId = skillId;
            effect.TargetSide = data.TargetSide;
            effect.StartDelay = data.StartDelay;
            // Entries with no effect class are dropped here, so a skill event may end up with
            // fewer logic effects than data entries, or with none.
            foreach (LogicEffectData effectData in data.EffectData)
            {
                SkillEffect logicEffect = LogicEffectFactory.CreateLogicEffect(effectData, level);
                if (logicEffect != null)
                {
                    logicEffect.SourceId = skillId;
                    effect.LogicEffects.Add(logicEffect);
                }
            }
            return effect;
        }
    }

    public abstract partial class SkillEffect
    {
        /// <summary>
        /// A copy of this effect aimed from invoker at target.
        /// </summary>
        internal SkillEffect CloneFor(Hero2 invoker, Hero2 target, int sourceId)
        {
            // MemberwiseClone makes a shallow copy: value fields are copied, while reference-type
            // fields stay shared with the template, so changing a shared object through a copy
            // also changes the template.
            SkillEffect copy = (SkillEffect)this.MemberwiseClone();
            copy.Invoker = invoker;
            copy.Target = target;
            copy.SourceId = sourceId;
            return copy;
        }
    }

    public sealed partial class BattleEventBus
    {
        /// <summary>
        /// Counts up across every Enqueue call and is never reset, so each queued effect gets a
        /// distinct, rising number that records its queue position.
        /// </summary>
        private int resolveIndex;

        public void Enqueue(SkillEffect effect)
        {
            // Effects without a target are dropped before they get a number.
            if (effect == null || effect.Target == null)
            {
                return;
            }
            effect.ResolveIndex = this.resolveIndex++;
            this.effects.Add(effect);
        }

        /// <summary>
        /// Resolves every queued effect, lowest ResolvePriority first, then in the order queued.
        /// Effects queued while resolving wait for the next call.
        /// </summary>
        public void Resolve(BattleBase battle)
        {
            if (this.effects.Count == 0)
            {
                return;
            }
            // The queue is sorted into a copy and cleared before anything is applied, because
            // applying an effect can enqueue new ones into this.effects; without the copy the loop
            // would walk a list that changes under it.
            List<SkillEffect> pending = this.effects.OrderBy(e => e, this.effectComparer).ToList();
            this.effects.Clear();
            foreach (SkillEffect effect in pending)
            {
                // The dead check runs per effect at apply time, so a target killed by an earlier
                // effect in the same pass gets none of its later effects, heals included.
                if (effect.Target.IsDead)
                {
                    continue;
                }
                this.Apply(battle, effect);
                if (this.effectApplied != null)
                {
                    this.effectApplied(this, new EffectEventArgs(effect));
                }
            }
        }

        private void Apply(BattleBase battle, SkillEffect effect)
        {
            DamageEffect damage = effect as DamageEffect;
            if (damage != null)
            {
                this.ApplyDamage(battle, damage);
                return;
            }
            GainLifeEffect gainLife = effect as GainLifeEffect;
            if (gainLife != null)
            {
                // The heal is a flat amount plus a truncated share of the chosen hit point base:
                // Amount 50 plus 0.1 of a target max HP of 1200 gives 50 + 120 = 170. The
                // statistics record this requested amount, before GainLife clips it at max hit
                // points.
                long amount = gainLife.Amount + (long)(gainLife.ProportionalGainLifeValue * ProportionBase(gainLife.ProportionalGainLifeSource, effect));
                effect.Target.GainLife(amount);
                Record(battle, effect.Invoker, s => s.HealGiven += amount);
                Record(battle, effect.Target, s => s.HealTaken += amount);
                return;
            }
            StatusEffect2 status = effect as StatusEffect2;
            if (status != null)
            {
                // The probability is compared against a draw of Next(100), and that roll happens
                // before the immunity check, so the draw is taken even for an immune target.
                // Duration is in seconds and is turned into frames here: 3 seconds at 30 frames
                // per second is 90 frames.
                if (this.random.Next(100) < status.Probability && !effect.Target.HasStatus(ImmunityOf(status.ChangedStatus)))
                {
                    effect.Target.AddStatus(status.ChangedStatus, status.Duration * battle.GameTime.FramePerSecond);
                }
                return;
            }
            StatChangeEffect statChange = effect as StatChangeEffect;
            if (statChange != null)
            {
                effect.Target.ChangeStat(statChange);
                return;
            }
            TargetStatusEffect removal = effect as TargetStatusEffect;
            if (removal != null)
            {
                effect.Target.RemoveStatus(removal.TargetStatus);
            }
        }

        /// <summary>
        /// Statuses with no immunity counterpart map to None.
        /// </summary>
        private static HeroStatus ImmunityOf(HeroStatus status)
        {
            switch (status)
            {
                case HeroStatus.Stunned: return HeroStatus.ImmuneStunned;
                case HeroStatus.Stoned: return HeroStatus.ImmuneStoned;
                case HeroStatus.Knockback: return HeroStatus.ImmuneKnockback;
                case HeroStatus.Silence: return HeroStatus.ImmuneSilence;
                case HeroStatus.Blind: return HeroStatus.ImmuneBlind;
                case HeroStatus.Fear: return HeroStatus.ImmuneFear;
                case HeroStatus.Charmed: return HeroStatus.ImmuneCharmed;
            }
            return HeroStatus.None;
        }

        /// <summary>
        /// Unlisted sources give 0, so a proportional part with no matching source adds nothing.
        /// </summary>
        private static float ProportionBase(ProportionSourceTypes source, SkillEffect effect)
        {
            switch (source)
            {
                case ProportionSourceTypes.InvokerCurrentHP: return effect.Invoker.HitPoint;
                case ProportionSourceTypes.TargetCurrentHP: return effect.Target.HitPoint;
                case ProportionSourceTypes.InvokerMaxHP: return effect.Invoker.MaxHitPoint;
                case ProportionSourceTypes.TargetMaxHP: return effect.Target.MaxHitPoint;
            }
            return 0f;
        }

        /// <summary>
        /// Damage = (amount + bonus share of the invoker's stat + proportional part) times the
        /// attack modifier; armour (physical) or magic resist (magic) takes 100/(100+defence) of
        /// it after penetration, true damage skips that. Normal attacks can be evaded (target's
        /// EvadeChance) and can crit (invoker's CriticalChance, times CriticalPower).
        /// </summary>
        private void ApplyDamage(BattleBase battle, DamageEffect effect)
        {
            Hero2 invoker = effect.Invoker;
            Hero2 target = effect.Target;
            // Immunity ends the hit before any random draw and reports zero damage with the immune
            // flag set.
            if (target.HasStatus(HeroStatus.ImmuneDamage)
                || effect.DamageType == DamageTypes.Magic && target.HasStatus(HeroStatus.ImmuneMagic)
                || effect.DamageType == DamageTypes.Physical && target.HasStatus(HeroStatus.ImmunePhysical))
            {
                this.RaiseResult(effect, 0, false, false, true);
                return;
            }

            // Worked example: Amount 100 plus a BonusProportion of 0.5 on a stat of 40 gives 120.
            // With AttackModifier 1 and a crit at CriticalPower 2, that becomes 240.
            float power = effect.Amount;
            if (effect.BonusDamageSource != HeroStatTypes.None)
            {
                power += effect.BonusProportion * invoker.CurrentStat[effect.BonusDamageSource];
            }
            power += effect.ProportionalDamageValue * ProportionBase(effect.ProportionalDamageSource, effect);
            power *= invoker.AttackModifier;

            bool critical = false;
            if (effect.CanCriticalAndEvade)
            {
                // Evade is rolled before crit, each with its own draw from this.random, so
                // changing the order or the number of draws changes the outcome of every later
                // roll that uses the same generator.
                if (this.random.NextFloatPositive() < target.CurrentStat.EvadeChance)
                {
                    this.RaiseResult(effect, 0, false, true, false);
                    return;
                }
                if (this.random.NextFloatPositive() < invoker.CurrentStat.CriticalChance)
                {
                    critical = true;
                    // A CriticalPower of 1 or less falls back to 1.5.
                    power *= invoker.CurrentStat.CriticalPower > 1f ? invoker.CurrentStat.CriticalPower : 1.5f;
                }
            }
            // Taken after the crit and before defence; this is the attack figure that the
            // statistics and the damage event report.
            long attackPower = (long)power;
            if (!effect.IsTrueDamage)
            {
                float defence = effect.DamageType == DamageTypes.Magic ? target.CurrentStat.MagicResist : target.CurrentStat.Armor;
                // Penetration removes a share of the defence, and the result is floored at 0:
                // Armor 50 with Penetration 0.2 leaves 40, so 240 becomes 240 × 100 / 140 ≈ 171.4.
                defence = Math.Max(0f, defence * (1f - effect.Penetration));
                power *= 100f / (100f + defence);
            }
            // Rounded, then held between 1 and GameConstants.MaxDamageCap, so every hit that gets
            // this far deals damage; the example deals 171.
            long damage = Math.Min(GameConstants.MaxDamageCap, Math.Max(1L, (long)Math.Round(power)));
            target.TakeDamage(damage, invoker);

            // The attack before the target's defence is the invoker's attack; what the defence took
            // off it is the target's reduced damage.
            bool magic = effect.DamageType == DamageTypes.Magic;
            // Attack minus dealt damage, floored at 0: 240 − 171 = 69 in the example.
            int reduced = (int)Math.Max(0L, attackPower - damage);
            Record(battle, invoker, s =>
            {
                if (magic) { s.MagicAttack += (int)attackPower; s.MagicAttackGiven += (int)damage; } else { s.PhysicalAttack += (int)attackPower; s.PhysicalAttackGiven += (int)damage; }
                // Only hits that can crit and evade count as normal attacks, and they are recorded
                // on top of the physical or magic totals.
                if (effect.CanCriticalAndEvade) { s.NormalAttack += (int)attackPower; s.NormalAttackGiven += (int)damage; }
                s.MaxAttack = Math.Max(s.MaxAttack, (int)damage);
            });
            Record(battle, target, s =>
            {
                if (magic) { s.MagicDamageTaken += (int)damage; s.MagicDamageReduced += reduced; } else { s.PhysicalDamageTaken += (int)damage; s.PhysicalDamageReduced += reduced; }
                // The target's statistics keep its hit points after the hit.
                s.HitPoint = target.HitPoint;
            });
            if (effect.LifeSteal > 0)
            {
                // Life steal is a truncated share of the damage actually dealt: 171 with LifeSteal
                // 0.1 heals 17.
                invoker.GainLife((long)(damage * effect.LifeSteal));
            }
            if (this.skillCast != null)
            {
                // The event carries both the pre-defence attack and the damage dealt.
                this.skillCast(this, new DamageDealtEventArgs(effect, attackPower, damage));
            }
            this.RaiseResult(effect, damage, critical, false, false);
        }

        private void RaiseResult(DamageEffect effect, long damage, bool critical, bool evaded, bool immune)
        {
            if (this.heroSummoned != null)
            {
                this.heroSummoned(this, new DamageResultEventArgs(effect, damage, critical, evaded, immune));
            }
        }

        /// <summary>
        /// A null hero, or a hero with no statistics record, is skipped, so these updates never
        /// fail on a missing invoker.
        /// </summary>
        private static void Record(BattleBase battle, Hero2 hero, Action<HeroBattleStats> change)
        {
            if (hero == null)
            {
                return;
            }
            HeroBattleStats stats = battle.GetHeroStats(hero);
            if (stats != null)
            {
                change(stats);
            }
        }
    }

    partial class StatusManager
    {
        public bool Has(HeroStatus status)
        {
            // A status counts as present if it is permanent or if any timed entry of it remains.
            return this.statuses.Contains(status) || this.timedStatuses.Any(s => s.Value == status);
        }

        /// <summary>
        /// A duration of int.MaxValue keeps the status for the whole battle.
        /// </summary>
        public void Add(HeroStatus status, int duration)
        {
            if (duration == int.MaxValue)
            {
                // A permanent status is stored once; adding it again changes nothing in the lists
                // but still reaches the handler below.
                if (!this.statuses.Contains(status))
                {
                    this.statuses.Add(status);
                    this.statusSet.Add(status);
                }
            }
            else
            {
                // Timed entries stack: the same status added twice is held twice, each with its
                // own countdown, and the list is re-sorted after each insert.
                this.timedStatuses.Add(new TimedEffect<HeroStatus>(status, duration));
                this.timedStatuses.Sort(this.comparer);
                this.statusSet.Add(status);
            }
            StatusHandler handler;
            if (this.handlers.TryGetValue(status, out handler))
            {
                // A registered handler runs on every add, permanent or timed, and receives the
                // given duration.
                handler.Apply(new StatusEffect(status, EntityId.Invalid, false, false, duration));
            }
        }

        public void Remove(HeroStatus status)
        {
            this.statuses.Remove(status);
            // Removal clears the permanent entry and every timed entry of that status at once.
            this.timedStatuses.RemoveAll(s => s.Value == status);
            this.statusSet.Remove(status);
        }

        public bool HasActiveStatus()
        {
            // Only timed statuses count; permanent ones never make this true.
            return this.timedStatuses.Count > 0;
        }

        public void Tick()
        {
            foreach (var status in this.timedStatuses)
            {
                status.Tick();
            }
            // Expired entries are collected into a list first, because removing from timedStatuses
            // while enumerating it would throw. The set keeps the status while another entry still
            // holds it.
            foreach (var expired in this.timedStatuses.Where(s => s.IsExpired).ToList())
            {
                this.timedStatuses.Remove(expired);
                if (!this.Has(expired.Value))
                {
                    this.statusSet.Remove(expired.Value);
                }
            }
        }
    }

    public partial class Hero2
    {
        internal void RemoveStatus(HeroStatus status)
        {
            if (status != HeroStatus.Dead)
            {
                this.statusManager.Remove(status);
            }
        }
    }
}

namespace Battle
{
    using System.Linq;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Skills;

    internal partial class StatTracker
    {
        /// <summary>
        /// A stat change for its duration (frames): Add adds the amount, DefaultStatMultiply adds
        /// amount times the default stat, ModifiedStatMultiply amount times the stat as changed.
        /// </summary>
        public void Add(StatChangeEffect effect)
        {
            // Each change is stored with its own countdown, and the current stats are rebuilt from
            // scratch right away.
            this._relatedSkillIds.Add(new TimedEffect<StatChangeEffect>(effect, effect.Duration));
            this.Recalculate();
            if (this._statChanged != null)
            {
                this._statChanged(this, new StatChangedEventArgs(this.owner.EntityId, effect.StatType, effect.Amount, effect.SourceId));
            }
        }

        public void Tick()
        {
            if (this._relatedSkillIds.Count == 0)
            {
                return;
            }
            foreach (var change in this._relatedSkillIds)
            {
                change.Tick();
            }
            // Rebuilds only when something expired, so on frames with no expiry CurrentStat stays
            // as it is.
            if (this._relatedSkillIds.RemoveWhere(c => c.IsExpired) > 0)
            {
                this.Recalculate();
            }
        }

        private void Recalculate()
        {
            // Starting from a copy of the defaults means each rebuild applies every live change
            // exactly once and never alters the defaults themselves.
            HeroStats current = (HeroStats)this.DefaultStat.Clone();
            // Changes are applied in EvalType enum order, and a ModifiedStatMultiply sees whatever
            // ran before it. With a default of 100, an Add of 20 applied before a
            // ModifiedStatMultiply of 0.1 gives 120 + 12 = 132, while a DefaultStatMultiply of 0.1
            // always adds 10.
            foreach (var change in this._relatedSkillIds.Select(c => c.Value).OrderBy(c => c.EvalType))
            {
                float value = current[change.StatType];
                switch (change.EvalType)
                {
                    case EvaluationType.Add: value += change.Amount; break;
                    case EvaluationType.DefaultStatMultiply: value += change.Amount * this.DefaultStat[change.StatType]; break;
                    case EvaluationType.ModifiedStatMultiply: value += change.Amount * value; break;
                }
                current[change.StatType] = value;
            }
            this.CurrentStat = current;
        }
    }

    public partial class Hero2
    {
        internal void ChangeStat(StatChangeEffect effect)
        {
            this.statTracker.Add(effect);
            // The new stats take effect at once: move speed follows them, and a lowered maximum
            // clips current hit points, while a raised maximum heals nothing.
            this.MovingEntity.MaxSpeed = this.CurrentStat.MaxSpeed;
            this.hitPoint = System.Math.Min(this.hitPoint, this.MaxHitPoint);
        }

        /// <summary>
        /// An item-style bonus for the whole battle: an Absolute option adds its value to the stat,
        /// a Proportion option adds that percentage of the default stat; options with no hero stat
        /// are ignored. A hero at full health stays at full health.
        /// </summary>
        internal void AddStatBonus(VALMEBEX.GameLogic.Items.ItemStatType type, float value, int sourceId)
        {
            HeroStatTypes stat;
            bool proportion;
            if (!ItemStats.TryMap(type, out stat, out proportion))
            {
                return;
            }
            bool full = this.hitPoint >= this.MaxHitPoint;
            // A Proportion value is a percentage, so 15 becomes 0.15 times the default stat.
            var effect = new StatChangeEffect(stat, proportion ? EvaluationType.DefaultStatMultiply : EvaluationType.Add, proportion ? value / 100f : value, int.MaxValue);
            effect.SourceId = sourceId;
            this.ChangeStat(effect);
            // Without this step, raising MaxHitPoint would leave a fully healed hero below its new
            // maximum.
            if (full)
            {
                this.hitPoint = this.MaxHitPoint;
            }
        }

        internal void TickStats()
        {
            // Applies the same resync as ChangeStat after stat changes expire each frame.
            this.statTracker.Tick();
            this.MovingEntity.MaxSpeed = this.CurrentStat.MaxSpeed;
            this.hitPoint = System.Math.Min(this.hitPoint, this.MaxHitPoint);
        }
    }

    internal static class ItemStats
    {
        /// <summary>
        /// The hero stat an item stat type raises, and whether its value is a percentage.
        /// </summary>
        internal static bool TryMap(VALMEBEX.GameLogic.Items.ItemStatType type, out HeroStatTypes stat, out bool proportion)
        {
            // The mapping goes by the enum member's name: "Absolute" and "Proportion" are removed
            // wherever they appear, so ArmorProportion would map to Armor as a percentage, and
            // MaxMoveSpeed is renamed to MaxSpeed. Enum.TryParse here is case-sensitive, and names
            // with no matching hero stat, or that parse to None or Max, return false.
            string name = type.ToString();
            proportion = name.EndsWith("Proportion", System.StringComparison.Ordinal);
            string statName = name.Replace("Absolute", string.Empty).Replace("Proportion", string.Empty);
            if (statName == "MaxMoveSpeed")
            {
                statName = "MaxSpeed";
            }
            return System.Enum.TryParse(statName, out stat) && stat != HeroStatTypes.None && stat != HeroStatTypes.Max;
        }
    }
}
