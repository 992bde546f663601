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
        protected void SetDirection(Vector2 direction)
        {
            this.Direction = direction;
        }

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
        private static int bab(int heroId, int grade, int level)
        {
            unchecked
            {
                return ((heroId * 397) ^ grade) * 397 ^ level;
            }
        }
    }

    public partial class StatusAddedEventArgs
    {
        private void axg(EntityId id, HeroStatus status, int duration, EntityId invokerId, int sourceId, bool immune, bool resisted, float reduceRate, Vector2 dir, float distance, TransitionType transition)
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
            return side == TeamSide.Left ? TeamSide.Right : side == TeamSide.Right ? TeamSide.Left : side;
        }
    }

    public abstract partial class MessageBase
    {
        protected static MessageText NewStatisticsKey(string text)
        {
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
            this.drawPile.Push(card);
            if (this.cardMoved != null)
            {
                this.cardMoved(this, new CardEventArgs2(card.Status, card));
            }
        }
    }

    public sealed partial class SummonTracker
    {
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
            this.summons.RemoveWhere(s => s.Value.SummonerId == e.TargetId && !s.Value.IsIndependent);
        }
    }

    public abstract partial class BattleBase
    {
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
            point = Vector2.zero;
            Vector2 r = this.FromOriginToDest;
            Vector2 s = value.FromOriginToDest;
            float denominator = r.x * s.y - r.y * s.x;
            if (System.Math.Abs(denominator) < 1e-6f)
            {
                return false;
            }
            Vector2 q = value.Origin - this.Origin;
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
    using System.Linq;

    public partial class MatchRecord
    {
        /// <summary>
        /// Keeps the frame's placements: where each living hero stands, faces and how fast it moves.
        /// </summary>
        internal void Record(BattleBase battle, int frame)
        {
            FrameChanges changes = new FrameChanges(frame);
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
            this.currentFrame = changes;
            this.frames.Add(changes);
        }

        /// <summary>
        /// A turn battle's record starts from the set-up, at frame 0.
        /// </summary>
        internal void InitializeCommands(BattleBase battle)
        {
            this.frames.Clear();
            this.Record(battle, 0);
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
        internal static float cpi(SkinOptionData option, int enchantCount)
        {
            return option.OptionDefault + option.OptionEnchantIncrease * enchantCount;
        }
    }

    internal static class RuneTypeResolver
    {
        /// <summary>
        /// Attack runes raise damage, defence runes hit points and resistances, the rest are utility.
        /// </summary>
        internal static RuneType cpw(ItemStatType statType)
        {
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
            return this.items.TryGetValue(slot, out item) ? item : null;
        }
    }
}
