/*
 * Runs battle objects frame by frame. Projectiles and box shapes move on each Tick and pass their
 * hits to ProjectileHits; ground objects pick targets through GroundObjectHits on each Activate;
 * passives queue effects on their unit or on heroes their rule picks. None of them change a hero
 * directly: every hit clones a SkillEffect for invoker, target and source id and enqueues it on
 * the battle's LogicEffectProcessor. The file also holds per-type entity id counters, status
 * handlers that set the owner's shown behaviour, and orders that rewrite a hero's evade AI
 * property. Moving objects end by removing themselves from battle.Projectiles; a trap that is
 * destroyed on trigger ends by setting its Duration.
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

    // Status handlers, passives, orders, projectiles, areas and battleground objects: what each
    // does when the battle runs it.

    public partial class EntityTypeCounter
    {
        /// <summary>
        /// The next id of an entity type: its counter goes up by one.
        /// </summary>
        public EntityId GenerateEntityId(BattleEntityType type)
        {
            // The lock makes the read, increment and write one step, so two threads never get the
            // same id; a counter at 4 stores 5 and returns an id with 5.
            lock (this._counts)
            {
                int next = this._counts[type] + 1;
                this._counts[type] = next;
                return new EntityId(type, next);
            }
        }
    }

    abstract partial class StatusHandler
    {
        /// <summary>
        /// Shows the status as the hero's behaviour while it lasts.
        /// </summary>
        protected void ShowBehavior(BehaviorTypes behavior)
        {
            // Overwrites whatever behaviour the owner showed before.
            this.Owner.CurrentBehavior = behavior;
        }
    }

    partial class KnockbackHandler { public override void Apply(StatusEffect effect) { this.ShowBehavior(BehaviorTypes.Knockback); } }
    partial class PullingHandler { public override void Apply(StatusEffect effect) { this.ShowBehavior(BehaviorTypes.Pulling); } }
    partial class CharmedHandler { public override void Apply(StatusEffect effect) { this.ShowBehavior(BehaviorTypes.Charmed); } }
    partial class FearHandler { public override void Apply(StatusEffect effect) { this.ShowBehavior(BehaviorTypes.Feared); } }
    partial class TauntedHandler { public override void Apply(StatusEffect effect) { } }
    partial class DeadHandler { public override void Apply(StatusEffect effect) { this.ShowBehavior(BehaviorTypes.Dead); } }
    partial class PolymorphHandler { public override void Apply(StatusEffect effect) { } }
    partial class ThornsHandler { public override void Apply(StatusEffect effect) { } }

    public abstract partial class PassiveBehavior
    {
        /// <summary>
        /// Queues effects from the unit on the heroes its targeting rule picks (the unit itself
        /// when it has no rule).
        /// </summary>
        protected void ApplyEffects(IEnumerable<SkillEffect> effects)
        {
            BattleBase battle = this.Unit.battle;
            // With no battle or no effects nothing is queued and IsTriggered keeps its value.
            if (battle == null || effects == null)
            {
                return;
            }
            IEnumerable<Hero2> targets = this.TargetingRule == null ? new[] { this.Unit } : this.TargetingRule.Select(battle, this.Unit.Side, this.Unit);
            // ToList runs the targeting rule's selection once, before any effect is queued.
            foreach (Hero2 target in targets.ToList())
            {
                foreach (SkillEffect effect in effects.Where(e => e != null))
                {
                    // Each target gets its own clone with the unit as source and the effect's own
                    // SourceId, so 3 targets and 2 effects queue 6 clones; null effects are
                    // skipped.
                    battle.LogicEffectProcessor.Enqueue(effect.CloneFor(this.Unit, target, effect.SourceId));
                }
            }
            // Set even when the rule picked no targets.
            this.IsTriggered = true;
        }
    }

    internal partial class SimplePassiveBehavior { public override void ExecuteTrigger() { this.ApplyEffects(this.Effects); } }

    internal partial class CountingPassiveBehavior
    {
        /// <summary>
        /// Counts its triggers; the effects land on each.
        /// </summary>
        public override void ExecuteTrigger()
        {
            // The count rises before the effects are queued.
            this.count++;
            this.ApplyEffects(this.Effects);
        }
    }

    internal partial class HitTrackingPassiveBehavior
    {
        /// <summary>
        /// The effects land once on each hero the unit is targeting.
        /// </summary>
        public override void ExecuteTrigger()
        {
            Hero2 target = this.Unit.Target;
            // A false result from Add means this target's id is already recorded, so the effects
            // are skipped; with no target nothing happens.
            if (target != null && this.hitTargets.Add(target.EntityId))
            {
                this.ApplyEffects(this.Effects);
            }
        }
    }

    internal partial class RecordedTargetPassiveBehavior
    {
        public override void ExecuteTrigger()
        {
            // The target is recorded only when present, but the effects are queued either way.
            if (this.Unit.Target != null)
            {
                this.recordedTargets.Add(this.Unit.Target.EntityId);
            }
            this.ApplyEffects(this.Effects);
        }
    }

    internal partial class TimedPassiveBehavior
    {
        public override void ExecuteTrigger()
        {
            // The timer rises by one per trigger, before the effects are queued.
            this.timer++;
            this.ApplyEffects(this.Effects);
        }
    }

    internal partial class ProportionalDamageBehavior
    {
        /// <summary>
        /// Switches the proportional damage on for the unit's next hits.
        /// </summary>
        public override void ExecuteTrigger()
        {
            // Queues no effects; only the flags change.
            this.IsActivated = true;
            this.IsTriggered = true;
        }
    }

    public partial class AuraBehavior
    {
        /// <summary>
        /// Each trigger flips the aura: on applies the activated effects, off the deactivated ones.
        /// </summary>
        public override void ExecuteTrigger()
        {
            // The first trigger, from off, applies ActivatedEffects; two triggers in a row apply
            // both sets and leave the aura as it was.
            this.IsActivated = !this.IsActivated;
            this.ApplyEffects(this.IsActivated ? this.ActivatedEffects : this.DeactivatedEffects);
        }
    }

    internal partial class UltimateCoolResetPassive
    {
        private void OnUnitUpdated(object sender, EventArgs e)
        {
            // Falls by one per unit update and stops at 0.
            if (this.remainingCooldown > 0)
            {
                this.remainingCooldown--;
            }
        }

        /// <summary>
        /// With the hero in its best condition, a chance resets the ultimate's cool time.
        /// </summary>
        public override void ExecuteTrigger()
        {
            // When CanResetCooldown is false, neither the cooldown nor IsTriggered changes.
            if (!this.CanResetCooldown)
            {
                return;
            }
            this.Unit.ResetCooldown(VALMEBEX.GameLogic.Character.SkillSlots.Ultimate);
            this.IsTriggered = true;
        }
    }

    public partial class Hero2
    {
        internal void GiveOrder(HeroOrder order, int duration)
        {
            this.orderTracker.SetOrder(order, duration);
        }

        internal void ResetCooldown(SkillSlots slot)
        {
            // Only a slot already in the table is zeroed; an unknown slot does not add an entry.
            if (this.cooldowns.ContainsKey(slot))
            {
                this.cooldowns[slot] = 0;
            }
        }

        /// <summary>
        /// The AI presets an order sets: aggressive heroes never flee, others use their profile.
        /// </summary>
        internal void ApplyOrder(bool evade)
        {
            float value;
            // With evade false the rate is 0; with evade true it returns to the default profile's
            // value, e.g. 0.3, or 0 when the profile has none. Of the orders mapped below, only
            // Defensive passes true.
            this.aiProperties[AIProperty.EvadeHPRate] = evade && this.defaultAIProperties.TryGetValue(AIProperty.EvadeHPRate, out value) ? value : 0f;
        }
    }

    public partial class OrderTracker
    {
        private void CreateBehaviors()
        {
            // One behaviour per order; any other order has no behaviour and changes no AI
            // property.
            this._behaviors = new Dictionary<HeroOrder, OrderBehavior>
            {
                { HeroOrder.Aggressive, new ChaseOnlyOrderBehavior(this.owner) },
                { HeroOrder.Defensive, new GuardOrderBehavior(this.owner) },
                { HeroOrder.DoNotEvade, new HoldOrderBehavior(this.owner) },
            };
        }

        /// <summary>
        /// Gives the hero an order for duration frames.
        /// </summary>
        internal void SetOrder(HeroOrder order, int duration)
        {
            // Replaces any previous order and its timer, even for an order with no mapped
            // behaviour.
            this._finiteStateMachine = new TimedEffect<HeroOrder>(order, duration);
            OrderBehavior behavior;
            if (this._behaviors.TryGetValue(order, out behavior))
            {
                behavior.Execute();
            }
        }
    }

    internal partial class ChaseOnlyOrderBehavior { public override void Execute() { this.Hero.ApplyOrder(false); } }
    internal partial class GuardOrderBehavior { public override void Execute() { this.Hero.ApplyOrder(true); } }
    internal partial class HoldOrderBehavior { public override void Execute() { this.Hero.ApplyOrder(false); } }

    public partial class ProjectileSkill
    {
        public override OBB Bounds
        {
            // A square whose side is the area's diameter.
            get { return new OBB(this.Position, this.Direction, this.Area.Radius * 2, this.Area.Radius * 2); }
        }

        /// <summary>
        /// Flies straight on; it hits each enemy it touches once (the first only, unless piercing)
        /// and ends at its maximum distance.
        /// </summary>
        public override void Tick(BattleBase battle)
        {
            // Velocity is per second, so it is divided by the frame rate: (30, 0) at 30 frames per
            // second moves one unit per frame.
            this.Position = this.Position + this.Velocity / battle.GameTime.FramePerSecond;
            // ToList fixes the list of opponents before any hit is applied.
            foreach (Hero2 hero in battle.GetOpponent(this.Invoker.Side).ActiveMembers.Where(this.CanAffect).ToList())
            {
                // Recorded before the hit is applied, so CanAffect rejects this hero on later
                // frames.
                this.HitUnits.Add(hero);
                ProjectileHits.Apply(battle, this, hero);
                // A non-piercing projectile ends after the first hero in ActiveMembers order it
                // touches.
                if (!this.skillData.Piercing)
                {
                    battle.Projectiles.Remove(this);
                    return;
                }
            }
            // The distance check comes after the hits, so a hero touched on the last frame is
            // still hit.
            if (this.CanActivate(battle))
            {
                battle.Projectiles.Remove(this);
            }
        }

        protected override bool CanAffect(Hero2 hero)
        {
            return !this.HitUnits.Contains(hero) && this.Area.Intersects(hero.BodyCircle);
        }

        protected override bool CanActivate(BattleBase battle)
        {
            return (this.Position - this.InitialCenter).magnitude >= this.skillData.MaxDistance;
        }
    }

    public partial class TargetedSkill
    {
        public override OBB Bounds
        {
            get { return new OBB(this.Position, this.Direction, this.Area.Radius * 2, this.Area.Radius * 2); }
        }

        /// <summary>
        /// Homes on its target and hits it on contact; a dead target ends it.
        /// </summary>
        public override void Tick(BattleBase battle)
        {
            // A null or dead target ends the projectile without a hit.
            if (this.Target == null || this.Target.IsDead)
            {
                battle.Projectiles.Remove(this);
                return;
            }
            Vector2 offset = this.Target.Position - this.Position;
            float step = this.CurrentSpeed / battle.GameTime.FramePerSecond;
            this.Direction = offset.normalized;
            // Snaps onto the target when it is within one step, so it never overshoots: speed 60
            // at 30 frames per second gives a step of 2, so an offset of 1.5 snaps.
            this.Position = offset.magnitude <= step ? this.Target.Position : this.Position + step * offset.normalized;
            if (this.CanActivate(battle))
            {
                ProjectileHits.Apply(battle, this, this.Target);
                battle.Projectiles.Remove(this);
            }
        }

        protected override bool CanAffect(Hero2 hero)
        {
            return hero == this.Target;
        }

        protected override bool CanActivate(BattleBase battle)
        {
            return this.CanAffect(this.Target) && this.Area.Intersects(this.Target.BodyCircle);
        }
    }

    public partial class CollisionBoxShape
    {
        public override Circle Area
        {
            // The radius is half the longer side: a 4 by 2 box gives radius 2.
            get { return new Circle(this.Position, Math.Max(this.shapeBox.Width, this.shapeBox.Height) / 2); }
        }

        /// <summary>
        /// Sweeps forward from its origin; each enemy inside the box is hit once; it ends at its
        /// maximum distance.
        /// </summary>
        public override void Tick(BattleBase battle)
        {
            this.Position = this.Position + this.Velocity / battle.GameTime.FramePerSecond;
            // Unlike ProjectileSkill, there is no early removal: every enemy the box touches is
            // hit.
            foreach (Hero2 hero in battle.GetOpponent(this.Invoker.Side).ActiveMembers.Where(this.CanAffect).ToList())
            {
                this.hitTargets.Add(hero);
                ProjectileHits.Apply(battle, this, hero);
            }
            if (this.CanActivate(battle))
            {
                battle.Projectiles.Remove(this);
            }
        }

        protected override bool CanAffect(Hero2 hero)
        {
            // The overlap test uses the box itself, not the enclosing Area circle.
            return !this.hitTargets.Contains(hero) && this.shapeBox.Intersects(hero.BodyCircle);
        }

        protected override bool CanActivate(BattleBase battle)
        {
            // The distance is measured from origin.
            return (this.Position - this.origin).magnitude >= this.skillData.MaxDistance;
        }
    }

    public partial class TargetedBoxShape
    {
        public override Circle Area
        {
            get { return new Circle(this.Position, Math.Max(this.shapeBox.Width, this.shapeBox.Height) / 2); }
        }

        public override void Tick(BattleBase battle)
        {
            // As in TargetedSkill, a null or dead target ends the shape without a hit.
            if (this.Target == null || this.Target.IsDead)
            {
                battle.Projectiles.Remove(this);
                return;
            }
            this.Direction = this.Target.Position - this.Position;
            this.Position = this.Position + this.Velocity / battle.GameTime.FramePerSecond;
            if (this.CanActivate(battle))
            {
                ProjectileHits.Apply(battle, this, this.Target);
                battle.Projectiles.Remove(this);
            }
        }

        protected override bool CanAffect(Hero2 hero)
        {
            return hero == this.Target;
        }

        protected override bool CanActivate(BattleBase battle)
        {
            // Hits once the box overlaps the target's body.
            return this.shapeBox.Intersects(this.Target.BodyCircle);
        }
    }

    internal static class ProjectileHits
    {
        /// <summary>
        /// A projectile's hit: the skill's OnHit effects from its invoker on the hero.
        /// </summary>
        internal static void Apply(BattleBase battle, SkillBase projectile, Hero2 hero)
        {
            SkillEffect2 effects;
            // A skill with no OnHit entry in its table hits nothing.
            if (!projectile.skillData.EffectTable.TryGetValue(SkillEventTypes.OnHit, out effects))
            {
                return;
            }
            IEnumerable<Hero2> hit = new[] { hero };
            // A positive splash radius replaces the single target with every opponent whose body
            // meets a circle around the hit hero; a radius of 0 or less hits only that hero.
            if (projectile.skillData.SplashRadius > 0)
            {
                Circle splash = new Circle(hero.Position, projectile.skillData.SplashRadius);
                hit = battle.GetOpponent(projectile.Invoker.Side).ActiveMembers.Where(h => splash.Intersects(h.BodyCircle)).ToList();
            }
            foreach (Hero2 target in hit)
            {
                foreach (SkillEffect effect in effects.LogicEffects)
                {
                    // The source id is the projectile's SkillId.
                    battle.LogicEffectProcessor.Enqueue(effect.CloneFor(projectile.Invoker, target, projectile.SkillId));
                }
            }
        }
    }

    public partial class CircleAreaObject
    {
        public override OBB RectangleShape
        {
            // A square enclosing the bounding circle.
            get { return new OBB(this.Position, this.Direction, this._boundingShape.Radius * 2, this._boundingShape.Radius * 2); }
        }

        public override Fan FanShape
        {
            // An angle of 2π makes the fan a full circle.
            get { return new Fan(this.Position, this._boundingShape.Radius, this.Direction, (float)(2 * Math.PI)); }
        }
    }

    internal partial class MovingBoxShape
    {
        public override Circle CircleShape
        {
            get { return new Circle(this.box.Center, Math.Max(this.box.Width, this.box.Height) / 2); }
        }

        public override Fan FanShape
        {
            // An angle of π makes the fan a half circle.
            get { return new Fan(this.box.Center, Math.Max(this.box.Width, this.box.Height) / 2, this.box.Direction, (float)Math.PI); }
        }
    }

    internal static class GroundObjectHits
    {
        /// <summary>
        /// Heroes of the other team within radius of the object, not hit in the last period frames.
        /// </summary>
        internal static List<Hero2> Targets(BattleBase battle, BattleGroundObject obj, float radius, Dictionary<Hero2, int> lastHit, int period)
        {
            Circle area = new Circle(obj.Position, radius);
            var targets = battle.GetOpponent(obj.Invoker.Side).ActiveMembers
                .Where(h => area.Intersects(h.BodyCircle))
                .Where(h => lastHit == null || !lastHit.ContainsKey(h) || obj.ElapsedFrames - lastHit[h] >= period)
                .OrderBy(h => h.EntityId).ToList();
            // A null lastHit means no per-hero period: every hero in range is returned each frame.
            if (lastHit != null)
            {
                foreach (Hero2 hero in targets)
                {
                    lastHit[hero] = obj.ElapsedFrames;
                }
            }
            return targets;
        }

        internal static void Hit(BattleBase battle, Hero2 invoker, IEnumerable<SkillEffect> effects, IEnumerable<Hero2> targets, int sourceId)
        {
            foreach (Hero2 hero in targets)
            {
                foreach (SkillEffect effect in effects.Where(e => e != null))
                {
                    battle.LogicEffectProcessor.Enqueue(effect.CloneFor(invoker, hero, sourceId));
                }
            }
        }

        internal static IEnumerable<SkillEffect> OnHit(SkillState skill)
        {
            SkillEffect2 effects;
            // An empty sequence when the skill has no OnHit entry.
            return skill.EffectTable.TryGetValue(SkillEventTypes.OnHit, out effects) ? effects.LogicEffects : Enumerable.Empty<SkillEffect>();
        }
    }

    public partial class TrapBattleObject
    {
        /// <summary>
        /// After its set delay the trap springs on the first enemies in its radius.
        /// </summary>
        public override void Activate(BattleBase battle)
        {
            this.FrameCount++;
            // With a delay of 3, frames 1 and 2 wait and checks start on frame 3.
            if (this.FrameCount < this._setDelay)
            {
                return;
            }
            // No lastHit and period 0: every enemy in range each frame.
            List<Hero2> targets = GroundObjectHits.Targets(battle, this, this._triggerRadius, null, 0);
            if (targets.Count == 0)
            {
                return;
            }
            GroundObjectHits.Hit(battle, this.Invoker, GroundObjectHits.OnHit(this.ctx), targets, this.SkillId);
            if (this._destroyOnTrigger)
            {
                // Duration is capped at the frames already counted; without this flag the trap
                // fires on every frame an enemy is in range.
                this.Duration = this.FrameCount;
            }
        }
    }

    public partial class PeriodicTrapBattleObject
    {
        public override void Activate(BattleBase battle)
        {
            this.FrameCount++;
            if (this.FrameCount < this._setDelay)
            {
                return;
            }
            // Each hero is hit again only after _checkPeriod frames since its last hit.
            List<Hero2> targets = GroundObjectHits.Targets(battle, this, this._triggerRadius, this._lastHitTime, this._checkPeriod);
            GroundObjectHits.Hit(battle, this.Invoker, GroundObjectHits.OnHit(this.ctx), targets, this.SkillId);
        }
    }

    public partial class CardBattleObject
    {
        public override void Activate(BattleBase battle)
        {
            this.FrameCount++;
            // There is no set delay; the radius, period and effects all come from the ability, not
            // from the skill's OnHit table.
            List<Hero2> targets = GroundObjectHits.Targets(battle, this, this._ability.Radius, this._lastHitTime, this._ability.CheckPeriod);
            GroundObjectHits.Hit(battle, this.Invoker, this._ability.LogicEffects, targets, this.SkillId);
        }
    }
}
