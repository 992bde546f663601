/*
 * Models one hero in a battle by joining per-hero helpers: a stat tracker, status manager, order
 * tracker, target tracker, skill book, effect buffer, a Steering body for motion and an Inventory
 * for items and skin. The constructor builds all of these from one HeroStats, and most properties
 * read through them instead of keeping copies. The battle reference is not set by the constructor
 * and must be assigned before members that read it, such as Random, IsActionable and SetTarget,
 * are used. Changes to position, destination and target are published through events whose
 * handlers sit in private delegate fields.
 */
namespace Battle {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using VALMEBEX.GameLogic.Actions;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;
    using UnityEngine;
    public partial class Hero2  {
        /// <summary>
        /// Shared instance made by the parameterless constructor, so its HeroId is 0 and IsValid is
        /// false for it.
        /// </summary>
        private static readonly Hero2 instance = new Hero2();
        private EntityId ownerId = EntityId.Invalid;
        [NonSerialized]
        internal BattleBase battle;
        private PowerStats powerStats;
        private Inventory equipment;
        private StatTracker statTracker;
        private long hitPoint;
        /// <summary>
        /// Maps each behavior type to its action object; CurrentBehavior picks the entry that
        /// ActionProgress, ElapsedTime, BehaviorDuration and ActionState read.
        /// </summary>
        private IDictionary< BehaviorTypes, ActionBase> behaviors;
        [NonSerialized]
        private SkillBook skillBook;
        private EntryRegistry entryRegistry;
        private IDictionary<AIProperty, float> defaultAIProperties;
        private IDictionary<AIProperty, float> aiProperties;
        [NonSerialized]
        internal BehaviorHolder arena;
        private int groupIndex;
        private StatusManager statusManager;
        [NonSerialized]
        private OrderTracker orderTracker;
        private EffectBuffer effectBuffer;
        private System.Collections.Generic.List<int> tagIds;
        private TargetTracker targetTracker;
        /// <summary>
        /// Changed only through the Target setter, so each change pairs a DetachTarget of the old
        /// hero with an AttachTarget of the new one.
        /// </summary>
        private Hero2 target;
        private Vector2 destination;
        /// <summary>
        /// Each event below forwards add and remove to one of these private delegate fields, which
        /// lets code inside the class raise the event through the field.
        /// </summary>
        private EventHandler<MoveEventArgs> moved;
        private EventHandler<BehaviorEventArgs> behaviorChanged;
        private EventHandler<TargetChangedEventArgs> targetChanged;
        private EventHandler<DestinationChangedEventArgs> destinationChanged;
        private EventHandler<SkillEventArgs> skillStarted;
        private EventHandler<SkillEventArgs> skillFinished;
        private EventHandler<SkillActivatedEventArgs> hit;
        private EventHandler<StatusAddedEventArgs> healed;
        private EventHandler<StatusChangedEventArgs> died;
        private EventHandler<StatChangedEventArgs> statChanged;
        private EventHandler<EventArgs> updated;
        private EventHandler<BuffChangedEventArgs> statusChanged;
        private EventHandler<KillEventArgs> actionStarted;
        private EventHandler<DeathEventArgs> actionEnded;
        public  event EventHandler<MoveEventArgs> Moved {
            add {
                this.moved += value;
            }
            remove {
                this.moved -= value;
            }
        }
        public  event EventHandler<BehaviorEventArgs> BehaviorChanged {
            add {
                this.behaviorChanged += value;
            }
            remove {
                this.behaviorChanged -= value;
            }
        }
        public  event EventHandler<TargetChangedEventArgs> TargetChanged {
            add {
                this.targetChanged += value;
            }
            remove {
                this.targetChanged -= value;
            }
        }
        public  event EventHandler<DestinationChangedEventArgs> DestinationChanged {
            add {
                this.destinationChanged += value;
            }
            remove {
                this.destinationChanged -= value;
            }
        }
        public  event EventHandler<SkillEventArgs> SkillStarted {
            add {
                this.skillStarted += value;
            }
            remove {
                this.skillStarted -= value;
            }
        }
        public  event EventHandler<SkillEventArgs> SkillFinished {
            add {
                this.skillFinished += value;
            }
            remove {
                this.skillFinished -= value;
            }
        }
        public  event EventHandler<SkillActivatedEventArgs> Hit {
            add {
                this.hit += value;
            }
            remove {
                this.hit -= value;
            }
        }
        public  event EventHandler<StatusAddedEventArgs> Healed {
            add {
                this.healed += value;
            }
            remove {
                this.healed -= value;
            }
        }
        public  event EventHandler<StatusChangedEventArgs> Died {
            add {
                this.died += value;
            }
            remove {
                this.died -= value;
            }
        }
        public  event EventHandler<StatChangedEventArgs> StatChanged {
            add {
                this.statChanged += value;
            }
            remove {
                this.statChanged -= value;
            }
        }
        public  event EventHandler<EventArgs> Updated {
            add {
                this.updated += value;
            }
            remove {
                this.updated -= value;
            }
        }
        public  event EventHandler<BuffChangedEventArgs> StatusChanged {
            add {
                this.statusChanged += value;
            }
            remove {
                this.statusChanged -= value;
            }
        }
        public  event EventHandler<KillEventArgs> ActionStarted {
            add {
                this.actionStarted += value;
            }
            remove {
                this.actionStarted -= value;
            }
        }
        public  event EventHandler<DeathEventArgs> ActionEnded {
            add {
                this.actionEnded += value;
            }
            remove {
                this.actionEnded -= value;
            }
        }
        /// <summary>
        /// Uses hero id 0, which IsValid treats as no hero.
        /// </summary>
        public  Hero2() : 
                this(0, new HeroStats()) {
        }
        public  Hero2(int heroId) : 
                this(heroId, new HeroStats()) {
        }
        public  Hero2(int heroId, HeroStats stat) {
            // A null stat is rejected before any helper is built.
            if (stat == null) {
                throw new System.ArgumentNullException("stat");
            }
            this.HeroId = heroId;
            this.Grade = stat.Grade;
            this.Condition = HeroCondition.Average;
            // Built before anything reads CurrentStat or DefaultStat, because hit points start
            // from CurrentStat.MaxHitPoint and the Steering body takes its radius, speed and
            // rotation from DefaultStat.
            this.statTracker = new StatTracker(this, stat);
            // Every hero starts at full hit points.
            this.hitPoint = this.CurrentStat.MaxHitPoint;
            this.AttackModifier = 1f;
            this.statusManager = new StatusManager(this);
            this.effectBuffer = new EffectBuffer();
            this.orderTracker = new OrderTracker(this);
            this.skillBook = new SkillBook();
            this.behaviors = new Dictionary<BehaviorTypes, ActionBase>();
            this.ActionLock = new ActionLock();
            this.entryRegistry = new EntryRegistry();
            this.CurrentBehavior = BehaviorTypes.Idle;
            this.defaultAIProperties = new Dictionary<AIProperty, float>();
            this.aiProperties = new Dictionary<AIProperty, float>();
            this.EnableAI = true;
            this.groupIndex = -2;
            this.targetTracker = new TargetTracker(this);
            this.MovingEntity = new Steering(DefaultStat.BodyRadius, DefaultStat.MaxSpeed, DefaultStat.MaxRotation);
            this.equipment = new Inventory();
            // The starting skin id comes from HeroSetting for this hero id.
            this.InitializeSkin(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(heroId));
            this.KillCount = 0;
            this.MoveCommandQueue = new Queue<BehaviorTypes>();
            this.powerStats = new PowerStats();
            HeroData heroData = HeroDataRepository.Instance.Find(heroId);
            // Tags are copied from the hero data; with no data entry the list is empty, so tagIds
            // is not left null.
            this.tagIds = null != heroData ? new List<int>(heroData.Tags) : new List<int>();
            // From here on each StatChanged of the tracker reaches OnStatChanged.
            this.statTracker.StatChanged += this.OnStatChanged;
        }
        public static  Hero2 Instance {
            get {
                return instance;
            }
        }
        /// <summary>
        /// HeroId 0 marks a hero with no data, as made by the parameterless constructor.
        /// </summary>
        public  bool IsValid {
            get {
                return !(this.HeroId == 0);
            }
        }
        public  EntityId EntityId { get; set; }
        public  int HeroIndex { get; set; }
        public  int HeroId { get; private set; }
        /// <summary>
        /// Looked up in HeroDataRepository on every read; an empty string when the id has no entry.
        /// </summary>
        public  string Name {
            get {
                HeroData data = HeroDataRepository.Instance.Find(this.HeroId);
                if (null != data) {
                    return data.Name;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Looked up on every read; HeroTypes.None when the id has no entry.
        /// </summary>
        public  HeroTypes HeroType {
            get {
                HeroData data = HeroDataRepository.Instance.Find(this.HeroId);
                if (null != data) {
                    return data.HeroType;
                }
                return HeroTypes.None;
            }
        }
        /// <summary>
        /// Looked up on every read; Asexual when the id has no entry.
        /// </summary>
        public  VALMEBEX.GameLogic.Data.Gender Gender {
            get {
                HeroData data = HeroDataRepository.Instance.Find(this.HeroId);
                if (null != data) {
                    return data.Gender;
                }
                return VALMEBEX.GameLogic.Data.Gender.Asexual;
            }
        }
        public  bool Entry { get; set; }
        public  bool Token { get; set; }
        public  int KillCount { get; set; }
        /// <summary>
        /// Reads the battle's shared generator, so battle must be assigned first.
        /// </summary>
        public  VALMEBEX.Core.NMath.MersenneTwister Random {
            get {
                return this.battle.MersenneRandom;
            }
        }
        /// <summary>
        /// Gives 0 when powerStats is null.
        /// </summary>
        public  int TotalPower {
            get {
                if (null == this.powerStats) {
                    return 0;
                }
                return this.powerStats.TotalPower;
            }
        }
        public  IEnumerable<HeroStatus> Statuses {
            get {
                return this.statusManager.AllStatuses;
            }
        }
        public  HeroStatus CurrentStatus {
            get {
                return this.statusManager.CurrentStatus;
            }
        }
        public  Inventory Equipment {
            get {
                return this.equipment;
            }
        }
        /// <summary>
        /// The equipped skin's id when there is one, otherwise DefaultSkinId.
        /// </summary>
        public  int SkinId {
            get {
                if (null != this.Equipment && null != this.Equipment.Skin) {
                    return this.Equipment.Skin.SkinId;
                }
                return this.DefaultSkinId;
            }
        }
        public  int DefaultSkinId { get; private set; }
        /// <summary>
        /// Reading this can change state: with no skin equipped it creates the default skin for
        /// HeroId and equips it, so later reads return that same loadout.
        /// </summary>
        public  SkinLoadout Skin {
            get {
                if (null == this.Equipment.Skin) {
                    this.EquipSkin(SkinFactory.CreateDefault(this.HeroId));
                }
                return this.Equipment.Skin;
            }
        }
        public  HeroStats DefaultStat {
            get {
                return this.statTracker.DefaultStat;
            }
        }
        public  HeroStats CurrentStat {
            get {
                return this.statTracker.CurrentStat;
            }
        }
        public  int Grade { get; private set; }
        public  int Level {
            get {
                return this.CurrentStat.Level;
            }
        }
        public  HeroCondition Condition { get; set; }
        public  float AttackModifier { get; set; }
        public  long MaxHitPoint {
            get {
                return this.CurrentStat.MaxHitPoint;
            }
        }
        /// <summary>
        /// The setter stores the value as given; it does not clamp to the range 0 to MaxHitPoint
        /// and raises no event.
        /// </summary>
        public  long HitPoint {
            get {
                return this.hitPoint;
            }
            set {
                this.hitPoint = value;
            }
        }
        /// <summary>
        /// A zero maximum gives 0 instead of dividing by zero; otherwise, for example, HitPoint 50
        /// and MaxHitPoint 200 give 0.25 before MathHelper.Round.
        /// </summary>
        public  float HitPointRatio {
            get {
                if (this.MaxHitPoint == 0) {
                    return 0f;
                }
                return VALMEBEX.Core.NMath.MathHelper.Round(((float)(this.HitPoint)) / ((float)(this.MaxHitPoint)));
            }
        }
        public  ActionLock ActionLock { get; private set; }
        public  BehaviorTypes CurrentBehavior { get; set; }
        /// <summary>
        /// Null when no action is registered for CurrentBehavior; the three properties below then
        /// fall back to None, 0 and 0.
        /// </summary>
        protected  ActionBase CurrentBehaviorState {
            get {
                ActionBase behavior = null;
                if (this.behaviors.TryGetValue(this.CurrentBehavior, out behavior)) {
                    return behavior;
                }
                return null;
            }
        }
        public  VALMEBEX.GameLogic.Actions.ActionProgress ActionProgress {
            get {
                return (null == this.CurrentBehaviorState) ? VALMEBEX.GameLogic.Actions.ActionProgress.None : this.CurrentBehaviorState.Progress;
            }
        }
        public  int ElapsedTime {
            get {
                return (null == this.CurrentBehaviorState) ? 0 : this.CurrentBehaviorState.Elapsed;
            }
        }
        public  int BehaviorDuration {
            get {
                return (null == this.CurrentBehaviorState) ? 0 : this.CurrentBehaviorState.Duration;
            }
        }
        protected  IDictionary<BehaviorTypes, ActionBase> Behaviors {
            get {
                return this.behaviors;
            }
        }
        private  bool HasNormalAttackVariation { get; set; }
        /// <summary>
        /// The getter gives Default when CurrentBehavior has no action, but the setter indexes the
        /// dictionary directly and needs an entry for CurrentBehavior, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public  VALMEBEX.GameLogic.Actions.ActionState ActionState {
            get {
                if (!this.behaviors.ContainsKey(this.CurrentBehavior)) {
                    return VALMEBEX.GameLogic.Actions.ActionState.Default;
                }
                return this.behaviors[this.CurrentBehavior].CurrentActionState;
            }
            set {
                this.behaviors[this.CurrentBehavior].CurrentActionState = value;
            }
        }
        /// <summary>
        /// 0 when no NormalAttack01 action exists; otherwise the NormalAttackEndFrame of that
        /// action read as a SkillAction.
        /// </summary>
        public  int NormalAttackVariation {
            get {
                if (!this.Behaviors.ContainsKey(BehaviorTypes.NormalAttack01)) {
                    return 0;
                }
                SkillAction action = this.Behaviors[BehaviorTypes.NormalAttack01] as SkillAction;
                return action.NormalAttackEndFrame;
            }
        }
        public  IDictionary<VALMEBEX.GameLogic.Character.SkillSlots, SkillState> SkillSlots {
            get {
                return this.skillBook.Skills;
            }
        }
        public  Vector2 SeekDestination { get; set; }
        public  bool EnableAI { get; set; }
        /// <summary>
        /// Moved is raised only when the new center differs beyond MathHelper.EpsilonEqual, and
        /// before Center is assigned, so the event carries the position before the move.
        /// </summary>
        public  Vector2 Position {
            get {
                return this.MovingEntity.Center;
            }
            set {
                if (!VALMEBEX.Core.NMath.MathHelper.EpsilonEqual(this.MovingEntity.Center, value)) {
                    this.OnMoved(new MoveEventArgs(this.EntityId, this.Position, this.Direction));
                }
                this.MovingEntity.Center = value;
            }
        }
        public  Vector2 Direction {
            get {
                return this.MovingEntity.Direction;
            }
            set {
                this.MovingEntity.Direction = value;
            }
        }
        /// <summary>
        /// Reads as zero while the hero has the Entangle status, whatever value is stored.
        /// </summary>
        public  Vector2 Velocity {
            get {
                if (this.HasStatus(VALMEBEX.GameLogic.Character.HeroStatus.Entangle)) {
                    return Vector2.zero;
                }
                return this.MovingEntity.Position;
            }
            set {
                this.MovingEntity.Position = value;
            }
        }
        /// <summary>
        /// The setter writes both CurrentStat and the Steering body so the two radii stay equal.
        /// </summary>
        public  float BodyRadius {
            get {
                return this.MovingEntity.Radius;
            }
            set {
                this.CurrentStat.BodyRadius = value;
                this.MovingEntity.Radius = value;
            }
        }
        /// <summary>
        /// The setter writes both CurrentStat and the Steering body so the two speeds stay equal.
        /// </summary>
        public  float MoveSpeed {
            get {
                return this.MovingEntity.MaxSpeed;
            }
            set {
                this.CurrentStat.MaxSpeed = value;
                this.MovingEntity.MaxSpeed = value;
            }
        }
        public  float Rotation {
            get {
                return this.MovingEntity.PositionMagnitude;
            }
        }
        public  VALMEBEX.Core.NMath.Circle BodyCircle {
            get {
                return this.MovingEntity.Boundary;
            }
        }
        public  Steering MovingEntity { get; private set; }
        public  Queue<BehaviorTypes> MoveCommandQueue { get; private set; }
        /// <summary>
        /// A token hero is actionable only while a battle is set and its SummonProcessor returns a
        /// valid summoner id for it; any other hero is actionable unless it has the Dead status.
        /// </summary>
        public  bool IsActionable {
            get {
                if (this.Token) {
                    if (null != this.battle) {
                        VALMEBEX.GameLogic.Logic.EntityId summonerId = this.battle.SummonProcessor.GetSummonerId(this.EntityId);
                        return (summonerId != VALMEBEX.GameLogic.Logic.EntityId.Invalid);
                    }
                    return false;
                }
                return !this.HasStatus(VALMEBEX.GameLogic.Character.HeroStatus.Dead);
            }
        }
        public virtual HeroOrder Order {
            get {
                return this.orderTracker.CurrentOrder;
            }
        }
        /// <summary>
        /// When the skin has a tag, returns a new set of the hero tags plus the skin tag, so tags 3
        /// and 5 with skin tag 5 give {3, 5}; otherwise it returns the stored list itself.
        /// </summary>
        public  IEnumerable<int> TagIds {
            get {
                if (null != this.Equipment) {
                    if (null != this.Equipment.Skin) {
                        if (this.Equipment.Skin.HasTag) {
                            HashSet<int> tags = new HashSet<int>(this.tagIds);
                            tags.Add(this.Equipment.Skin.TagId);
                            return tags;
                        }
                    }
                }
                return this.tagIds;
            }
        }
        protected  TargetTracker Controller {
            get {
                return this.targetTracker;
            }
        }
        /// <summary>
        /// The private setter does nothing for the same reference, and detaches before assigning so
        /// DetachTarget still receives the old target.
        /// </summary>
        public  Hero2 Target {
            get {
                return this.target;
            }
            private set {
                if (value != this.target) {
                    this.DetachTarget(this.target);
                    this.target = value;
                    this.AttachTarget(this.target);
                }
            }
        }
        /// <summary>
        /// Zero when there is no target, which reads the same as a target at the origin.
        /// </summary>
        public  Vector2 TargetPosition {
            get {
                if (null != this.Target) {
                    return this.Target.Position;
                }
                return Vector2.zero;
            }
        }
        /// <summary>
        /// The check is against the unrounded value; the stored value is rounded before
        /// DestinationChanged is raised with it.
        /// </summary>
        public  Vector2 Destination {
            get {
                return this.destination;
            }
            set {
                if (this.destination != value) {
                    this.destination = VALMEBEX.Core.NMath.MathHelper.Round(value);
                    this.OnDestinationChanged(new DestinationChangedEventArgs(this.EntityId, this.destination));
                }
            }
        }
        /// <summary>
        /// The square that encloses the body circle, so position (10, 4) with radius 1.5 gives x
        /// 8.5, y 2.5, width and height 3.
        /// </summary>
        public  Rect Bounds {
            get {
                Vector2 position = this.Position;
                float x = position.x - this.BodyRadius;
                float y = position.y - this.BodyRadius;
                Rect bounds = new Rect(x, y, this.BodyRadius * 2, this.BodyRadius * 2);
                return bounds;
            }
        }
        public  ICollection<SkillArea> Threats {
            get {
                return this.effectBuffer.Effects;
            }
        }
        /// <summary>
        /// Two lines of text: the name and the target name, with the text null when there is no
        /// target.
        /// </summary>
        public override  string ToString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat("Name: {0}:\n", this.Name);
            string targetName = "null";
            if (null != this.Target) {
                targetName = this.Target.Name;
            }
            builder.AppendFormat("Target: {0}\n", targetName);
            return builder.ToString();
        }

        /// <summary>
        /// Direct control (the battle tool's CombatTool): the hero keeps to the given hero as its
        /// player target while that one lives; an id of no hero (EntityId.Invalid) releases it.
        /// </summary>
        public void SetTarget(EntityId targetId)
        {
            // Needs battle assigned; FindHero returning null is the case that releases the
            // tracker.
            Hero2 target = this.battle.FindHero(targetId);
            if (target == null)
            {
                this.targetTracker.Release();
                return;
            }
            this.LockTarget(target, int.MaxValue);
        }
    }
}
