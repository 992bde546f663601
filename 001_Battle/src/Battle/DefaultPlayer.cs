/*
 * Defines value records for battle events (skill effects, stat changes, buff keys, game-object
 * events, damage and kills), a snapshot of a played card, and two lists of int-string pairs. Each
 * struct overrides Equals and GetHashCode over its own fields. Hashes start at zero, and each
 * field is mixed in by multiplying the running value by 397 and XORing in that field's hash, so
 * equal values always hash alike and can key hash-based collections. SkillEffectInfo and
 * DamageInfo also define an ordering, and GameObjectEvent can produce a mirrored copy. CardUsage
 * takes its data from CardEventArgs2 once, at construction, and exposes it only through getters.
 */
namespace Battle
{
    using VALMEBEX.GameLogic;

    using VALMEBEX.GameLogic.Character;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Identifies one skill effect by attacker, target, source, duration and effect type; equality
    /// and hashing use all five fields.
    /// </summary>
    public struct SkillEffectInfo : IComparable<SkillEffectInfo>, IEquatable<SkillEffectInfo>
    {
        public VALMEBEX.GameLogic.Logic.EntityId AttackerId { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId TargetId { get; set; }

        /// <summary>
        /// DefaultValue attributes only describe a default and do not set one, so a
        /// default-constructed struct still has SourceId 0 and Duration 0.
        /// </summary>
        [System.ComponentModel.DefaultValue(int.MinValue)]
        public int SourceId { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public int Duration { get; set; }

        public VALMEBEX.GameLogic.Skills.LogicEffectType Type { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is SkillEffectInfo && this.Equals((SkillEffectInfo)obj);
        }

        public override int GetHashCode()
        {
            // Worked step: starting from zero, the first line leaves hash equal to the attacker's
            // hash; if the running value were 2 and SourceId were 5, the next value would be 2 *
            // 397 = 794, XOR 5, which is 799.
            int hash = 0;
            hash = (hash * 397)^this.AttackerId.GetHashCode();
            hash = (hash * 397)^this.TargetId.GetHashCode();
            hash = (hash * 397)^this.SourceId;
            hash = (hash * 397)^this.Duration;
            hash = (hash * 397)^this.Type.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Orders by attacker, then target, then source id. Duration and Type are not compared, so
        /// two effects that differ only in those fields return 0 here while Equals reports them as
        /// different.
        /// </summary>
        public int CompareTo(SkillEffectInfo other)
        {
            int num = this.AttackerId.CompareTo(other.AttackerId);
            if (num != 0)
            {
                return num;
            }
            num = this.TargetId.CompareTo(other.TargetId);
            if (num != 0)
            {
                return num;
            }
            return this.SourceId.CompareTo(other.SourceId);
        }

        /// <summary>
        /// Entity ids are compared through the EntityId == operator. Every field must match for
        /// two effects to be equal.
        /// </summary>
        public bool Equals(SkillEffectInfo other)
        {
            return (this.AttackerId == other.AttackerId) && (this.TargetId == other.TargetId) && this.SourceId == other.SourceId && this.Duration == other.Duration && this.Type == other.Type;
        }
    }

    /// <summary>
    /// Records one stat change on an entity. It has no ordering, only equality and hashing over all
    /// four fields.
    /// </summary>
    public struct StatChangeInfo : IEquatable<StatChangeInfo>
    {
        public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }
        public HeroStatTypes StatType { get; set; }
        public float Amount { get; set; }
        public int SourceId { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is StatChangeInfo && this.Equals((StatChangeInfo)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.EntityId.GetHashCode();
            hash = (hash * 397)^this.StatType.GetHashCode();
            hash = (hash * 397)^this.Amount.GetHashCode();
            hash = (hash * 397)^this.SourceId.GetHashCode();
            return hash;
        }

        public bool Equals(StatChangeInfo other)
        {
            // Amount is a float and is compared exactly, so two amounts that differ by any
            // rounding are not equal.
            return (this.EntityId == other.EntityId) && this.StatType == other.StatType && this.Amount == other.Amount && this.SourceId == other.SourceId;
        }
    }

    /// <summary>
    /// Combines entity, stat type and buff type into a single composite key; equality and hash both
    /// cover exactly these three fields.
    /// </summary>
    public struct BuffStatKey : IEquatable<BuffStatKey>
    {
        public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }
        public HeroStatTypes StatType { get; set; }
        public VALMEBEX.GameLogic.Skills.BuffTypes BuffType { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is BuffStatKey && this.Equals((BuffStatKey)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.EntityId.GetHashCode();
            hash = (hash * 397)^this.StatType.GetHashCode();
            hash = (hash * 397)^this.BuffType.GetHashCode();
            return hash;
        }

        public bool Equals(BuffStatKey other)
        {
            return (this.EntityId == other.EntityId) && this.StatType == other.StatType && this.BuffType == other.BuffType;
        }
    }

    /// <summary>
    /// Captures the team side, card id, status and target lists of a card from the event arguments
    /// at the moment it is built.
    /// </summary>
    public class CardUsage
    {
        private List<VALMEBEX.GameLogic.Logic.EntityId> _targets;
        private List<VALMEBEX.GameLogic.Logic.EntityId> _frontAttackTargets;
        private VALMEBEX.GameLogic.Logic.TeamSide _usedTeam;
        private int _strategyCardId;
        private VALMEBEX.GameLogic.Cards.CardStatus _cardStatus;

        public CardUsage(CardEventArgs2 context)
        {
            // Rejects a null event before any of its members are read.
            if (context == null)
            {
                throw new System.ArgumentNullException("args");
            }
            UsedTeam = context.Card.OwnerTeamSide;
            StrategyCardId = context.Card.Id;
            CardStatus = context.CardStatus;

            // A null TargetIds leaves _targets null, so PrimaryEntityIds then returns null rather
            // than an empty sequence; SecondaryTargetIds is handled the same way below.
            if (context.Card.TargetIds != null)
            {
                // Copying into a new list keeps later changes to the card's own target collection
                // from reaching this snapshot.
                _targets = new List<VALMEBEX.GameLogic.Logic.EntityId>(context.Card.TargetIds);
            }
            if (context.Card.SecondaryTargetIds != null)
            {
                _frontAttackTargets = new List<VALMEBEX.GameLogic.Logic.EntityId>(context.Card.SecondaryTargetIds);
            }
        }

        public VALMEBEX.GameLogic.Logic.TeamSide UsedTeam
        {
            get { return _usedTeam; }
            private set { _usedTeam = value; }
        }

        public int StrategyCardId
        {
            get { return _strategyCardId; }
            private set { _strategyCardId = value; }
        }

        public VALMEBEX.GameLogic.Cards.CardStatus CardStatus
        {
            get { return _cardStatus; }
            private set { _cardStatus = value; }
        }

        /// <summary>
        /// Returns the stored list itself, typed as IEnumerable, so callers get read access without
        /// a further copy.
        /// </summary>
        public IEnumerable<VALMEBEX.GameLogic.Logic.EntityId> PrimaryEntityIds { get { return _targets; } }

        public IEnumerable<VALMEBEX.GameLogic.Logic.EntityId> SecondaryEntityIds { get { return _frontAttackTargets; } }
    }


    /// <summary>
    /// Describes an event on a game object, including who invoked it, its target, its source and
    /// its 2D position and direction.
    /// </summary>
    public struct GameObjectEvent : IMirrorable<GameObjectEvent>, IEquatable<GameObjectEvent>
    {
        public VALMEBEX.GameLogic.Replay.GameObjectType GameObjectType { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId InvokerId { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId TargetId { get; set; }
        public int SourceId { get; set; }
        public UnityEngine.Vector2 Direction { get; set; }
        public UnityEngine.Vector2 Position { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is GameObjectEvent && this.Equals((GameObjectEvent)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.GameObjectType.GetHashCode();
            hash = (hash * 397)^this.EntityId.GetHashCode();
            hash = (hash * 397)^this.InvokerId.GetHashCode();
            hash = (hash * 397)^this.TargetId.GetHashCode();
            hash = (hash * 397)^this.SourceId.GetHashCode();
            hash = (hash * 397)^this.Position.GetHashCode();
            hash = (hash * 397)^this.Direction.GetHashCode();
            return hash;
        }

        public bool Equals(GameObjectEvent other)
        {
            return
                this.GameObjectType == other.GameObjectType &&
                (this.EntityId == other.EntityId) &&
                (this.InvokerId == other.InvokerId) &&
                (this.EntityId == other.EntityId) &&
                (this.TargetId == other.TargetId) &&
                this.SourceId == other.SourceId &&
                this.Position == other.Position &&
                this.Direction == other.Direction;
        }

        /// <summary>
        /// Returns a copy in which only Position and Direction pass through MathHelper.Mirror;
        /// type, ids and source are kept unchanged.
        /// </summary>
        public GameObjectEvent Mirror()
        {
            // Assigning a struct copies it, so changing the copy leaves this instance untouched.
            GameObjectEvent mirrored = this;
            mirrored.Position = VALMEBEX.Core.NMath.MathHelper.Mirror(this.Position);
            mirrored.Direction = VALMEBEX.Core.NMath.MathHelper.Mirror(this.Direction);
            return mirrored;
        }
    }

    /// <summary>
    /// Holds the object type and entity id pair also carried by GameObjectEvent; hashing and
    /// equality use just these two fields.
    /// </summary>
    public struct GameObjectKey : IEquatable<GameObjectKey>
    {
        public VALMEBEX.GameLogic.Replay.GameObjectType GameObjectType { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is GameObjectKey && this.Equals((GameObjectKey)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.GameObjectType.GetHashCode();
            hash = (hash * 397)^this.EntityId.GetHashCode();
            return hash;
        }

        public bool Equals(GameObjectKey other)
        {
            return this.GameObjectType == other.GameObjectType && (this.EntityId == other.EntityId);
        }
    }

    /// <summary>
    /// Records one damage result on an entity, with flags for critical, evaded, immune and ranged
    /// hits and the damage type.
    /// </summary>
    public struct DamageInfo : IComparable<DamageInfo>, IEquatable<DamageInfo>
    {
        public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public int SourceId { get; set; }

        [System.ComponentModel.DefaultValue(0L)]
        public long Amount { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsCritical { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsEvaded { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsImmune { get; set; }

        public bool IsRanged { get; set; }

        public VALMEBEX.GameLogic.Skills.DamageTypes DamageType { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is DamageInfo && this.Equals((DamageInfo)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.EntityId.GetHashCode();
            hash = (hash * 397)^this.SourceId.GetHashCode();
            hash = (hash * 397)^this.Amount.GetHashCode();
            hash = (hash * 397)^this.IsCritical.GetHashCode();
            hash = (hash * 397)^this.IsEvaded.GetHashCode();
            hash = (hash * 397)^this.IsImmune.GetHashCode();
            hash = (hash * 397)^this.IsRanged.GetHashCode();
            hash = (hash * 397)^this.DamageType.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Compares field by field in declaration order: entity, source, amount, the four flags
        /// (false sorts before true) and then damage type. Example: with equal entity and source,
        /// an Amount of 10 sorts before 20. Because every field takes part, a result of 0 matches
        /// Equals.
        /// </summary>
        public int CompareTo(DamageInfo other)
        {
            int num = this.EntityId.CompareTo(other.EntityId);
            if (num != 0)
            {
                return num;
            }
            num = this.SourceId.CompareTo(other.SourceId);
            if (num != 0)
            {
                return num;
            }
            num = this.Amount.CompareTo(other.Amount);
            if (num != 0)
            {
                return num;
            }
            num = this.IsCritical.CompareTo(other.IsCritical);
            if (num != 0)
            {
                return num;
            }
            num = this.IsEvaded.CompareTo(other.IsEvaded);
            if (num != 0)
            {
                return num;
            }
            num = this.IsImmune.CompareTo(other.IsImmune);
            if (num != 0)
            {
                return num;
            }
            num = this.IsRanged.CompareTo(other.IsRanged);
            if (num != 0)
            {
                return num;
            }
            return this.DamageType.CompareTo(other.DamageType);
        }

        public bool Equals(DamageInfo other)
        {
            return (this.EntityId == other.EntityId) && this.SourceId == other.SourceId && this.Amount == other.Amount && this.IsCritical == other.IsCritical && this.IsEvaded == other.IsEvaded && this.IsImmune == other.IsImmune && this.IsRanged == other.IsRanged && this.DamageType == other.DamageType;
        }
    }

    /// <summary>
    /// Pairs a killer with the entity it killed; equality and hash use both ids.
    /// </summary>
    public struct KillInfo : IEquatable<KillInfo>
    {
        public VALMEBEX.GameLogic.Logic.EntityId KillerId { get; set; }
        public VALMEBEX.GameLogic.Logic.EntityId TargetId { get; set; }

        public override bool Equals(Object obj)
        {
            return obj is KillInfo && this.Equals((KillInfo)obj);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash = (hash * 397)^this.KillerId.GetHashCode();
            hash = (hash * 397)^this.TargetId.GetHashCode();
            return hash;
        }

        public bool Equals(KillInfo other)
        {
            return (this.KillerId == other.KillerId) && (this.TargetId == other.TargetId);
        }
    }

    /// <summary>
    /// Plain ordered list of int-string pairs; it allows duplicate keys and offers no lookup by
    /// key.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class IntStringList : System.Collections.ObjectModel.Collection<System.Collections.Generic.KeyValuePair<int, string>>
    {
        public IntStringList()
        {
        }
    }

    /// <summary>
    /// Same storage as IntStringList, a Collection of int-string pairs with duplicates allowed.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class IntStringCollection : System.Collections.ObjectModel.Collection<System.Collections.Generic.KeyValuePair<int, string>>
    {
        public IntStringCollection()
        {

        }
    }
}
