/*
 * Shows one battle hero on the client and keeps it in step with the battle logic.
 * BuildHeroActorLayers must run first: it makes a root object that carries the actor and places
 * the model under it. Initialize then copies hit points, speeds, statuses and skill slots from a
 * valid logic hero, and loads a cloned set of visual data for the skin. After that, the snapshot
 * handlers apply logic events to local state, the HUD, animations and TempEffect effects, and they
 * raise the actor's events. A stack of polymorph entries can replace the visual data and the
 * animation prefix, and Update moves the hero smoothly between placement snapshots.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.Core.NMath;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;

public class HeroActor : CombatActor {
	#region serialized field
	[SerializeField]
	public string BaseActorName;
	#endregion

	#region public field
    public HeroHUD HeroHud;
    public GameObject HUDTarget;
    #endregion

    #region private field
    /// <summary>
    /// Source ids above this value count as equipment in PassiveExecutionTriggerd, which ignores
    /// them.
    /// </summary>
    private const int EquipmentSkillIdBase = 40000;

    /// <summary>
    /// Source ids above this value, up to EquipmentSkillIdBase, count as passive skills. For
    /// example, 30410 plays the passive behavior.
    /// </summary>
    private const int PassiveSkillIdBase = 30000;

    /// <summary>
    /// This skill id creates or reuses the chain lightning actor when the skill starts. It also
    /// broadcasts a hit message when a passive hit lands.
    /// </summary>
    private const int ChainLightningSkillId = 30410;

    /// <summary>
    /// Animation layer chosen during Initialize, after any switch to the HeroSub child.
    /// PolymorphAnimationLayer returns it when no polymorph is active.
    /// </summary>
    private Transform defaultAminationLayer;

    /// <summary>
    /// Polymorph entries in the order they were applied. The last entry is the active one, and the
    /// list is created on the first ApplyPolymorph.
    /// </summary>
    private List<PolymorphInfo> polymorphInfoList;

    /// <summary>
    /// Per-actor clone of the skin's effect prefab, parented under this actor.
    /// InitializeEffectDataSkillIds rewrites its skill ids, so the change stays off the shared
    /// prefab.
    /// </summary>
    private HeroVisualData defaultHeroVisualData;

    /// <summary>
    /// Backing field for CurrentBehavior. Write through the property so that BehaviorChanged fires.
    /// </summary>
    [SerializeField]
    private BehaviorTypes currentBehavior;

    /// <summary>
    /// Maps each skill slot to the logic skill id. UpdateBehavior uses it to report which skill the
    /// ultimate was.
    /// </summary>
    private Dictionary<SkillSlots, int> skillIdTable;

    /// <summary>
    /// Active statuses, created in Initialize from the logic hero. AddStatus appends without
    /// checking for duplicates and RemoveStatus drops one occurrence, so a status added twice needs
    /// two removals before HasStatus turns false.
    /// </summary>
    private List<HeroStatus> heroStatusList;

    /// <summary>
    /// Built eagerly in BuildHeroActorLayers, or lazily on the first read of Appearance.
    /// </summary>
    private HeroActorAppearance appearance;

    /// <summary>
    /// Normal-attack frame count taken from the logic hero's NormalAttackVariation.
    /// GetBehaviorSpeed turns it into a playback speed.
    /// </summary>
    private int normalAttackEndFrame;

    /// <summary>
    /// Maps a skill id to its area effect scale. InitializeEffectDataSkillIds fills it, and
    /// GetEffectScale reads it.
    /// </summary>
    private Dictionary<int, float> skillScaleTable;

    /// <summary>
    /// Seconds since the position was last advanced or set by a snapshot. It scales the next
    /// interpolation step.
    /// </summary>
    private float positionUpdateElapsed;

    /// <summary>
    /// While false, ChangePosition still takes the speed but does not move the actor to the
    /// snapshot position.
    /// </summary>
    private bool canUpdatePlacement = true;

    // for new chain skill
    private ChainLightningActor chain;
    #endregion

    #region event
    public event EventHandler<Battle.StatusAddedEventArgs> StatusAdded;
    public event EventHandler<Battle.StatusChangedEventArgs> StatusRemoved;
    public event EventHandler<Battle.SkillEventArgs> UltimateSkillUsed;
    public event EventHandler<Battle.BehaviorEventArgs> BehaviorChanged;

    /// <summary>
    /// The handler is copied to a local first, so an unsubscribe between the null check and the
    /// call cannot leave a null delegate to invoke.
    /// </summary>
    private void OnStatusAdded(Battle.StatusAddedEventArgs args) {
        EventHandler<Battle.StatusAddedEventArgs> handler = StatusAdded;
        if (handler != null) {
            handler(this, args);
        }
    }

    private void OnStatusRemoved(Battle.StatusChangedEventArgs args) {
        EventHandler<Battle.StatusChangedEventArgs> handler = StatusRemoved;
        if (handler != null) {
            handler(this, args);
        }
    }

    private void OnUltimateSkillUsed(Battle.SkillEventArgs args) {
        EventHandler<Battle.SkillEventArgs> handler = UltimateSkillUsed;
        if (handler != null) {
            handler(this, args);
        }
    }

    private void OnBehaviorChanged(Battle.BehaviorEventArgs args) {
        EventHandler<Battle.BehaviorEventArgs> handler = BehaviorChanged;
        if (handler != null) {
            handler(this, args);
        }
    }
    #endregion

    #region polymorph
    /// <summary>
    /// Returns the top of the polymorph stack, or null when no entry is present.
    /// </summary>
    public PolymorphInfo CurrentPolymorphInfo {
        get {
            if (polymorphInfoList == null || polymorphInfoList.Count == 0)
                return null;
            PolymorphInfo info = polymorphInfoList[polymorphInfoList.Count - 1];
            return info;
        }
    }

    public int SkinId { get; private set; }

    /// <summary>
    /// Visual data for effect and animation lookups: the active polymorph's data if there is one,
    /// otherwise the skin's clone.
    /// </summary>
    public HeroVisualData EffectRepository {
        get {
            if (CurrentPolymorphInfo != null)
                return CurrentPolymorphInfo.PolymorphVisualData;
            return defaultHeroVisualData;
        }
    }

    /// <summary>
    /// While a polymorph is active, its own game object's transform replaces the default animation
    /// layer.
    /// </summary>
    public Transform PolymorphAnimationLayer {
        get {
            if (CurrentPolymorphInfo != null)
                return CurrentPolymorphInfo.PolymorphGameObject.transform;
            return defaultAminationLayer;
        }
    }

    /// <summary>
    /// Pushes the entry onto the stack and switches animation names to its prefix at once.
    /// </summary>
    public void ApplyPolymorph(PolymorphInfo info) {
        if (polymorphInfoList == null) {
            polymorphInfoList = new List<PolymorphInfo>();
        }
        polymorphInfoList.Add(info);

        AnimationOwnerName = info.AnimationPrefix;
    }

    /// <summary>
    /// Removes this exact entry, which need not be the top one. The animation prefix then goes back
    /// to whatever entry is now on top, or to the default prefix when the stack is empty.
    /// </summary>
    public bool RemovePolymorph(PolymorphInfo info) {
        if (polymorphInfoList.Remove(info)) {
            if (CurrentPolymorphInfo != null) {
                AnimationOwnerName = CurrentPolymorphInfo.AnimationPrefix;
            }
            else {
                AnimationOwnerName = DefaultAnimationPrefix;
            }
            return true;
        }
        FMLogger.Error("PolymorphInfo {0} not found", info.SourceId);
        return false;
    }
    #endregion

    /// <summary>
    /// Portrait Texture
    /// </summary>
    [HideInInspector]
    public Texture PortraitTexture {
        get;
        set;
    }

    public HeroShadow Shadow { get; private set; }

    public int Grade { get; private set; }

    public HeroCondition Condition { get; private set; }

    public TeamSide Team { get; private set; }

    public int HeroId { get; private set; }

    /// <summary>
    /// The setter raises BehaviorChanged only when the value actually changes. Setting the same
    /// behavior again stays silent.
    /// </summary>
    public BehaviorTypes CurrentBehavior {
        get {
            return currentBehavior;
        }
        private set {
            if (currentBehavior != value) {
                currentBehavior = value;
                OnBehaviorChanged(new Battle.BehaviorEventArgs { Behavior = value });
            }
        }
    }

    [HideInInspector]
    private ActionState CurrentActionState {
        get;
        set;
    }

    public HeroActor Target { get; private set; }

    public Vector3 SkillDestination { get; set; }

    [HideInInspector]
    public long MaxHitPoint { get; private set; }

    [HideInInspector]
    public long CurrentHitPoint { get; private set; }

    [HideInInspector]
    public float HitPointRate {
        get {
            // Guards against a zero maximum. For example, 250 of 1000 gives 0.25, and a maximum of
            // 0 gives 0.
            float rate = MaxHitPoint != 0 ? (float)CurrentHitPoint / (float)MaxHitPoint : 0.0f;
            return rate;
        }
    }

    private float CurrentAttackSpeed {
        get;
        set;
    }

    [HideInInspector]
    private float CurrentMoveSpeed {
        get;
        set;
    }

    [HideInInspector]
    private float MaxMoveSpeed {
        get;
        set;
    }

    public void DisablePlacementUpdate() {
        canUpdatePlacement = false;
    }

    public void EnablePlacementUpdate() {
        canUpdatePlacement = true;
    }

    /// <summary>
    /// Reads heroStatusList, which exists only after Initialize has run with a valid logic hero.
    /// </summary>
    private bool HasStatus(HeroStatus status) {
        return heroStatusList.Contains(status);
    }

    public bool IsRage {
        get { return HasStatus(HeroStatus.Rage); }
    }

    public bool IsMetamorph {
        get { return HasStatus(HeroStatus.Metamorph); }
    }

    /// <summary>
    /// A hero counts as alive exactly while no Dead status is in its list.
    /// </summary>
    public bool IsAlive {
        get { return !HasStatus(HeroStatus.Dead); }
    }

    /// <summary>
    /// Creates and initializes the appearance on first use if BuildHeroActorLayers has not already
    /// done it.
    /// </summary>
    public HeroActorAppearance Appearance {
        get {
            if (appearance == null) {
                appearance = new HeroActorAppearance();
				appearance.InitWithActor(this);
            }
            return appearance;
        }
    }

    [HideInInspector]
    public float DefaultScale {
        get;
        set;
    }

    /// <summary>
    /// Uses the active visual data, so a polymorph changes the height. It falls back to 0 when
    /// there is no visual data.
    /// </summary>
    public float Height {
        get {
            float height = (EffectRepository != null) ? EffectRepository.Height : 0;
            return height;
        }
    }

    #region Public Methods
    /// <summary>
    /// Turns the shadow back on but leaves the HUD as Hide left it.
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);

        Shadow.Show(true);
    }

    /// <summary>
    /// Hides the HUD object as well as the actor and its shadow.
    /// </summary>
    public void Hide() {
        gameObject.SetActive(false);
        Shadow.Show(false);

        if (HeroHud != null) {
            HeroHud.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Zeroes the logic position, direction and speed, so InterpolatePosition returns early until a
    /// new snapshot arrives.
    /// </summary>
    public void Reset() {
        logicDir = Vector2.zero;
        logicPos = Vector2.zero;
        CurrentMoveSpeed = 0;
    }
    #endregion

    #region monoClass methods
    /// <summary>
    /// Takes the current global time scale on enable, then follows later changes through the
    /// message listener.
    /// </summary>
    void OnEnable() {
        MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
        LocalTimeScale = TimeManager.Instance.TimeScale;
        Appearance.OnEnable();
    }

    void OnDisable() {
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
    }

    void Start() {
        Appearance.PlayDefault();
    }

    /// <summary>
    /// The elapsed time keeps growing while the behavior cannot move. The first movable frame then
    /// covers the whole gap in one step, unless ChangePosition has reset the timer.
    /// </summary>
    protected void Update() {
        InterpolatePosition();

        positionUpdateElapsed += Time.deltaTime;
    }

    /// <summary>
    /// Advances along the logic direction by speed × global time scale × elapsed seconds. For
    /// example, a speed of 2, a scale of 1 and 0.5 s move the actor 1 unit, after which elapsed is
    /// reset.
    /// </summary>
    void InterpolatePosition() {
        // All three values are zero only after Reset or before any snapshot, and then there is
        // nothing to move.
        if (logicPos == Vector2.zero && logicDir == Vector2.zero && CurrentMoveSpeed == 0)
            return;

        // The logic direction is 2D (x, y) and becomes world (x, 0, y).
        if (CurrentBehavior.IsMovable()) {
            Vector3 dir = new Vector3(logicDir.x, 0, logicDir.y);

            this.Direction = dir;
            this.Position = this.Position + dir * CurrentMoveSpeed * TimeManager.Instance.TimeScale * positionUpdateElapsed;

            positionUpdateElapsed = 0f;
        }
    }

    /// <summary>
    /// Detaches the listener and drops references to the shadow, appearance and visual data, so
    /// none of them is held past destruction.
    /// </summary>
    void OnDestroy() {
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
        Target = null;
        Shadow = null;
        appearance = null;
        defaultHeroVisualData = null;
        defaultAminationLayer = null;
    }
    #endregion

    #region Initialize Actor methods
    /// <summary>
    /// Null arguments throw. An invalid logic hero is logged and returns before anything else is
    /// set up. A missing client CSV or skin row throws. A missing effect prefab returns silently
    /// after only SkinId and the logic state have been set, which leaves no shadow and no visual
    /// data.
    /// </summary>
    public void Initialize(HeroSetting heroSetting, Battle.Hero2 heroLogic, TeamSide team) {
        if (heroSetting == null)
            throw new ArgumentNullException("heroSetting");
        if (heroLogic == null)
            throw new ArgumentNullException("heroLogic");

        this.Team = team;
        DefaultScale = 1;

        if (heroLogic.IsValid) {
            EntityId = heroLogic.EntityId;
            HeroId = heroLogic.HeroId;
            Grade = heroLogic.Grade;
            Condition = heroLogic.Condition;
            Entry = heroLogic.Entry;
            Token = heroLogic.Token;
            CurrentHitPoint = heroLogic.HitPoint;
            MaxHitPoint = heroLogic.MaxHitPoint;
            MaxMoveSpeed = heroLogic.MoveSpeed;
            CurrentAttackSpeed = heroLogic.CurrentStat.AttackSpeed;
            // Copies the status list rather than sharing the logic hero's collection.
            heroStatusList = new List<HeroStatus>(heroLogic.Statuses);
            normalAttackEndFrame = heroLogic.NormalAttackVariation;

            // Rebuilt on every call, so a repeated Initialize replaces the earlier slot table.
            skillIdTable = new Dictionary<SkillSlots, int>();
            foreach (KeyValuePair<SkillSlots, Battle.SkillState> kv in heroLogic.SkillSlots) {
                skillIdTable.Add(kv.Key, kv.Value.SkillId);
            }
        }
        else {
            FMLogger.Error("Cannot Initialize HeroActor. Logic Hero is invalid.");
            return;
        }

        this.SkinId = heroSetting.SkinId;
        // prepare visual data
        HeroClientCSV heroClient = HeroClientCSVRepository.Instance.Find(HeroId);
        SkinClientCSV skinCSV = SkinClientRepository.Instance.Find(heroSetting.SkinId);
        if (heroClient == null || skinCSV == null)
            throw new ArgumentException("heroClient or skinCSV not found : " + HeroId);

        HeroVisualData heroEffectPrefab = VisualDataManager.LoadHeroEffectPrefab(skinCSV.effectPrefabName);
        if (heroEffectPrefab == null) {
            return;
        }
        // Instantiate gives this actor its own copy, which the skill id rewrite below can change.
        this.defaultHeroVisualData = (HeroVisualData)HeroVisualData.Instantiate(heroEffectPrefab);
        this.defaultHeroVisualData.AfterLoad();

        defaultHeroVisualData.transform.SetParent(this.transform);

        // Must follow the clone above, because it edits that clone's skill entries and builds the
        // scale table.
        InitializeEffectDataSkillIds(heroLogic);

        this.AnimationOwnerName = skinCSV.animationTag;
        this.DefaultAnimationPrefix = skinCSV.animationTag;

        // A boss gets the boss shadow only when it is not on the left team.
        this.Shadow = HeroShadow.Create(this, heroSetting.IsBoss && Team != TeamSide.Left, Team, heroClient.shadowSize);
        this.Shadow.HideAlways = defaultHeroVisualData.HideSaucerAlways;

        // When the model has a HeroSub child, that child takes over animation. Every clip from the
        // current layer's Animation is copied onto it, and it becomes both the animation layer and
        // the offset layer.
        Transform heroAnimationLayer = EffectService.FindTransformByName(this.gameObject.transform, "HeroSub");
        if (heroAnimationLayer != null) {
            heroAnimationLayer.localPosition = this.defaultHeroVisualData.DefaultOffset;
            Animation animation = heroAnimationLayer.gameObject.GetComponent<Animation>();
            if (animation == null) {
                animation = heroAnimationLayer.gameObject.AddComponent<Animation>();
            }
            animation.playAutomatically = false;

            // AnimationLayer here is still the model root set by BuildHeroActorLayers, and that
            // root is expected to carry an Animation component.
            foreach (AnimationState state in AnimationLayer.gameObject.GetComponent<Animation>()) {
                AnimationClip clip = state.clip;
                animation.AddClip(clip, clip.name);
            }

            AnimationLayer = heroAnimationLayer;
            OffsetLayer = heroAnimationLayer;
        }

        // Saved after the possible HeroSub switch, so that removing the last polymorph falls back
        // to the layer really in use.
        defaultAminationLayer = AnimationLayer;

        ShaderRemapper.RemapChildrenShaders(this.transform);

        // The team flag is true only for left-side heroes. The same test decides elsewhere whether
        // HUD text is shown as an ally.
        Appearance.SetPropertyBool(ConditionEffectData.MyTeamPropertyName, Team == TeamSide.Left, true, true);

        this.OffsetLayer.localPosition = this.EffectRepository.DefaultOffset;

        this.Appearance.SetDefault(HeroConditions.fx_con_default, HeroConditions.fx_outline_default);
    }

    /// <summary>
    /// Wraps a model object in a new root named actorName that carries the HeroActor. The root is
    /// the position layer. The model is the offset, rotation, scale and animation layer, and its
    /// Bip001 child, when present, is the bip layer. Condition animators are attached before the
    /// model is reparented.
    /// </summary>
    public static HeroActor BuildHeroActorLayers(GameObject go, EntityId entityId, string actorName, string baseActorName) {
        GameObject heroActorRoot = new GameObject(actorName);

        /// < add hero condition animation component 
        AppendHeroCondition(go, baseActorName);

        HeroActor heroActor = heroActorRoot.AddComponent<HeroActor>();
        heroActor.BaseActorName = baseActorName;
        go.transform.parent = heroActorRoot.transform;
        // Renames the model after its new root, giving it the "-offsetObject" suffix.
        go.name = heroActor.gameObject.name + "-offsetObject";

        heroActor.PositionLayer = heroActorRoot.transform;
        heroActor.OffsetLayer = go.transform;

        heroActor.RotationLayer = go.transform;
        heroActor.ScaleLayer = go.transform;
        heroActor.AnimationLayer = go.transform;
        heroActor.BipLayer = (go.transform.FindChild("Bip001") != null) ? go.transform.FindChild("Bip001") : go.transform;

        // HUD anchor under the root. UpdateScale raises it to the hero's scaled height.
        heroActor.HUDTarget = new GameObject("HUDTarget");
        heroActor.HUDTarget.transform.parent = heroActor.gameObject.transform;

        heroActor.appearance = new HeroActorAppearance();

        heroActor.EntityId = entityId;

        heroActor.appearance.InitWithActor(heroActor);
        return heroActor;
    }

    /// <summary>
    /// Walks the direct children, and recurses into any child named HeroSub. Each child whose name
    /// starts with the base actor name and has no Animator gets one that shares the Hero_Condition
    /// controller. If the controller fails to load, the method returns and skips the remaining
    /// children.
    /// </summary>
    private static void AppendHeroCondition(GameObject go, string baseActorName) {
        RuntimeAnimatorController conditionController = null;
        foreach (Transform t in go.transform) {
            if (t.gameObject.name == "HeroSub") {
                AppendHeroCondition(t.gameObject, baseActorName);
            }

            if (t.gameObject.name.StartsWith(baseActorName)) {
                Animator animator = t.GetComponent<Animator>();
                if (animator == null) {
                    // The controller is loaded at most once per call level. A recursive call loads
                    // its own copy.
                    if (conditionController == null) {
                        conditionController = ResourceWrapper.Load<RuntimeAnimatorController>("Effect/Animation/Hero_Condition/Hero_Condition");
                    }

                    if (conditionController == null) {
                        DebugTools.LogWarning("No Hero_Condition Animator !");
                        return;
                    }

                    animator = t.gameObject.AddComponent<Animator>();
                    animator.runtimeAnimatorController = conditionController as RuntimeAnimatorController;
                    animator.applyRootMotion = true;
                    animator.updateMode = AnimatorUpdateMode.Normal;
                    animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                }
            }
        }
    }

    public void AddHUDObject(HeroHUD hudObject) {
        HeroHud = hudObject;
    }

    public void ClearHudObject() {
        HeroHud = null;
    }
    #endregion

    #region log execute methods
    /// <summary>
    /// The speed is always taken, and the elapsed timer is reset so that interpolation restarts
    /// from this snapshot. For a movable behavior, playback follows current speed over maximum
    /// speed: 1.5 of 3 plays the move animation at half speed.
    /// </summary>
    public void ChangePosition(Battle.PlacementChange snapshot) {
        CurrentMoveSpeed = snapshot.CurrentSpeed;

        if (canUpdatePlacement)
            SetPlacement(snapshot.Position, snapshot.Direction);

        positionUpdateElapsed = 0;

        if (CurrentBehavior.IsMovable()) {
            float movingSpeedRate = CurrentMoveSpeed / MaxMoveSpeed;
            string currentAnimationName = FindAnimationName(CurrentBehavior);

            this.SetAnimationSpeed(currentAnimationName, movingSpeedRate);

        }
    }

    private string FindAnimationName(BehaviorTypes behavior) {
        return FindAnimationName(behavior, ActionState.Default);
    }

    /// <summary>
    /// The name depends on the active animation prefix and visual data, so a polymorph changes
    /// which clip is found.
    /// </summary>
    private string FindAnimationName(BehaviorTypes behavior, ActionState actionState) {
        return AnimNameFactory.FindAnimationName(this.AnimationOwnerName, this.EffectRepository, behavior, actionState);
    }

    /// <summary>
    /// Passes the last target from ChangeTarget, so that skill-start effects aimed at a target use
    /// it.
    /// </summary>
    public void ChangeBehavior(BehaviorSnapshot snapshot) {
        UpdateBehavior(snapshot.Behavior, snapshot.ActionState, Target);
    }

    /// <summary>
    /// Effects are cancelled before the behavior change and again afterwards in the HUD and shadow
    /// cleanup. Effects started by the new behavior are therefore cancelled too.
    /// </summary>
    public void Unsummon(BehaviorSnapshot snapshot) {
        TempEffect.CancelHeroActorEffects(this);
        ChangeBehavior(snapshot);
        ClearHUDAndShadowForDeadOrUnsummonedActor();
    }

    /// <summary>
    /// Equipment ids above 40000 do nothing. Passive ids from 30001 to 40000 play the passive etc
    /// behavior, then start the skill's effects when activated and cancel them when deactivated.
    /// Ids of 30000 or below are ignored.
    /// </summary>
    public void PassiveExecutionTriggerd(PassiveExecutionTriggerdSnapshot snapshot) {
        if (snapshot.SourceId > EquipmentSkillIdBase) {
        }
        else if (snapshot.SourceId > PassiveSkillIdBase) {
            this.PlayEtcBehavior(EtcBehaviorTypes.passive, false);
            if (snapshot.IsActivated) {
                SkillVisualData skillED = this.EffectRepository.GetSkillEffectData(snapshot.SourceId);
                if (skillED != null) {
                    foreach (EffectData ed in skillED.EffectDataList) {
                        TempEffect.AddEffect(ed, new EffectSource(this, skillED.SkillId), new EffectTarget(this), new BehaviorEffectOption(0, ActorSpeed, LocalTimeScale));
                    }
                }
            }
            else {
                TempEffect.CancelSkillEffect(this.EntityId, snapshot.SourceId);
            }
        }
    }

    public void CancelSkillActionAndEffect(SkillActionCancelledSnapshot snapshot) {
        TempEffect.CancelSkillEffect(snapshot.EntityId, snapshot.SkillId);
    }

    /// <summary>
    /// An immune or resisted status is never recorded; it only shows HUD text. While the hero is
    /// mind controlled, that text names MindControlled instead of the incoming status. A status
    /// that lands is recorded, its effect is started, and StatusAdded fires. Reduced-rate text
    /// appears only when the rate is not approximately zero.
    /// </summary>
    public void AddStatus(StatusAddedSnapshot snapshot) {
        if (snapshot.HasImmune || snapshot.HasResisted) {
            if (HeroHud == null)
                return;

            if (heroStatusList.Contains(HeroStatus.MindControlled)) {
                HeroHud.ShowStatusImmuneOrResistHUD(HeroStatus.MindControlled, snapshot.HasImmune, snapshot.HasResisted, this.Team == TeamSide.Left);
            }
            else {
                HeroHud.ShowStatusImmuneOrResistHUD(snapshot.Status, snapshot.HasImmune, snapshot.HasResisted, this.Team == TeamSide.Left);
            }
        }
        else {
            heroStatusList.Add(snapshot.Status);
            TempEffect.StatusEffectManager.AddEffect(this, snapshot.Status, snapshot.SourceId, snapshot.Duration);

            OnStatusAdded(new Battle.StatusAddedEventArgs(snapshot));

            if (HeroHud != null && !Mathf.Approximately(snapshot.ReduceRate, 0f)) {
                HeroHud.ShowStatusReducedHUD(snapshot.Status, snapshot.ReduceRate, this.Team == TeamSide.Left);
            }
        }
    }

    /// <summary>
    /// List.Remove drops one occurrence and does nothing if the status is absent. The effect
    /// removal and the event still happen in that case.
    /// </summary>
    public void RemoveStatus(StatusRemovedSnapshot snapshot) {
        heroStatusList.Remove(snapshot.Status);

        TempEffect.StatusEffectManager.RemoveEffect(this, snapshot.Status);

        OnStatusRemoved(new Battle.StatusChangedEventArgs(snapshot.EntityId, snapshot.Status));
    }

    /// <summary>
    /// Only max hit points, attack speed and max move speed are handled. Any other stat type is
    /// ignored.
    /// </summary>
    public void ChangeStat(Battle.StatChangeInfo snapshot) {
        switch (snapshot.StatType) {
            case HeroStatTypes.MaxHitPoint: {
                    // Convert.ToInt64 rounds the amount to the nearest integer.
                    long newMaxHit = Convert.ToInt64(snapshot.Amount);
                    long gapHit = newMaxHit - MaxHitPoint;
                    MaxHitPoint = newMaxHit;
                    // Current hit points move by the same gap as the maximum, then are kept
                    // between 1 and the new maximum. From 1000 to 1200 with 300 current gives 500.
                    // From 1000 to 500 with 300 current gives -200, which is raised to 1, so a
                    // lower maximum never kills.
                    CurrentHitPoint += gapHit;
                    CurrentHitPoint = Math.Min(Math.Max(1, CurrentHitPoint), MaxHitPoint);

                    if (HeroHud != null) {
                        // The HUD receives the change in the maximum, which can differ from how
                        // much current hit points actually moved.
                        HeroHud.SetHitPoint(gapHit, HitPointRate, false, snapshot.SourceId, this.Team == TeamSide.Left);
                        HeroHud.CreateHPGrid(newMaxHit);
                    }
                    break;
                }
            case HeroStatTypes.AttackSpeed:
                CurrentAttackSpeed = snapshot.Amount;
                break;
            case HeroStatTypes.MaxSpeed:
                MaxMoveSpeed = snapshot.Amount;
                break;
            default:
                break;
        }
    }

    public void ChangeBuff(Battle.BuffStatKey snapshot) {
        if (snapshot.BuffType == BuffTypes.Buff && HeroHud != null) {
            HeroHud.ShowBuffText(this.Team == TeamSide.Left, snapshot.StatType);
        }
        if (snapshot.BuffType == BuffTypes.Debuff && HeroHud != null) {
            HeroHud.ShowDebuffText(this.Team == TeamSide.Left, snapshot.StatType);
        }
    }

    public void ChangeTarget(HeroActor target) {
        this.Target = target;
    }

    /// <summary>
    /// Maps the logic 2D point (x, y) onto the ground plane as (x, 0, y).
    /// </summary>
    public void ChangeSkillDestination(Vector2 targetPos) {
        SkillDestination = new Vector3(targetPos.x, 0, targetPos.y);
    }

    public void ChangeHitPoint(Battle.DamageInfo snapshot) {
        // Without a HUD an evaded or immune hit has nothing to show; other hits still change the
        // hit points.
        if (HeroHud == null && (snapshot.IsEvaded || snapshot.IsImmune))
            return;
        // Past the guard above, the HUD is known to exist whenever the hit is evaded or immune.
        bool showForAlly = (this.Team == TeamSide.Left);

        // An evaded hit leaves hit points unchanged.
        if (snapshot.IsEvaded) {
            HeroHud.ShowEvaded(showForAlly);
            return;
        }

        // An immune hit leaves hit points unchanged. Each matching immunity status shows its own
        // popup, so several can appear at once, followed by the negated ignored amount when it is
        // nonzero.
        if (snapshot.IsImmune) {
            if (heroStatusList.Contains(HeroStatus.ImmuneDamage)) {
                HeroHud.ShowDamageImmune(HeroStatus.ImmuneDamage, showForAlly);
            }
            if (snapshot.IsRanged && heroStatusList.Contains(HeroStatus.ImmuneRange)) {
                HeroHud.ShowDamageImmune(HeroStatus.ImmuneRange, showForAlly);
            }
            if (!snapshot.IsRanged && heroStatusList.Contains(HeroStatus.ImmuneMelee)) {
                HeroHud.ShowDamageImmune(HeroStatus.ImmuneMelee, showForAlly);
            }
            if (snapshot.DamageType == DamageTypes.Physical && heroStatusList.Contains(HeroStatus.ImmunePhysical)) {
                HeroHud.ShowDamageImmune(HeroStatus.ImmunePhysical, showForAlly);
            }
            if (snapshot.DamageType == DamageTypes.Magic && heroStatusList.Contains(HeroStatus.ImmuneMagic)) {
                HeroHud.ShowDamageImmune(HeroStatus.ImmuneMagic, showForAlly);
            }

            if (snapshot.Amount != 0) {
                HeroHud.ShowSmallDamageIgnore(-(snapshot.Amount), showForAlly);
            }
            return;
        }

        // The new value is clamped to 0 through the maximum, and the HUD shows the actual change.
        // With 100 current and an amount of -150, the result is 0 and the gap is -100.
        long oldHitPoint = CurrentHitPoint;
        CurrentHitPoint = MathHelper.Clamp<long>(CurrentHitPoint + snapshot.Amount, 0, MaxHitPoint);
        long gap = CurrentHitPoint - oldHitPoint;
        if (gap == 0 || HeroHud == null)
            return;

        HeroHud.SetHitPoint(gap, HitPointRate, snapshot.IsCritical, snapshot.SourceId, showForAlly);
    }

    /// <summary>
    /// Runs in this order: revive handling, the stasis check, the animation, the ultimate event,
    /// the effects, then storing the new behavior and state. Stasis returns early, so it plays no
    /// effects and raises no ultimate event. Dead clears the HUD and shadow last.
    /// </summary>
    private void UpdateBehavior(BehaviorTypes behavior, ActionState actionState, HeroActor target) {
        // Leaving Dead for any other behavior shows the HUD and shadow again.
        if (CurrentBehavior == BehaviorTypes.Dead && behavior != BehaviorTypes.Dead) {

            if (HeroHud != null) {
                HeroHud.ShowHUD(true, false);
            }
            if (Shadow != null) {
                Shadow.Show(true);
            }
        }

        if (behavior == BehaviorTypes.Stasis) {
            FMLogger.Warning("Stasis behavior applied. currentAnimation {0} paused", CurrentAnimationName);
            CurrentBehavior = behavior;
            CurrentActionState = actionState;
            StopAnimation();
            Paused = true;
            return;
        }

        // Any non-stasis behavior clears the pause that stasis set.
        if (Paused)
            FMLogger.Warning("Stasis behavior removed. currentBehavior {0} / currentAnimation {1}", behavior, CurrentAnimationName);
        Paused = false;

        // Attack behaviors are forced to restart at the speed from GetBehaviorSpeed. All other
        // behaviors play at speed 1.
        if (behavior.IsAttack()) {
            float currentSpeed = GetBehaviorSpeed(behavior);
            PlayBehaviorForce(behavior, actionState, currentSpeed);
        }
        else {
            PlayBehavior(behavior, actionState);
        }

        // This check runs before CurrentBehavior is updated below, so UltimateSkillUsed fires only
        // on entry into the ultimate and not on repeats of it.
        if (CurrentBehavior != BehaviorTypes.UseSkill_Ult && behavior == BehaviorTypes.UseSkill_Ult) {
            SkillSlots ultimateSlot = behavior.GetSkillSlotByBehavior();
            if (skillIdTable != null && skillIdTable.ContainsKey(ultimateSlot)) {
                OnUltimateSkillUsed(new Battle.SkillEventArgs(EntityId, skillIdTable[ultimateSlot], SkillTypes.None));
            }
        }

        PlayBehaviorEffects(behavior, actionState, target);

        // Setting the property raises BehaviorChanged after the effects have already been started.
        CurrentBehavior = behavior;
        CurrentActionState = actionState;

        if (behavior == BehaviorTypes.Dead) {
            ClearHUDAndShadowForDeadOrUnsummonedActor();
        }
    }

    /// <summary>
    /// Shared by the Dead behavior and Unsummon: hides the HUD and shadow and cancels every effect
    /// on this actor.
    /// </summary>
    private void ClearHUDAndShadowForDeadOrUnsummonedActor() {
        if (HeroHud != null) {
            HeroHud.ShowHUD(false, false);
        }
        if (Shadow != null) {
            Shadow.Hide();
        }
        TempEffect.CancelHeroActorEffects(this);
    }

    public void PlayBehavior(BehaviorTypes behavior, ActionState actionState = ActionState.Default) {
        PlayBehavior(behavior, actionState, 1.0f);
    }

    /// <summary>
    /// An empty or missing animation name skips playback without an error.
    /// </summary>
    private void PlayBehavior(BehaviorTypes behavior, ActionState actionState, float speed) {
        string currentAnimationName = FindAnimationName(behavior, actionState);

        if (!string.IsNullOrEmpty(currentAnimationName)) {
            this.SetAnimationSpeed(currentAnimationName, speed);
            PlayAnimation(currentAnimationName);
        }
    }

    private void PlayBehaviorForce(BehaviorTypes behavior, ActionState actionState, float speed) {
        string currentAnimationName = FindAnimationName(behavior, actionState);

        if (!string.IsNullOrEmpty(currentAnimationName)) {
            this.SetAnimationSpeed(currentAnimationName, speed);
            PlayAnimation(currentAnimationName, true);
        }
    }

    /// <summary>
    /// Checks three layers in turn: the hero's own data, then monster common data (monsters only),
    /// then hero common data. Each layer's InheritCommon decides whether the next layer is used.
    /// The first playable animation wins, and every layer that is used adds its effects. Common
    /// animation names are prefixed with "owner@"; hero-specific names are used as they are.
    /// </summary>
    public void PlayEtcBehavior(EtcBehaviorTypes etc, bool forcePlayAnimation) {
        EtcBehaviorVisualData heroEvd = this.EffectRepository != null ? this.EffectRepository.GetEtcEffectData(etc) : null;
        EtcBehaviorVisualData commonEvd = VisualDataManager.HeroCommonEffectData.GetEtcEffectData(etc);

        EtcBehaviorVisualData monsterCommonEvd = HeroVisualDataCategory.IsMonster(HeroId) ? VisualDataManager.MonsterCommonEffectData.GetEtcEffectData(etc) : null;

        bool inheritCommon = true;
        bool playedAnimation = false;

        if (heroEvd != null) {
            if (!heroEvd.DontPlayAnimation) {
                SetAnimationSpeed(heroEvd.AnimationName, 1);
                PlayAnimation(heroEvd.AnimationName, forcePlayAnimation);
                playedAnimation = true;
            }

            foreach (EffectData ed in heroEvd.EffectDataList) {
                // Only this first layer checks TempEffect for null before adding effects.
                if (TempEffect != null) {
                    TempEffect.AddEffect(ed, new EffectSource(this), new EffectTarget(this, Vector3.zero, 0), new BehaviorEffectOption(ed.StartFrame, ActorSpeed, LocalTimeScale));
                }
            }

            inheritCommon = heroEvd.InheritCommon;
        }

        if (inheritCommon && monsterCommonEvd != null) {
            if (!playedAnimation && !monsterCommonEvd.DontPlayAnimation) {
                string currentAnimationName = AnimationOwnerName + '@' + monsterCommonEvd.AnimationName;
                SetAnimationSpeed(currentAnimationName, 1);
                PlayAnimation(currentAnimationName, forcePlayAnimation);
                playedAnimation = true;
            }

            foreach (EffectData ed in monsterCommonEvd.EffectDataList) {
                TempEffect.AddEffect(ed, new EffectSource(this), new EffectTarget(this, Vector3.zero, 0), new BehaviorEffectOption(ed.StartFrame, ActorSpeed, LocalTimeScale));
            }

            inheritCommon = monsterCommonEvd.InheritCommon;
        }

        if (inheritCommon && commonEvd != null) {
            if (!playedAnimation && !commonEvd.DontPlayAnimation) {
                string currentAnimationName = AnimationOwnerName + '@' + commonEvd.AnimationName;
                SetAnimationSpeed(currentAnimationName, 1);
                PlayAnimation(currentAnimationName, forcePlayAnimation);
                playedAnimation = true;
            }

            foreach (EffectData ed in commonEvd.EffectDataList) {
                TempEffect.AddEffect(ed, new EffectSource(this), new EffectTarget(this, Vector3.zero, 0), new BehaviorEffectOption(ed.StartFrame, ActorSpeed, LocalTimeScale));
            }
        }

    }

    /// <summary>
    /// Picks the first etc data found among hero-specific, monster common (monsters only) and hero
    /// common data, and plays only its animations. The "owner@" prefix is used only when no
    /// hero-specific data exists, so the queued idle is then "idle" or "owner@idle".
    /// </summary>
    public void PlayEtcBehaviorNoEffect(EtcBehaviorTypes etc, bool queueIdle) {
        string currentAnimationName = string.Empty;
        EtcBehaviorVisualData heroEvd = this.EffectRepository != null ? this.EffectRepository.GetEtcEffectData(etc) : null;
        string currentAnimationPrefix = heroEvd == null ? AnimationOwnerName + '@' : string.Empty;
        if (heroEvd == null && HeroVisualDataCategory.IsMonster(HeroId)) {
            heroEvd = VisualDataManager.MonsterCommonEffectData.GetEtcEffectData(etc);
        }

        if (heroEvd == null) {
            heroEvd = VisualDataManager.HeroCommonEffectData.GetEtcEffectData(etc);
        }

        if (heroEvd == null) {
            return;
        }

        SetAnimationSpeed(currentAnimationPrefix + heroEvd.AnimationName, 1);
        PlayAnimation(currentAnimationPrefix + heroEvd.AnimationName, true);

        // Only enabled extra-animation entries that trigger at skill start are queued after the
        // main animation.
        List<EffectData> extraAnimationDataList = heroEvd.Holder.FindAll(e =>
            e.EffectType == EffectTypes.extraAnimation &&
            e.EffectTriggerType == EffectTriggerTypes.skillStart &&
            !e.Disable);
        foreach (EffectData ed in extraAnimationDataList) {
            ExtraAnimationEffectData ead = ed as ExtraAnimationEffectData;
            if (ead != null) {
                SetAnimationSpeed(currentAnimationPrefix + ead.ExtraAnimationName, 1);
                PlayQueuedAnimation(currentAnimationPrefix + ead.ExtraAnimationName);
            }
        }

        if (queueIdle) {
            PlayQueuedAnimation(currentAnimationPrefix + "idle");
        }
    }

    /// <summary>
    /// Starts skill-start effects and non-logic projectiles for the visual data matching this
    /// behavior and state. The chain lightning actor is created once, kept, and initialized again
    /// with this actor on each use.
    /// </summary>
    public void PlayBehaviorEffects(BehaviorTypes behavior, ActionState state, HeroActor target) {
        SkillVisualData skillED = this.EffectRepository.GetSkillEffectData(behavior, state);
        if (skillED != null) {
            AddSkillStartEffects(skillED, target, behavior);
            AddNonLogicProjectileEffects(skillED, target);

            if (skillED.SkillId == ChainLightningSkillId) {
                if (chain == null) {
                    chain = ActorFactory.CreateChainLightningActor();
                }
                if (chain != null) {
                    chain.Initialize(this);
                }
            }
        }
    }

    /// <summary>
    /// Always returns a list from EffectRepository's search. During a normal attack it keeps only
    /// entries whose SkillName contains the behavior's name, so that each attack variation finds
    /// its own visuals.
    /// </summary>
    public IList<SkillVisualData> FindSkillVisualDataList(int skillId) {
        List<SkillVisualData> skillVisualDataList = null;

        if (CurrentBehavior.IsNormalAttack()) {
            skillVisualDataList = new List<SkillVisualData>();
            List<SkillVisualData> resultList = this.EffectRepository.FindAllSkillEffectData(ed => (ed.SkillId == skillId));
            for (int i = 0; i < resultList.Count; ++i) {
                if (resultList[i].SkillName.Contains(CurrentBehavior.ToString()))
                    skillVisualDataList.Add(resultList[i]);
            }
        }
        else {
            skillVisualDataList = this.EffectRepository.FindAllSkillEffectData(ed => (ed.SkillId == skillId));
        }

        return skillVisualDataList;
    }

    /// <summary>
    /// Runs on the actor that receives the effect, and reads the visual data from sourceActor. For
    /// each entry, common data is layered as in PlayEtcBehavior. The monster test uses this actor's
    /// HeroId, not the source's. A chain lightning skill hit also broadcasts a message naming this
    /// actor.
    /// </summary>
    public void PlayPassiveEffect(HeroActor sourceActor, int skillId, int duration, EffectTriggerTypes triggerTypes) {
        IList<SkillVisualData> skillEDList = sourceActor.FindSkillVisualDataList(skillId);

        if (skillId == ChainLightningSkillId && triggerTypes == EffectTriggerTypes.skillHit) {
            MessagingSystem.Instance.TriggerMessage(new ChainLightningHitMessage(this));
        }

        foreach (SkillVisualData skillED in skillEDList) {
            AddPassiveEffects(sourceActor, skillED, duration, triggerTypes);

            bool inheritCommon = !skillED.DontInheritCommon;

            SkillVisualData commonEvd = null;
            if (inheritCommon) {
                commonEvd = HeroVisualDataCategory.IsMonster(HeroId) ? VisualDataManager.MonsterCommonEffectData.GetSkillEffectData(skillED.SkillType, ActionState.Default) : null;

                if (commonEvd != null) {
                    AddPassiveEffects(sourceActor, commonEvd, duration, triggerTypes);
                    inheritCommon = !commonEvd.DontInheritCommon;
                }
            }


            if (inheritCommon) {
                commonEvd = VisualDataManager.HeroCommonEffectData.GetSkillEffectData(skillED.SkillType, ActionState.Default);
                if (commonEvd != null) {
                    AddPassiveEffects(sourceActor, commonEvd, duration, triggerTypes);
                }
            }
        }
    }

    /// <summary>
    /// Adds area-start effects at startPos for every visual entry of the skill. AddAreaStartEffects
    /// sizes them with GetEffectScale.
    /// </summary>
    public void PlayAreaEffects(Battle.AreaSkill skill, Vector3 startPos) {
        float scale = 1;
        skillScaleTable.TryGetValue(skill.SkillId, out scale);

        List<SkillVisualData> skillEDList = this.EffectRepository.GetSkillEffectDataAll(skill.SkillId);
        for (int i = 0; i < skillEDList.Count; i++) {
            AddAreaStartEffects(skillEDList[i], startPos);
        }
    }

    /// <summary>
    /// Adds effects whose type is in the mask and that trigger at skill start. A Self effect
    /// targets this actor, a Target effect targets the target, and any other effect gets no actor,
    /// only SkillDestination. Height comes from the target, or is 1 when there is no target.
    /// </summary>
    void AddSkillStartEffects(SkillVisualData skillEffectData, HeroActor target, BehaviorTypes behavior) {
        EffectTypes startTypes = (EffectTypes.normal
                                  | EffectTypes.condition
                                  | EffectTypes.camera
                                  | EffectTypes.targetCommon
                                  | EffectTypes.shakeCamera
                                  | EffectTypes.fadeScreen
                                  | EffectTypes.audio
                                  | EffectTypes.bone
                                  | EffectTypes.timeScale
                                  | EffectTypes.scale
                                  | EffectTypes.extraAnimation
                                  | EffectTypes.transition
                                  | EffectTypes.material
                                  | EffectTypes.background
                                  | EffectTypes.ui
                                  | EffectTypes.attrib
                                  | EffectTypes.polymorph
                                  | EffectTypes.objectAnimation);

        float heroHeight = target != null ? target.Height : 1.0f;
        foreach (EffectData ed in skillEffectData.FindAll(e => (e.EffectType & startTypes) > 0 && e.EffectTriggerType == EffectTriggerTypes.skillStart)) {
            ActorBase ab = null;
            if (ed.EffectTarget == EffectTargets.Self) {
                ab = this;
            }
            else if (ed.EffectTarget == EffectTargets.Target) {
                ab = target;
            }
            else {
                ab = null;
            }

            TempEffect.AddEffect(ed, new EffectSource(this, skillEffectData.SkillId), new EffectTarget(ab, SkillDestination, heroHeight), CreateSkillStartEffectOption(ed, behavior));
        }
    }

    /// <summary>
    /// Only area effects triggered at area start are used. Each one is placed at the given
    /// position, with a keep frame of -1 and the skill's area scale.
    /// </summary>
    void AddAreaStartEffects(SkillVisualData skillED, Vector3 pos) {
        foreach (EffectData ed in skillED.FindAll(e => e.EffectTarget == EffectTargets.Area && e.EffectTriggerType == EffectTriggerTypes.areaStart)) {
            TempEffect.AddEffect(ed, new EffectSource(this, skillED.SkillId), new EffectTarget(null, pos, 1.0f), new EffectOption(ed.StartFrame, -1, GetEffectScale(skillED.SkillId)));
        }
    }

    /// <summary>
    /// Starts only projectiles whose data marks them as non-logic. Entries that are not projectile
    /// data, or whose projectile name is not found, are skipped.
    /// </summary>
    void AddNonLogicProjectileEffects(SkillVisualData skillEffectData, HeroActor target) {
        foreach (EffectData ed in skillEffectData.FindAll(e => (e.EffectType == EffectTypes.fireProjectile))) {
            FireProjectileEffectData fed = ed as FireProjectileEffectData;
            if (fed == null)
                continue;

            ProjectileVisualData pvd = EffectRepository.GetProjecitle(fed.ProjectileName);
            if (pvd == null)
                continue;

            if (!pvd.ProjectileBaseEffectData.IsLogicProjectile) {
                float targetHeight = (target == null) ? 0 : target.Height;

                TempEffect.AddEffect(ed, new EffectSource(this, skillEffectData.SkillId), new EffectTarget(target, SkillDestination, targetHeight), new ProjectileEffectOption(ed, pvd.ProjectileBaseEffectData, ActorSpeed, LocalTimeScale));
            }
        }
    }

    /// <summary>
    /// Uses every non-area effect whose trigger equals triggerTypes. Common-target and Target
    /// effects go on this actor, and all others on the source. Buff and debuff triggers last for
    /// the given duration; others keep their own KeepFrame.
    /// </summary>
    void AddPassiveEffects(HeroActor sourceActor, SkillVisualData skillED, int duration, EffectTriggerTypes triggerTypes) {
        List<EffectData> effectDataList = skillED.FindAll(e => (e.EffectTarget != EffectTargets.Area && e.EffectTriggerType == triggerTypes));
        foreach (EffectData ed in effectDataList) {
            ActorBase target = ((ed.EffectType == EffectTypes.targetCommon || ed.EffectTarget == EffectTargets.Target) ? (ActorBase)this : (ActorBase)sourceActor);
            int keepFrame = ed.EffectTriggerType == EffectTriggerTypes.buff || ed.EffectTriggerType == EffectTriggerTypes.debuff ? duration : ed.KeepFrame;

            TempEffect.AddEffect(ed, new EffectSource(sourceActor, skillED.SkillId), new EffectTarget(target, Vector3.zero, EffectRepository.Height), new BehaviorEffectOption(ed.StartFrame, keepFrame, 1.0f, LocalTimeScale));
        }
    }

    /// <summary>
    /// Multiplies by the visual data's default scale (1 when it is not positive) and by
    /// DefaultScale. A 1.2 default with DefaultScale 1 turns a scale of 1 into 1.2. The HUD anchor
    /// then sits at height × scaled y, so a height of 2 becomes 2.4.
    /// </summary>
    public override void UpdateScale(Vector3 scale) {
        float defaultScale = EffectRepository.DefaultScale > 0 ? EffectRepository.DefaultScale : 1;
        base.UpdateScale(scale * defaultScale * DefaultScale);
        HUDTarget.transform.localPosition = new Vector3(0, EffectRepository.Height * ScaleLayer.localScale.y, 0);
    }

    /// <summary>
    /// The rate applies to current hit points, not to the maximum: 0.5 of 800 gives 400. The result
    /// is rounded and clamped to 0 through the maximum.
    /// </summary>
    public void SetHitPointByRateForSkillPreset(float rate) {
        float newHitPoint = rate * CurrentHitPoint;

        CurrentHitPoint = MathHelper.Clamp<long>(Convert.ToInt64(newHitPoint), 0, MaxHitPoint);
    }

    /// <summary>
    /// Matches each skill entry of the cloned visual data to the logic slot of the same name and
    /// takes its skill id. Later lookups by skill id then find these entries. Entries without a
    /// matching slot keep their id.
    /// </summary>
    void InitializeEffectDataSkillIds(Battle.Hero2 heroLogic) {
        foreach (SkillVisualData ed in defaultHeroVisualData.SkillEffectDataList) {
            if (heroLogic.SkillSlots.ContainsKey(ed.SkillSlot)) {
                int newSkillId = heroLogic.SkillSlots[ed.SkillSlot].SkillId;

                if (ed.SkillId != newSkillId) {
                    ed.SkillId = newSkillId;
                }
            }
        }

        // Rebuilt from scratch, so scales from a previous Initialize do not carry over.
        this.skillScaleTable = new Dictionary<int, float>();
        foreach (KeyValuePair<SkillSlots, Battle.SkillState> kv in heroLogic.SkillSlots) {
            // The indexer is used rather than Add, so two slots sharing a skill id keep the later
            // size instead of throwing.
            // An area skill's effects grow with its area (its size at this level over level one).
            AreaSkillData area = SkillDataRepository.Instance.Find(kv.Value.SkillId) as AreaSkillData;
            this.skillScaleTable[kv.Value.SkillId] = area != null ? area.GetAreaScalePerLevelOne(kv.Value.Level) : 1f;
        }
    }

    /// <summary>
    /// Looks in the active visual data first, then in hero common data. Returns null when neither
    /// has the projectile.
    /// </summary>
    public ProjectileVisualData FindProjectileVisualData(string projectileName) {
        ProjectileVisualData projectile = this.EffectRepository.GetProjecitle(projectileName);
        if (projectile == null) {
            projectile = VisualDataManager.HeroCommonEffectData.GetProjecitle(projectileName);
        }

        return projectile;
    }

    public float GetEffectScale(int skillId) {
        float scale = 1;

        // TryGetValue sets scale to 0 on a miss, hence the explicit return of 1 for skills that
        // are not in the table.
        if (skillScaleTable.TryGetValue(skillId, out scale))
            return scale;

        return 1;
    }

    /// <summary>
    /// When playAnimation is set, the animation is chosen in this order: the hero-specific name as
    /// it is, then "owner@" plus the monster common name, then plus the hero common name, then
    /// "owner@idle". The status effect is always added with duration 0.
    /// </summary>
    public void PlayStatusEffects(HeroStatus status, bool playAnimation = false, int sourceId = -1) {
        if (playAnimation) {
            StatusVisualData currentEvd = EffectRepository != null ? EffectRepository.GetStatusEffectData(status) : null;
            StatusVisualData commonEvd = VisualDataManager.HeroCommonEffectData.GetStatusEffectData(status);

            StatusVisualData monsterEvd = HeroVisualDataCategory.IsMonster(HeroId) ? VisualDataManager.MonsterCommonEffectData.GetStatusEffectData(status) : null;

            string currentAnimationName = currentEvd != null ? currentEvd.AnimationName :
					monsterEvd != null ? AnimationOwnerName + '@' + monsterEvd.AnimationName :
					commonEvd != null ? AnimationOwnerName + '@' + commonEvd.AnimationName :
						AnimationOwnerName + "@idle";
            SetAnimationSpeed(currentAnimationName, 1);
            PlayAnimation(currentAnimationName, true);
        }

        TempEffect.StatusEffectManager.AddEffect(this, status, sourceId, 0);
    }

    /// <summary>
    /// Uses the first visual entry whose behavior and state match. If none matches, nothing plays.
    /// </summary>
    public void PlayAreaEffects(BehaviorTypes behavior, ActionState state, Vector3 pos, int startFrame) {
        SkillVisualData skillED = this.EffectRepository.FindSkillEffectData(e => e.SkillType == behavior && e.ActionState == state);

        if (skillED != null) {
            AddAreaStartEffects(skillED, pos);
        }
    }

    /// <summary>
    /// Works like the overload that takes a trigger type, but selects effects with
    /// IsPassiveTriggeredEffect and never broadcasts the chain lightning message.
    /// </summary>
    public void PlayPassiveEffect(HeroActor sourceActor, int skillId, int duration) {
        IList<SkillVisualData> skillEDList = sourceActor.FindSkillVisualDataList(skillId);

        foreach (SkillVisualData skillED in skillEDList) {
            AddPassiveEffect(sourceActor, skillED, duration);

            bool inheritCommon = !skillED.DontInheritCommon;
            SkillVisualData commonEvd = null;
            if (inheritCommon) {
                commonEvd = HeroVisualDataCategory.IsMonster(HeroId) ? VisualDataManager.MonsterCommonEffectData.GetSkillEffectData(skillED.SkillType, ActionState.Default) : null;

                if (commonEvd != null) {
                    AddPassiveEffect(sourceActor, commonEvd, duration);
                    inheritCommon = !commonEvd.DontInheritCommon;
                }
            }

            if (inheritCommon) {
                commonEvd = VisualDataManager.HeroCommonEffectData.GetSkillEffectData(skillED.SkillType, ActionState.Default);
                if (commonEvd != null) {
                    AddPassiveEffect(sourceActor, commonEvd, duration);
                }
            }
        }
    }

    void AddPassiveEffect(HeroActor sourceActor, SkillVisualData skillED, int duration) {
        List<EffectData> effectDataList = skillED.FindAll(e => (e.EffectTarget != EffectTargets.Area && e.IsPassiveTriggeredEffect()));
        foreach (EffectData ed in effectDataList) {
            ActorBase target = ((ed.EffectType == EffectTypes.targetCommon || ed.EffectTarget == EffectTargets.Target) ? (ActorBase)this : (ActorBase)sourceActor);
            int keepFrame = ed.EffectTriggerType == EffectTriggerTypes.buff || ed.EffectTriggerType == EffectTriggerTypes.debuff ? duration : ed.KeepFrame;

            TempEffect.AddEffect(ed, new EffectSource(sourceActor, skillED.SkillId), new EffectTarget(target, Vector3.zero, EffectRepository.Height), new BehaviorEffectOption(ed.StartFrame, keepFrame, 1.0f, LocalTimeScale));
        }
    }

    /// <summary>
    /// Normal attacks take their effect speed from GetBehaviorSpeed. Every other behavior, the
    /// ultimate included, uses ActorSpeed.
    /// </summary>
    private EffectOption CreateSkillStartEffectOption(EffectData ed, BehaviorTypes behavior) {
        if (behavior.IsNormalAttack()) {
            float speed = GetBehaviorSpeed(behavior);
            return new BehaviorEffectOption(ed.StartFrame, speed, LocalTimeScale);
        }

        if (behavior == BehaviorTypes.UseSkill_Ult) {
            return new BehaviorEffectOption(ed.StartFrame, ActorSpeed, LocalTimeScale);
        }
        else {
            return new BehaviorEffectOption(ed.StartFrame, ActorSpeed, LocalTimeScale);
        }
    }

    /// <summary>
    /// For a normal attack, the frame count is divided by 30 and multiplied by attack speed: 45
    /// frames at attack speed 1.0 give 1.5. Any other behavior returns ActorSpeed.
    /// </summary>
    private float GetBehaviorSpeed(BehaviorTypes behavior) {
        if (behavior.IsNormalAttack()) {
            float speed = ((normalAttackEndFrame / 30f) * CurrentAttackSpeed);
            return speed;
        }
        else {
            return ActorSpeed;
        }
    }
    #endregion

    /// <summary>
    /// Reads the hero's skill slots again from its logic hero in the running battle, as Initialize
    /// does, so the slot table matches the battle that starts. Without a battle or a valid logic
    /// hero the table is left as it is.
    /// </summary>
    public void CachingAbilitySlot() {
        // FindObjectOfType searches the scene on every call.
        SceneBattle scene = FindObjectOfType<SceneBattle>();
        Battle.Hero2 heroLogic = scene != null ? scene.LogicComponent.Battle.Logic.FindHero(EntityId) : null;
        if (heroLogic == null || !heroLogic.IsValid)
            return;

        // Replaces the whole table, so slots that the logic hero no longer has are dropped rather
        // than kept.
        skillIdTable = new Dictionary<SkillSlots, int>();
        foreach (KeyValuePair<SkillSlots, Battle.SkillState> kv in heroLogic.SkillSlots) {
            skillIdTable.Add(kv.Key, kv.Value.SkillId);
        }
    }
}
