/*
 * Glue members that the battle runtime's partial classes call on each other, plus MatchRecord,
 * which turns a running battle into recorded frames. MatchRecord.Listen subscribes to battle and
 * hero events, writes what they report into a lazily created pending FrameChanges, and caches each
 * starting hero's behaviour, statuses and hit points. Record then closes that frame: it adds
 * placements, compares the cached state with the heroes' current state, diffs projectiles and
 * effect areas, and starts a new pending frame. InitializeCommands fixes the order: clear the
 * frames, listen, then record frame 0. The remaining members are small helpers for placement,
 * events, hashing, side mirroring, messages, card piles, summons, skill counts, segment crossing
 * and item and power values.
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
    using VALMEBEX.GameLogic.Logic;
    using VALMEBEX.GameLogic.Replay;

    // Small members the runtime's files call on each other.

    public partial class Hero2
    {
        /// <summary>
        /// Only Direction changes; Position and Destination stay as they were.
        /// </summary>
        protected void SetDirection(Vector2 direction)
        {
            this.Direction = direction;
        }

        /// <summary>
        /// Destination is set to the new position, so a placed hero has nowhere left to walk to;
        /// slot is stored as the hero's groupIndex.
        /// </summary>
        internal void PlaceAt(int slot, Vector2 position, Vector2 direction)
        {
            this.groupIndex = slot;
            this.Position = position;
            this.Direction = direction;
            this.Destination = position;
        }
    }

    public abstract partial class ActionBase
    {
        public event EventHandler<ActionStateEventArgs> StateChanged;

        /// <summary>
        /// Raises StateChanged with this action as the sender, and only when some handler is
        /// subscribed, so an action with no listeners does not throw.
        /// </summary>
        private void Changed(ActionStateEventArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }
    }

    public partial class HeroStats
    {
        /// <summary>
        /// Multiplication binds tighter than ^, so this is ((heroId*397)^grade)*397 then ^level.
        /// unchecked makes overflow wrap instead of throwing. For example, heroId 1, grade 2, level
        /// 3 gives 397^2 = 399, then 399*397 = 158403, then ^3 = 158400. Equal triples always hash
        /// alike; different triples can collide.
        /// </summary>
        private static int CombineHash(int heroId, int grade, int level)
        {
            unchecked
            {
                return ((heroId * 397) ^ grade) * 397 ^ level;
            }
        }
    }

    public partial class StatusAddedEventArgs
    {
        /// <summary>
        /// Copies each argument onto its property one to one; immune becomes HasImmune and resisted
        /// becomes HasResisted.
        /// </summary>
        private void Initialize(EntityId id, HeroStatus status, int duration, EntityId invokerId, int sourceId, bool immune, bool resisted, float reduceRate, Vector2 dir, float distance, TransitionType transition)
        {
            this.EntityId = id;
            this.Status = status;
            this.Duration = duration;
            this.InvokerId = invokerId;
            this.SourceId = sourceId;
            this.HasImmune = immune;
            this.HasResisted = resisted;
            this.ReduceRate = reduceRate;
            this.Direction = dir;
            this.Distance = distance;
            this.Transition = transition;
        }
    }

    public partial class BlankRecord
    {
        /// <summary>
        /// The team side as the opposing player sees it.
        /// </summary>
        public static TeamSide Mirror(TeamSide side)
        {
            // Left and Right swap; any other side value comes back unchanged.
            return side == TeamSide.Left ? TeamSide.Right : side == TeamSide.Right ? TeamSide.Left : side;
        }
    }

    public abstract partial class MessageBase
    {
        protected static MessageText NewStatisticsKey(string text)
        {
            // Each call builds a new MessageText from the given text.
            return new MessageText(text);
        }
    }

    public static class MessageFactory
    {
        /// <summary>
        /// The trigger message a card logs when it becomes castable: its trigger condition.
        /// </summary>
        public static SourcedMessage Create(BattleBase battle, TeamSide side, string condition)
        {
            // With a null or empty condition the text is the side's enum name alone; otherwise it
            // is "side:condition", so Left with condition "X" gives "Left:X".
            return new SourcedMessage(battle, string.IsNullOrEmpty(condition) ? side.ToString() : side + ":" + condition);
        }
    }

    public partial class CardPile
    {
        /// <summary>
        /// A card goes on the draw pile; CardMoved tells listeners.
        /// </summary>
        public void Add(Card card)
        {
            // The event args carry the card's Status as it is when it goes on the pile.
            this.drawPile.Push(card);
            // The event is raised only when a handler is subscribed.
            if (this.cardMoved != null)
            {
                this.cardMoved(this, new CardEventArgs2(card.Status, card));
            }
        }
    }

    public sealed partial class SummonTracker
    {
        /// <summary>
        /// Scans the records in order and returns the summoner of the first unexpired record for
        /// this summoned hero. It returns EntityId.Invalid when none matches or every match has
        /// expired.
        /// </summary>
        public EntityId GetSummonerId(EntityId summonedId)
        {
            foreach (var summon in this.summons)
            {
                if (summon.Value.SummonedHeroId == summonedId && !summon.IsExpired)
                {
                    return summon.Value.SummonerId;
                }
            }
            return EntityId.Invalid;
        }

        /// <summary>
        /// A summoner that is killed takes its dependent summons with it: their records end, so
        /// the summoned heroes stop acting (Hero2.IsActionable).
        /// </summary>
        private void OnDamageDealt(object sender, KillEventArgs e)
        {
            // Only records whose summoner is the killed target and that are not independent are
            // removed; independent summons keep their record.
            this.summons.RemoveWhere(s => s.Value.SummonerId == e.TargetId && !s.Value.IsIndependent);
        }
    }

    public abstract partial class BattleBase
    {
        /// <summary>
        /// Heroes with no battle stats are ignored. For others, TryGetValue leaves count at 0 for
        /// an unseen skill type, so the first start stores 1 and each later start adds one.
        /// </summary>
        internal void OnSkillStarted(Hero2 hero, SkillState skill)
        {
            HeroBattleStats stats = this.GetHeroStats(hero);
            if (stats == null)
            {
                return;
            }
            int count;
            stats.SkillUsage.TryGetValue(skill.SkillType, out count);
            stats.SkillUsage[skill.SkillType] = count + 1;
        }
    }
}

namespace VALMEBEX.Core.NMath
{
    using UnityEngine;

    public partial struct Line
    {
        /// <summary>
        /// Whether the two segments cross; point is where they do (zero when they don't).
        /// </summary>
        public bool Intersects(Line value, out Vector2 point)
        {
            // point is reset first so it is defined on every false return.
            point = Vector2.zero;
            Vector2 r = this.FromOriginToDest;
            Vector2 s = value.FromOriginToDest;
            // The denominator is the 2D cross product of the two directions. When it is near zero
            // (under 1e-6) the segments are parallel or collinear, and the method returns false
            // even if collinear segments overlap.
            float denominator = r.x * s.y - r.y * s.x;
            if (System.Math.Abs(denominator) < 1e-6f)
            {
                return false;
            }
            Vector2 q = value.Origin - this.Origin;
            // t and u are the fractions along this segment and along value; both must lie in
            // [0,1], endpoints included. Example: this runs (0,0)→(2,0) and value runs
            // (1,-1)→(1,1), so r=(2,0), s=(0,2), denominator 4, q=(1,-1), t=0.5, u=0.5,
            // point=(1,0).
            float t = (q.x * s.y - q.y * s.x) / denominator;
            float u = (q.x * r.y - q.y * r.x) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
            {
                return false;
            }
            point = this.Origin + t * r;
            return true;
        }
    }
}

namespace Battle
{
    using System.Collections.Generic;
    using System.Linq;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Logic;
    using VALMEBEX.GameLogic.Replay;
    using VALMEBEX.GameLogic.Skills;

    public partial class MatchRecord
    {
        // What the battle's events tell between two recorded frames, and what the view was last
        // told of each hero (behaviour, statuses, hit points) and of each flying object.
        private FrameChanges pending;
        private readonly Dictionary<EntityId, BehaviorTypes> behaviors = new Dictionary<EntityId, BehaviorTypes>();
        private readonly Dictionary<EntityId, HashSet<HeroStatus>> statuses = new Dictionary<EntityId, HashSet<HeroStatus>>();
        /// <summary>
        /// Record diffs only heroes that have an entry here, and entries are created only in
        /// Listen, so a hero that joins after Listen never gets behaviour, status or hit-point
        /// diffs.
        /// </summary>
        private readonly Dictionary<EntityId, long> hitPoints = new Dictionary<EntityId, long>();
        private readonly Dictionary<EntityId, GameObjectType> objects = new Dictionary<EntityId, GameObjectType>();

        private FrameChanges Pending
        {
            // Created on first use. Record sets the field back to null, so the next event after a
            // frame closes starts a fresh FrameChanges; its frame number is overwritten by Record.
            get { return this.pending ?? (this.pending = new FrameChanges(0)); }
        }

        /// <summary>
        /// The record listens to the battle from its set-up on: hits, kills, behaviours, targets,
        /// stat changes, effects and card uses go into the frame in which the battle raises them.
        /// </summary>
        internal void Listen(BattleBase battle)
        {
            // The HeroSummoned args are stored as a hit-point change with Damage negated, so a
            // Damage of 50 becomes Amount -50. Record later replays these amounts against its
            // cached hit points.
            battle.LogicEffectProcessor.HeroSummoned += (s, e) => this.Pending.HitPointChangeSnapshots.Add(new DamageInfo
            {
                EntityId = e.TargetId, SourceId = e.SkillId, Amount = -e.Damage, IsCritical = e.IsCritical,
                IsEvaded = e.IsEvaded, IsImmune = e.IsImmune, IsRanged = e.IsRanged, DamageType = e.DamageType,
            });
            battle.LogicEffectProcessor.EffectApplied += (s, e) => this.Pending.LogicEffectHitSnapshots.Add(new SkillEffectInfo
            {
                AttackerId = e.AttackerId, TargetId = e.TargetId, SourceId = e.SourceId, Duration = e.Duration, Type = e.Type,
            });
            // Each DamageDealt raise is stored as a KillInfo with the killer and target from its
            // args.
            battle.DamageDealt += (s, e) => this.Pending.KillSnapshots.Add(new KillInfo { KillerId = e.KillerId, TargetId = e.TargetId });
            battle.StrategyCardResolver.CardMoved += (s, e) => this.Pending.StrategyCardSnapshots.Add(new CardUsage(e));
            // Handlers and caches are attached only to heroes living at this point.
            foreach (Hero2 hero in battle.LivingEntities)
            {
                this.behaviors[hero.EntityId] = hero.CurrentBehavior;
                this.statuses[hero.EntityId] = new HashSet<HeroStatus>(hero.Statuses);
                this.hitPoints[hero.EntityId] = hero.HitPoint;
                if (hero.Target != null)
                {
                    // A target already held at set-up goes into the first pending frame, so frame
                    // 0 shows it without any event.
                    this.Pending.TargetChanges.Add(new TargetSnapshot { EntityId = hero.EntityId, TargetId = hero.Target.EntityId });
                }
                hero.BehaviorChanged += (s, e) =>
                {
                    // The cache is updated here so that Record's own behaviour diff does not
                    // report this change a second time.
                    this.behaviors[e.EntityId] = e.Behavior;
                    this.Pending.BehaviorChanges.Add(new BehaviorSnapshot { EntityId = e.EntityId, MyPosition = e.MyPosition, Behavior = e.Behavior, ActionState = e.ActionState });
                };
                hero.TargetChanged += (s, e) => this.Pending.TargetChanges.Add(new TargetSnapshot { EntityId = e.OwnerId, TargetId = e.TargetId });
                hero.StatChanged += (s, e) =>
                {
                    // Amount is the stat's current value after the change, read from the sender
                    // cast to Hero2, so the sender must be a Hero2. The buff entry is a Debuff for
                    // a negative e.Amount and a Buff otherwise, zero included.
                    this.Pending.StatChanges.Add(new StatChangeInfo { EntityId = e.EntityId, StatType = e.ChangedStat, Amount = ((Hero2)s).CurrentStat[e.ChangedStat], SourceId = e.SourceId });
                    this.Pending.BuffChanges.Add(new BuffStatKey { EntityId = e.EntityId, StatType = e.ChangedStat, BuffType = e.Amount < 0 ? BuffTypes.Debuff : BuffTypes.Buff });
                };
            }
        }

        /// <summary>
        /// Closes the frame: what its events told, each living hero's placement, and what changed
        /// on the heroes and the field without an event of its own (a behaviour a status forced,
        /// statuses, heals, projectiles and areas).
        /// </summary>
        internal void Record(BattleBase battle, int frame)
        {
            // The pending frame is taken and the field cleared before anything is added, so events
            // raised from here on belong to the next frame.
            FrameChanges changes = this.Pending;
            changes.Frame = frame;
            this.pending = null;
            // Every living, not dead hero gets a placement each frame, whether or not it moved;
            // speed is the length of its velocity.
            foreach (Hero2 hero in battle.LivingEntities.Where(h => !h.IsDead))
            {
                changes.PlacementChanges.Add(new PlacementChange
                {
                    EntityId = hero.EntityId,
                    Position = hero.Position,
                    Direction = hero.Direction,
                    CurrentSpeed = hero.Velocity.magnitude,
                });
            }
            foreach (Hero2 hero in battle.LivingEntities.Where(h => this.hitPoints.ContainsKey(h.EntityId)))
            {
                EntityId id = hero.EntityId;
                // This catches behaviour that changed without a BehaviorChanged event, for example
                // one a status forced. These entries carry no ActionState.
                if (this.behaviors[id] != hero.CurrentBehavior)
                {
                    this.behaviors[id] = hero.CurrentBehavior;
                    changes.BehaviorChanges.Add(new BehaviorSnapshot { EntityId = id, MyPosition = hero.Position, Behavior = hero.CurrentBehavior });
                }
                // The set differences both ways give added and removed statuses. A status held at
                // both frames is not reported again even if it was reapplied in between.
                HashSet<HeroStatus> now = new HashSet<HeroStatus>(hero.Statuses);
                foreach (HeroStatus status in now.Except(this.statuses[id]))
                {
                    changes.StatusAddedSnapshots.Add(new StatusAddedSnapshot { EntityId = id, Status = status });
                }
                foreach (HeroStatus status in this.statuses[id].Except(now))
                {
                    changes.StatusRemovedSnapshots.Add(new StatusRemovedSnapshot { EntityId = id, Status = status });
                }
                this.statuses[id] = now;
                // Hit points the hits don't account for (heals, life steal) come as one change.
                long shown = this.hitPoints[id];
                // Replays this frame's hits that were neither evaded nor immune, clamping to [0,
                // MaxHitPoint] at each step. For example, shown 100, a hit of -30 gives 70; if the
                // hero now has 90, an entry of +20 is added. Shown 10 with a hit of -30 clamps to
                // 0, not -20.
                foreach (DamageInfo hit in changes.HitPointChangeSnapshots.Where(d => d.EntityId == id && !d.IsEvaded && !d.IsImmune))
                {
                    shown = System.Math.Min(hero.MaxHitPoint, System.Math.Max(0, shown + hit.Amount));
                }
                if (shown != hero.HitPoint)
                {
                    // The extra entry is added after the loop, so it is not replayed itself.
                    changes.HitPointChangeSnapshots.Add(new DamageInfo { EntityId = id, Amount = hero.HitPoint - shown });
                }
                this.hitPoints[id] = hero.HitPoint;
            }
            // Each projectile and effect area present now becomes one entry; a projectile without
            // a target gets EntityId.Invalid, and every invoker must be non-null.
            var flying = battle.Projectiles.Select(p => new GameObjectEvent { GameObjectType = GameObjectType.Projectile, EntityId = p.EntityId, InvokerId = p.Invoker.EntityId, TargetId = p.Target == null ? EntityId.Invalid : p.Target.EntityId, SourceId = p.SkillId, Position = p.Position, Direction = p.Direction })
                .Concat(battle.EffectAreas.Select(a => new GameObjectEvent { GameObjectType = GameObjectType.EffectArea, EntityId = a.EntityId, InvokerId = a.Invoker.EntityId, TargetId = EntityId.Invalid, SourceId = a.SkillId, Position = a.Position, Direction = a.Direction })).ToList();
            // Only ids not seen before are reported as created; later movement of an existing
            // object is not recorded here.
            foreach (GameObjectEvent created in flying.Where(o => !this.objects.ContainsKey(o.EntityId)))
            {
                this.objects[created.EntityId] = created.GameObjectType;
                changes.GameObjectCreatedSnapshots.Add(created);
            }
            // ToList copies the matches first, so the dictionary can be changed inside the loop; a
            // removed object is reported with the type stored when it was created.
            foreach (var gone in this.objects.Where(o => !flying.Any(f => f.EntityId == o.Key)).ToList())
            {
                this.objects.Remove(gone.Key);
                changes.GameObjectRemovedSnapshots.Add(new GameObjectKey { GameObjectType = gone.Value, EntityId = gone.Key });
            }
            // The closed frame becomes the current one and is appended, so frames stay in the
            // order Record was called.
            this.currentFrame = changes;
            this.frames.Add(changes);
        }

        /// <summary>
        /// A turn battle's record starts from the set-up, at frame 0.
        /// </summary>
        internal void InitializeCommands(BattleBase battle)
        {
            // Listen runs before Record, so the set-up targets it queues land in frame 0 together
            // with the first placements.
            this.frames.Clear();
            this.Listen(battle);
            this.Record(battle, 0);
        }
    }

    public partial class CardPile
    {
        /// <summary>
        /// A card that took effect: CardMoved tells listeners.
        /// </summary>
        internal void Played(Card card)
        {
            // Unlike Add, this puts the card on no pile; it only raises cardMoved with the card's
            // current Status.
            if (this.cardMoved != null)
            {
                this.cardMoved(this, new CardEventArgs2(card.Status, card));
            }
        }
    }
}

namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;

    internal static class SkinOptionCalculator
    {
        /// <summary>
        /// A skin option's value: its default plus one enchant increase per enchant.
        /// </summary>
        internal static float Calculate(SkinOptionData option, int enchantCount)
        {
            // For example, a default of 10, an increase of 2.5 and 3 enchants give 17.5; 0
            // enchants give the default.
            return option.OptionDefault + option.OptionEnchantIncrease * enchantCount;
        }
    }

    internal static class RuneTypeResolver
    {
        /// <summary>
        /// Attack runes raise damage, defence runes hit points and resistances, the rest are utility.
        /// </summary>
        internal static RuneType Resolve(ItemStatType statType)
        {
            // Stats not listed here, including any added to ItemStatType later, fall through to
            // Utility.
            switch (statType)
            {
                case ItemStatType.None:
                    return RuneType.None;
                case ItemStatType.PhysicalAttackAbsolute:
                case ItemStatType.PhysicalAttackProportion:
                case ItemStatType.MagicAttackAbsolute:
                case ItemStatType.MagicAttackProportion:
                case ItemStatType.CriticalChanceAbsolute:
                case ItemStatType.CriticalPowerAbsolute:
                case ItemStatType.PhysicalPenetrationAbsolute:
                case ItemStatType.MagicPenetrationAbsolute:
                case ItemStatType.AttackSpeedProportion:
                case ItemStatType.AttackSpeedAbsolute:
                    return RuneType.Attack;
                case ItemStatType.MaxHitPointAbsolute:
                case ItemStatType.MaxHitPointProportion:
                case ItemStatType.ArmorAbsolute:
                case ItemStatType.ArmorProportion:
                case ItemStatType.MagicResistAbsolute:
                case ItemStatType.MagicResistProportion:
                case ItemStatType.EvadeChanceAbsolute:
                case ItemStatType.EvadeChanceProportion:
                    return RuneType.Defense;
            }
            return RuneType.Utility;
        }
    }

    public partial class PowerStats
    {
        /// <summary>
        /// The hero's ratings from its current stats: attack from its attacks and critical hits,
        /// defence from armour, resistance and evasion, hit points from its maximum.
        /// </summary>
        private void MergeOverride(Hero2 hero)
        {
            HeroStats stat = hero.CurrentStat;
            // The int casts truncate toward zero. TotalPower sums attack, defence and hit-point
            // power only; SkillPower is kept apart as a float.
            this.AttackPower = (int)((stat.PhysicalAttack + stat.MagicAttack) * (PowerMultipliers.fullMultiplier + stat.CriticalChance * stat.CriticalPower));
            this.DefencePower = (int)((stat.Armor + stat.MagicResist) * PowerMultipliers.reducedMultiplier * (PowerMultipliers.unitMultiplier + stat.EvadeChance));
            this.HitPointPower = (int)(stat.MaxHitPoint * PowerMultipliers.smallBonus);
            this.SkillPower = stat.MagicAttack * PowerMultipliers.minorBonus;
            this.TotalPower = this.AttackPower + this.DefencePower + this.HitPointPower;
        }
    }

    public partial class Inventory
    {
        public ItemInstance GetItem(ItemSlot slot)
        {
            ItemInstance item;
            // A slot with no item gives null rather than throwing.
            return this.items.TryGetValue(slot, out item) ? item : null;
        }
    }
}
