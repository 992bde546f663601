/*
 * Defines two groups of building blocks. The first is behavior-tree composite nodes that tick
 * child Behavior objects and fold their results into one BehaviorResult per call. The second is a
 * family of hero actions built on ActionBase, which counts Elapsed frames against a Duration and
 * reports Progress as Running or Finished. SteeringAction adds movement state and a small position
 * history, and SkillAction copies a skill's named frame dictionary and takes Duration from its
 * "End" key and ReleaseFrame from its "Release" key. The skill subclasses then read further named
 * frames through GetActionFrame, and they read per-skill settings after checking or casting the
 * SkillState to a concrete skill type. Most composites keep an index or a timer between ticks and
 * reset it when they finish, so one instance can be run again from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.AI.BehaviorTree;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;
namespace Battle
{
    /// <summary>
    /// Ticks every child on each call and combines the results by priority: Running beats Failure,
    /// and Failure beats Success.
    /// </summary>
    public class ActionList : Behavior
    {
        #region Fields

        /// <summary>
        /// Holds a copy of the constructor arguments and is exposed as-is through Actions, so
        /// children added or removed there take part from the next tick.
        /// </summary>
        private readonly List<Behavior> actions;
        #endregion

        #region Constructors

        public ActionList(params Behavior[] behaviors)
        {
            // A null params array, as from passing a null Behavior[] explicitly, gives an empty
            // list, which Execute then reports as Success.
            if (behaviors == null)
            {
                this.actions = new List<Behavior>();
            }
            else
            {
                this.actions = new List<Behavior>(behaviors);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets 비헤비어 트리의 자식 비헤비어입니다.
        /// </summary>
        public IList<Behavior> Actions
        {
            get
            {
                return actions;
            }
        }

        #endregion

        /// <summary>
        /// Runs every action each tick; Running while any is running, else Failure if any failed.
        /// </summary>
        public override BehaviorResult Execute()
        {
            // Starting at Success makes an empty list, or one whose children all succeed, report
            // Success.
            BehaviorResult result = BehaviorResult.Success;
            foreach (Behavior action in this.actions)
            {
                // No child is skipped, so a child still runs on a tick where an earlier child has
                // already failed or is still running.
                BehaviorResult each = action.Execute();
                if (each == BehaviorResult.Running)
                {
                    result = BehaviorResult.Running;
                }
                else if (each == BehaviorResult.Failure && result != BehaviorResult.Running)
                {
                    // The Running test keeps a later Failure from replacing an earlier Running.
                    // Children returning [Running, Failure] give Running, while [Success, Failure]
                    // gives Failure.
                    result = BehaviorResult.Failure;
                }
            }
            // The combined value is stored in the inherited Result as well as returned, so callers
            // can read it after the tick.
            return this.Result = result;
        }
    }
}

namespace Battle
{
    /// <summary>
    /// Runs its children one at a time from the head and removes each child once it stops running,
    /// so the queue empties as it is consumed and gives nothing back on a second run.
    /// </summary>
    public class ActionQueue : Behavior
    {
        #region Fields

        /// <summary>
        /// Exposed through QueuedActions, so other code can append actions at the tail between
        /// ticks and they run after the current ones.
        /// </summary>
        private readonly List<Behavior> queuedActions;
        #endregion

        #region Constructors

        public ActionQueue(params Behavior[] behaviors)
        {
            if (behaviors == null)
            {
                this.queuedActions = new List<Behavior>();
            }
            else
            {
                this.queuedActions = new List<Behavior>(behaviors);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets 비헤비어 트리의 자식 비헤비어입니다.
        /// </summary>
        public IList<Behavior> QueuedActions
        {
            get
            {
                return queuedActions;
            }
        }

        #endregion

        /// <summary>
        /// Runs the head of the queue; a settled head leaves the queue, Success once it is empty.
        /// </summary>
        public override BehaviorResult Execute()
        {
            // The loop can drain several finished actions in one tick. With [A Success, B Failure,
            // C Running], A, B and C all run in one call, A and B are removed, and Running is
            // returned with only C left.
            while (this.queuedActions.Count > 0)
            {
                BehaviorResult result = this.queuedActions[0].Execute();
                // Only Running stops the loop and keeps the head in place for the next tick.
                if (result == BehaviorResult.Running)
                {
                    return this.Result = result;
                }
                // A Failure is removed just like a Success and is never reported, so a queue whose
                // actions fail still ends in Success.
                this.queuedActions.RemoveAt(0);
            }
            return this.Result = BehaviorResult.Success;
        }
    }
}

namespace Battle
{
    /// <summary>
    /// A sequence that moves forward by at most one step per tick, keeps its position in
    /// currentIndex between calls, and starts over at the first step after it succeeds or fails.
    /// </summary>
    public class ActionSteps : Behavior
    {
        #region Fields

        private readonly List<Behavior> steps;
        /// <summary>
        /// 현재 실행 중인 자식 비헤비어의 인덱스
        /// </summary>
        private int currentIndex;
        #endregion

        #region Constructors

        /// <summary>
        /// The steps list is a private copy of the arguments, or empty for a null array, and Steps
        /// exposes that copy.
        /// </summary>
        public ActionSteps(params Behavior[] behaviors)
        {
            if (behaviors == null)
            {
                this.steps = new List<Behavior>();
            }
            else
            {
                this.steps = new List<Behavior>(behaviors);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets 비헤비어 트리의 자식 비헤비어입니다.
        /// </summary>
        public IList<Behavior> Steps
        {
            get
            {
                return steps;
            }
        }

        #endregion

        /// <summary>
        /// Runs the steps one after another, one step a tick; a failed step ends the run.
        /// </summary>
        public override BehaviorResult Execute()
        {
            // Handles an empty list, which gives Success on the first tick, and an index left past
            // the end when Steps shrank between ticks; both reset to the start.
            if (this.currentIndex >= this.steps.Count)
            {
                this.currentIndex = 0;
                return this.Result = BehaviorResult.Success;
            }
            // Only the current step runs on this tick. A step that succeeds advances the index,
            // but the next step waits until the following call.
            BehaviorResult result = this.steps[this.currentIndex].Execute();
            if (result == BehaviorResult.Failure)
            {
                // A failed step rewinds to step 0, so the next run replays the whole sequence from
                // the beginning.
                this.currentIndex = 0;
                return this.Result = result;
            }
            if (result == BehaviorResult.Success)
            {
                // Trace with three steps that each succeed at once: tick 1 moves the index from 0
                // to 1 and gives Running, tick 2 moves it from 1 to 2 and gives Running, and tick
                // 3 moves it to 3, resets it to 0 and gives Success. So N steps take at least N
                // ticks.
                this.currentIndex++;
                if (this.currentIndex >= this.steps.Count)
                {
                    this.currentIndex = 0;
                    return this.Result = BehaviorResult.Success;
                }
            }
            // Running is returned both when the step itself is still running and when it succeeded
            // with more steps left.
            return this.Result = BehaviorResult.Running;
        }
    }
}

namespace Battle
{
    /// <summary>
    /// Tries to finish all members in a single tick, in order, and resumes at the member that was
    /// running when the previous tick stopped.
    /// </summary>
    public class ActionBatch : Behavior
    {
        #region Fields

        private readonly List<Behavior> batch;
        /// <summary>
        /// 현재 실행 중인 자식 비헤비어의 인덱스
        /// </summary>
        private int currentIndex;
        #endregion

        #region Constructors

        public ActionBatch(params Behavior[] behaviors)
        {
            if (behaviors == null)
            {
                this.batch = new List<Behavior>();
            }
            else
            {
                this.batch = new List<Behavior>(behaviors);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets 비헤비어 트리의 자식 비헤비어입니다.
        /// </summary>
        public IList<Behavior> Batch
        {
            get
            {
                return batch;
            }
        }

        #endregion

        /// <summary>
        /// Runs the whole batch in one tick, from where a running member stopped it.
        /// </summary>
        public override BehaviorResult Execute()
        {
            // The loop starts from the saved currentIndex, not 0. With [A, B, C] where B returns
            // Running on tick 1, that tick ends with the index at 1, and tick 2 starts with B
            // without running A again.
            for (; this.currentIndex < this.batch.Count; this.currentIndex++)
            {
                BehaviorResult result = this.batch[this.currentIndex].Execute();
                // Returning before the loop increment keeps the index on the running member.
                // Failure is not tested, so a failing member counts as done and the batch moves
                // on.
                if (result == BehaviorResult.Running)
                {
                    return this.Result = result;
                }
            }
            // The reset after a full pass makes the next call run the batch from its first member,
            // and an empty batch gives Success at once.
            this.currentIndex = 0;
            return this.Result = BehaviorResult.Success;
        }
    }
}

namespace Battle
{
    /// <summary>
    /// Keeps running a wrapped behavior until the time reported by the supplied clock delegate adds
    /// up to the duration, whatever that behavior returns.
    /// </summary>
    public class TimedAction : Behavior
    {
        #region Fields

        private readonly Behavior behavior;
        private readonly TimeSpan duration;
        private TimeSpan elapsed;
        /// <summary>
        /// Called once per running tick, and its value is added to elapsed as it is. A provider
        /// that returns zero keeps the action running.
        /// </summary>
        private readonly Func<TimeSpan> timeProvider;
        #endregion

        #region Constructors

        public TimedAction(TimeSpan duration, Func<TimeSpan> timeProvider, Behavior behavior)
        {
            this.duration = duration;
            this.elapsed = TimeSpan.Zero;
            this.timeProvider = timeProvider;
            this.behavior = behavior;
        }

        #endregion

        /// <summary>
        /// Runs the behavior each tick, adding the time the provider reports for the tick, until
        /// the duration has passed.
        /// </summary>
        public override BehaviorResult Execute()
        {
            // The check comes before the child runs. With a 1 s duration and 0.4 s per tick, ticks
            // 1 to 3 run the child and bring elapsed to 0.4, 0.8 and 1.2 s, and tick 4 returns
            // Success without running it. A duration of zero or less gives Success on the first
            // tick, and the child never runs.
            if (this.elapsed >= this.duration)
            {
                // Resetting here lets the same instance time a full duration again on its next
                // run.
                this.elapsed = TimeSpan.Zero;
                return this.Result = BehaviorResult.Success;
            }
            // The child's result is thrown away, so a child that succeeds or fails early does not
            // shorten the timed span.
            this.behavior.Execute();
            this.elapsed += this.timeProvider();
            return this.Result = BehaviorResult.Running;
        }
    }
}

namespace Battle
{
    /// <summary>
    /// Reports whether its status equals Locked; a new instance starts Unlocked, so IsLocked is
    /// false.
    /// </summary>
    public class ActionLock
    {
        #region Fields

        private LockStatus lockStatus;
        #endregion

        #region Constructors

        public ActionLock()
        {
            this.lockStatus = LockStatus.Unlocked;
        }

        #endregion

        #region Properties

        public bool IsLocked
        {
            get
            {
                return this.lockStatus == LockStatus.Locked;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Holds the settings for a skill that chains from target to target. The settings are read from
    /// ChainSkill data once the skill type and its targeting rule have both been checked.
    /// </summary>
    public class ChainAction : SkillAction
    {
        #region Fields

        /// <summary>
        /// 체인 스킬이 타격 후 다음 타겟을 탐색하기까지 대기하는 시간, 프레임 단위
        /// </summary>
        private readonly int chainDelay;
        /// <summary>
        /// The effect amount rate copied from ChainSkillAmountRate data in the constructor.
        /// </summary>
        private readonly float chainEffectAmountRate;
        /// <summary>
        /// 체인이 이어진 수에 대한 트리거
        /// </summary>
        private readonly int chainCountLimit;
        /// <summary>
        /// 특정 대상의 거리로부터 다음 체인을 탐색을 하기 위한 트리거
        /// </summary>
        private readonly float chainDistanceLimit;
        /// <summary>
        /// Copied from the skill's CanDuplicate flag.
        /// </summary>
        private readonly bool canDuplicate;
        /// <summary>
        /// Looked up in TargetingRuleCache by the skill's ChainTarget key, and stays at its default
        /// when that lookup fails.
        /// </summary>
        private readonly TargetSelector targetSelector;
        /// <summary>
        /// currentTarget, lastTarget, chainCount and chainDistance are not set in the constructor
        /// and start at null or zero.
        /// </summary>
        private Hero2 currentTarget;
        private Hero2 lastTarget;
        private int chainCount;
        private float chainDistance;
        /// <summary>
        /// 이미 공격이 끝난 대상
        /// </summary>
        private readonly List<Hero2> hitTargets;
        #endregion

        #region Constructors

        public ChainAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // A null hero or skill throws ArgumentNullException. A skill of the wrong type is only
            // logged.
            if (hero == null)
            {
                throw new ArgumentNullException("hero");
            }

            if (skill == null)
            {
                throw new ArgumentNullException("skill");
            }

            // The pattern both tests the type and binds chainSkill. On a mismatch the error is
            // logged and construction ends, so every chain setting keeps its default value and
            // hitTargets stays null.
            if (!(skill is ChainSkill chainSkill))
            {
                FMLogger.Error(
                    "[SkillId : {0}] is not ChainSkill",
                    skill.SkillId);
                return;
            }

            // The out argument writes straight into the readonly targetSelector field, which C#
            // allows inside a constructor.
            if (!TargetingRuleCache.Instance.TryGetValue(chainSkill.ChainTarget, out this.targetSelector))
            {
                FMLogger.Error(
                    "[ChainTargettingRule : {0}] of [SkillId : {1}] is invalid",
                    chainSkill.ChainTarget,
                    skill.SkillId);
                return;
            }
            
            // These values are copied only after both the type check and the rule lookup have
            // passed.
            this.chainDelay = chainSkill.ChainDelay;
            this.chainEffectAmountRate = chainSkill.ChainEffectAmountRate;
            this.chainCountLimit = chainSkill.ChainCountLimit;
            this.chainDistanceLimit = chainSkill.ChainDistaceLimit;
            this.canDuplicate = chainSkill.CanDuplicate;
            // Created last, so it exists only when all of the checks above passed.
            this.hitTargets = new List<Hero2>();
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Reads numbered pairs of hit and end frames from the frame dictionary, so subclasses can find
    /// the Hit i and End i frame of each strike by index.
    /// </summary>
    public class HitEndFrameAction : SkillAction
    {
        #region Fields

        private readonly List<int> hitFrames;
        private readonly List<int> endFrames;
        private Hero2 target;
        #endregion

        #region Constructors

        public HitEndFrameAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Counts keys that start with "HIT", ignoring case. Keys Hit1, Hit2, End, End1 and
            // End2 give 2. A bare "Hit" key would also be counted and would make the loop ask for
            // one more numbered pair.
            int hitCount = actionFrames.Where(f => f.Key.ToUpper().StartsWith("HIT")).Count();

            this.hitFrames = new List<int>(hitCount);
            this.endFrames = new List<int>(hitCount);

            // Index i holds Hit(i+1) and End(i+1), so hitFrames[0] comes from "Hit1", endFrames[0]
            // from "End1", and both lists have the same length.
            for (int i = 0; i < hitCount; ++i)
            {
                this.hitFrames.Add(this.GetActionFrame("Hit" + (i + 1)));
                this.endFrames.Add(this.GetActionFrame("End" + (i + 1)));
            }
        }

        #endregion

        #region Properties

        protected IList<int> HitFrames
        {
            get
            {
                return this.hitFrames;
            }
        }

        protected IList<int> EndFrames
        {
            get
            {
                return this.endFrames;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Holds a charging skill's speed, splash radius and attack frames, read from ChargeSkill data
    /// and the named frames.
    /// </summary>
    public class ChargeSkillAction : SkillAction
    {
        #region Fields

        private readonly float chargeSpeed;
        private float chargedDistance;
        private readonly float splashRadius;
        private readonly int attackHitFrame;
        private readonly int attackEndFrame;
        private int hitCount;
        private readonly float attackPhaseTargetableRange;
        private Hero2 target;
        #endregion

        #region Constructors

        public ChargeSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            if (hero == null)
            {
                throw new ArgumentNullException("hero");
            }

            if (skill == null)
            {
                throw new ArgumentNullException("skill");
            }
            
            // Tests this.skill, the field the base constructor set from the skill argument. A
            // mismatch is logged and leaves every charge setting at zero.
            if (!(this.skill is ChargeSkill chargeSkill))
            {
                FMLogger.Error(
                    "[SkillId : {0}] is not ChargeSkill",
                    skill.SkillId);
                return;
            }

            // chargedDistance and hitCount start at zero. The attack frames come from the
            // "AttackHit" and "AttackEnd" keys.
            this.chargeSpeed = chargeSkill.ChargeSpeed;
            this.chargedDistance = 0f;
            this.splashRadius = chargeSkill.SplashRadius;
            this.hitCount = 0;
            this.attackHitFrame = this.GetActionFrame("AttackHit");
            this.attackEndFrame = this.GetActionFrame("AttackEnd");
            this.attackPhaseTargetableRange = chargeSkill.AttackPhaseTargetableRange;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking steering action that keeps the id of a source entity.
    /// </summary>
    internal class StartOffsetAction : SteeringAction
    {
        #region Static Fields

        /// <summary>
        /// Hero가 쉐이킹을 하기 위해 밀리는 거리
        /// </summary>
        public static float startOffset = -0.5f;
        #endregion

        #region Fields

        /// <summary>
        /// Starts null. The Source id is stored separately through the property.
        /// </summary>
        private Hero2 sourceHero;
        private EntityId source;
        #endregion

        #region Constructors

        public StartOffsetAction(Hero2 hero)
            : base(hero)
        {
            // Set after the base constructor, which sets IsLocking to false, so this value is the
            // one that holds.
            this.IsLocking = true;
            this.sourceHero = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A plain read/write id with no check on set, not tied to sourceHero.
        /// </summary>
        public EntityId Source
        {
            get
            {
                return this.source;
            }

            set
            {
                this.source = value;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Holds the data for a charge that damages heroes within EffectRadius. Its derived properties
    /// turn distance and frame counts into a frame index and a 0 to 1 progress value.
    /// </summary>
    public class DamagingChargeAction : SkillAction
    {
        #region Fields

        /// <summary>
        /// 공격 범위 안에 있는 타격 대상
        /// </summary>
        private readonly HashSet<Hero2> hitHeroes;

        /// <summary>
        /// 돌진 시작 위치
        /// </summary>
        private Vector2 chargeStartPos;

        /// <summary>
        /// 돌진 도착 위치
        /// </summary>
        private Vector2 chargeEndPos;

        /// <summary>
        /// 돌진 시작 프레임
        /// </summary>
        private readonly int chargeStartFrame;

        /// <summary>
        /// 돌진 끝나는 프레임
        /// </summary>
        private readonly int chargeEndFrame;

        /// <summary>
        /// 돌진 거리
        /// </summary>
        private readonly float chargeDistance;

        /// <summary>
        /// Copied from the skill data, and read by subclasses through the TransitionType property.
        /// </summary>
        private readonly TransitionType transitionType;

        /// <summary>
        /// 공격 범위
        /// </summary>
        private readonly float effectRadius;

        /// <summary>
        /// isCharging and hasFinishedCharge are protected and start false; nothing in this class
        /// sets them.
        /// </summary>
        protected bool isCharging;

        protected bool hasFinishedCharge;

        /// <summary>
        /// 남은 돌진 거리
        /// </summary>
        private float remainingChargeDistance;

        /// <summary>
        /// Written only through the private ActionChangeBeforeCharge setter in the constructor.
        /// </summary>
        private bool actionChangeBeforeCharge;

        /// <summary>
        /// 돌진이 끝나고 다음 애니메이션으로 넘어가는지 여부
        /// </summary>
        private bool actionChangeAfterCharge;
        #endregion

        #region Constructors

        public DamagingChargeAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            if (hero == null)
            {
                throw new ArgumentNullException("hero");
            }

            if (skill == null)
            {
                throw new ArgumentNullException("skill");
            }
            
            // On a mismatch the error is logged and construction ends, so hitHeroes stays null and
            // the charge values stay at zero.
            if (!(this.skill is DamagingChargeSkill damagingChargeSkill))
            {
                FMLogger.Error(
                    "[SkillId : {0}] is not DamagingChargeSkill",
                    skill.SkillId);
                return;
            }

            // A HashSet holds each hero at most once, so adding the same hero twice keeps a single
            // entry.
            this.hitHeroes = new HashSet<Hero2>();
            this.transitionType = damagingChargeSkill.TransitionType;
            this.chargeDistance = damagingChargeSkill.ChargeDistance;
            this.effectRadius = damagingChargeSkill.EffectRadius;
            // The start and end frames come from the named keys "ChargeStart" and "ChargeEnd".
            this.chargeStartFrame = this.GetActionFrame("ChargeStart");
            this.chargeEndFrame = this.GetActionFrame("ChargeEnd");
            // Assigned through the private setters, so these flags cannot be changed after
            // construction.
            this.ActionChangeBeforeCharge = damagingChargeSkill.ActionChangeBeforeCharge;
            this.ActionChangeAfterCharge = damagingChargeSkill.ActionChangeAfterCharge;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 공격 범위 안에 있는 타격 대상
        /// </summary>
        protected HashSet<Hero2> HitHeroes
        {
            get
            {
                return this.hitHeroes;
            }
        }

        /// <summary>
        /// 돌진 시작 위치
        /// </summary>
        protected Vector2 ChargeStartPos
        {
            get
            {
                return this.chargeStartPos;
            }
        }

        /// <summary>
        /// 돌진 도착 위치
        /// </summary>
        protected Vector2 ChargeEndPos
        {
            get
            {
                return this.chargeEndPos;
            }
        }

        /// <summary>
        /// 돌진 시작 프레임
        /// </summary>
        protected int ChargeStartFrame
        {
            get
            {
                return this.chargeStartFrame;
            }
        }

        /// <summary>
        /// 돌진 끝나는 프레임
        /// </summary>
        protected int ChargeEndFrame
        {
            get
            {
                return this.chargeEndFrame;
            }
        }

        /// <summary>
        /// 돌진이 걸리는 프레임 단위 시간
        /// </summary>
        protected int ChargeFrameCount
        {
            // Never below 1, so it is safe to divide by. Start 5 and end 15 give 10, and start 5
            // and end 5, or an end before the start, give 1.
            get
            {
                return MathHelper.Max(this.ChargeEndFrame - this.ChargeStartFrame, 1);
            }
        }

        protected float ChargeDistance
        {
            get
            {
                return this.chargeDistance;
            }
        }

        protected TransitionType TransitionType
        {
            get
            {
                return this.transitionType;
            }
        }

        protected float EffectRadius
        {
            get
            {
                return this.effectRadius;
            }
        }

        protected bool ActionChangeBeforeCharge
        {
            get
            {
                return this.actionChangeBeforeCharge;
            }

            private set
            {
                this.actionChangeBeforeCharge = value;
            }
        }

        protected bool ActionChangeAfterCharge
        {
            get
            {
                return this.actionChangeAfterCharge;
            }

            private set
            {
                this.actionChangeAfterCharge = value;
            }
        }

        protected float ChargeElapsed
        {
            get
            {
                // Returns remainingChargeDistance, the distance still left to charge.
                return this.remainingChargeDistance;
            }
        }

        protected int CurrentChargeFrame
        {
            get
            {
                // pos is the share of ChargeDistance already covered. With distance 4, 1 remaining
                // and 8 charge frames, pos is 0.75 and the frame is 6. With 0 remaining, 8 is
                // capped to 7, the last valid index.
                float pos = 1f - (this.ChargeElapsed / this.ChargeDistance);

                return MathHelper.Min(this.ChargeFrameCount - 1, MathHelper.ToInt32((float)this.ChargeFrameCount * pos));
            }
        }

        protected float ChargeProgress
        {
            get
            {
                // This is the frames elapsed since the charge started, divided by the total charge
                // frames, capped at 1. Example: Elapsed 8, start 5, 10 frames gives 3/10, which is
                // 0.3. Before ChargeStartFrame the numerator is negative, so the
                // value is negative.
                return
                    MathHelper.Min(1f,
                                   ((float)(this.Elapsed - this.ChargeStartFrame) / (float)this.ChargeFrameCount));
            }
        }
        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking steering action limited to 30 frames that records where the hero started and its
    /// threat distance.
    /// </summary>
    internal class MoveTowardsAction : SteeringAction
    {
        #region Fields

        private readonly float threatDistance;
        private Hero2 target;
        private Vector2 startPosition;
        #endregion

        #region Constructors

        public MoveTowardsAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
            // 30 frames, replacing the int.MaxValue that SteeringAction set.
            this.Duration = 30;
            // Read from the hero's AI properties once, at construction.
            this.threatDistance = hero.GetAIProperty(AIProperty.ThreatDistance);
            // Hero is available here because ActionBase stored it before this body runs.
            this.startPosition = this.Hero.Position;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking steering action with no frame limit, holding a lock position and a source entity
    /// id.
    /// </summary>
    internal class SourceLockAction : SteeringAction
    {
        #region Const Fields

        /// <summary>
        /// Hero가 쉐이킹을 하기 위해 밀리는 거리
        /// </summary>
        private const float shakeDistance = -0.3f;
        #endregion

        #region Fields

        /// <summary>
        /// lockPosition is not set in the constructor and starts at the zero vector.
        /// </summary>
        private Vector2 lockPosition;
        private Hero2 sourceHero;
        private EntityId source;
        #endregion

        #region Constructors

        public SourceLockAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
            // int.MaxValue keeps Progress at Running until Elapsed reaches that value or Duration
            // is changed.
            this.Duration = int.MaxValue;
            this.sourceHero = null;
        }

        #endregion

        #region Properties

        public EntityId Source
        {
            get
            {
                return this.source;
            }

            set
            {
                this.source = value;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to SteeringAction, so it is non-locking with Duration int.MaxValue.
    /// </summary>
    internal class DefaultSteeringAction : SteeringAction
    {
        #region Constructors

        public DefaultSteeringAction(Hero2 hero)
            : base(hero)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking steering action that stores a source entity id, like SourceLockAction but with the
    /// base Duration of int.MaxValue.
    /// </summary>
    internal class SourceIdleAction : SteeringAction
    {
        #region Fields

        private Hero2 sourceHero;
        private EntityId source;
        #endregion

        #region Constructors

        public SourceIdleAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
            this.sourceHero = null;
        }

        #endregion

        #region Properties

        public EntityId Source
        {
            get
            {
                return this.source;
            }

            set
            {
                this.source = value;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Carries the new ActionState to listeners when an action's state changes.
    /// </summary>
    public class ActionStateEventArgs : EventArgs
    {
        #region Fields

        private ActionState actionState;
        #endregion

        #region Constructors

        public ActionStateEventArgs(ActionState actionState)
        {
            // Goes through the private setter, so the state is fixed once the args are built.
            this.ActionState = actionState;
        }

        #endregion

        #region Properties

        public ActionState ActionState
        {
            get
            {
                return this.actionState;
            }

            private set
            {
                this.actionState = value;
            }
        }

        #endregion
    }
}

namespace Battle
{
    public abstract partial class ActionBase
    {
        #region Delegates and Events

        /// <summary>
        /// 액션 시작 시 발생하는 이벤트
        /// </summary>
        public event EventHandler<EventArgs> Started;

        /// <summary>
        /// Ended and Cancelled, like Started, pass plain EventArgs to handlers.
        /// </summary>
        public event EventHandler<EventArgs> Ended;

        public event EventHandler<EventArgs> Cancelled;
        #endregion

        #region Fields

        /// <summary>
        /// 이 액션의 소유 오브젝트
        /// </summary>
        private readonly Hero2 hero;

        /// <summary>
        /// 액션 실행 시간
        /// </summary>
        private int duration;

        /// <summary>
        /// 액션 상태
        /// </summary>
        private ActionState actionState;

        /// <summary>
        /// Starts false; subclasses set it through the protected IsLocking setter.
        /// </summary>
        private bool isLocking;

        /// <summary>
        /// Counted in frames and compared with duration by Progress.
        /// </summary>
        private int elapsed;
        #endregion

        #region Constructors

        protected ActionBase(Hero2 hero)
        {
            // The hero is stored without a null check, while duration keeps its default of zero
            // until a subclass assigns one.
            this.hero = hero;
            this.Elapsed = 0;
            this.actionState = ActionState.Default;
        }

        #endregion

        #region Properties

        public Hero2 Hero
        {
            get
            {
                return this.hero;
            }
        }

        public bool IsLocking
        {
            get
            {
                return this.isLocking;
            }

            protected set
            {
                this.isLocking = value;
            }
        }

        /// <summary>
        /// 프레임 단위로 흐른 시간
        /// </summary>
        public int Elapsed
        {
            get
            {
                return this.elapsed;
            }

            // Public, with no range check, so any code can rewind or advance the frame count.
            set
            {
                this.elapsed = value;
            }
        }

        /// <summary>
        /// 프레임 단위로 흘러야 하는 총 시간
        /// </summary>
        public int Duration
        {
            get
            {
                return this.duration;
            }

            set
            {
                // Zero is logged but still stored, and the log reads hero.Name, so it needs a
                // non-null hero. A Duration of zero makes Progress Finished as soon as Elapsed is
                // 0.
                if (value == 0)
                {
                    FMLogger.Error(
                        "[HeroName : {0}] Action Duration assigned to zero.",
                        this.hero.Name);
                }

                this.duration = value;
            }
        }

        public ActionState CurrentActionState
        {
            get
            {
                return this.actionState;
            }

            set
            {
                // The state is stored before Changed is called, so handlers that read
                // CurrentActionState see the new value.
                this.actionState = value;

                this.Changed(new ActionStateEventArgs(value));
            }
        }

        public ActionProgress Progress
        {
            get
            {
                // With Duration 30, Elapsed 29 gives Running and Elapsed 30 gives Finished.
                if (this.Elapsed < this.Duration)
                {
                    return ActionProgress.Running;
                }

                return ActionProgress.Finished;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking dash that records direction, distance, start position and transition type, and has
    /// no frame limit from its constructor.
    /// </summary>
    internal class DashAction : ActionBase
    {
        #region Fields

        private Vector2 direction;
        private float distance;
        private Vector2 startPosition;
        private TransitionType transitionType;
        #endregion

        #region Constructors

        public DashAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
            // int.MaxValue keeps the dash from finishing on frame count alone.
            this.Duration = int.MaxValue;
        }

        #endregion

        #region Properties

        private float NormalizedTime
        {
            get
            {
                // A float ratio of Elapsed to Duration. With Duration 12, Elapsed 6 gives 0.5;
                // while Duration keeps the constructor's int.MaxValue the ratio stays near 0.
                return (float)base.Elapsed / (float)base.Duration;
            }
        }
        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A list of positions sized to a capacity and filled with zero vectors up front, with an index
    /// into it.
    /// </summary>
    internal class PositionHistory
    {
        #region Fields

        private readonly List<Vector2> positions;
        private readonly int capacity;
        private int currentIndex;
        #endregion

        #region Constructors

        public PositionHistory(int capacity)
        {
            // Prefilled with capacity zero vectors, so every index from 0 to capacity-1 is
            // readable right away; a capacity of zero or less leaves the list empty.
            this.positions = new List<Vector2>();

            this.capacity = capacity;

            for (int i = 0; i < capacity; ++i)
            {
                this.positions.Add(Vector2.zero);
            }

            // Starts at slot 0.
            this.currentIndex = 0;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// The base for movement actions: non-locking by default, no frame limit, and zero velocity,
    /// with a three-slot position history.
    /// </summary>
    public abstract class SteeringAction : ActionBase
    {
        #region Const Fields

        /// <summary>
        /// With this value of 1, the history is built with 1 + 2 = 3 slots.
        /// </summary>
        private const int checkFrameCount = 1;
        #endregion

        #region Fields

        /// <summary>
        /// 조종 타입
        /// </summary>
        internal SteeringTypes steeringType;
        /// <summary>
        /// Starts at the zero vector.
        /// </summary>
        private Vector2 velocity;
        private readonly PositionHistory positionHistory;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SteeringAction"/> class.
        /// </summary>
        /// <param name="hero">The hero.</param>
        protected SteeringAction(Hero2 hero)
            : base(hero)
        {
            this.Elapsed = 0;
            this.velocity = Vector2.zero;
            // Subclass constructors run after this one, so their IsLocking and Duration
            // assignments replace these defaults.
            this.Duration = int.MaxValue;
            this.IsLocking = false;
            this.positionHistory = new PositionHistory(SteeringAction.checkFrameCount + 2);
        }

        #endregion
    }
}

namespace Battle
{
    internal partial class SkillFrameAction : SteeringAction
    {
        #region Fields

        /// <summary>
        /// 스킬 사용 시간 조절을 위한 변수
        /// </summary>
        internal readonly SkillState skill;
        /// <summary>
        /// A steering action driven by a skill's frame table; it reads Duration from "End" and
        /// numbered Hit/End pairs into fixed arrays.
        /// </summary>
        private IDictionary<string, int> actionFrames;
        /// <summary>
        /// hitFrames and endFrames have one entry per counted "HIT" key, filled by index in the
        /// constructor.
        /// </summary>
        protected readonly int[] hitFrames;
        protected readonly int[] endFrames;
        #endregion

        #region Constructors

        public SkillFrameAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero)
        {
            this.IsLocking = true;
            this.skill = skill;

            // A new Dictionary is a separate copy, so later changes to the caller's dictionary do
            // not change these frames.
            this.ActionFrames = new Dictionary<string, int>(actionFrames);

            // The "End" key sets how many frames the action lasts, replacing the int.MaxValue set
            // by SteeringAction.
            this.Duration = this.GetActionFrame("End");

            // Counted on the argument rather than the copy; both hold the same keys at this point.
            // Keys Hit1 and Hit2 give arrays of length 2.
            int hitCount = actionFrames.Where(f => f.Key.ToUpper().StartsWith("HIT")).Count();

            this.hitFrames = new int[hitCount];
            this.endFrames = new int[hitCount];

            for (int i = 0; i < hitCount; ++i)
            {
                this.hitFrames[i] = this.GetActionFrame("Hit" + (i + 1));
                this.endFrames[i] = this.GetActionFrame("End" + (i + 1));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// 스킬 사용 프레임시간
        /// </summary>
        public IDictionary<string, int> ActionFrames
        {
            get
            {
                return this.actionFrames;
            }

            private set
            {
                this.actionFrames = value;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Reads numbered Hit/End frame pairs like HitEndFrameAction, and also has a target and a
    /// battle reference.
    /// </summary>
    public class MultiHitAction : SkillAction
    {
        #region Fields

        private readonly List<int> hitFrames;
        private readonly List<int> endFrames;
        private Hero2 target;
        /// <summary>
        /// Not set in the constructor, so it starts null.
        /// </summary>
        private BattleBase battle;
        #endregion

        #region Constructors

        public MultiHitAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Case-insensitive count of keys that start with "HIT", which sets how many Hit i and
            // End i frames are read below.
            int hitCount = actionFrames.Where(f => f.Key.ToUpper().StartsWith("HIT")).Count();

            this.hitFrames = new List<int>(hitCount);
            this.endFrames = new List<int>(hitCount);

            for (int i = 0; i < hitCount; ++i)
            {
                this.hitFrames.Add(this.GetActionFrame("Hit" + (i + 1)));
                this.endFrames.Add(this.GetActionFrame("End" + (i + 1)));
            }
        }

        #endregion

        #region Properties

        protected IList<int> HitFrames
        {
            get
            {
                return this.hitFrames;
            }
        }

        protected IList<int> EndFrames
        {
            get
            {
                return this.endFrames;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Holds the frames and geometry for a skill that moves while releasing several shots.
    /// </summary>
    public class MovingSkillAction : SkillAction
    {
        #region Fields

        private readonly MultipleMovingShotSkill movingSkill;
        private readonly List<int> releaseFrames;
        private readonly int moveStartFrame;
        private readonly int moveEndFrame;
        private readonly float movingDistance;
        private readonly float movingDirection;
        private Vector2 startPosition;
        private Vector2 moveDirection = Vector2.zero;
        private float movedDistance = 0f;
        private Hero2 target;
        #endregion

        #region Constructors

        public MovingSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Unlike the log-and-return checks in sibling actions, a skill of the wrong type
            // throws ArgumentException here and no object is made.
            this.movingSkill = skill as MultipleMovingShotSkill;

            if (this.movingSkill == null)
            {
                throw new ArgumentException("skill");
            }

            this.movingDistance = this.movingSkill.MovingDistance;
            // The degree value is stored in radians; 90 degrees becomes about 1.571.
            this.movingDirection = MathHelper.DegreeToRadian(this.movingSkill.MovingDirectionInDegree);

            // "MoveStart" and "MoveEnd" mark the frames between which the movement runs.
            this.moveStartFrame = this.GetActionFrame("MoveStart");
            this.moveEndFrame = this.GetActionFrame("MoveEnd");

            this.releaseFrames = new List<int>();

            // The count takes every key that starts with "RELEASE", ignoring case, except the
            // bare "Release" key that the base class reads.
            int releaseCount = actionFrames.Where(f => f.Key.ToUpper().StartsWith("RELEASE") && f.Key.ToUpper() != "RELEASE").Count();

            // Reads keys "Release1" up to "ReleaseN" in order, so Release, Release1 and Release2
            // give the list [Release1 frame, Release2 frame].
            for (int i = 0; i < releaseCount; ++i)
            {
                this.releaseFrames.Add(this.GetActionFrame("Release" + (i + 1)));
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A non-locking idle that never finishes on its own, since Duration is int.MaxValue.
    /// </summary>
    internal class FreeIdleAction : ActionBase
    {
        #region Constructors

        public FreeIdleAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = false;
            this.Duration = int.MaxValue;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Duration is not set and stays 0, so Progress is Finished as soon as Elapsed is 0 or more.
    /// </summary>
    internal class LockedIdleAction : ActionBase
    {
        #region Constructors

        public LockedIdleAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to SkillAction: it is locking, Duration comes from "End", and ReleaseFrame from
    /// "Release".
    /// </summary>
    public class BasicSkillAction : SkillAction
    {
        #region Constructors

        public BasicSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A skill action for ProjectileSkill2 data that can run until its projectile expires.
    /// </summary>
    internal class ProjectileSkillAction : SkillAction
    {
        #region Fields

        protected ProjectileSkill2 projectileSkill;
        private Hero2 target;
        #endregion

        #region Constructors

        public ProjectileSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // The as cast gives null for other skill types. That case is logged and construction
            // ends with the "End" duration kept.
            this.projectileSkill = skill as ProjectileSkill2;

            if (this.projectileSkill == null)
            {
                FMLogger.Error(
                    "[SkillId : {0}] is not ProjectileSkill",
                    skill.SkillId);
                return;
            }

            // When the skill waits for its projectile, int.MaxValue replaces the "End" frame as
            // Duration.
            if (this.projectileSkill.WaitForProjectileExpire)
            {
                this.Duration = int.MaxValue;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A locking dash toward a target point, with an origin, direction, total distance and
    /// transition type, and no frame limit from its constructor.
    /// </summary>
    internal class SteerDashAction : ActionBase
    {
        #region Fields

        /// <summary>
        /// 목표 지점
        /// </summary>
        private Vector2 targetPosition;

        /// <summary>
        /// 원점
        /// </summary>
        private Vector2 originPosition;

        /// <summary>
        /// 총 이동거리
        /// </summary>
        private float totalDistance;

        /// <summary>
        /// 방향
        /// </summary>
        private Vector2 direction;
        /// <summary>
        /// 액션 전환 연산에 쓰이는 변수
        /// </summary>
        private TransitionType transitionType;
        #endregion

        #region Constructors

        public SteerDashAction(Hero2 hero)
            : base(hero)
        {
            this.IsLocking = true;
            // int.MaxValue keeps the dash from finishing on frame count alone.
            this.Duration = int.MaxValue;
        }

        #endregion

        #region Properties

        private float NormalizedTime
        {
            get
            {
                // A float ratio of Elapsed to Duration. Elapsed 6 of 12 gives 0.5.
                return (float)base.Elapsed / (float)base.Duration;
            }
        }
        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to SteeringAction's defaults.
    /// </summary>
    internal class SteeringStop : SteeringAction
    {
        #region Constructors

        public SteeringStop(Hero2 hero)
            : base(hero)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to SteeringAction's defaults.
    /// </summary>
    internal class SteeringSeek : SteeringAction
    {
        #region Constructors

        public SteeringSeek(Hero2 hero)
            : base(hero)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to SteeringAction's defaults.
    /// </summary>
    internal class SteeringFlee : SteeringAction
    {
        #region Constructors

        public SteeringFlee(Hero2 hero)
            : base(hero)
        {
        }

        #endregion
    }
}

namespace Battle
{
    public abstract partial class SkillAction : ActionBase
    {
        #region Fields

        /// <summary>
        /// Set from the constructor argument and read by subclasses for their type checks and
        /// casts.
        /// </summary>
        internal readonly SkillState skill;
        /// <summary>
        /// The "Release" frame, read once and exposed through ReleaseFrame.
        /// </summary>
        private readonly int releaseFrame;
        private IDictionary<string, int> actionFrames;
        #endregion

        #region Constructors

        protected SkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero)
        {
            // Skill actions lock by default; subclasses can change this after the base constructor
            // runs.
            this.IsLocking = true;
            this.skill = skill;

            // A copy, so changes to the caller's dictionary after construction do not reach this
            // action.
            this.ActionFrames = new Dictionary<string, int>(actionFrames);

            // "End" sets how many frames the action lasts. CastingAreaAction and
            // ProjectileSkillAction build on or replace this value afterward.
            this.Duration = this.GetActionFrame("End");
            this.releaseFrame = this.GetActionFrame("Release");
        }

        #endregion

        #region Properties

        /// <summary>
        /// 스킬 사용 프레임시간
        /// </summary>
        public IDictionary<string, int> ActionFrames
        {
            get
            {
                return this.actionFrames;
            }

            private set
            {
                this.actionFrames = value;
            }
        }

        protected int ReleaseFrame
        {
            get
            {
                return this.releaseFrame;
            }
        }

        public int NormalAttackEndFrame
        {
            get
            {
                // Returns the "End" frame only for a normal attack skill that has the key. A
                // non-normal skill with End 40, or a missing key, gives 0.
                if (this.ActionFrames.TryGetValue("End", out int endFrame))
                {
                    if (this.skill.IsNormalAttackSkill)
                    {
                        return endFrame;
                    }
                }

                return 0;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds a battle reference to DamagingChargeAction; the reference starts null.
    /// </summary>
    public class ChargeAction : DamagingChargeAction
    {
        #region Fields

        private BattleBase battle;
        #endregion

        #region Constructors

        public ChargeAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A skill action that moves the hero from a start to an end position, with a frame window from
    /// "MoveEnd" and a fixed interpolation span.
    /// </summary>
    public class MoveSkillAction : SkillAction
    {
        #region Fields

        private Hero2 target;

        private readonly float interpolationFrames;

        private readonly int moveEndFrame;

        private Vector2 startPosition;

        private Vector2 endPosition;

        private float movedDistance = 0.0f;
        #endregion

        #region Constructors

        public MoveSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            this.interpolationFrames = 6; // 7 스프라이트 보간 과정
            // Read from the "MoveEnd" key. The positions are not set in the constructor and start
            // at the zero vector.
            this.moveEndFrame = this.GetActionFrame("MoveEnd");
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A skill that throws at the release frame and jumps along an arc between the JumpStart and
    /// JumpEnd frames, with a fixed apex height and gravity.
    /// </summary>
    public class ThrowJumpAction : SkillAction
    {
        #region Fields

        /// <summary>
        /// 포물선 정점
        /// </summary>
        private readonly float apexHeight;

        private readonly float gravity;

        private readonly int throwFrame;

        private readonly int jumpStartFrame;

        private readonly int jumpEndFrame;

        private Vector2 startPosition;

        private Vector2 endPosition;

        private float jumpElapsed = 0.0f;
        #endregion

        #region Constructors

        public ThrowJumpAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Reads the same "Release" key as the base ReleaseFrame.
            this.throwFrame = this.GetActionFrame("Release");
            this.jumpStartFrame = this.GetActionFrame("JumpStart");
            this.jumpEndFrame = this.GetActionFrame("JumpEnd");

            // Equal start and end frames give a jump of zero frames. That case is logged and
            // construction ends, so apexHeight and gravity stay 0; start 10 and end 10 is such a
            // case.
            if (this.jumpEndFrame - this.jumpStartFrame == 0)
            {
                FMLogger.Error(
                    "JaneTheKid_TrapThrow_SkillAction [jumpStartFrame {0}] is equal to [jumpEndFrame {1}]",
                    this.jumpStartFrame,
                    this.jumpEndFrame);
                return;
            }

            // 중력과 던지기 포물선의 꼭지점을 임시로 고정
            this.apexHeight = 3f;
            // Assigned only when the jump has at least one frame.
            this.gravity = 4f;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// An area skill action with a SkillArea that starts null.
    /// </summary>
    public class AreaProjectileAction : AreaSkillAction
    {
        #region Fields

        private SkillArea skillArea;
        #endregion

        #region Constructors

        public AreaProjectileAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            this.skillArea = null;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// An area skill whose total length is the frame table's End plus the skill's casting time.
    /// </summary>
    public class CastingAreaAction : AreaSkillAction
    {
        #region Fields

        /// <summary>
        /// 스킬 사용 딜레이 시간
        /// </summary>
        private readonly int castingTime;

        private readonly int castingElapsed;
        #endregion

        #region Constructors

        public CastingAreaAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // The skill must be an AreaSkill; for another type the as cast gives null and reading
            // CastingTime throws.
            this.castingTime = (skill as AreaSkill).CastingTime;

            // Added on top of the "End" frame: End 30 and casting time 20 give Duration 50.
            this.Duration += this.castingTime;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to AreaSkillAction.
    /// </summary>
    public class AreaEffectAction : AreaSkillAction
    {
        #region Constructors

        public AreaEffectAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A projectile skill action whose hit and end frames are measured from the release frame, so
    /// they count frames after the projectile leaves.
    /// </summary>
    internal class ProjectileHitAction : ProjectileSkillAction
    {
        #region Fields

        private BattleBase battle;

        /// <summary>
        /// Skill에 명시된 HitFrame. 마지막 타격과의 차이만큼 보정한 최종 타격 프레임 시간
        /// </summary>
        private readonly int adjustedHitFrame;

        /// <summary>
        /// Skill에 명시된 EndFrame. 마지막 타격과의 차이만큼 보정한 최종 종료 프레임 시간
        /// </summary>
        private readonly int adjustedEndFrame;

        /// <summary>
        /// 타격 시작 시간
        /// </summary>
        private readonly int hitStartTime;

        /// <summary>
        /// 타격 종료 시간
        /// </summary>
        private readonly int hitEndTime;

        private Hero2 target;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectileHitAction"/> class.
        /// </summary>
        /// <param name="hero">The hero.</param>
        /// <param name="skill">The skill.</param>
        /// <param name="actionFrames">The skill action frames.</param>
        public ProjectileHitAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            int hitFrame = this.GetActionFrame("Hit");
            int endFrame = this.GetActionFrame("End");

            // The offsets are taken from ReleaseFrame. Release 10, Hit 25 and End 40 give an
            // adjusted hit of 15 and an adjusted end of 30.
            this.adjustedHitFrame = hitFrame - this.ReleaseFrame;
            this.adjustedEndFrame = endFrame - this.ReleaseFrame;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// An area skill action that reads numbered hit frames only, with no matching end frames.
    /// </summary>
    internal class MultiHitAreaAction : AreaSkillAction
    {
        #region Fields

        private readonly List<int> hitFrames;
        #endregion

        #region Constructors

        public MultiHitAreaAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Case-insensitive count of keys that start with "HIT", which sets how many of Hit1 to
            // HitN are read.
            int hitCount = actionFrames.Where(f => f.Key.ToUpper().StartsWith("HIT")).Count();

            this.hitFrames = new List<int>(hitCount);

            for (int i = 0; i < hitCount; ++i)
            {
                this.hitFrames.Add(this.GetActionFrame("Hit" + (i + 1)));
            }
        }

        #endregion

        #region Properties

        protected IList<int> HitFrames
        {
            get
            {
                return this.hitFrames;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Holds the frame window and limits for a skill that strikes several targets in a chain, with
    /// a set of heroes already hit.
    /// </summary>
    internal class MultiHitChainAction : SkillAction
    {
        #region Fields

        private readonly Vector2 targetPosition;

        private readonly float distancePastTarget;

        private readonly int hitFrame;

        /// <summary>
        /// 타격 시작 프레임
        /// </summary>
        private readonly int hitStartFrame;

        /// <summary>
        /// 타격 끝 프레임
        /// </summary>
        private readonly int hitEndFrame;

        /// <summary>
        /// 타격 처리 최대 횟수
        /// </summary>
        private readonly int maxHitCount;

        /// <summary>
        /// 타격 처리 횟수
        /// </summary>
        private readonly int hitCount;

        private readonly float nextTargetSearchRange;

        private readonly HashSet<Hero2> hitHeroes;

        private Hero2 target;

        private BattleBase battle;
        #endregion

        #region Constructors

        public MultiHitChainAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // The hit window runs from the "HitStart" frame to the "HitEnd" frame.
            this.hitStartFrame = this.GetActionFrame("HitStart");
            this.hitEndFrame = this.GetActionFrame("HitEnd");

            // The hit limit, the search range and the distance past the target are read only for
            // that skill type; for any other skill they stay 0.
            if (skill is MusashiUltimateSkill ultimateSkill)
            {
                this.maxHitCount = ultimateSkill.HitCount;
                this.nextTargetSearchRange = ultimateSkill.NextTargetSearchRange;
                this.distancePastTarget = ultimateSkill.DistancePastTarget;
            }

            // A HashSet holds each hit hero at most once.
            this.hitHeroes = new HashSet<Hero2>();
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// An area attack with a hit frame and an end frame, a shake distance that starts at 0 and a
    /// maximum shake of 20.
    /// </summary>
    internal class AreaAttackAction : AreaSkillAction
    {
        #region Fields

        /// <summary>
        /// Hero가 쉐이킹을 하기 위해 밀리는 거리
        /// </summary>
        private readonly float maxShakeDistance;

        /// <summary>
        /// Hero가 쉐이킹을 하기 위해 밀리는 밀리는 거리
        /// </summary>
        private readonly float shakeDistance;

        /// <summary>
        /// 타격 처리 프레임
        /// </summary>
        private readonly int attackHitFrame;

        private readonly int attackEndFrame;

        /// <summary>
        /// 타격 처리 횟수
        /// </summary>
        private readonly int hitCount;

        private float shakeElapsed = 0f;
        #endregion

        #region Constructors

        public AreaAttackAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // The maximum shake is fixed at 20, and the shake and hit count start at zero.
            this.maxShakeDistance = 20f;
            this.shakeDistance = 0f;
            this.hitCount = 0;

            // Read from the "AttackHit" and "AttackEnd" keys.
            this.attackHitFrame = this.GetActionFrame("AttackHit");
            this.attackEndFrame = this.GetActionFrame("AttackEnd");
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A jump skill with hit, jump start and jump end frames, and a start and end position.
    /// </summary>
    internal class JumpAction : SkillAction
    {
        #region Fields

        private readonly int hitFrame;
        private readonly int jumpStartFrame;
        private readonly int jumpEndFrame;

        private Vector2 startPosition;
        private Vector2 endPosition;
        private readonly float jumpHeight;

        private Hero2 target;
        #endregion

        #region Constructors

        public JumpAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Read from the "Hit", "JumpStart" and "JumpEnd" keys.
            this.hitFrame = this.GetActionFrame("Hit");
            this.jumpStartFrame = this.GetActionFrame("JumpStart");
            this.jumpEndFrame = this.GetActionFrame("JumpEnd");

            // The target starts null; jumpHeight is not set here and stays 0.
            this.target = null;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A skill that ends past its target, with its jump end frame and the distance past the target.
    /// </summary>
    public class DistancePastTargetAction : SkillAction
    {
        #region Fields

        /// <summary>
        /// 점프 시작 위치
        /// </summary>
        private readonly Vector2 jumpStartPosition;

        /// <summary>
        /// 점프 끝 위치 
        /// </summary>
        private readonly Vector2 jumpEndPosition;

        /// <summary>
        /// 점프 끝 프레임
        /// </summary>
        private readonly int jumpEndFrame;

        private readonly float distancePastTarget;

        private Hero2 target;
        #endregion

        #region Constructors

        public DistancePastTargetAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // The jump end frame is read from the "Hit" key.
            this.jumpEndFrame = this.GetActionFrame("Hit");

            // The skill must be a TeleportSkill; for another type the as cast gives null and
            // reading DistancePastTarget throws.
            this.distancePastTarget = (this.skill as TeleportSkill).DistancePastTarget;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// The base for area skills: it keeps the AreaSkill cast of the skill and an area center for
    /// subclasses.
    /// </summary>
    public class AreaSkillAction : SkillAction
    {
        #region Fields

        /// <summary>
        /// 범위 스킬 시작 위치
        /// </summary>
        protected Vector2 areaCenter;

        protected AreaSkill areaSkill;
        private Hero2 target;
        #endregion

        #region Constructors

        public AreaSkillAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            if (hero == null)
            {
                throw new ArgumentNullException("hero");
            }

            if (skill == null)
            {
                throw new ArgumentNullException("skill");
            }

            // Stays null for other skill types. That case is logged and the constructor returns,
            // but the object is still built.
            this.areaSkill = skill as AreaSkill;

            if (this.areaSkill == null)
            {
                FMLogger.Error(
                    "[SkillId : {0}] is not AreaSkill",
                    skill.SkillId);
                return;
            }
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// Adds nothing to AreaSkillAction.
    /// </summary>
    public class AreaHitAction : AreaSkillAction
    {
        #region Constructors

        public AreaHitAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
        }
        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A skill action with a target and a target position, both left at their defaults by the
    /// constructor.
    /// </summary>
    internal class TargetingAction : SkillAction
    {
        #region Fields

        private Vector2 targetPosition;
        private Hero2 target;
        #endregion

        #region Constructors

        public TargetingAction(Hero2 hero, SkillState skill, IDictionary<string, int> actionFrames)
            : base(hero, skill, actionFrames)
        {
            // Do Nothing!
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A non-locking steering action with no frame limit and a fixed shake distance constant.
    /// </summary>
    internal class StationaryAction : SteeringAction
    {
        #region Const Fields

        /// <summary>
        /// Hero가 쉐이킹을 하기 위해 밀리는 거리
        /// </summary>
        private const float shakeDistance = -0.7f;
        #endregion

        #region Constructors

        public StationaryAction(Hero2 hero)
            : base(hero)
        {
            // Sets the same values SteeringAction already gives.
            this.IsLocking = false;
            this.Duration = int.MaxValue;
        }

        #endregion
    }
}

namespace Battle
{
    /// <summary>
    /// A Card that reports its own entity id through OwnEntityId.
    /// </summary>
    internal class CardEntity : Card
    {
        #region Fields

        private EntityId ownEntityId;
        #endregion

        #region Constructors
        
        public CardEntity(CardData cardData, TeamSide teamSide, BattleBase battle)
            : base(cardData, teamSide, battle)
        {
            // Starts as EntityId.Invalid.
            this.ownEntityId = EntityId.Invalid;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the stored id, which stays Invalid unless it is changed.
        /// </summary>
        public override EntityId OwnEntityId
        {
            get
            {
                return this.ownEntityId;
            }
        }

        #endregion
    }
}
