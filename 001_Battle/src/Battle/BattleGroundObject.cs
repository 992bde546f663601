/*
 * Abstract base for objects that a hero's skill places on the battleground, holding the invoker,
 * the skill state, a position and a direction. The constructor gives each instance a fresh
 * battle-object entity id and a zero direction. Subclasses supply SkillId and
 * Activate(BattleBase), and may shorten Duration.
 */
using System;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;
using UnityEngine;

namespace Battle
{
    public abstract class BattleGroundObject
    {
        internal SkillState ctx;

        internal int FrameCount;

        public int Duration { get; set; }

        public event EventHandler<EventArgs> Expired;

        protected BattleGroundObject(Hero2 invoker, SkillState skill, Vector2 position)
        {
            EntityId = EntityTypeCounter.Instance.GenerateEntityId(BattleEntityType.BattleObject);
            Invoker = invoker;
            ctx = skill;
            Position = position;
            Direction = Vector2.zero;
            // Starts at int.MaxValue, so the object has no time limit until a subclass sets one;
            // the trap subclasses replace it with TrapDuration plus SetDelay.
            Duration = int.MaxValue;
        }

        public EntityId EntityId { get; private set; }

        public Hero2 Invoker { get; private set; }

        public Vector2 Position { get; set; }

        public Vector2 Direction { get; set; }

        public int ElapsedFrames => FrameCount;

        public abstract int SkillId { get; }

        public BattleGroundObjectTypes ObjectType { get; set; }

        public abstract void Activate(BattleBase battle);
    } // class
} // namespace
