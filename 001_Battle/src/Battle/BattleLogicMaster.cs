/*
 * Holds the shared state of a battle simulation, along with the types that identify and report on
 * its entities. BattleBase keeps the arena, the two teams, the random source, the event bus, the
 * card pile, the summon tracker, and the collections of projectiles, areas and ground objects. Its
 * subclasses differ in which MatchRecord they expose and in what initialization they run after the
 * base constructor. Hero queries combine the left and right teams lazily, so they see team
 * contents at the time they are enumerated. EntityId packs an entity type and an instance number
 * into one int, which is compared and hashed by that int alone and travels through JSON as
 * hexadecimal text via the converter. The event-argument classes copy values out of a DamageEffect
 * or explicit arguments at construction and expose them read-only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Skills;
using Newtonsoft.Json;

namespace Battle
{
    public abstract partial class BattleBase
    {
        /// <summary>
        /// Backs BattleGround, which GroundWidth, GroundHeight and Walls read through on every
        /// access, so those three reflect whatever arena data this field holds at that moment.
        /// </summary>
        private BattleGroundData _battleGround;
        private MatchTypes _matchType;
        private MatchMetadata _metadata;
        internal IList<SkillBase> projectileList;
        internal IList<SkillArea> effectAreaList;
        internal IList<BattleGroundObject> battleGroundObjectList;

        public event EventHandler<GameStateEventArgs> BattleStarted;
        public event EventHandler<CardEventArgs> BattleEnded;
        public event EventHandler<CardTriggerEventArgs> TurnStarted;
        public event EventHandler<HeroSummonEventArgs> TurnEnded;
        public event EventHandler<HeroUnsummonEventArgs> SkillCast;
        public event EventHandler<KillEventArgs> DamageDealt;
        public event EventHandler<DeathEventArgs> DamageEvaded;
        public event EventHandler<SkillCastEventArgs> EffectApplied;
        public event EventHandler<GameObjectEventArgs> ProjectileLaunched;
        public event EventHandler<EventArgs> BattleTick;
   
        private string _name;
        private MatchResult _battleSummary;
        private GameStates _gameState;
        private GameTime _gameTime;
        private MersenneTwister _mersenneRandom;
        private BattleEventBus _logicEffectProcessor;
        private CardPile _strategyCardResolver;
        private SummonTracker _summonProcessor;
        private Team _leftTeam;
        private Team _rightTeam;
        private ICollection<SkillBase> _projectiles;
        private ICollection<SkillArea> _effectAreas;
        private ICollection<BattleGroundObject> _battleGroundObjects;
        private bool _engaged;

        public abstract MatchRecord Controller { get; }

        protected abstract void OnFrameUpdated(int frame);
        protected abstract void OnBattleInitialize();

        /// <summary>
        /// Rejects a null setting before any initialization, so every subclass constructor, which
        /// hands its setting here first, fails with ArgumentNullException before its own body runs.
        /// </summary>
        protected BattleBase(MatchSetting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

            // Runs before any derived constructor body, so subclass fields such as
            // TurnBattle._controller are still unassigned while Initialize executes.
            this.Initialize(setting);
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public MatchResult BattleSummary
        {
            get { return this._battleSummary; }
            protected set { this._battleSummary = value; }
        }

        public BattleGroundData BattleGround
        {
            get { return this._battleGround; }
        }

        public float GroundWidth
        {
            get { return this.BattleGround.Width; }
        }

        public float GroundHeight
        {
            get { return this.BattleGround.Height; }
        }

        public ICollection<Line> Walls
        {
            get { return this.BattleGround.Walls; }
        }

        public MatchTypes MatchType
        {
            get { return this._matchType; }
        }

        public MatchMetadata Metadata
        {
            get { return this._metadata; }
        }

        public GameStates GameState
        {
            get { return this._gameState; }
            protected set { this._gameState = value; }
        }

        public GameTime GameTime
        {
            get { return this._gameTime; }
            protected set { this._gameTime = value; }
        }

        public int CurrentFrame
        {
            get { return this.GameTime.CurrentFrame; }
        }

        public MersenneTwister MersenneRandom
        {
            get { return this._mersenneRandom; }
            protected set { this._mersenneRandom = value; }
        }

        public BattleEventBus LogicEffectProcessor
        {
            get { return this._logicEffectProcessor; }
            protected set { this._logicEffectProcessor = value; }
        }

        public CardPile StrategyCardResolver
        {
            get { return this._strategyCardResolver; }
            protected set { this._strategyCardResolver = value; }
        }

        public SummonTracker SummonProcessor
        {
            get { return this._summonProcessor; }
            protected set { this._summonProcessor = value; }
        }

        public Team LeftTeam
        {
            get { return this._leftTeam; }
            set { this._leftTeam = value; }
        }

        public Team RightTeam
        {
            get { return this._rightTeam; }
            set { this._rightTeam = value; }
        }

        /// <summary>
        /// Concat is deferred: the two Members collections are fetched now, but their contents are
        /// read on each enumeration. Only this query drops null slots; the ReadyMembers,
        /// ActiveMembers and ReserveMembers queries below pass entries through unchanged.
        /// </summary>
        public IEnumerable<Hero2> LivingEntities
        {
            get { return this.LeftTeam.Members.Concat(this.RightTeam.Members).Where(x => x != null); }
        }

        /// <summary>
        /// Ready members of both teams, left team first; BodyEntities and Entities below use
        /// ActiveMembers and ReserveMembers in the same left-then-right order.
        /// </summary>
        public IEnumerable<Hero2> ActiveEntities
        {
            get { return this.LeftTeam.ReadyMembers.Concat(this.RightTeam.ReadyMembers); }
        }

        public IEnumerable<Hero2> BodyEntities
        {
            get { return this.LeftTeam.ActiveMembers.Concat(this.RightTeam.ActiveMembers); }
        }

        public IEnumerable<Hero2> Entities
        {
            get { return this.LeftTeam.ReserveMembers.Concat(this.RightTeam.ReserveMembers); }
        }

        /// <summary>
        /// Yields the BaseCollider of each hero in BodyEntities, in the same order; the query is
        /// deferred, so the circles come from the heroes present when the result is enumerated.
        /// </summary>
        public IEnumerable<Circle> EntityCircles
        {
            get
            {
                var entities = this.BodyEntities;
                var circles = from x in entities
                              select x.BaseCollider;
                return circles;
            }
        }

        /// <summary>
        /// The private setter stops outside code from swapping the collection, but callers holding
        /// the ICollection can still add or remove items; EffectAreas and BattleGroundObjects
        /// behave the same way.
        /// </summary>
        public ICollection<SkillBase> Projectiles
        {
            get { return this._projectiles; }
            private set { this._projectiles = value; }
        }

        public ICollection<SkillArea> EffectAreas
        {
            get { return this._effectAreas; }
            private set { this._effectAreas = value; }
        }

        public ICollection<BattleGroundObject> BattleGroundObjects
        {
            get { return this._battleGroundObjects; }
            private set { this._battleGroundObjects = value; }
        }

        public bool Engaged
        {
            get { return this._engaged; }
            private set { this._engaged = value; }
        }

        /// <summary>
        /// A constant 10 returned on every read, not stored state.
        /// </summary>
        public float DefaultRadius
        {
            get { return 10f; }
        }

        /// <summary>
        /// Forwards the card pile's DrawPileCount, so the value is read from the pile at the time
        /// of each call.
        /// </summary>
        public int StrategyCardCount
        {
            get { return this.StrategyCardResolver.DrawPileCount; }
        }

        /// <summary>
        /// The recorded controls of a replay battle (DebugTools.DumpToFile writes them); null for other battles.
        /// </summary>
        public BattleControlReplay ReplayData
        {
            get
            {
                // The as cast yields null for every battle that is not a ReplayBattle, while
                // ChaseBattle, being a ReplayBattle subclass, also returns its Replay.
                ReplayBattle replayBattle = this as ReplayBattle;
                return replayBattle != null ? replayBattle.Replay : null;
            }
        }
    }

    public sealed partial class PlainBattle : BattleBase
    {
        /// <summary>
        /// Construction order is BattleBase(setting), which calls Initialize(setting), and then
        /// this parameterless Initialize overload.
        /// </summary>
        public PlainBattle(MatchSetting setting) : base(setting)
        {
            this.Initialize();
        }

        /// <summary>
        /// Returns no MatchRecord; EmptyBattle does the same, unlike ScriptedBattle, ReplayBattle
        /// and TurnBattle, which return their _controller field.
        /// </summary>
        public override MatchRecord Controller
        {
            get { return null; }
        }
    }

    public partial class ChaseBattle : ReplayBattle
    {
        /// <summary>
        /// Runs after the BattleBase initialization and ReplayBattle.InitializeReplay, so the match
        /// type check below happens only after the replay has already been set up from the same
        /// setting.
        /// </summary>
        public ChaseBattle(MatchSetting setting) : base(setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

            // Only a setting with MatchTypes.Chase is accepted; any other match type throws
            // InvalidOperationException, and the object is never returned to the caller.
            if (setting.MatchType != MatchTypes.Chase)
            {
                throw new InvalidOperationException();
            }

            // RetryImpl runs only when the metadata reports continue information; otherwise the
            // battle stays as the replay constructor left it.
            if (setting.Metadata.HasContinueInfo())
            {
                this.RetryImpl();
            }
        }
    }

    public sealed partial class EmptyBattle : BattleBase
    {
        /// <summary>
        /// Adds nothing past the base constructor, so the battle holds only what
        /// BattleBase.Initialize set up.
        /// </summary>
        public EmptyBattle(MatchSetting setting) : base(setting)
        {
        }

        public override MatchRecord Controller
        {
            get { return null; }
        }
    }

    public sealed partial class ScriptedBattle : BattleBase
    {
        private MatchRecord _controller;

        /// <summary>
        /// InitializeForRecording receives the same setting after the base initialization has
        /// completed.
        /// </summary>
        public ScriptedBattle(MatchSetting setting) : base(setting)
        {
            this.InitializeForRecording(setting);
        }

        public override MatchRecord Controller
        {
            get { return this._controller; }
        }
    }

    public partial class ReplayBattle : BattleBase
    {
        private MatchRecord _controller;
        private BattleControlReplay _replay;

        /// <summary>
        /// InitializeReplay runs after the base constructor with the same setting; a ChaseBattle
        /// constructor body runs after this one.
        /// </summary>
        public ReplayBattle(MatchSetting setting) : base(setting)
        {
            this.InitializeReplay(setting);
        }

        public override MatchRecord Controller
        {
            get { return this._controller; }
        }

        public BattleControlReplay Replay
        {
            get { return this._replay; }
        }
    }

    public sealed partial class TurnBattle : BattleBase
    {
        private MatchSetting _setting;
        /// <summary>
        /// Together with _pendingBehavior this decides HasPendingAction: the id must be nonzero and
        /// the behavior other than None.
        /// </summary>
        private int _pendingActionId;
        private int _pendingActionFrame;
        private BehaviorTypes _pendingBehavior;
        private int _actionIndex;
        private bool _actionQueued;
        /// <summary>
        /// Set to -1 by the constructor, a value below frame 0.
        /// </summary>
        private int _lastFrame;
        private MatchRecord _controller;

        public TurnBattle(MatchSetting setting) : base(setting)
        {
            this._setting = setting;
            this._lastFrame = -1;

            // Controller returns _controller, so the record must be assigned before
            // InitializeCommands is invoked on it; the call receives a battle whose base
            // initialization is already complete.
            this._controller = new MatchRecord(setting);
            this.Controller.InitializeCommands(this);
        }

        public override MatchRecord Controller
        {
            get { return this._controller; }
        }

        /// <summary>
        /// Example: id 7 with behavior None gives false, as does id 0 with any behavior; only a
        /// nonzero id paired with a behavior other than None gives true.
        /// </summary>
        public bool HasPendingAction
        {
            get { return this._pendingActionId != 0 && this._pendingBehavior != BehaviorTypes.None; }
        }

        /// <summary>
        /// True when every ready hero, apart from those IsEffectProcessThread selects, has an empty
        /// move queue and Idle behavior; with no ready heroes it is true.
        /// </summary>
        public bool AllUnitsIdle
        {
            get
            {
                foreach (var hero in this.ActiveEntities)
                {
                    // Heroes for which IsEffectProcessThread holds are not checked at all, so
                    // their queue and behavior never make the result false.
                    if (this.IsEffectProcessThread(hero))
                    {
                        continue;
                    }

                    // Returns at the first hero that is still moving or acting; a queued move
                    // counts as busy even if the behavior already reads Idle.
                    if (hero.MoveCommandQueue.Count > 0)
                    {
                        return false;
                    }

                    if (hero.CurrentBehavior != BehaviorTypes.Idle)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Newtonsoft uses this converter for EntityId because the struct carries the JsonConverter
    /// attribute; the id is written as its hexadecimal ToString text and read back with
    /// EntityId.Parse.
    /// </summary>
    public class EntityIdJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Example: an id whose unique value is 0x1000005 is written as the JSON string
            // "1000005".
            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            var id = EntityId.Invalid;
            // The token value is cast to string, so the token must be a JSON string; a null value
            // makes Int32.Parse throw ArgumentNullException, and text that is not hexadecimal
            // makes it throw FormatException.
            id = EntityId.Parse((string) reader.Value);
            return id;
        }

        public override bool CanConvert(Type objectType)
        {
            // Restricts the converter to EntityId itself.
            return objectType == typeof(EntityId);
        }
    }

    public partial class EntityTypeCounter
    {
        private IDictionary<BattleEntityType, int> _counts;

        /// <summary>
        /// Private, so the only instance is the one InstanceHolder creates.
        /// </summary>
        private EntityTypeCounter()
        {
            // All eight entity types start at zero, so reading any of them through the indexer
            // finds a key instead of throwing KeyNotFoundException.
            this._counts = new Dictionary<BattleEntityType, int>();
            this._counts[BattleEntityType.Hero] = 0;
            this._counts[BattleEntityType.Invoker] = 0;
            this._counts[BattleEntityType.PvEMonster] = 0;
            this._counts[BattleEntityType.PvEBoss] = 0;
            this._counts[BattleEntityType.RaidMonster] = 0;
            this._counts[BattleEntityType.RaidBoss] = 0;
            this._counts[BattleEntityType.BattleObject] = 0;
            this._counts[BattleEntityType.Summoned] = 0;
        }

        public static EntityTypeCounter Instance
        {
            get { return EntityTypeCounter.InstanceHolder.Instance; }
        }

        /// <summary>
        /// The static constructor builds the instance the first time InstanceHolder is touched,
        /// which happens on the first read of Instance; the runtime runs it once, so every read
        /// returns the same object.
        /// </summary>
        private class InstanceHolder
        {
            internal static readonly EntityTypeCounter Instance;

            static InstanceHolder()
            {
                Instance = new EntityTypeCounter();
            }
        }
    }

    /// <summary>
    /// Pairs a value with a countdown measured in Tick calls: Elapsed advances by one per Tick, and
    /// the effect is expired once Elapsed reaches Duration.
    /// </summary>
    internal class TimedEffect<T>
    {
        private T _value;
        private int _elapsed;
        private int _duration;

        /// <summary>
        /// A duration of zero or less makes the effect expired from the start, since Elapsed begins
        /// at 0.
        /// </summary>
        public TimedEffect(T value, int duration)
        {
            this._value = value;
            this.Duration = duration;
            this.Elapsed = 0;
        }

        public T Value
        {
            get { return this._value; }
        }

        public int Elapsed
        {
            get { return this._elapsed; }
            private set { this._elapsed = value; }
        }

        public int Duration
        {
            get { return this._duration; }
            set { this._duration = value; }
        }

        /// <summary>
        /// Example: Elapsed 3 and Duration 5 give 2, and once Elapsed reaches 5 it reads 0 rather
        /// than a negative number. Setting it rewrites Duration relative to the current Elapsed:
        /// with Elapsed 3, Remaining = 4 makes Duration 7, and Remaining = 0 expires the effect at
        /// once.
        /// </summary>
        public int Remaining
        {
            get { return !this.IsExpired ? this.Duration - this.Elapsed : 0; }
            set { this.Duration = this.Elapsed + value; }
        }

        public bool IsExpired
        {
            get { return this.Elapsed >= this.Duration; }
        }

        /// <summary>
        /// Elapsed has no upper cap, so ticking an expired effect keeps it expired and Remaining
        /// stays 0.
        /// </summary>
        public void Tick()
        {
            this.Elapsed += (1);
        }

        /// <summary>
        /// The hash comes only from Value, so two effects with equal values hash alike regardless
        /// of their timing.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }
    }

    /// <summary>
    /// Snapshots a damage effect for listeners. Attacker and target ids, source and damage type are
    /// copied at construction along with the caller's attack power and damage, and the private
    /// setters keep them fixed afterward.
    /// </summary>
    public class DamageDealtEventArgs : EventArgs
    {
        private EntityId _attackerId;
        private EntityId _targetId;
        private int _sourceId;
        private DamageTypes _damageType;
        private long _attackPower;
        private long _damage;
        private bool _isNormalAttack;

        public DamageDealtEventArgs(DamageEffect damageEffect, long attackPower, long damage)
        {
            if (damageEffect == null)
            {
                throw new ArgumentNullException("damageEffect");
            }

            this.AttackerId = damageEffect.Invoker.EntityId;
            this.TargetId = damageEffect.Target.EntityId;
            this.SourceId = damageEffect.SourceId;
            this.DamageType = damageEffect.DamageType;
            this.AttackPower = attackPower;
            this.Damage = damage;
            // A normal attack here means one the effect allows to crit and to be evaded, as
            // reported by CanCriticalAndEvade.
            this.IsNormalAttack = damageEffect.CanCriticalAndEvade;
        }

        public EntityId AttackerId
        {
            get { return this._attackerId; }
            private set { this._attackerId = value; }
        }

        public EntityId TargetId
        {
            get { return this._targetId; }
            private set { this._targetId = value; }
        }

        public int SourceId
        {
            get { return this._sourceId; }
            private set { this._sourceId = value; }
        }

        public DamageTypes DamageType
        {
            get { return this._damageType; }
            private set { this._damageType = value; }
        }

        public long AttackPower
        {
            get { return this._attackPower; }
            private set { this._attackPower = value; }
        }

        public long Damage
        {
            get { return this._damage; }
            private set { this._damage = value; }
        }

        public bool IsNormalAttack
        {
            get { return this._isNormalAttack; }
            private set { this._isNormalAttack = value; }
        }
    }

    /// <summary>
    /// Carries the outcome of one damage effect; the critical, evaded and immune flags come from
    /// the caller, while ids, range and damage type are read from the effect.
    /// </summary>
    public class DamageResultEventArgs : EventArgs
    {
        private EntityId _attackerId;
        private EntityId _targetId;
        private int _skillId;
        private long _damage;
        private bool _isCritical;
        private bool _isEvaded;
        private bool _isImmune;
        private bool _isRanged;
        private DamageTypes _damageType;

        public DamageResultEventArgs(DamageEffect damageEffect, long damage, bool isCritical, bool isEvaded, bool isImmune)
        {
            if (damageEffect == null)
            {
                throw new ArgumentNullException("damageEffect");
            }

            this.AttackerId = damageEffect.Invoker.EntityId;
            this.TargetId = damageEffect.Target.EntityId;
            // SkillId takes the effect's SourceId, the same value DamageDealtEventArgs exposes as
            // SourceId.
            this.SkillId = damageEffect.SourceId;
            this.Damage = damage;
            this.IsCritical = isCritical;
            this.IsEvaded = isEvaded;
            this.IsImmune = isImmune;
            this.IsRanged = damageEffect.IsRangeAttack;
            this.DamageType = damageEffect.DamageType;
        }

        public EntityId AttackerId
        {
            get { return this._attackerId; }
            private set { this._attackerId = value; }
        }

        public EntityId TargetId
        {
            get { return this._targetId; }
            private set { this._targetId = value; }
        }

        public int SkillId
        {
            get { return this._skillId; }
            private set { this._skillId = value; }
        }

        public long Damage
        {
            get { return this._damage; }
            private set { this._damage = value; }
        }

        public bool IsCritical
        {
            get { return this._isCritical; }
            private set { this._isCritical = value; }
        }

        public bool IsEvaded
        {
            get { return this._isEvaded; }
            private set { this._isEvaded = value; }
        }

        public bool IsImmune
        {
            get { return this._isImmune; }
            private set { this._isImmune = value; }
        }

        public bool IsRanged
        {
            get { return this._isRanged; }
            private set { this._isRanged = value; }
        }

        public DamageTypes DamageType
        {
            get { return this._damageType; }
            private set { this._damageType = value; }
        }
    }

    /// <summary>
    /// Records an amount applied from one entity to another under a source id; nothing checks the
    /// sign of the amount or the ids.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        private EntityId _invokerId;
        private EntityId _targetId;
        private int _sourceId;
        private long _amount;

        public ValueChangedEventArgs(EntityId invokerId, EntityId targetId, int sourceId, long amount)
        {
            this.InvokerId = invokerId;
            this.TargetId = targetId;
            this.SourceId = sourceId;
            this.Amount = amount;
        }

        public EntityId InvokerId
        {
            get { return this._invokerId; }
            private set { this._invokerId = value; }
        }

        public EntityId TargetId
        {
            get { return this._targetId; }
            private set { this._targetId = value; }
        }

        public int SourceId
        {
            get { return this._sourceId; }
            private set { this._sourceId = value; }
        }

        public long Amount
        {
            get { return this._amount; }
            private set { this._amount = value; }
        }
    }

    /// <summary>
    /// Delegates to EntityId's own Equals and GetHashCode, so two ids match exactly when their
    /// unique int values are equal.
    /// </summary>
    public class EntityIdComparer : IEqualityComparer<EntityId>
    {
        public EntityIdComparer()
        {
        }

        public bool Equals(EntityId x, EntityId y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(EntityId obj)
        {
            return obj.GetHashCode();
        }
    }
}

namespace VALMEBEX.GameLogic.Logic
{
    [Serializable]
    [JsonConverter(typeof(Battle.EntityIdJsonConverter))]
    public struct EntityId : IComparable, IComparable<EntityId>, IEquatable<EntityId>
    {
        /// <summary>
        /// Masks over the unique int: TypeMask keeps the top 8 bits (0xFF000000) and InstanceMask
        /// the low 24 bits (0x00FFFFFF).
        /// </summary>
        private const UInt32 TypeMask = 4278190080u;
        private const Int32 InstanceMask = 16777215;

        /// <summary>
        /// The single stored value; equality, hashing, ordering and the text form all derive from
        /// it.
        /// </summary>
        private int uniqueId;

        /// <summary>
        /// Takes an already packed value; Parse, TryParse and FromUniqueId use it without any
        /// masking.
        /// </summary>
        private EntityId(int uniqueId)
        {
            this.uniqueId = uniqueId;
        }

        public EntityId(BattleEntityType entityType, int instanceId)
        {
            // The instance number is cut to its low 24 bits and added to the enum's int value, so
            // the type survives a later GetEntityType only when that value has no bits in the low
            // 24. Example: instanceId 0x1000005 contributes 5.
            this.uniqueId = (int) entityType + (instanceId & 16777215);
        }
        
        private static readonly EntityId invalid = new EntityId(BattleEntityType.None, 0);

        public static EntityId Invalid 
        {
            get { return invalid; }
        }

        /// <summary>
        /// Reads hexadecimal text without a 0x prefix, the form ToString writes. HexNumber parsing
        /// treats eight-digit values with the top bit set as negative, so negative ids round-trip
        /// too; bad text throws FormatException, and text wider than 32 bits throws
        /// OverflowException.
        /// </summary>
        public static EntityId Parse(string str)
        {
            var id = Int32.Parse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new EntityId(id);
        }

        /// <summary>
        /// The result is Invalid whenever parsing fails, so callers get a defined value along with
        /// the false return.
        /// </summary>
        public static bool TryParse(string str, out EntityId result)
        {
            result = Invalid;
            var value = 0;
            if (Int32.TryParse(
                str,
                NumberStyles.HexNumber,
                CultureInfo.InvariantCulture,
                out value))
            {
                result = new EntityId(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps a packed int as is, with no masking or check of the type bits.
        /// </summary>
        public static EntityId FromUniqueId(int id)
        {
            return new EntityId(id);
        }

        public BattleEntityType EntityType
        {
            get { return GetEntityType(); }
        }

        public int InstanceId
        {
            get { return GetInstanceId(); }
        }

        public int UniqueId
        {
            get { return this.uniqueId; }
        }
        
        /// <summary>
        /// The int is widened to long for the mask, and the type bits stay in their high position
        /// rather than being shifted down before the cast.
        /// </summary>
        private BattleEntityType GetEntityType()
        {
            var b = uniqueId & 4278190080;
            return (BattleEntityType) b;
        }

        /// <summary>
        /// Example: unique value 0x1000005 gives instance 5.
        /// </summary>
        private int GetInstanceId()
        {
            var b = uniqueId & 16777215;
            return b;
        }

        /// <summary>
        /// Compared against Invalid, which is built from BattleEntityType.None and instance 0; any
        /// id with a different unique value counts as valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !this.Equals(Invalid);
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is EntityId))
            {
                return false;
            }

            return this.Equals((EntityId) obj);
        }

        public override int GetHashCode()
        {
            return this.uniqueId.GetHashCode();
        }

        /// <summary>
        /// Uppercase hexadecimal with no prefix or padding, so 255 becomes "FF"; Parse reads this
        /// form back.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X}", uniqueId);
        }

        /// <summary>
        /// Throws ArgumentException for null or any non-EntityId argument, since the is check fails
        /// for both.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is EntityId))
            {
                throw new ArgumentException("obj is not an instance of type EntityTypeId", "obj");
            }

            return this.CompareTo((EntityId) obj);
        }

        /// <summary>
        /// Orders by the signed unique int, so ids whose top bit is set sort before all others.
        /// </summary>
        public int CompareTo(EntityId other)
        {
            return this.UniqueId.CompareTo(other.UniqueId);
        }

        public bool Equals(EntityId other)
        {
            return this.UniqueId.Equals(other.UniqueId);
        }

        /// <summary>
        /// Each operator goes through Equals or CompareTo, so they agree with EntityIdComparer and
        /// with hashing.
        /// </summary>
        public static bool operator ==(EntityId id1, EntityId id2)
        {
            return id1.Equals(id2);
        }

        public static bool operator !=(EntityId id1, EntityId id2)
        {
            return !id1.Equals(id2);
        }

        public static bool operator <(EntityId id1, EntityId id2)
        {
            return id1.CompareTo(id2) < 0;
        }

        public static bool operator >(EntityId id1, EntityId id2)
        {
            return id1.CompareTo(id2) > 0;
        }
    }
}
