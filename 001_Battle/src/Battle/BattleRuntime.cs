/*
 * Sets up a battle from a MatchSetting and drives it one logic frame at a time until one side is
 * out or the time runs out. Initialize(setting) builds the teams, heroes, cards and result record
 * and leaves the state at Preparing. The first Update then calls Initialize() to start the battle,
 * and each later Update ticks the clock and hands the frame to the battle kind's OnFrameUpdated.
 * Most kinds pass the frame to UpdateFrame, which runs heroes, projectiles, areas, ground objects
 * and cards, resolves effects and calls CheckEnd. Finish writes the final figures into
 * BattleSummary, sets the state to Finished, and from then on Update does nothing.
 */
namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Cards;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;
    using VALMEBEX.GameLogic.Replay;

    // The battle's set-up and frame loop: teams and heroes from the setting, one logic frame per
    // Update, effects resolved through the LogicEffectProcessor, the result kept in BattleSummary.
    public abstract partial class BattleBase
    {
        /// <summary>
        /// A battle that no team wins within this many seconds ends; the side with the larger share
        /// of its hit points left wins.
        /// </summary>
        public const int TimeLimitSeconds = 90;

        /// <summary>
        /// Shared counter for invoker and hero entity ids of both teams, so no two entities get the
        /// same id. For example, the left invoker gets 1, its heroes 2, 3 and so on, and the right
        /// invoker takes the next number.
        /// </summary>
        private int nextInstanceId;

        /// <summary>
        /// Must run before Initialize(). It leaves GameState at Preparing, and the first Update
        /// sees that state and starts the battle.
        /// </summary>
        private void Initialize(MatchSetting setting)
        {
            this._matchType = setting.MatchType;
            this._metadata = setting.Metadata;
            this._name = setting.BattleGroundName;
            this._battleGround = BattleGroundDataRepository.Instance.Find(setting.BattleGroundName);
            if (this._battleGround == null)
            {
                throw new ArgumentException("unknown battleground " + setting.BattleGroundName, "setting");
            }

            this.GameState = GameStates.Preparing;
            this.GameTime = new GameTime();
            this.MersenneRandom = new MersenneTwister(setting.RandomSeed);
            this.LogicEffectProcessor = new BattleEventBus(this.MersenneRandom);
            this.StrategyCardResolver = new CardPile();
            this.SummonProcessor = new SummonTracker(this);
            this.Projectiles = new List<SkillBase>();
            this.EffectAreas = new List<SkillArea>();
            this.BattleGroundObjects = new List<BattleGroundObject>();
            this.projectileList = new List<SkillBase>();
            this.effectAreaList = new List<SkillArea>();
            this.battleGroundObjectList = new List<BattleGroundObject>();

            // Both teams must exist before the initial-target loop, which looks up heroes on the
            // opposing side.
            this.LeftTeam = this.CreateTeam(setting.LeftTeam, TeamSide.Left);
            this.RightTeam = this.CreateTeam(setting.RightTeam, TeamSide.Right);

            foreach (Team team in new[] { this.LeftTeam, this.RightTeam })
            {
                // The team's initial target names an enemy hero id that every member starts on.
                Hero2 first = this.GetOpponent(team.Side).Members.FirstOrDefault(h => h.HeroId == team.InitialTarget);
                if (team.InitialTarget > 0 && first != null)
                {
                    foreach (Hero2 hero in team.Members)
                    {
                        hero.AimAt(first);
                    }
                }
            }

            // The summary is built after both teams are filled, because CreateTeamStats reads the
            // heroes each team has placed.
            MatchResult summary = new MatchResult();
            summary.MatchNo = setting.Metadata.MatchId;
            summary.FramePerSecond = this.GameTime.FramePerSecond;
            summary.ContinueCount = setting.Metadata.ContinueCount;
            summary.Winner = TeamSide.None;
            summary.LeftTeam = CreateTeamStats(this.LeftTeam);
            summary.RightTeam = CreateTeamStats(this.RightTeam);
            this.BattleSummary = summary;
        }

        /// <summary>
        /// Second step of set-up, after the derived constructor has run: the battle starts.
        /// </summary>
        protected void Initialize()
        {
            // Runs the battle kind's own start-up before the state turns InProgress.
            this.OnBattleInitialize();
            this.GameState = GameStates.InProgress;
            if (this.BattleStarted != null)
            {
                this.BattleStarted(this, new GameStateEventArgs(this.GameState));
            }
        }

        public bool IsFinished
        {
            // Tested as a bit flag, so any state value that carries Finished's bits counts as
            // finished.
            get { return (this.GameState & GameStates.Finished) != 0; }
        }

        /// <summary>
        /// Runs one logic frame. Does nothing once the battle has finished.
        /// </summary>
        public void Update()
        {
            if (this.IsFinished)
            {
                return;
            }
            // Starts the battle lazily on the first frame if no derived set-up has already called
            // Initialize().
            if (this.GameState == GameStates.Preparing)
            {
                this.Initialize();
            }
            this.GameTime.Tick();
            this.OnFrameUpdated(this.CurrentFrame);
        }

        /// <summary>
        /// Runs frames until the battle ends; returns the result.
        /// </summary>
        public MatchResult Run()
        {
            // Returns only once Finish has run. TurnBattle's empty CheckEnd never calls it, so
            // that kind has to be driven through Update.
            while (!this.IsFinished)
            {
                this.Update();
            }
            return this.BattleSummary;
        }

        /// <summary>
        /// The player's target change: each listed hero attacks the given enemy for duration frames.
        /// </summary>
        public virtual void SetTarget(IDictionary<EntityId, EntityId> sourceTargetTable, int duration)
        {
            foreach (var pair in sourceTargetTable)
            {
                Hero2 source = this.FindHero(pair.Key);
                Hero2 target = this.FindHero(pair.Value);
                // Unknown ids and dead heroes on either side are skipped quietly, and the
                // remaining pairs still apply.
                if (source == null || target == null || source.IsDead || target.IsDead)
                {
                    continue;
                }
                source.LockTarget(target, duration);
            }
        }

        /// <summary>
        /// The player casts a strategy card of the team that holds it, aimed at targetId.
        /// </summary>
        public virtual bool HardCastCard(int cardId, EntityId targetId)
        {
            // The left team is searched first. The first castable card with that id is cast, and
            // its result is returned. If neither team holds one, the method returns false without
            // casting.
            foreach (Team team in new[] { this.LeftTeam, this.RightTeam })
            {
                Card card = team.Slots.FirstOrDefault(c => c.Id == cardId && c.IsCastable);
                if (card != null)
                {
                    return card.Cast(targetId);
                }
            }
            return false;
        }

        /// <summary>
        /// A linear search through all members, then the two team invokers. Returns null for an
        /// unknown id.
        /// </summary>
        public Hero2 FindHero(EntityId id)
        {
            foreach (Hero2 hero in this.LeftTeam.Members.Concat(this.RightTeam.Members))
            {
                if (hero.EntityId == id)
                {
                    return hero;
                }
            }
            if (this.LeftTeam.TeamInvoker != null && this.LeftTeam.TeamInvoker.EntityId == id)
            {
                return this.LeftTeam.TeamInvoker;
            }
            if (this.RightTeam.TeamInvoker != null && this.RightTeam.TeamInvoker.EntityId == id)
            {
                return this.RightTeam.TeamInvoker;
            }
            return null;
        }

        public Team GetTeam(TeamSide side)
        {
            return side == TeamSide.Left ? this.LeftTeam : this.RightTeam;
        }

        public Team GetOpponent(TeamSide side)
        {
            return side == TeamSide.Left ? this.RightTeam : this.LeftTeam;
        }

        internal TeamBattleStats GetTeamStats(TeamSide side)
        {
            return side == TeamSide.Left ? this.BattleSummary.LeftTeam : this.BattleSummary.RightTeam;
        }

        internal HeroBattleStats GetHeroStats(Hero2 hero)
        {
            TeamBattleStats stats = this.GetTeamStats(hero.Side);
            // Only placed heroes have stats (see CreateTeamStats). An invoker or any other
            // unlisted entity gets null, so callers must check for null.
            return stats.Heroes.Contains(hero.EntityId) ? stats.Heroes[hero.EntityId] : null;
        }

        /// <summary>
        /// The frame step every battle kind runs: heroes act, projectiles fly, effects resolve,
        /// cards cool down, and the end is checked.
        /// </summary>
        protected void UpdateFrame(int frame)
        {
            // The actor list is a copy, so heroes that die or appear during the frame don't upset
            // the loop.
            this.UpdateFrame(frame, this.LivingEntities.ToList());
        }

        /// <summary>
        /// The frame step with only the given heroes acting.
        /// </summary>
        protected void UpdateFrame(int frame, IList<Hero2> actors)
        {
            this.Engaged = true;
            // Effects are resolved after each hero acts, so the next hero in the list already sees
            // the previous one's results.
            foreach (Hero2 hero in actors)
            {
                hero.UpdateFrame(frame);
                this.LogicEffectProcessor.Resolve(this);
            }
            // Projectiles, areas and ground objects are walked over copies, so the lists may
            // change during the loop, including the removals below.
            foreach (SkillBase projectile in this.Projectiles.ToList())
            {
                projectile.Tick(this);
            }
            foreach (SkillArea area in this.EffectAreas.ToList())
            {
                area.Tick(this);
                if (area.IsExpired)
                {
                    this.EffectAreas.Remove(area);
                }
            }
            foreach (BattleGroundObject groundObject in this.BattleGroundObjects.ToList())
            {
                groundObject.Activate(this);
                // A ground object is activated once more on the frame its ElapsedFrames reaches
                // Duration, and only then dropped.
                if (groundObject.ElapsedFrames >= groundObject.Duration)
                {
                    this.BattleGroundObjects.Remove(groundObject);
                }
            }
            // Resolves whatever the projectiles, areas and ground objects queued before the cards
            // take their turn.
            this.LogicEffectProcessor.Resolve(this);
            foreach (Team team in new[] { this.LeftTeam, this.RightTeam })
            {
                // Cool-downs advance before passive cards are cast, so a card whose cool time ends
                // this frame can fire in the same frame.
                foreach (ICooldownCard card in team.Slots.OfType<ICooldownCard>())
                {
                    card.Refresh();
                }
                // Passive cards are cast with no target and fire whenever they are castable. The
                // list is copied first, because casting changes card status.
                foreach (Card card in team.Slots.Where(c => c.TriggerType == CardTriggerType.Passive && c.IsCastable).ToList())
                {
                    card.Cast(EntityId.Invalid);
                }
            }
            // Team hit points are sampled once per second of logic time. For example, at 30 frames
            // per second the samples are taken at frames 0, 30, 60 and so on.
            if (frame % this.GameTime.FramePerSecond == 0)
            {
                this.BattleSummary.LeftTeam.HitPointByFrame[frame] = this.LeftTeam.ActiveMembers.Sum(h => h.HitPoint);
                this.BattleSummary.RightTeam.HitPointByFrame[frame] = this.RightTeam.ActiveMembers.Sum(h => h.HitPoint);
            }
            if (this.BattleTick != null)
            {
                this.BattleTick(this, EventArgs.Empty);
            }
            // The end check comes last, so the final frame's damage and samples are already
            // counted.
            this.CheckEnd(frame);
        }

        protected virtual void CheckEnd(int frame)
        {
            bool leftOut = this.LeftTeam.IsEmpty;
            bool rightOut = this.RightTeam.IsEmpty;
            // The limit is counted in frames. For example, 90 seconds at 30 frames per second ends
            // the battle at frame 2700.
            bool timeUp = frame >= TimeLimitSeconds * this.GameTime.FramePerSecond;
            if (!leftOut && !rightOut && !timeUp)
            {
                return;
            }

            TeamSide winner = TeamSide.None;
            if (leftOut && !rightOut)
            {
                winner = TeamSide.Right;
            }
            else if (rightOut && !leftOut)
            {
                winner = TeamSide.Left;
            }
            else if (!leftOut)
            {
                float left = HitPointShare(this.LeftTeam);
                float right = HitPointShare(this.RightTeam);
                winner = left > right ? TeamSide.Left : right > left ? TeamSide.Right : TeamSide.None;
            }
            this.Finish(frame, winner);
        }

        private static float HitPointShare(Team team)
        {
            // The denominator sums the maximum of every member, including the dead. For example,
            // two heroes of 1000 max HP with one alive at 600 give 600 / 2000 = 0.3. A team with
            // no max HP gives 0.
            long max = team.Members.Sum(h => h.MaxHitPoint);
            return max == 0 ? 0f : (float)team.ActiveMembers.Sum(h => h.HitPoint) / max;
        }

        private void Finish(int frame, TeamSide winner)
        {
            MatchResult summary = this.BattleSummary;
            summary.EndFrame = frame;
            summary.Winner = winner;
            foreach (Team team in new[] { this.LeftTeam, this.RightTeam })
            {
                // Stats are picked by comparing the team to LeftTeam, not by team.Side.
                TeamBattleStats stats = this.GetTeamStats(team == this.LeftTeam ? TeamSide.Left : TeamSide.Right);
                foreach (Hero2 hero in team.Members)
                {
                    HeroBattleStats heroStats = this.GetHeroStats(hero);
                    if (heroStats != null)
                    {
                        heroStats.HitPoint = hero.HitPoint;
                    }
                }
                // Adds a hit-point sample at the end frame even when that frame is not on a whole
                // second.
                stats.HitPointByFrame[frame] = team.ActiveMembers.Sum(h => h.HitPoint);
                foreach (Card card in team.Slots)
                {
                    // A card counts as unused when no entry in StrategyCardUsed has its Id, so one
                    // use of any copy of that id covers every slot with it.
                    if (!stats.StrategyCardUsed.Any(u => u.Key == card.Id))
                    {
                        stats.StrategyCardNotUsed.Add(card.Id);
                    }
                }
                // The team score is the number of members still active at the end.
                stats.TeamScore = team.ActiveMembers.Count();
            }
            // Once this state is set, Update returns early and Run's loop exits.
            this.GameState = GameStates.Finished;
            if (this.BattleStarted != null)
            {
                this.BattleStarted(this, new GameStateEventArgs(this.GameState));
            }
        }

        private Team CreateTeam(TeamSetting setting, TeamSide side)
        {
            Team team = new Team(setting);
            team.Side = side;
            // Each team has one invoker hero, without AI, which is not placed in the formation.
            // FindHero can still reach it through TeamInvoker.
            Hero2 invoker = new Hero2();
            invoker.battle = this;
            invoker.Side = side;
            invoker.EntityId = new EntityId(BattleEntityType.Invoker, ++this.nextInstanceId);
            invoker.EnableAI = false;
            team.TeamInvoker = invoker;

            // Slots are placed in key order, and empty slots are skipped.
            foreach (var slot in setting.SquadWithFormationSlot.OrderBy(s => s.Key))
            {
                if (slot.Value == null)
                {
                    continue;
                }
                Hero2 hero = this.CreateHero(slot.Value, side);
                // A slot key outside the formation's capacity puts the hero at the origin. The
                // right side mirrors the position and faces the opposite way.
                Vector2 position = slot.Key < team.Formation.Capacity ? team.Formation.GetPlacement(slot.Key).Position : Vector2.zero;
                hero.Position = side == TeamSide.Left ? position : MathHelper.Mirror(position);
                hero.Direction = side == TeamSide.Left ? Vector2.right : -Vector2.right;
                // Setting the destination to the start position keeps the hero from walking
                // anywhere before it gets orders.
                hero.Destination = hero.Position;
                hero.PlaceAt(slot.Key, hero.Position, hero.Direction);
                team.MemberMap[slot.Key] = hero;
            }

            // Buffs are applied only after every hero is placed, because they select heroes by
            // their position.
            team.ApplyFormationBuffs();
            if (team.InitialOrder != HeroOrder.None)
            {
                foreach (Hero2 hero in team.Members)
                {
                    // int.MaxValue keeps the initial order in force for the whole battle.
                    hero.GiveOrder(team.InitialOrder, int.MaxValue);
                }
            }

            foreach (int cardId in setting.StrategyCards)
            {
                // Card ids missing from the repository are dropped without error.
                CardData data = CardDataRepository.Instance.Find(cardId);
                if (data == null)
                {
                    continue;
                }
                // A positive ReuseCoolTime makes the card reusable through a cool-down, and any
                // other value makes a CardEntity.
                Card card = data.ReuseCoolTime > 0 ? (Card)new ReusableCard(data, side, this) : new CardEntity(data, side, this);
                team.Slots.Add(card);
                this.StrategyCardResolver.Add(card);
            }
            return team;
        }

        private Hero2 CreateHero(HeroSetting setting, TeamSide side)
        {
            // The hero's entity id comes from the shared counter, so it is unique across both
            // teams and their invokers.
            Hero2 hero = Hero2.FromSetting(setting, this.MatchType);
            hero.battle = this;
            hero.Side = side;
            hero.EntityId = new EntityId(BattleEntityType.Hero, ++this.nextInstanceId);
            // the setting names its hero in this battle (the raid UI finds its boss by the setting's id)
            setting.EntityId = hero.EntityId;
            return hero;
        }

        private static TeamBattleStats CreateTeamStats(Team team)
        {
            TeamBattleStats stats = new TeamBattleStats(team.Id);
            // Only heroes placed in MemberMap get stats. The team's max and starting HP are sums
            // over them.
            foreach (var pair in team.MemberMap)
            {
                Hero2 hero = pair.Value;
                HeroBattleStats heroStats = new HeroBattleStats(hero.EntityId, hero.HeroId, hero.SkinId, pair.Key);
                heroStats.HeroIndex = hero.HeroIndex;
                heroStats.Level = hero.Level;
                heroStats.Grade = hero.Grade;
                heroStats.Condition = hero.Condition;
                heroStats.HitPoint = hero.HitPoint;
                stats.Heroes.Add(heroStats);
                stats.TeamMaxHP += hero.MaxHitPoint;
                stats.TeamStartingHP += hero.HitPoint;
            }
            stats.TeamPower = team.TotalEko;
            return stats;
        }

        internal void OnHeroDied(Hero2 hero, Hero2 killer)
        {
            HeroBattleStats stats = this.GetHeroStats(hero);
            if (stats != null)
            {
                stats.DeadLogicFrame = this.CurrentFrame;
                stats.HitPoint = 0;
            }
            // A hero's own death and a death without a killer add no kill to anyone.
            if (killer != null && killer != hero)
            {
                killer.KillCount++;
                HeroBattleStats killerStats = this.GetHeroStats(killer);
                if (killerStats != null)
                {
                    // Each kill-log entry pairs the frame with the victim's entity id as text.
                    killerStats.KillLog.Add(new KeyValuePair<int, string>(this.CurrentFrame, hero.EntityId.ToString()));
                }
            }
            if (this.DamageDealt != null)
            {
                this.DamageDealt(this, new KillEventArgs(this.CurrentFrame, killer == null ? EntityId.Invalid : killer.EntityId, hero.EntityId));
            }
            if (this.DamageEvaded != null)
            {
                this.DamageEvaded(this, new DeathEventArgs(this.CurrentFrame, hero.EntityId));
            }
        }
    }

    public sealed partial class PlainBattle
    {
        protected override void OnBattleInitialize()
        {
        }

        protected override void OnFrameUpdated(int frame)
        {
            // Every frame runs the full step for all living entities.
            this.UpdateFrame(frame);
        }
    }

    public sealed partial class EmptyBattle
    {
        protected override void OnBattleInitialize()
        {
        }

        /// <summary>
        /// Nothing acts; the clock runs until the time limit.
        /// </summary>
        protected override void OnFrameUpdated(int frame)
        {
            // Before the limit no step runs at all, so CheckEnd is never reached and nothing ends
            // the battle. On the limit frame, one full step runs, and its CheckEnd finishes the
            // battle on time.
            if (frame >= TimeLimitSeconds * this.GameTime.FramePerSecond)
            {
                this.UpdateFrame(frame);
            }
        }
    }

    public sealed partial class ScriptedBattle
    {
        private void InitializeForRecording(MatchSetting setting)
        {
            // The record is attached before Initialize raises BattleStarted.
            this._controller = new MatchRecord(setting);
            this._controller.Listen(this);
            this.Initialize();
        }

        protected override void OnBattleInitialize()
        {
        }

        protected override void OnFrameUpdated(int frame)
        {
            // The frame is recorded after its step, so the record holds that frame's results.
            this.UpdateFrame(frame);
            if (this._controller != null)
            {
                this._controller.Record(this, frame);
            }
        }
    }

    public partial class ReplayBattle
    {
        /// <summary>
        /// The battle records every frame and the player's controls, so that the controls replay
        /// through a new battle of the same setting to the same result.
        /// </summary>
        private void InitializeReplay(MatchSetting setting)
        {
            // The recorder and the control log both work from the same setting, and both are
            // created before the battle starts.
            this._controller = new MatchRecord(setting);
            this._controller.Listen(this);
            this._replay = new BattleControlReplay(setting);
            this.Initialize();
        }

        protected override void OnBattleInitialize()
        {
        }

        protected override void OnFrameUpdated(int frame)
        {
            this.UpdateFrame(frame);
            // Every frame is recorded after its step.
            this._controller.Record(this, frame);
        }

        public override void SetTarget(IDictionary<EntityId, EntityId> sourceTargetTable, int duration)
        {
            // The table is copied, so later changes by the caller don't alter what was logged.
            this._replay.AddSetTarget(this.CurrentFrame, new Dictionary<EntityId, EntityId>(sourceTargetTable), duration);
            base.SetTarget(sourceTargetTable, duration);
        }

        public override bool HardCastCard(int cardId, EntityId targetId)
        {
            // The cast is logged before it runs, so a cast that fails is logged as well.
            this._replay.AddHardCastCard(this.CurrentFrame, cardId, targetId);
            return base.HardCastCard(cardId, targetId);
        }

        /// <summary>
        /// Applies the controls recorded for the current frame, as the player gave them.
        /// </summary>
        public void ApplyControls(BattleControlReplay replay)
        {
            FrameControlSnapshot snapshot;
            // Only controls logged under exactly the current frame apply. A null replay or a frame
            // without controls does nothing.
            if (replay == null || !replay.ControlSnapshots.TryGetValue(this.CurrentFrame, out snapshot))
            {
                return;
            }
            // Target changes are replayed before card casts, the same order the frame snapshot
            // keeps them in. Both go through the overrides above, so this battle logs them again.
            foreach (SetTargetSnapshot setTarget in snapshot.SetTargets)
            {
                this.SetTarget(setTarget.ToEntityTargets(), setTarget.Duration);
            }
            foreach (HardCastCardSnapshot hardCast in snapshot.HardCastCards)
            {
                this.HardCastCard(hardCast.CardId, hardCast.TargetId);
            }
        }
    }

    public partial class ChaseBattle
    {
        /// <summary>
        /// A continued chase: heroes stand where the metadata says they stood, and the continue
        /// count carries into the result.
        /// </summary>
        private void RetryImpl()
        {
            MatchMetadata metadata = this.Metadata;
            foreach (Hero2 hero in this.LeftTeam.Members.Concat(this.RightTeam.Members))
            {
                Vector2 position;
                // Entries are keyed by HeroIndex. A hero with no entry keeps its current position
                // or direction. The destination moves with the position, so the hero does not walk
                // back.
                if (metadata.ContinuePosition.TryGetValue(hero.HeroIndex, out position))
                {
                    hero.Position = position;
                    hero.Destination = position;
                }
                Vector2 direction;
                if (metadata.ContinueDirection.TryGetValue(hero.HeroIndex, out direction))
                {
                    hero.Direction = direction;
                }
            }
            // Overwrites the continue count written when the summary was first built.
            this.BattleSummary.ContinueCount = metadata.ContinueCount;
        }
    }

    public sealed partial class TurnBattle
    {
        protected override void OnBattleInitialize()
        {
        }

        /// <summary>
        /// A turn is one hero's queued action: only that hero acts, frame by frame, until it and
        /// every other unit are idle again; between turns nothing moves and the clock runs on.
        /// </summary>
        protected override void OnFrameUpdated(int frame)
        {
            // A queued action starts only when no turn is running and its start frame has been
            // reached. If no living hero has that UniqueId, the action is dropped, and the pending
            // fields are cleared either way.
            if (!this._actionQueued && this.HasPendingAction && frame >= this._pendingActionFrame)
            {
                Hero2 hero = this.ActiveEntities.FirstOrDefault(h => h.EntityId.UniqueId == this._pendingActionId && !h.IsDead);
                if (hero != null)
                {
                    hero.MoveCommandQueue.Enqueue(this._pendingBehavior);
                    this._actor = hero;
                    this._actionQueued = true;
                    this._actionIndex++;
                }
                this._pendingActionId = 0;
                this._pendingBehavior = BehaviorTypes.None;
            }
            // Between turns, and after the actor dies, the step still runs with no actors, so
            // projectiles, areas and cards keep ticking.
            var actors = this._actionQueued && !this._actor.IsDead ? new List<Hero2> { this._actor } : new List<Hero2>();
            this.UpdateFrame(frame, actors);
            // No null check here, so _controller must be set before the first frame.
            this._controller.Record(this, frame);
            this._lastFrame = frame;
            // The turn ends when its actor dies or when all units are idle.
            if (this._actionQueued && (this._actor.IsDead || this.AllUnitsIdle))
            {
                this._actionQueued = false;
            }
        }

        private Hero2 _actor;

        /// <summary>
        /// The skill preview runs on until it is left: no time limit, and a fallen team doesn't end it.
        /// </summary>
        protected override void CheckEnd(int frame)
        {
        }

        /// <summary>
        /// Queues one hero's action (a skill behaviour such as NormalAttack01 or UseSkill_01) as the
        /// next turn.
        /// </summary>
        public void QueueAction(EntityId heroId, BehaviorTypes behavior)
        {
            // Only one action waits at a time, and a second call before it starts replaces the
            // first.
            this._pendingActionId = heroId.UniqueId;
            this._pendingBehavior = behavior;
            // The action starts no earlier than the frame after the last one run. For example,
            // with _lastFrame 40 and CurrentFrame 40, it starts at frame 41.
            this._pendingActionFrame = Math.Max(this._lastFrame + 1, this.CurrentFrame);
        }

        public int TurnCount
        {
            // Counts turns that actually started, not calls to QueueAction.
            get { return this._actionIndex; }
        }

        private bool IsEffectProcessThread(Hero2 hero)
        {
            return hero.Token || hero.IsDead;
        }
    }

    public partial class Team
    {
        public TeamSide Side { get; internal set; }

        private void AddFormation(FormationTypes type, int buffFront, int buffRear, int buffCommon)
        {
            Formation formation;
            // A type missing from the repository gets a bare Formation that has only its type set.
            if (!FormationRepository.Instance.TryGetValue(type, out formation))
            {
                formation = new Formation { Type = type };
            }
            this.Formation = formation;
            // The buff level stored for each position type is read later by ApplyFormationBuffs.
            this.positionByPositionType = new Dictionary<FormationBuffPositionType, int>
            {
                { FormationBuffPositionType.Front, buffFront },
                { FormationBuffPositionType.Rear, buffRear },
                { FormationBuffPositionType.Common, buffCommon },
            };
        }

        public int GetFormationBuff(FormationBuffPositionType positionType)
        {
            int value;
            // A position without an entry has a level of 0.
            return this.positionByPositionType.TryGetValue(positionType, out value) ? value : 0;
        }

        /// <summary>
        /// The formation buff of each position (its level from the setting) raises the stats of
        /// the heroes standing there; the Common buff raises everyone's.
        /// </summary>
        internal void ApplyFormationBuffs()
        {
            foreach (var pair in this.positionByPositionType)
            {
                // A level of 0 or below, or one with no buff data, applies nothing.
                FormationBuff buff = pair.Value > 0 ? FormationBuffRepository.Instance.FindByPositionAndLevel(pair.Key, pair.Value) : null;
                if (buff == null)
                {
                    continue;
                }
                IEnumerable<Hero2> heroes = pair.Key == FormationBuffPositionType.Common ? this.Members : this.GetHeroesByPositionType(pair.Key);
                foreach (Hero2 hero in heroes.Where(h => h != null).ToList())
                {
                    foreach (ItemOption option in buff.GetBuffOptions())
                    {
                        // Each bonus is tagged with the buff's id.
                        hero.AddStatBonus(option.StatType, option.Value, buff.FormationBuffId);
                    }
                }
            }
        }

        public Hero2 GetHero(int slot)
        {
            Hero2 hero;
            // Returns null for a slot with no hero.
            return this.allHeroes.TryGetValue(slot, out hero) ? hero : null;
        }
    }

    public partial class Card
    {
        /// <summary>
        /// Casts the card: each ability finds its targets (aimed at targetId where it takes one)
        /// and hands its effects to the battle. The use is logged in the team's stats.
        /// </summary>
        public bool Cast(EntityId targetId)
        {
            if (!this.IsCastable)
            {
                return false;
            }
            // The status stays Casting while the abilities run.
            this.Status = CardStatus.Casting;
            var targets = new List<EntityId>();
            var secondary = new List<EntityId>();
            bool applied = false;
            foreach (CardAbilityData data in this.CardAbilities)
            {
                // A new ability is built for each data entry and each cast, drawing on the
                // battle's shared random source.
                Ability ability = AbilityFactory.Create(this.Id, this.OwnerTeamSide, data, this.battle.MersenneRandom);
                ICollection<EntityId> found;
                ICollection<EntityId> invokers;
                ICollection<EntityId> hit;
                // An ability first tries the given target. If there is no valid target, or it
                // finds no targets for it, the ability falls back to making its effect on its own,
                // and then only the hit list is kept.
                if (targetId.IsValid && ability.TryFindTargetsFor(this.battle, out found, targetId))
                {
                    ability.Apply(this.battle, found);
                    targets.AddRange(found);
                    applied = true;
                }
                else if (ability.TryMakeEffect(this.battle, out invokers, out hit))
                {
                    secondary.AddRange(hit);
                    applied = true;
                }
            }
            this.targetIds = targets;
            this.secondaryTargetIds = secondary;
            // The cast counts as applied if at least one ability applied or made an effect.
            // Otherwise the card fizzles, and no use is logged or charged.
            this.Status = applied ? CardStatus.Applied : CardStatus.Fizzled;
            if (applied)
            {
                TeamBattleStats stats = this.battle.GetTeamStats(this.OwnerTeamSide);
                stats.StrategyCardUsed.Add(new KeyValuePair<int, int>(this.Id, this.battle.CurrentFrame));
                stats.StrategyCardTriggerLog.Add(new KeyValuePair<int, string>(this.Id, this.TriggeredLog));
                ICooldownCard cooldown = this as ICooldownCard;
                if (cooldown != null)
                {
                    // Restarts the cool-down on a reusable card.
                    cooldown.Commit();
                }
                this.battle.StrategyCardResolver.Played(this);
            }
            // Resolves the queued effects right away, even when the cast fizzled.
            this.battle.LogicEffectProcessor.Resolve(this.battle);
            return applied;
        }

        /// <summary>
        /// A card with no trigger condition may be cast at any time; otherwise the condition names
        /// the battle state it waits for (see TriggerConditions).
        /// </summary>
        protected bool TestTriggerCondition()
        {
            return TriggerConditions.Test(this.battle, this.OwnerTeamSide, this._cardData.TriggerCondition);
        }
    }

    public partial class Card
    {
        /// <summary>
        /// One frame of a reusable card's cool-down: the card waits (status None) until the cool
        /// time has passed, then can be cast again.
        /// </summary>
        protected void RefreshCooldown(ref int reuseCool, int intervalToReuse)
        {
            // The counter stops at the interval, so it cannot grow past it.
            if (reuseCool < intervalToReuse)
            {
                reuseCool++;
            }
            // For example, with an interval of 3, the frames after a Commit read 1 and 2 with
            // status None, then 3 with status NotCasted. Castable is kept as it is once the
            // counter is full.
            this.Status = reuseCool >= intervalToReuse ? (this.Status == CardStatus.Castable ? CardStatus.Castable : CardStatus.NotCasted) : CardStatus.None;
        }
    }

    // ICooldownCard: ready once the cool time has passed; a use (Commit) starts it again.
    internal partial class ReusableCard
    {
        /// <summary>
        /// Ready once the cool-down counter has reached the interval.
        /// </summary>
        public bool IsReady() { return this._reuseCool >= this._intervalToReuse; }

        /// <summary>
        /// Advances the counter by one step, once per frame from UpdateFrame.
        /// </summary>
        public void Refresh() { this.RefreshCooldown(ref this._reuseCool, this._intervalToReuse); }

        /// <summary>
        /// Resets the counter to zero after a use.
        /// </summary>
        public void Commit() { this._reuseCool = 0; }

        /// <summary>
        /// Frames left until ready. For example, an interval of 3 with a counter of 1 leaves 2.
        /// </summary>
        public int GetCount() { return this._intervalToReuse - this._reuseCool; }
    }

    internal partial class ReusableUncastedCard
    {
        /// <summary>
        /// Ready once the cool-down counter has reached the interval.
        /// </summary>
        public bool IsReady() { return this._reuseCool >= this._intervalToReuse; }

        /// <summary>
        /// Advances the counter by one step, once per frame from UpdateFrame.
        /// </summary>
        public void Refresh() { this.RefreshCooldown(ref this._reuseCool, this._intervalToReuse); }

        /// <summary>
        /// Resets the counter to zero after a use.
        /// </summary>
        public void Commit() { this._reuseCool = 0; }

        /// <summary>
        /// Frames left until ready.
        /// </summary>
        public int GetCount() { return this._intervalToReuse - this._reuseCool; }
    }

    /// <summary>
    /// Trigger conditions of strategy cards: empty, "Always", "AllyHitPointBelow:rate",
    /// "EnemyHitPointBelow:rate" or "AllyDead".
    /// </summary>
    internal static class TriggerConditions
    {
        internal static bool Test(BattleBase battle, TeamSide side, string condition)
        {
            if (string.IsNullOrEmpty(condition) || condition == "Always")
            {
                return true;
            }
            // BattleStarted holds only while the state is InProgress.
            if (condition == "BattleStarted")
            {
                return battle.GameState == GameStates.InProgress;
            }
            string[] parts = condition.Split(':');
            // The rate after the colon is read with the invariant culture. A malformed number
            // makes float.Parse throw, and a missing one gives a rate of 0.
            float rate = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
            switch (parts[0])
            {
                case "AllyHitPointBelow":
                    // For example, "AllyHitPointBelow:0.3" holds when any active ally has a
                    // HitPointRatio under 0.3.
                    return battle.GetTeam(side).ActiveMembers.Any(h => h.HitPointRatio < rate);
                case "EnemyHitPointBelow":
                    return battle.GetOpponent(side).ActiveMembers.Any(h => h.HitPointRatio < rate);
                case "AllyDead":
                    return battle.GetTeam(side).Members.Any(h => h.IsDead);
            }
            // An unknown condition name never triggers.
            return false;
        }
    }
}
