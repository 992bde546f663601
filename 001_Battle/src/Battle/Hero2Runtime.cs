/*
 * Runs a hero through each logic frame and carries out its choices. UpdateFrame first ticks
 * statuses, the target lock, stat changes and cooldowns. It then either advances a cast in
 * progress or decides anew: stand stunned, idle without a target, flee when hurt and threatened,
 * carry out a queued command, start the highest-priority ready skill, or move. StartSkill and
 * ContinueSkill step a skill action through its frames, and ApplySkillEvent either launches a
 * projectile or area or clones the event's effects onto the battle's effect queue, one copy per
 * target. TakeDamage and GainLife change hit points and handle death.
 */
namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Actions;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;
    using VALMEBEX.GameLogic.Logic;

    // A hero's part of the frame loop: statuses and cooldowns count down, the AI picks a target,
    // then the hero flees, casts the first ready skill in range, or closes in.
    public partial class Hero2
    {
        /// <summary>
        /// Holds one entry per learned slot, set in LearnSkill; ReadySkill and StartSkill index it
        /// directly and rely on that.
        /// </summary>
        private readonly Dictionary<SkillSlots, int> cooldowns = new Dictionary<SkillSlots, int>();
        /// <summary>
        /// Maps each learned slot to the behaviour key under which its action is stored in
        /// this.behaviors.
        /// </summary>
        private readonly Dictionary<SkillSlots, BehaviorTypes> slotBehaviors = new Dictionary<SkillSlots, BehaviorTypes>();
        /// <summary>
        /// None when no cast is running; while it is set, UpdateFrame does nothing but advance that
        /// cast.
        /// </summary>
        private SkillSlots castingSlot;
        /// <summary>
        /// The queued move command being carried out, or None; it lasts across frames until
        /// RunCommand casts it or drops it.
        /// </summary>
        private BehaviorTypes commanded;
        /// <summary>
        /// Counts how many hit frames of the current cast have fired.
        /// </summary>
        private int castingHitIndex;

        /// <summary>
        /// The hero class for a hero: the AI profile named after the hero ("Titan" plays TitanAi),
        /// else a plain Hero2.
        /// </summary>
        public static Hero2 Create(int heroId, HeroStats stat, HeroData data)
        {
            if (data != null && !string.IsNullOrEmpty(data.Name))
            {
                // Spaces are removed from the name, so "Stone Giant" looks for Battle.StoneGiantAi
                // in this assembly. The type must derive from Hero2 and have a constructor taking
                // (int, HeroStats); Activator throws if it has none.
                Type aiType = typeof(Hero2).Assembly.GetType("Battle." + data.Name.Replace(" ", string.Empty) + "Ai");
                if (aiType != null && typeof(Hero2).IsAssignableFrom(aiType))
                {
                    return (Hero2)Activator.CreateInstance(aiType, heroId, stat);
                }
            }
            return new Hero2(heroId, stat);
        }

        public TeamSide Side { get; internal set; }

        public bool IsDead
        {
            // && binds tighter than ||: a hero is dead when it has the Dead status, or when its
            // hit points are at or below 0 while IsValid.
            get { return this.HasStatus(HeroStatus.Dead) || this.hitPoint <= 0 && this.IsValid; }
        }

        /// <summary>
        /// A token (summoned) hero whose summoner is gone is on its way out.
        /// </summary>
        public bool Dyingable
        {
            get { return this.Token && !this.IsActionable; }
        }

        public Circle BaseCollider
        {
            get { return this.BodyCircle; }
        }

        public bool HasStatus(HeroStatus status)
        {
            return this.statusManager.Has(status);
        }

        public void AddStatus(HeroStatus status, int duration)
        {
            this.statusManager.Add(status, duration);
        }

        /// <summary>
        /// The AI preset of a profile; SetProperty in the profile constructors writes both the
        /// default and the current value.
        /// </summary>
        protected void SetProperty(AIProperty property, float value)
        {
            this.defaultAIProperties[property] = value;
            this.aiProperties[property] = value;
        }

        public float GetAIProperty(AIProperty property)
        {
            float value;
            // Unset properties read as 0, which switches off every behaviour that needs a positive
            // value: fleeing, chasing weak enemies and the defensive hold.
            return this.aiProperties.TryGetValue(property, out value) ? value : 0f;
        }

        private void AttachTarget(Hero2 target)
        {
            // No event is raised for a null target.
            if (target != null && this.targetChanged != null)
            {
                this.targetChanged(this, new TargetChangedEventArgs(this.EntityId, target.EntityId));
            }
        }

        private void DetachTarget(Hero2 target)
        {
        }

        private void InitializeSkin(int defaultSkinId)
        {
            this.DefaultSkinId = defaultSkinId;
        }

        public void EquipSkin(SkinLoadout skin)
        {
            this.equipment.SetSkin(skin);
        }

        public bool TryGetRune(RuneSlot slot, out RuneStat rune)
        {
            return this.equipment.TryGetRune(slot, out rune);
        }

        private void OnMoved(MoveEventArgs e)
        {
            if (this.moved != null)
            {
                this.moved(this, e);
            }
        }

        private void OnStatChanged(object sender, StatChangedEventArgs e)
        {
            this.MovingEntity.MaxSpeed = this.CurrentStat.MaxSpeed;
            if (this.statChanged != null)
            {
                this.statChanged(this, e);
            }
        }

        private void OnDestinationChanged(DestinationChangedEventArgs e)
        {
            if (this.destinationChanged != null)
            {
                this.destinationChanged(this, e);
            }
        }

        internal void LearnSkill(SkillSlots slot, SkillState skill, HeroSkillActionData action)
        {
            this.skillBook.Skills[slot] = skill;
            // A newly learned skill starts on its StartCoolTime instead of being ready at once.
            this.cooldowns[slot] = skill.StartCoolTime;
            BehaviorTypes behavior = SlotBehavior(slot);
            this.slotBehaviors[slot] = behavior;
            if (slot == VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack)
            {
                skill.MarkNormalAttack();
            }
            // The action is stored under the slot's behaviour key; StartSkill and ContinueSkill
            // find it again through slotBehaviors.
            this.behaviors[behavior] = new BasicSkillAction(this, skill, action.ActionFrames);
        }

        private static BehaviorTypes SlotBehavior(SkillSlots slot)
        {
            switch (slot)
            {
                case VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack: return BehaviorTypes.NormalAttack01;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active01: return BehaviorTypes.UseSkill_01;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active02: return BehaviorTypes.UseSkill_02;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active03: return BehaviorTypes.UseSkill_03;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active04: return BehaviorTypes.UseSkill_04;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active05: return BehaviorTypes.UseSkill_05;
                case VALMEBEX.GameLogic.Character.SkillSlots.Active06: return BehaviorTypes.UseSkill_06;
                case VALMEBEX.GameLogic.Character.SkillSlots.Ultimate: return BehaviorTypes.UseSkill_Ult;
            }
            // Any other slot gets None.
            return BehaviorTypes.None;
        }

        internal void AimAt(Hero2 target)
        {
            this.Target = target;
        }

        internal void LockTarget(Hero2 target, int duration)
        {
            // The tracker keeps the lock for the duration, and Target is also set now instead of
            // waiting for ChooseTarget.
            this.targetTracker.Lock(target, duration);
            this.Target = target;
        }

        private static bool IsSilencing(HeroStatus status)
        {
            // These statuses stop all decisions; Silence is not among them and only blocks skills,
            // in ReadySkill.
            return status == HeroStatus.Stunned || status == HeroStatus.Stoned || status == HeroStatus.Stasis
                || status == HeroStatus.Suppressed || status == HeroStatus.Airborn || status == HeroStatus.Knockback
                || status == HeroStatus.Pulling;
        }

        /// <summary>
        /// One logic frame of this hero.
        /// </summary>
        internal void UpdateFrame(int frame)
        {
            // Dead or invalid heroes are frozen, so their statuses and cooldowns don't count down.
            if (this.IsDead || !this.IsValid)
            {
                return;
            }
            this.statusManager.Tick();
            this.targetTracker.Tick();
            this.TickStats();
            // The keys are copied first, because writing dictionary values while enumerating its
            // Keys can invalidate the enumerator. Cooldowns stop at 0.
            foreach (SkillSlots slot in this.cooldowns.Keys.ToList())
            {
                if (this.cooldowns[slot] > 0)
                {
                    this.cooldowns[slot]--;
                }
            }
            if (this.updated != null)
            {
                this.updated(this, EventArgs.Empty);
            }

            // An ongoing cast is handled before the silencing check, so a hero stunned mid-cast
            // still finishes the cast.
            if (this.castingSlot != VALMEBEX.GameLogic.Character.SkillSlots.None)
            {
                this.ContinueSkill();
                return;
            }
            if (this.statusManager.AllStatuses.Any(IsSilencing))
            {
                this.ChangeBehavior(BehaviorTypes.Stunned);
                return;
            }

            // The target is chosen again on every free frame, though ChooseTarget keeps a living
            // enemy target.
            this.Target = this.ChooseTarget();
            if (this.Target == null)
            {
                this.ChangeBehavior(BehaviorTypes.Idle);
                return;
            }

            Hero2 threat = this.NearestEnemy();
            float evadeRate = this.GetAIProperty(AIProperty.EvadeHPRate);
            // Fleeing needs all of these: no DoNotEvade order, a positive EvadeHPRate, a hit point
            // share below it, and the nearest enemy closer than ThreatDistance.
            if (this.Order != HeroOrder.DoNotEvade && evadeRate > 0 && this.HitPointRatio < evadeRate && threat != null
                && this.DistanceTo(threat) < this.GetAIProperty(AIProperty.ThreatDistance))
            {
                // The point is the threat mirrored through the hero: a hero at (1, 0) and a threat
                // at (3, 0) give (-1, 0), straight away from the threat.
                this.MoveTowards(this.Position - threat.Position + this.Position, BehaviorTypes.Flee);
                return;
            }

            // A new command is taken only after the previous one is done.
            if (this.commanded == BehaviorTypes.None && this.MoveCommandQueue.Count > 0)
            {
                this.commanded = this.MoveCommandQueue.Dequeue();
            }
            if (this.commanded != BehaviorTypes.None)
            {
                this.RunCommand();
                return;
            }

            SkillSlots ready = this.ReadySkill(this.Target);
            if (ready != VALMEBEX.GameLogic.Character.SkillSlots.None)
            {
                this.StartSkill(ready);
                return;
            }
            // With a Defensive order and a positive ThreatDistance, the hero holds still rather
            // than chase a target farther away than that.
            if (this.Order == HeroOrder.Defensive && this.GetAIProperty(AIProperty.ThreatDistance) > 0
                && this.DistanceTo(this.Target) > this.GetAIProperty(AIProperty.ThreatDistance))
            {
                this.ChangeBehavior(BehaviorTypes.Idle);
                return;
            }
            SkillState normalAttack;
            if (this.skillBook.Skills.TryGetValue(VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack, out normalAttack) && this.DistanceTo(this.Target) <= normalAttack.Range)
            {
                // In reach: the hero waits for its next attack where it stands.
                this.ChangeBehavior(BehaviorTypes.Idle);
                return;
            }
            // Without a normal attack, or when out of its range, the hero walks to the target.
            this.MoveTowards(this.Target.Position, BehaviorTypes.Seek);
        }

        /// <summary>
        /// A commanded skill is cast as soon as its target is in range, cool time or not; until
        /// then the hero closes in. A behaviour the hero has no skill for is dropped.
        /// </summary>
        private void RunCommand()
        {
            SkillSlots slot = this.slotBehaviors.FirstOrDefault(p => p.Value == this.commanded).Key;
            SkillState skill;
            if (slot == VALMEBEX.GameLogic.Character.SkillSlots.None || !this.skillBook.Skills.TryGetValue(slot, out skill))
            {
                this.commanded = BehaviorTypes.None;
                this.ChangeBehavior(BehaviorTypes.Idle);
                return;
            }
            // Skills whose target side has no enemy bit need no range check.
            bool selfCast = (skill.TargetSide & (TargetSide.Enemy | TargetSide.Enemy_TeamInvoker)) == 0;
            if (selfCast || this.DistanceTo(this.Target) <= skill.Range)
            {
                this.commanded = BehaviorTypes.None;
                this.StartSkill(slot);
                return;
            }
            this.MoveTowards(this.Target.Position, BehaviorTypes.Seek);
        }

        private void ChangeBehavior(BehaviorTypes behavior)
        {
            // Repeated calls with the same behaviour raise no event.
            if (this.CurrentBehavior == behavior)
            {
                return;
            }
            this.CurrentBehavior = behavior;
            if (this.behaviorChanged != null)
            {
                this.behaviorChanged(this, new BehaviorEventArgs { EntityId = this.EntityId, MyPosition = this.Position, Behavior = behavior });
            }
        }

        internal float DistanceTo(Hero2 other)
        {
            // The gap between the bodies, not between their centres: centres 5 apart with radii 1
            // and 0.5 give 3.5, and overlapping bodies give a negative value.
            return (other.Position - this.Position).magnitude - this.BodyRadius - other.BodyRadius;
        }

        private IEnumerable<Hero2> Enemies
        {
            // Untargetable enemies are left out of every choice built on this list: the nearest
            // enemy, the weak enemy and area hits.
            get { return this.battle.GetOpponent(this.Side).ActiveMembers.Where(h => !h.HasStatus(HeroStatus.Untargetable)); }
        }

        private Hero2 NearestEnemy()
        {
            // Ties in distance go to the lower EntityId, so the choice doesn't depend on list
            // order.
            return this.Enemies.OrderBy(this.DistanceTo).ThenBy(h => h.EntityId).FirstOrDefault();
        }

        /// <summary>
        /// A target the player locked stays while it lives; a taunt forces the taunter; otherwise
        /// the hero keeps a living target, or picks an enemy at or below ChaseHPRate, or the nearest.
        /// </summary>
        private Hero2 ChooseTarget()
        {
            Hero2 locked = this.targetTracker.PlayerTarget;
            if (locked != null && !locked.IsDead)
            {
                return locked;
            }
            // The side check drops a target that is on this hero's own side.
            if (this.Target != null && !this.Target.IsDead && this.Target.Side != this.Side)
            {
                return this.Target;
            }
            float chaseRate = this.GetAIProperty(AIProperty.ChaseHPRate);
            if (chaseRate > 0)
            {
                // Among enemies at or below the rate, the nearest wins, with the same EntityId
                // tie-break.
                Hero2 weak = this.Enemies.Where(h => h.HitPointRatio <= chaseRate).OrderBy(this.DistanceTo).ThenBy(h => h.EntityId).FirstOrDefault();
                if (weak != null)
                {
                    return weak;
                }
            }
            return this.NearestEnemy();
        }

        private SkillSlots ReadySkill(Hero2 target)
        {
            // Priority runs from the Ultimate down to the normal attack, so a ready ultimate in
            // range always comes first.
            SkillSlots[] order =
            {
                VALMEBEX.GameLogic.Character.SkillSlots.Ultimate, VALMEBEX.GameLogic.Character.SkillSlots.Active06, VALMEBEX.GameLogic.Character.SkillSlots.Active05, VALMEBEX.GameLogic.Character.SkillSlots.Active04,
                VALMEBEX.GameLogic.Character.SkillSlots.Active03, VALMEBEX.GameLogic.Character.SkillSlots.Active02, VALMEBEX.GameLogic.Character.SkillSlots.Active01, VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack,
            };
            float distance = this.DistanceTo(target);
            foreach (SkillSlots slot in order)
            {
                SkillState skill;
                // TryGetValue runs first, so the cooldown lookup only happens for learned slots,
                // which always have an entry.
                if (!this.skillBook.Skills.TryGetValue(slot, out skill) || this.cooldowns[slot] > 0)
                {
                    continue;
                }
                // The normal attack is blocked by DisableNormalAttack or Blind, and every other
                // slot by Silence.
                if (slot == VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack ? this.HasStatus(HeroStatus.DisableNormalAttack) || this.HasStatus(HeroStatus.Blind) : this.HasStatus(HeroStatus.Silence))
                {
                    continue;
                }
                bool selfCast = (skill.TargetSide & (TargetSide.Enemy | TargetSide.Enemy_TeamInvoker)) == 0;
                // A skill out of range is skipped and the next one tried, so a long-range skill
                // can fire while a short-range one waits.
                if (selfCast || distance <= skill.Range)
                {
                    return slot;
                }
            }
            return VALMEBEX.GameLogic.Character.SkillSlots.None;
        }

        private void StartSkill(SkillSlots slot)
        {
            SkillState skill = this.skillBook.Skills[slot];
            ActionBase action = this.behaviors[this.slotBehaviors[slot]];
            action.Elapsed = 0;
            this.castingSlot = slot;
            this.castingHitIndex = 0;
            // The cooldown covers at least the action's length: a CoolTime of 30 with a 45-frame
            // action gives 45, so a skill can't restart before its action ends.
            this.cooldowns[slot] = Math.Max(skill.CoolTime, action.Duration);
            if (this.Target != null)
            {
                // The hero turns toward the target once, when the cast starts.
                this.Direction = this.Target.Position - this.Position;
            }
            this.ChangeBehavior(this.slotBehaviors[slot]);
            this.battle.OnSkillStarted(this, skill);
            if (this.skillStarted != null)
            {
                this.skillStarted(this, new SkillEventArgs(this.EntityId, skill.SkillId));
            }
            // OnStart effects apply on the starting frame, and ContinueSkill then counts that
            // frame too, so a hit frame of 1 hits on the frame the cast begins.
            this.ApplySkillEvent(skill, SkillEventTypes.OnStart);
            this.ContinueSkill();
        }

        /// <summary>
        /// The skill action runs its frames: its hit frames ("Hit1".."HitN", or "Hit") apply the
        /// OnHit effects, the "End" frame finishes it.
        /// </summary>
        private void ContinueSkill()
        {
            SkillState skill = this.skillBook.Skills[this.castingSlot];
            SkillAction action = (SkillAction)this.behaviors[this.slotBehaviors[this.castingSlot]];
            action.Elapsed++;
            int[] hits = action.HitFrames;
            // At most one hit fires per frame. With HitFrames {5, 12}, the first hit applies OnHit
            // at frame 5 and the second OnHit2 at frame 12; any later hit uses OnHit again.
            if (this.castingHitIndex < hits.Length && action.Elapsed >= hits[this.castingHitIndex])
            {
                this.castingHitIndex++;
                this.ApplySkillEvent(skill, this.castingHitIndex == 2 ? SkillEventTypes.OnHit2 : SkillEventTypes.OnHit);
            }
            if (action.Progress == ActionProgress.Finished)
            {
                // Hits not yet reached when the action finishes all fire now, each as OnHit,
                // before OnEnd.
                while (this.castingHitIndex < hits.Length)
                {
                    this.castingHitIndex++;
                    this.ApplySkillEvent(skill, SkillEventTypes.OnHit);
                }
                this.ApplySkillEvent(skill, SkillEventTypes.OnEnd);
                // Clearing the slot lets the next UpdateFrame make a new decision.
                this.castingSlot = VALMEBEX.GameLogic.Character.SkillSlots.None;
                this.ChangeBehavior(BehaviorTypes.Idle);
                if (this.skillFinished != null)
                {
                    this.skillFinished(this, new SkillEventArgs(this.EntityId, skill.SkillId));
                }
            }
        }

        /// <summary>
        /// Hands the effects of one skill event to the battle: enemy-side effects go to the target
        /// (or everyone within range of it, for an area skill), ally-side ones to the ally with the
        /// lowest hit point share, self-side ones to the hero.
        /// </summary>
        private void ApplySkillEvent(SkillState skill, SkillEventTypes eventType)
        {
            SkillEffect2 effects;
            if (!skill.EffectTable.TryGetValue(eventType, out effects))
            {
                return;
            }
            // Only hit events aimed at enemies can be handed to a projectile or an area; when
            // Launch takes one, no effect applies now.
            if (eventType != SkillEventTypes.OnStart && eventType != SkillEventTypes.OnEnd && (effects.TargetSide & TargetSide.Enemy) != 0 && this.Launch(skill))
            {
                return;
            }
            IEnumerable<Hero2> targets = this.SkillTargets(skill, effects.TargetSide);
            // The target set is fixed with ToList before anything is enqueued, and each logic
            // effect is cloned per target so that the copies don't share Invoker or Target.
            foreach (Hero2 target in targets.ToList())
            {
                foreach (SkillEffect effect in effects.LogicEffects)
                {
                    this.battle.LogicEffectProcessor.Enqueue(effect.CloneFor(this, target, skill.SkillId));
                }
            }
        }

        /// <summary>
        /// Projectile skills fire a projectile that carries the hit (homing on the target, or
        /// flying straight for non-target kinds); circle area skills leave an area at the target
        /// that hits on its own frames. Other skills hit at once.
        /// </summary>
        private bool Launch(SkillState skill)
        {
            if (this.Target == null || this.Target.IsDead)
            {
                return false;
            }
            ProjectileSkill2 projectile = skill as ProjectileSkill2;
            if (projectile != null && projectile.Speed > 0)
            {
                Vector2 toTarget = this.Target.Position - this.Position;
                SkillBase shot;
                // A non-target projectile needs a direction; with the target on top of the hero
                // the offset can't be normalised, so a targeted shot is used instead.
                if (projectile.ProjectileType == VALMEBEX.GameLogic.Skills.ProjectileTypes.NontargetProjectile && toTarget.sqrMagnitude > 1e-6f)
                {
                    shot = new ProjectileSkill(this, projectile, toTarget.normalized, this.Position);
                }
                else
                {
                    shot = new TargetedSkill(this, this.Target, projectile, this.Position);
                }
                this.battle.Projectiles.Add(shot);
                return true;
            }
            AreaSkill area = skill as AreaSkill;
            // Only circles with a positive duration become area objects; other areas fall through
            // to an immediate hit.
            if (area != null && area.Shape == ShapeTypes.Circle && area.Duration > 0)
            {
                Vector2 at = area.PositionSource == PositionSourceTypes.Target ? this.Target.Position : this.Position;
                this.battle.EffectAreas.Add(CircleAreaObject.Create(area, this, at));
                return true;
            }
            return false;
        }

        private IEnumerable<Hero2> SkillTargets(SkillState skill, TargetSide side)
        {
            // Self takes precedence over any other bits in the same side value.
            if ((side & TargetSide.Self) != 0)
            {
                return new[] { this };
            }
            if ((side & TargetSide.Enemy) != 0)
            {
                if (this.Target == null || this.Target.IsDead)
                {
                    return Enumerable.Empty<Hero2>();
                }
                if (skill.AreaRadius > 0)
                {
                    Circle area = new Circle(this.Target.Position, skill.AreaRadius);
                    // An area around the target hits every targetable enemy whose body overlaps
                    // it.
                    return this.Enemies.Where(h => area.Intersects(h.BodyCircle));
                }
                return new[] { this.Target };
            }
            Team team = this.battle.GetTeam(this.Side);
            if (skill.AreaRadius > 0)
            {
                Circle area = new Circle(this.Position, skill.AreaRadius);
                // An ally area is centred on the hero itself.
                return team.ActiveMembers.Where(h => area.Intersects(h.BodyCircle));
            }
            // A single ally is the one with the lowest hit point share, ties broken by EntityId;
            // Ally_ExceptSelf leaves the hero out, otherwise it may pick itself.
            Hero2 ally = team.ActiveMembers.Where(h => (side & TargetSide.Ally_ExceptSelf) == 0 || h != this)
                .OrderBy(h => h.HitPointRatio).ThenBy(h => h.EntityId).FirstOrDefault();
            return ally == null ? Enumerable.Empty<Hero2>() : new[] { ally };
        }

        /// <summary>
        /// Steps toward a point at the hero's speed, turning as fast as its rotation allows, and
        /// stays inside the battleground.
        /// </summary>
        private void MoveTowards(Vector2 point, BehaviorTypes behavior)
        {
            this.ChangeBehavior(behavior);
            Vector2 offset = point - this.Position;
            if (offset.sqrMagnitude < 1e-6f)
            {
                // Already at the point: the behaviour is set, but nothing moves and Destination is
                // not updated.
                return;
            }
            this.Destination = point;
            if (this.MovingEntity.EnableSetDirection)
            {
                this.Direction = offset;
            }
            // Entangled heroes still turn and record a destination but don't move.
            if (this.HasStatus(HeroStatus.Entangle))
            {
                return;
            }
            // The step is the speed per frame, capped by the remaining distance so the hero never
            // overshoots: a speed of 3 at 30 frames per second moves 0.1 a frame.
            float step = Math.Min(this.MoveSpeed / this.battle.GameTime.FramePerSecond, offset.magnitude);
            Vector2 next = this.Position + step * offset.normalized;
            // The ground is centred on the origin; the half extents are reduced by the body radius
            // so that the whole body stays inside.
            float halfWidth = this.battle.GroundWidth / 2 - this.BodyRadius;
            float halfHeight = this.battle.GroundHeight / 2 - this.BodyRadius;
            next = new Vector2(Mathf.Clamp(next.x, -halfWidth, halfWidth), Mathf.Clamp(next.y, -halfHeight, halfHeight));
            if (this.Blocked(next))
            {
                // Blocked: the hero sidesteps (left first, then right) around the body in its way.
                Vector2 side = step * AngleConverter.Perpendicular(offset.normalized);
                if (!this.Blocked(this.Position + side))
                {
                    next = this.Position + side;
                }
                else if (!this.Blocked(this.Position - side))
                {
                    next = this.Position - side;
                }
                else
                {
                    // Blocked on all three tries, the hero stands still this frame.
                    this.Velocity = Vector2.zero;
                    return;
                }
                // The sidestep is clamped again, since it was built from the current position
                // rather than the clamped one.
                next = new Vector2(Mathf.Clamp(next.x, -halfWidth, halfWidth), Mathf.Clamp(next.y, -halfHeight, halfHeight));
            }
            this.Velocity = next - this.Position;
            this.Position = next;
        }

        /// <summary>
        /// Bodies don't pass through each other: a step that brings this hero closer to a living
        /// hero it already touches is not taken.
        /// </summary>
        private bool Blocked(Vector2 next)
        {
            foreach (Hero2 other in this.battle.BodyEntities)
            {
                if (other == this)
                {
                    continue;
                }
                float contact = this.BodyRadius + other.BodyRadius;
                float after = (other.Position - next).magnitude;
                // Only moves that bring the hero closer to a body it overlaps count as blocked, so
                // overlapping heroes can still move apart.
                if (after < contact && after < (other.Position - this.Position).magnitude)
                {
                    return true;
                }
            }
            return false;
        }

        internal void RatePower()
        {
            this.powerStats = new PowerStats(this);
        }

        /// <summary>
        /// Takes damage; at 0 hit points the hero dies, and the killer is credited.
        /// </summary>
        internal void TakeDamage(long damage, Hero2 attacker)
        {
            if (this.IsDead)
            {
                return;
            }
            // Hit points are floored at 0.
            this.HitPoint = Math.Max(0, this.HitPoint - damage);
            if (this.HitPoint > 0)
            {
                return;
            }
            // ImmuneDead keeps the hero alive at 1 hit point.
            if (this.HasStatus(HeroStatus.ImmuneDead))
            {
                this.HitPoint = 1;
                return;
            }
            // Death is a permanent status that Hero2.RemoveStatus never removes, so IsDead stays
            // true whatever the hit points become. The cast and target are dropped, and the battle
            // is told before the died event is raised.
            this.statusManager.Add(HeroStatus.Dead, int.MaxValue);
            this.castingSlot = VALMEBEX.GameLogic.Character.SkillSlots.None;
            this.Target = null;
            this.ChangeBehavior(BehaviorTypes.Dead);
            this.battle.OnHeroDied(this, attacker);
            if (this.died != null)
            {
                this.died(this, new StatusChangedEventArgs(this.EntityId, HeroStatus.Dead));
            }
        }

        internal void GainLife(long amount)
        {
            if (this.IsDead)
            {
                return;
            }
            // Negative amounts count as 0, dead heroes get nothing, and hit points never go above
            // the maximum.
            this.HitPoint = Math.Min(this.MaxHitPoint, this.HitPoint + Math.Max(0, amount));
        }
    }

    public partial class Inventory
    {
        internal void SetSkin(SkinLoadout skin)
        {
            this.skin = skin;
        }

        internal bool TryGetRune(RuneSlot slot, out RuneStat rune)
        {
            return this.runes.TryGetValue(slot, out rune);
        }
    }

    public static class SkinFactory
    {
        public static SkinLoadout CreateDefault(int heroId)
        {
            return new SkinLoadout(heroId, HeroSetting.GetDefaultSkinId(heroId));
        }
    }
}
