/*
 * Builds, tracks and updates the hero actors that draw a battle. Initialize (or
 * InitializeSkillPreset) creates fresh projectile and prop child components. It then spawns one
 * HeroActor for each squad slot, keyed by the logic hero's EntityId, places it from the logic
 * position and hides everything. ApplyLogicUpdate takes one FrameChanges batch and hands each kind
 * of change to the actor found by id, quietly skipping ids that have no actor. The other methods
 * query, show, hide, reset and release the actors and drive camera focus events, targeting arrows
 * and targeting effects, all through the SceneBattle stored by the initializers.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.Core.NMath;

// Battle Actor Component
// 管理戦闘中に使うヒーローアクターデータ
// 1. Actor 生成
// 2. Actor マッチング
public partial class BattleActorComponent : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize or InitializeSkillPreset; almost every other method reaches the battle
    /// logic, effects, camera or card effects through it, so one of those must run first.
    /// </summary>
    private SceneBattle Parent;

    /// <summary>
    /// A live view over the table's values; it and the filtered properties below use lazy Where, so
    /// each enumeration reflects the table at that moment. It throws until an initializer has
    /// created actorTable.
    /// </summary>
    public IEnumerable<HeroActor> Actors
    {
        get { return actorTable.Values; }
    }

    public IEnumerable<HeroActor> AliveActors
    {
        get { return Actors.Where(h => h.IsAlive); }
    }

    /// <summary>
    /// Filters on each actor's own Team, which is set from the side the actor is drawn on; under
    /// TeamSwapped that differs from the squad in the match setting it came from.
    /// </summary>
    public IEnumerable<HeroActor> LeftTeamActors
    {
        get { return Actors.Where(h => h.Team == TeamSide.Left); }
    }

    public IEnumerable<HeroActor> RightTeamActors
    {
        get { return Actors.Where(h => h.Team == TeamSide.Right); }
    }

    /// <summary>
    /// One actor per entity, compared with Battle.EntityIdComparer; assigning an id that is already
    /// present replaces the earlier actor in the table. Both initializers start a new empty
    /// dictionary.
    /// </summary>
    private IDictionary<EntityId, HeroActor> actorTable;

    /// <summary>
    /// TryGetValue leaves value as null when the id is absent, and callers across this class depend
    /// on that null to skip changes for entities without an actor.
    /// </summary>
    public HeroActor GetActor(EntityId id)
    {
        HeroActor value = null;
        this.actorTable.TryGetValue(id, out value);
        return value;
    }

    private ActorGroup leftTeamGroup;
    /// <summary>
    /// Built from the left actors on first read and then cached, so actors added afterwards (such
    /// as summons) are not part of it unless the field is cleared.
    /// </summary>
    public ActorGroup LeftTeamCenter
    {
        get
        {
            if (leftTeamGroup == null)
            {
                leftTeamGroup = ActorGroup.Create(LeftTeamActors);
            }
            return leftTeamGroup;
        }
    }
    private ActorGroup rightTeamGroup;
    /// <summary>
    /// Cached the same way as LeftTeamCenter, from the right actors present at its first read.
    /// </summary>
    public ActorGroup RightTeamCenter
    {
        get
        {
            if (rightTeamGroup == null)
            {
                rightTeamGroup = ActorGroup.Create(RightTeamActors);
            }
            return rightTeamGroup;
        }
    }

    private ActorGroup aliveHeroCenter;
    /// <summary>
    /// Captures the actors alive at first read; later deaths or summons do not change the cached
    /// group.
    /// </summary>
    public ActorGroup AliveHeroesCenter
    {
        get
        {
            if (aliveHeroCenter == null)
            {
                aliveHeroCenter = ActorGroup.Create(AliveActors);
            }
            return aliveHeroCenter;
        }
    }

    /// <summary>
    /// Receives projectile creation and removal from frame changes; it is replaced each time an
    /// initializer runs.
    /// </summary>
    public ProjectileActorComponent ProjectileActorComponent { get; private set; }

    /// <summary>
    /// Receives hero props and card spell props from frame changes, and is shown and hidden
    /// together with the actors.
    /// </summary>
    public PropActorComponent PropActorComponent { get; private set; }

    // アクターの生成
    private void CreateAndDeployHeroActor(BattleGroundData battleGroundData, TeamSide team, FormationTypes formationType, int index, HeroSetting heroSetting, Battle.Hero2 heroLogic)
    {
        // Both early returns also skip InitializePvEBossActor for this slot.
        if (heroSetting == null)
        {
            return;
        }
        if (battleGroundData == null)
        {
            return;
        }

        VALMEBEX.GameLogic.Data.Formation formation;
        if (!FormationRepository.Instance.TryGetValue(formationType, out formation))
        {
            formation = new Formation { Type = formationType };
        }

        // The factory may return null, in which case nothing is registered for this hero.
        HeroActor actor = ActorFactory.SpawnHeroActor(heroSetting);
        if (actor != null)
        {
            // Keyed by the logic hero's EntityId rather than the slot index, so the ids carried by
            // frame changes find this actor; heroLogic must therefore be non-null here.
            this.actorTable[heroLogic.EntityId] = actor;
            actor.Initialize(heroSetting, heroLogic, team);
            actor.SetAllAnimationSpeed(1.0F);
            // The collider is only enabled for actors drawn on the right; ShowHUDArrows later
            // toggles it.
            AttachBoxColliderForActiveCardTargeting(actor, team);
            SetLogicPlacement(actor, heroLogic, team);
        }

        // Runs after every deploy and rescans all right-team slots, so repeated calls simply
        // reapply the same scale to bosses that already have actors.
        InitializePvEBossActor();
    }
    
    /// <summary>
    ///  召唤普通英雄或PvE模式中的Cruster
    /// </summary>
    /// <param name="snapShot"></param>
    private void SummonAndDeployHeroActor(SummonHeroSnapshot snapShot)
    {
        // The actor is looked up by the id in the snapshot's setting; a summon whose logic hero is
        // missing or already dead by replay time gets no actor.
        Battle.Hero2 heroLogic = Parent.LogicComponent.Battle.Logic.FindHero(snapShot.Setting.EntityId);
        if (heroLogic == null || heroLogic.IsDead)
            return;

        HeroActor actor = ActorFactory.SpawnHeroActor(snapShot.Setting);
        if (actor != null)
        {
            // A hero summoned again under the same id replaces the earlier entry in the table.
            this.actorTable[snapShot.Setting.EntityId] = actor;
            actor.Initialize(snapShot.Setting, heroLogic, snapShot.UsedTeam);
            actor.SetAllAnimationSpeed(1.0f);
            AttachBoxColliderForActiveCardTargeting(actor, snapShot.UsedTeam);
            // Position and direction are taken straight from the snapshot, with no mirroring
            // through SetLogicPlacement.
            actor.SetPlacement(snapShot.Position, snapShot.Direction);

            // Shown immediately, because summons appear mid-battle after HideActors has already
            // run.
            actor.Show();
        }
    }

    /// <summary>
    /// The actor stands where the battle placed its hero, mirrored when the teams are drawn swapped.
    /// </summary>
    private static void SetLogicPlacement(HeroActor actor, Battle.Hero2 heroLogic, TeamSide team)
    {
        // Example: a hero whose logic Side is Left but that is deployed with team Right gets
        // MathHelper.Mirror of its position and the negated direction; when the sides match it is
        // placed as-is.
        bool mirrored = team != heroLogic.Side;
        actor.SetPlacement(mirrored ? MathHelper.Mirror(heroLogic.Position) : heroLogic.Position, mirrored ? -heroLogic.Direction : heroLogic.Direction);
    }

    /// <summary>
    /// The PvE boss (a right-team hero set as IsBoss) is drawn at its setting's ScaleModifier.
    /// </summary>
    private void InitializePvEBossActor()
    {
        // Reads the right team of GamePlayer's current match setting, not the setting passed to
        // Initialize, and maps each slot key to a logic hero and then to its actor.
        foreach (var slot in GamePlayer.Instance.CurrentMatchSetting.RightTeam.SquadWithFormationSlot)
        {
            Battle.Hero2 hero = Parent.LogicComponent.Battle.RightTeam.GetHero(slot.Key);
            HeroActor actor = hero != null ? GetActor(hero.EntityId) : null;
            // Only boss slots with a positive ScaleModifier are changed; for example 1.5 sets
            // DefaultScale to 1.5 and ScaleLayer to (1.5, 1.5, 1.5).
            if (actor != null && slot.Value.IsBoss && slot.Value.ScaleModifier > 0)
            {
                actor.DefaultScale = slot.Value.ScaleModifier;
                actor.ScaleLayer.localScale = Vector3.one * actor.DefaultScale;
            }
        }
    }

    /// <summary>
    /// Adds a cube collider whose edge equals the actor's effect height, lifted by half that height
    /// so its bottom sits at the actor's origin. For example, height 2 gives size (2, 2, 2) and
    /// center (0, 1, 0).
    /// </summary>
    private void AttachBoxColliderForActiveCardTargeting(HeroActor actor, TeamSide team)
    {
        float height = actor.EffectRepository.Height;

        // With zero or negative height no collider is added, so ShowHUDArrows never shows an arrow
        // for that actor.
        if (height <= 0)
            return;

        float size = height;

        BoxCollider col = actor.gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(size, size, size);
        col.center = new Vector3(0, size / 2, 0);
        col.enabled = team == TeamSide.Right;
    }

    /// <summary>
    /// 戦闘用に初期化を行いアクターを生成する
    /// </summary>
    /// <param name="_parent"></param>
    /// <param name="setting"></param>
    public void Initialize(SceneBattle _parent, MatchSetting setting)
    {
        Parent = _parent;

        // The new table replaces any previous one; the lookups that follow need it to exist before
        // the first deploy.
        this.actorTable = new Dictionary<EntityId, HeroActor>(new Battle.EntityIdComparer());
        // initialize projectile
        var projectileGo = new GameObject("ProjectileActorComponent");
        this.ProjectileActorComponent = projectileGo.AddComponent<ProjectileActorComponent>();
        projectileGo.transform.SetParent(_parent.transform);
        //initialize prop
        var propGo = new GameObject("PropActorComponent");
        this.PropActorComponent = propGo.AddComponent<PropActorComponent>();
        propGo.transform.SetParent(_parent.transform);

        var leftMatchResult = Parent.LogicComponent.Battle.LeftTeam;
        var rightMatchResult = Parent.LogicComponent.Battle.RightTeam;

        var battleGroundData = Parent.LogicComponent.Battle.BattleGroundData;

        // The left squad is drawn on the Right when GamePlayer.Instance.TeamSwapped is set, and on
        // the Left otherwise. The right squad below is the mirror case. This drawn side is what
        // SetLogicPlacement compares with the logic side, and it decides whether the collider
        // starts enabled.
        foreach (var heroSetting in setting.LeftTeam.SquadWithFormationSlot)
        {
            TeamSide team;

            if (GamePlayer.Instance.TeamSwapped)
                team = TeamSide.Right;
            else
                team = TeamSide.Left;


            // The slot key selects the logic hero within the left battle team.
            var heroLogic = leftMatchResult.GetHero(heroSetting.Key);
            CreateAndDeployHeroActor(battleGroundData, team, setting.LeftTeam.Formation,
                heroSetting.Key, heroSetting.Value, heroLogic);
        }

        foreach (var heroSetting in setting.RightTeam.SquadWithFormationSlot)
        {
            TeamSide team;

            if (GamePlayer.Instance.TeamSwapped)
                team = TeamSide.Left;
            else
                team = TeamSide.Right;


            var heroLogic = rightMatchResult.GetHero(heroSetting.Key);
            CreateAndDeployHeroActor(battleGroundData, team, setting.RightTeam.Formation,
                heroSetting.Key, heroSetting.Value, heroLogic);
        }

        // Everything starts hidden; Show or ShowActors reveals it later.
        HideActors();
    }

    /// <summary>
    /// A variant setup that never swaps teams. It deploys through DeployReusableHeroActor, so
    /// actors get no targeting collider and no boss scaling.
    /// </summary>
    public void InitializeSkillPreset(SceneBattle mainScene, MatchSetting setting)
    {
        Parent = mainScene;

        this.actorTable = new Dictionary<EntityId, HeroActor>(new Battle.EntityIdComparer());

        // The old projectile and prop objects are destroyed before their replacements are made.
        // Unity defers Destroy to the end of the frame, and the new objects are not parented under
        // the scene.
        if (this.ProjectileActorComponent != null)
            Destroy(this.ProjectileActorComponent.gameObject);

        var projectileGo = new GameObject("ProjectileActorComponent");
        this.ProjectileActorComponent = projectileGo.AddComponent<ProjectileActorComponent>();

        if (this.PropActorComponent != null)
            Destroy(this.PropActorComponent.gameObject);

        var propGo = new GameObject("PropActorComponent");
        this.PropActorComponent = propGo.AddComponent<PropActorComponent>();

        var leftMatchResult = Parent.LogicComponent.Battle.LeftTeam;
        var rightMatchResult = Parent.LogicComponent.Battle.RightTeam;

        var battleGroundData = Parent.LogicComponent.Battle.BattleGroundData;

        foreach (var heroSetting in setting.LeftTeam.SquadWithFormationSlot)
        {
            var heroLogic = leftMatchResult.GetHero(heroSetting.Key);
            DeployReusableHeroActor(battleGroundData, TeamSide.Left, setting.LeftTeam.Formation,
                heroSetting.Key, heroSetting.Value, heroLogic);
        }

        foreach (var heroSetting in setting.RightTeam.SquadWithFormationSlot)
        {
            var heroLogic = rightMatchResult.GetHero(heroSetting.Key);
            DeployReusableHeroActor(battleGroundData, TeamSide.Right, setting.RightTeam.Formation,
                heroSetting.Key, heroSetting.Value, heroLogic);
        }

        HideActors();
    }

    /// <summary>
    /// Re-initializes and re-places an actor already registered under the logic hero's id, or
    /// spawns and registers a new one. Either way heroLogic must be non-null.
    /// </summary>
    private void DeployReusableHeroActor(BattleGroundData battleGroundData, TeamSide team, FormationTypes formationType, 
        int index, HeroSetting heroSetting, Battle.Hero2 heroLogic)
    {
        if (heroSetting == null)
            return;

        if (battleGroundData == null)
        {
            return;
        }

        VALMEBEX.GameLogic.Data.Formation formation;
        if (!FormationRepository.Instance.TryGetValue(formationType, out formation))
        {
            formation = new VALMEBEX.GameLogic.Data.Formation { Type = formationType };
        }

        var actor = GetActor(heroLogic.EntityId);
        if (actor != null)
        {
            actor.Initialize(heroSetting, heroLogic, team);
            actor.SetAllAnimationSpeed(1.0F);
            SetLogicPlacement(actor, heroLogic, team);
        }
        else
        {
            actor = ActorFactory.SpawnHeroActor(heroSetting);
            if (actor != null)
            {
                this.actorTable[heroLogic.EntityId] = actor;
                actor.Initialize(heroSetting, heroLogic, team);
                actor.SetAllAnimationSpeed(1.0F);
                SetLogicPlacement(actor, heroLogic, team);
            }
        }

    }

    public void ApplyLogicUpdate(Battle.FrameChanges fullSnapshot)
    {
        // A missing batch is logged and nothing is applied.
        if (fullSnapshot == null)
        {
            Debug.LogError("NO SNAPSHOT");
            return;
        }

        // Placement and stat-like changes run before summons are processed, so an actor created by
        // a summon in this batch does not receive the earlier changes from the same batch. Object
        // creation is handled before removal, so something created and removed in one batch is
        // created first.
        ProcessPlacementChangeSnapshot(fullSnapshot);
        ProcessTargetChangeSnapshot(fullSnapshot);
        ProcessSkillDestChangeSnapshot(fullSnapshot);
        ProcessStatChangeSnapshot(fullSnapshot);
        ProcessBehaviorChangeSnapshot(fullSnapshot);
        ProcessPassiveExecutionTriggerdSnapshot(fullSnapshot);
        ProcessSkillActionCancelledSnapshot(fullSnapshot);
        ProcessStatusAddedSnapshot(fullSnapshot);
        ProcessStatusRemovedSnapshot(fullSnapshot);
        ProcessLogicEffectHitSnapshot(fullSnapshot);
        ProcessHitPointChangesSnapshot(fullSnapshot);
        ProcessGameObjectCreatedSnapshot(fullSnapshot);
        ProcessGameObjectRemovedSnapshot(fullSnapshot);
        ProcessSummonHeroSnapshot(fullSnapshot);
        ProcessUnSummonHeroSnapshot(fullSnapshot);
        ProcessBuffChangesSnapshot(fullSnapshot);
    }

    private void ProcessPlacementChangeSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var placementChange in fullSnapshot.PlacementChanges)
        {
            var actor = GetActor(placementChange.EntityId);
            if (actor != null)
                actor.ChangePosition(placementChange);
        }
    }

    private void ProcessTargetChangeSnapshot(Battle.FrameChanges fullSnapshot)
    {
        
        // A target change is applied only when both the user and the target have actors.
        foreach (var targetChanges in fullSnapshot.TargetChanges)
        {
            var user = GetActor(targetChanges.EntityId);
            var target = GetActor(targetChanges.TargetId);

            if (user != null && target != null)
                user.ChangeTarget(target);
        }
    }

    private void ProcessSkillDestChangeSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var skillDestChanges in fullSnapshot.SkillDestChanges)
        {
            var actor = GetActor(skillDestChanges.EntityId);
            if (actor != null)
                actor.ChangeSkillDestination(skillDestChanges.Position);
        }
    }

    private void ProcessStatChangeSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var statChanges in fullSnapshot.StatChanges)
        {
            var actor = GetActor(statChanges.EntityId);
            if (actor != null)
                actor.ChangeStat(statChanges);
        }
    }

    private void ProcessBehaviorChangeSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var behaviorChanges in fullSnapshot.BehaviorChanges)
        {
            var actor = GetActor(behaviorChanges.EntityId);
            if (actor != null)
                actor.ChangeBehavior(behaviorChanges);
        }
    }

    private void ProcessPassiveExecutionTriggerdSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var snapshot in fullSnapshot.PassiveExecutionTriggerdSnapshots)
        {
            var actor = GetActor(snapshot.EntityId);
            if (actor != null)
                actor.PassiveExecutionTriggerd(snapshot);
        }
    }

    private void ProcessSkillActionCancelledSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var snapshot in fullSnapshot.SkillActionCancelledSnapshots)
        {
            var actor = GetActor(snapshot.EntityId);
            if (actor != null)
                actor.CancelSkillActionAndEffect(snapshot);
        }
    }

    private void ProcessStatusAddedSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var statusAdded in fullSnapshot.StatusAddedSnapshots)
        {
            var actor = GetActor(statusAdded.EntityId);
            if (actor != null)
                actor.AddStatus(statusAdded);
        }
    }

    private void ProcessStatusRemovedSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var statusRemoved in fullSnapshot.StatusRemovedSnapshots)
        {
            var actor = GetActor(statusRemoved.EntityId);
            if (actor != null)
                actor.RemoveStatus(statusRemoved);
        }
    }

    private void ProcessLogicEffectHitSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var effectHit in fullSnapshot.LogicEffectHitSnapshots)
        {
            var attacker = GetActor(effectHit.AttackerId);
            var target = GetActor(effectHit.TargetId);

            // Hits from an attacker without an actor are skipped, and so are hits whose target has
            // no actor.
            if (attacker == null)
            {
                continue;
            }

            if (target != null)
            {

                // Damage and LifeSteal play the skillHit trigger and GainLife plays skillHeal.
                // StatChange plays both buff and debuff triggers, and other effect types show
                // nothing.
                switch (effectHit.Type)
                {
                    case VALMEBEX.GameLogic.Skills.LogicEffectType.Damage:
                    case VALMEBEX.GameLogic.Skills.LogicEffectType.LifeSteal:
                        target.PlayPassiveEffect(attacker, effectHit.SourceId, effectHit.Duration, 
                            EffectTriggerTypes.skillHit);
                        break;
                    case VALMEBEX.GameLogic.Skills.LogicEffectType.GainLife:
                        target.PlayPassiveEffect(attacker, effectHit.SourceId, effectHit.Duration,
                            EffectTriggerTypes.skillHeal);
                        break;
                    case VALMEBEX.GameLogic.Skills.LogicEffectType.StatChange:
                        target.PlayPassiveEffect(attacker, effectHit.SourceId, effectHit.Duration, 
                            EffectTriggerTypes.buff);
                        target.PlayPassiveEffect(attacker, effectHit.SourceId, effectHit.Duration,
                            EffectTriggerTypes.debuff);
                        break;

                }
            }

        }
    }

    private void ProcessHitPointChangesSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var hpChanges in fullSnapshot.HitPointChangeSnapshots)
        {
            var actor = GetActor(hpChanges.EntityId);
            if (actor != null)
                actor.ChangeHitPoint(hpChanges);
        }
    }

    private void ProcessGameObjectCreatedSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var goCreated in fullSnapshot.GameObjectCreatedSnapshots)
        {
            switch (goCreated.GameObjectType)
            {
                // A projectile needs an invoker actor; its target may have none, in which case
                // null is passed on. The skill is resolved from the invoker's id and the
                // snapshot's SourceId, and the `as` cast gives null for a skill of another type.
                case GameObjectType.Projectile:
                    HeroActor invoker = null;
                    if (this.actorTable.TryGetValue(goCreated.InvokerId, out invoker))
                    {
                        HeroActor target;
                        this.actorTable.TryGetValue(goCreated.TargetId, out target);

                        var skill = VALMEBEX.GameLogic.LogicUtils.GetSkillById(Parent.LogicComponent.Battle.Logic, invoker.EntityId, goCreated.SourceId);
                        if (skill != null)
                        {
                            this.ProjectileActorComponent.CreateLogicProjectiles(goCreated.EntityId, skill as Battle.ProjectileSkill2, invoker, target);
                        }
                        else
                        { 
                            Debug.LogError("Skill " + skill + " is not a projectile skill.");
                        }
                    }
                    break;
                case GameObjectType.EffectArea:
                    HeroActor invokerArea = null;
                    if (this.actorTable.TryGetValue(goCreated.InvokerId, out invokerArea)) 
                    {
                        var skill = VALMEBEX.GameLogic.LogicUtils.GetSkillById(Parent.LogicComponent.Battle.Logic, invokerArea.EntityId, goCreated.SourceId);
                        if (skill != null)
                        {
                            // The logic 2D position maps x to x and y to z at ground height 0; for
                            // example (3, 5) becomes (3, 0, 5).
                            Vector3 pos = new Vector3(goCreated.Position.x, 0, goCreated.Position.y);
                            invokerArea.PlayAreaEffects(skill as Battle.AreaSkill, pos);
                        }
                        else
                        {
                            Debug.LogError("Skill " + skill + " is not a projectile skill.");
                        }
                    }
                    break;
                // A prop with an invoker actor is created as a hero prop. Without one it is
                // treated as a card spell prop and looked up by SourceId in the card effects.
                case GameObjectType.ActiveProp:
                    HeroActor invokerForProp = null;
                    if (this.actorTable.TryGetValue(goCreated.InvokerId, out invokerForProp))
                    {
                        Vector3 pos = new Vector3(goCreated.Position.x, 0, goCreated.Position.y);
                        this.PropActorComponent.CreateProp(goCreated.EntityId, goCreated.SourceId, invokerForProp, pos);
                    }
                    else
                    {        
                        //create card spell prop
                        CardCommonEffectData cardEffectData = Parent.cardEffectComponent.GetCardEffectData(goCreated.SourceId, false);
                        if (cardEffectData == null)
                            return;
                        Vector3 pos = new Vector3(goCreated.Position.x, 0, goCreated.Position.y);
                        this.PropActorComponent.CreateCardProp(goCreated.EntityId, cardEffectData, pos);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void ProcessGameObjectRemovedSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var goCreated in fullSnapshot.GameObjectRemovedSnapshots)
        {
            switch (goCreated.GameObjectType)
            {
                // Removing a projectile is drawn as its hit. Removed props are cleared, and other
                // object types, including effect areas, need no handling here.
                case GameObjectType.Projectile:
                    this.ProjectileActorComponent.ProcessProjectileHit(goCreated.EntityId);
                    break;
                case GameObjectType.ActiveProp:
                    this.PropActorComponent.RemoveProps(goCreated.EntityId);
                    break;
                default:
                    break;
            }
        }
    }

    private void ProcessSummonHeroSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var summonSnapshot in fullSnapshot.SummonHeroSnapshots)
        {
            // Each summon spawns, places and shows its own actor through SummonAndDeployHeroActor.
            SummonAndDeployHeroActor(summonSnapshot);
        }
    }

    private void ProcessUnSummonHeroSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var snapshot in fullSnapshot.UnSummonHeroSnapshots)
        {
            // Only alive actors are unsummoned. They are switched to Idle through Unsummon and
            // then given an Exiled status built here rather than taken from the logic batch. The
            // actor stays in the table.
            var actor = GetActor(snapshot.UnSummonedHeroId);
            if (actor != null)
            {
                // 生存のみ処理
                if (!actor.IsAlive)
                {
                    continue;
                }

                var behaviorSnapshot = new BehaviorSnapshot()
                {
                    EntityId = actor.EntityId,
                    Behavior = VALMEBEX.GameLogic.Character.BehaviorTypes.Idle,
                };
                actor.Unsummon(behaviorSnapshot);

                var statusSnapshot = new StatusAddedSnapshot()
                {
                    EntityId = actor.EntityId,
                    Status = VALMEBEX.GameLogic.Character.HeroStatus.Exiled,
                };
                actor.AddStatus(statusSnapshot);
            }
        }
    }

    private void ProcessBuffChangesSnapshot(Battle.FrameChanges fullSnapshot)
    {
        foreach (var buffChange in fullSnapshot.BuffChanges)
        {
            // Buff changes are applied last in ApplyLogicUpdate, after summons and unsummons.
            var actor = GetActor(buffChange.EntityId);
            if (actor != null)
                actor.ChangeBuff(buffChange);
        }
    }

    /// <summary>
    /// 指定した条件で一致するアクターの列挙を返す
    /// </summary>
    /// <param name="predicate"></param>
    /// <returns></returns>
    public IEnumerable<HeroActor> FindAll(Predicate<HeroActor> predicate)
    {
        // Lazy: the predicate runs each time the result is enumerated.
        return Actors.Where(h => predicate(h));
    }

    public HeroActor FindActor(Predicate<HeroActor> predicate)
    {
        // Any and then First enumerate the filter twice, so the predicate can run more than once
        // on the same actor. The first match in table order is returned, or null when nothing
        // matches.
        var result = Actors.Where(h => predicate(h));
        if (result.Any())
        {
            return result.First();
        }
        return null;
    }

    public void Show(TeamSide team)
    {
        // Puts each actor of the drawn team into Idle with the Default action state before showing
        // it; a team value other than Left or Right does nothing.
        if (team == TeamSide.Left)
        {
            foreach (var actor in LeftTeamActors)
            {
                actor.PlayBehavior(VALMEBEX.GameLogic.Character.BehaviorTypes.Idle, VALMEBEX.GameLogic.Actions.ActionState.Default);//Idle
                actor.Show();
            }
        }
        else if (team == TeamSide.Right)
        {
            foreach (var actor in RightTeamActors)
            {
                actor.PlayBehavior(VALMEBEX.GameLogic.Character.BehaviorTypes.Idle, VALMEBEX.GameLogic.Actions.ActionState.Default);//Idle
                actor.Show();
            }
        }
    }

    public void ShowActors()
    {
        foreach (HeroActor actor in Actors)
        {
            actor.Show();
        }
        // Props are shown together with the actors, so PropActorComponent must already exist.
        this.PropActorComponent.ShowAll();
    }

    public void HideActors()
    {
        foreach (HeroActor actor in Actors)
        {
            actor.Hide();
        }
        // Props are hidden too, which is why both initializers can call this right after creating
        // the prop component.
        this.PropActorComponent.HideAll();
    }

    /// <summary>
    /// Returns the skill id of the effect data for this behavior in the Default action state, or -1
    /// when the actor, its repository or the data is missing. It is handed to
    /// BattleSituation.GetFocusEventInfo as a callback.
    /// </summary>
    public int GetSkillId(EntityId heroId, VALMEBEX.GameLogic.Character.BehaviorTypes behavior)
    {
        var actor = GetActor(heroId);
        if (actor != null && actor.EffectRepository != null)
        {
            var skillData = actor.EffectRepository.GetSkillEffectData(behavior, VALMEBEX.GameLogic.Actions.ActionState.Default);
            if (skillData != null)
                return skillData.SkillId;
        }

        return -1;
    }

    public void GenerateCameraFollowEventsForSnapshot(int currentLogicFrame)
    {
        // The batch for the given logic frame is fetched from the logic component; frames without
        // one produce no event.
        Battle.FrameChanges snapshot = Parent.LogicComponent.GetSnapshot(currentLogicFrame);

        if (snapshot == null)
            return;

        BattleSituation.FocusEventInfo focusEvtInfo = BattleSituation.GetFocusEventInfo(snapshot, this.GetSkillId);

        // Only ultimate-skill focus events go on to play an effect and move the camera.
        if (focusEvtInfo != null && focusEvtInfo.eventType == BattleSituation.FocusEventType.UltSkill)
        {
            HeroActor sourceActor = GetActor(focusEvtInfo.sourceId);
            HeroActor targetActor = null;

            if (focusEvtInfo.targetId == EntityId.Invalid)
            {//invalid targetId may give incorrect camera focusing result
                // When the event has no valid target, the source actor's current Target is used,
                // or null if there is no source.
                targetActor = sourceActor != null ? sourceActor.Target : null;
            }
            else
            {
                targetActor = GetActor(focusEvtInfo.targetId);
            }

            if (sourceActor != null)
            {
                var attrEffData = new AttributeEffectData();
                // Only UltSkill events reach this point, so the chain resolves to "focus_uskill".
                attrEffData.AttributeName = focusEvtInfo.eventType == BattleSituation.FocusEventType.Kill ? "focus_kill" :
                                            focusEvtInfo.eventType == BattleSituation.FocusEventType.UltSkill ? "focus_uskill" :
                                            focusEvtInfo.eventType == BattleSituation.FocusEventType.Skill ? "focus_skill" :
                                            "focus";
                attrEffData.KeepFrame = 18;
                // The minimum hold time forcus event is 0.25 s.
                if (attrEffData.KeepFrame <= 15)
                    attrEffData.KeepFrame = 16;

                //play focus sfx triggered by hero attributes
                //it's supposed to be the continue stuffs from snapshots
                Parent.EffectComponent.AddEffect(attrEffData, new EffectSource(sourceActor, focusEvtInfo.skillId), new EffectTarget(sourceActor),
                    new BehaviorEffectOption(0, 1.0f, TimeManager.Instance.TimeScale));

                // The camera focus is added even when targetActor is null.
                Parent.CameraComponent.CameraController.AddFocusEvent(sourceActor, targetActor, focusEvtInfo.skillId);
            }
        }
    }

    public void ResetActors()
    {
        foreach (HeroActor actor in Actors)
        {
            // Actors stay in the table; those whose Entry is false are also deactivated, and every
            // shadow border is hidden.
            actor.Reset();

            if (!actor.Entry)
                actor.gameObject.SetActive(false);

            actor.Shadow.ShowBorder(false);
        }
    }

    public void ReleaseAll()
    {
        // Projectiles and props are cleared before the heroes are returned to the factory.
        this.ProjectileActorComponent.Clear();
        this.PropActorComponent.Cleanup();

        foreach (KeyValuePair<EntityId, HeroActor> pair in this.actorTable)
        {
            // Unity's overloaded == treats destroyed objects as null, so actors already destroyed
            // are skipped rather than despawned. The table is emptied afterwards either way.
            if (pair.Value == null)
                continue;
            if (pair.Value.gameObject == null)
                continue;
            ActorFactory.DespawnHeroActor(pair.Value);
        }
        this.actorTable.Clear();
    }

    public HeroActor AnyHeroActor(TeamSide team, Predicate<HeroActor> match)
    {
        // Any team value other than Left selects the right actors.
        IEnumerable<HeroActor> filtered =
            (team == TeamSide.Left ? LeftTeamActors : RightTeamActors)
                .Where(actor => match(actor));
        int count = filtered.Count();
        if (count == 0)
        {
            return null;
        }

        // Range with int bounds excludes the maximum. For count 3 it yields 0, 1 or 2. Count and
        // ElementAt each enumerate the filter, so the predicate runs at least twice per actor.
        int randomIndex = UnityEngine.Random.Range(0, count);
        return filtered.ElementAt(randomIndex);
    }

    public void ShowHUDArrows(bool bEnable, VALMEBEX.GameLogic.Logic.TargetSide side)
    {
        // Every actor that has a collider first gets it disabled and its arrow hidden, so the
        // branches below start from a clean state.
        foreach (var actor in Actors)
        {
            if (actor.gameObject.GetComponent<BoxCollider>() != null)
            {
                actor.gameObject.GetComponent<BoxCollider>().enabled = false;
                actor.HeroHud.ShowArrow(false);
            }
        }
        if (bEnable)
        {
            // Ally selects the left actors and any other side selects the right. Only alive actors
            // with a collider get it enabled and an arrow shown.
            IEnumerable<HeroActor> actors = (side == VALMEBEX.GameLogic.Logic.TargetSide.Ally) ? LeftTeamActors : RightTeamActors;
            foreach (var actor in actors)
            {
                if (actor.IsAlive && actor.gameObject.GetComponent<BoxCollider>() != null)
                {
                    actor.gameObject.GetComponent<BoxCollider>().enabled = true;
                    actor.HeroHud.ShowArrow(true);
                }
            }
        }
        else //I can't explian why the condition matching is diff with upper case when bEnable is not true
        {
                // Right actors that are alive get their collider enabled without an arrow, as they
                // had at deploy.
                IEnumerable<HeroActor> actors = RightTeamActors;
                foreach (var actor in actors)
                {
                    if (actor.IsAlive && actor.gameObject.GetComponent<BoxCollider>() != null)
                    {
                        actor.gameObject.GetComponent<BoxCollider>().enabled = true;
                    }
                }
        }
    }

    /// <summary>
    /// 当前场上在移动的中的英雄的最长剩余的移动时间
    /// </summary>
    /// <returns></returns>
    public float GetBiggestRemainAnimationTimeExceptIdle()
    {
        // Starts at 0, so the result is 0 when every actor is idle or there are no actors.
        float biggestTime = 0f;
        
        foreach (HeroActor actor in Actors)
        {
            // Actors playing an idle animation are left out of the maximum.
            if (actor.IsIdleAnimationPlaying)
                continue;

            if (biggestTime < actor.GetRemainedAnimationTime())
                biggestTime = actor.GetRemainedAnimationTime();
        }

        return biggestTime;
    }

    public void ShowHeroTargets()
    {
        //find target effect data
        var targetEffData = FindTargetingEffect();

        //alive on lefts can play it
        foreach (HeroActor actor in LeftTeamActors)
        {
            // Only alive left actors that currently have a Target get a targeting effect, drawn
            // from the actor to its Target.
            if (actor.IsAlive == false)
                continue;

            if (actor != null && actor.Target != null)
            {
                var bhEffOption = new BehaviorEffectOption(0, 90, 1.0f, 1.0f);
                Parent.EffectComponent.AddEffect(targetEffData, new EffectSource(actor), new EffectTarget(actor.Target), bhEffOption);
            }
        }
    }

    public void ShowHeroTargets(IDictionary<HeroActor, HeroActor> targetDic)
    {
        //find target effect data
        var targetEffData = FindTargetingEffect();

        // Each pair links an actor to its target; the effect plays only when both are non-null and
        // alive.
        foreach (var kv in targetDic)
        {
            HeroActor playerActor = kv.Key;
            HeroActor targetActor = kv.Value;
            if (playerActor != null && targetActor != null && playerActor.IsAlive && targetActor.IsAlive)
            {
                var bhEffOption = new BehaviorEffectOption(0, 1.0f, 1.0f);
                Parent.EffectComponent.AddEffect(targetEffData, new EffectSource(playerActor), new EffectTarget(targetActor), bhEffOption);
            }
        }
    }

    /// <summary>
    /// find target effect data
    /// </summary>
    /// <returns></returns>
    private EffectData FindTargetingEffect()
    {        
        //add idle target effect
        CardCommonEffectData cardEffectData = Parent.cardEffectComponent.GetCardEffectData(45003, false);
        // Returns the first effect of that card's data whose EffectTarget is Target, or null when
        // none is found.
        List<EffectData> foundEffects = cardEffectData.Holder.FindAll((EffectData e) => { return e.EffectTarget == EffectTargets.Target; });
        if (foundEffects != null && foundEffects.Count > 0)
            return foundEffects[0];

        return null;
    }
}
