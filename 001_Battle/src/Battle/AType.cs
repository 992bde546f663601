/*
 * Configures battle heroes and records their status effects. Most types are Hero2 subclasses whose
 * constructors differ only in which of three AI properties they pass to SetProperty (ChaseHPRate,
 * EvadeHPRate, ThreatDistance) and with what values. The base constructor runs first, so these
 * calls override whatever Hero2 set. Steering keeps a boundary circle, a position and a blended
 * direction, and routes its geometric setters through rounding helpers. StatusEffect turns
 * status-add, knockback, pulling and thorns effects and replay snapshots into one comparable
 * value, and StatusManager holds a hero's timed and untimed statuses plus one StatusHandler per
 * handled status, each bound to that hero.
 */
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Sets all three tuning values: ChaseHPRate 0.2, EvadeHPRate 0.5 and ThreatDistance 6.
    /// StandardChaserAi, ReservedChaserAi and CalmChaserAi set the same three numbers, but each is
    /// a separate class, so editing one leaves the others unchanged.
    /// </summary>
    class CautiousChaserAi : Hero2
    { public CautiousChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// Each value is one step above CautiousChaserAi: 0.3 against 0.2, 0.6 against 0.5, and 7
    /// against 6. FierceChaserAi keeps the same EvadeHPRate and ThreatDistance but raises
    /// ChaseHPRate to 0.5.
    /// </summary>
    class BoldChaserAi : Hero2
    { public BoldChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.6f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    /// <summary>
    /// This preset sets EvadeHPRate (0.2) below ChaseHPRate (0.4). Its ThreatDistance of 5 is
    /// shared only with CloseChaserAi and ProximityAi.
    /// </summary>
    class RecklessChaserAi : Hero2
    { public RecklessChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 5f);
        } }
    /// <summary>
    /// Only ChaseHPRate is set, so EvadeHPRate and ThreatDistance keep whatever the Hero2
    /// constructor leaves. SimpleChaserAi, MinimalChaserAi, SoftChaserAi, TimidChaserAi, SniperAi
    /// and HerdAi are built the same way with 0.2.
    /// </summary>
    class PassiveChaserAi : Hero2
    { public PassiveChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    class StandardChaserAi : Hero2
    { public StandardChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// Matches QuietChaserAi and KitingAi value for value (0.2, 0.3, 6).
    /// </summary>
    class WaryChaserAi : Hero2
    { public WaryChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// SteadyChaserAi and VigilantChaserAi set identical values (0.3, 0.5, 6).
    /// </summary>
    class SteadyChaserAi : Hero2
    { public SteadyChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// Shares ChaseHPRate 0.2 and EvadeHPRate 0.4 with FlexibleChaserAi and differs only in
    /// ThreatDistance: 5 here against 6 there.
    /// </summary>
    class CloseChaserAi : Hero2
    { public CloseChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 5f);
        } }
    /// <summary>
    /// Sets only ChaseHPRate, at 0.4, like CoverAi.
    /// </summary>
    class ModerateChaserAi : Hero2
    { public ModerateChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
        } }
    class FlexibleChaserAi : Hero2
    { public FlexibleChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// Like RecklessChaserAi, this preset puts EvadeHPRate (0.2) below ChaseHPRate (0.3), but it
    /// keeps the common ThreatDistance of 6.
    /// </summary>
    class ImpulsiveChaserAi : Hero2
    { public ImpulsiveChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class QuietChaserAi : Hero2
    { public QuietChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// BalancedChaserAi and LightChaserAi are the only presets that use 0.25 for ChaseHPRate.
    /// LightChaserAi sets nothing else.
    /// </summary>
    class BalancedChaserAi : Hero2
    { public BalancedChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.25f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class FierceChaserAi : Hero2
    { public FierceChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.6f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class ReservedChaserAi : Hero2
    { public ReservedChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// This is one of two public presets, with LockedChaserAi, so code outside the assembly can
    /// create it. The other classes in this file declared without a modifier default to internal.
    /// </summary>
    public class SimpleChaserAi : Hero2
    { public SimpleChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    class VigilantChaserAi : Hero2
    { public VigilantChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class MinimalChaserAi : Hero2
    { public MinimalChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    /// <summary>
    /// The constructor chains straight to Hero2 and changes no AI property. The triggered flag
    /// starts at the bool default, false.
    /// </summary>
    public class LockedChaserAi : Hero2
    { public LockedChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { } private bool triggered;}
    class CalmChaserAi : Hero2
    { public CalmChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class LightChaserAi : Hero2
    { public LightChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.25f);
        } }
    class SwiftChaserAi : Hero2
    { public SwiftChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
        } }
    class SoftChaserAi : Hero2
    { public SoftChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    /// <summary>
    /// HardChaserAi (0.4, 0.5, 7) and DrivenChaserAi (0.3, 0.5, 7) differ only in ChaseHPRate.
    /// </summary>
    class HardChaserAi : Hero2
    { public HardChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    class TimidChaserAi : Hero2
    { public TimidChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    class DrivenChaserAi : Hero2
    { public DrivenChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    /// <summary>
    /// 0.8 is the highest ChaseHPRate in the file. ObsessiveChaserAi, EventfulAi, BerserkerAi,
    /// OgreAi and TitanAi use the same value, and like this class they set no other property.
    /// </summary>
    class RelentlessChaserAi : Hero2
    { public RelentlessChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
        } }
    /// <summary>
    /// IdleAi adds nothing to Hero2. PositionSelectorAi derives from it, so any setup added to
    /// IdleAi's constructor also runs for PositionSelectorAi.
    /// </summary>
    class IdleAi : Hero2
    { public IdleAi(int heroId, HeroStats stat) : base(heroId, stat) { }}
    class PositionSelectorAi : IdleAi
    { public PositionSelectorAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    /// <summary>
    /// The constructor first points the hero along Vector2.up, then sets MovingEntity.TurnRate to
    /// 30 and only afterwards clears MovingEntity.EnableSetDirection, so the upward direction is
    /// applied while the flag still has its earlier value. No ChaseHPRate, EvadeHPRate or
    /// ThreatDistance is set.
    /// </summary>
    class FacingUpAi : Hero2
    { public FacingUpAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetDirection(Vector2.up);
            MovingEntity.TurnRate = 30;
            MovingEntity.EnableSetDirection = false;
        } }
    /// <summary>
    /// LockedFacingAi only chains to FacingUpAi, so it inherits the upward facing, turn rate and
    /// cleared flag. Being sealed, it cannot be subclassed further.
    /// </summary>
    sealed class LockedFacingAi : FacingUpAi
    { public LockedFacingAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    /// <summary>
    /// Asks GetActionFrame for the value keyed "Hit" once, after the AreaSkillAction base
    /// constructor has run, and keeps the result in hitValue.
    /// </summary>
    public class HitSkill : AreaSkillAction
    { public HitSkill(Hero2 a, SkillState b, IDictionary<string, int> c) : base(a, b, c)
        { hitValue = GetActionFrame("Hit"); } private int hitValue;}
    /// <summary>
    /// The base SkillAction constructor receives the skill state before the check runs. The state
    /// is then cast with "as" to AreaSkill. A null state, or any SkillState that is not an
    /// AreaSkill, yields null and the constructor throws ArgumentException, so a constructed runner
    /// always holds a non-null areaSkill. targetPosition starts at Vector2's default of (0, 0).
    /// </summary>
    public class AreaSkillRunner : SkillAction
    { public AreaSkillRunner(Hero2 a, SkillState b, IDictionary<string, int> c) : base(a, b, c)
        { areaSkill = b as AreaSkill; if (areaSkill == null) { throw new ArgumentException("areaSkill 형식만 등록할 수 있습니다.", "skill"); }
        } private Vector2 targetPosition; private AreaSkill areaSkill;}
    class ObsessiveChaserAi : Hero2
    { public ObsessiveChaserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
        } }
    class WanderAi : Hero2
    { public WanderAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    /// <summary>
    /// Sets only ChaseHPRate 0.5. The retreating flag starts false.
    /// </summary>
    class AutoRetreatAi : Hero2
    { public AutoRetreatAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.5f);
        } private bool retreating;}
    /// <summary>
    /// SteadyHunterAi and ProwlingHunterAi set identical values (0.5, 0.4, 6). AlertHunterAi keeps
    /// the 0.5 ChaseHPRate but sets nothing else.
    /// </summary>
    class SteadyHunterAi : Hero2
    { public SteadyHunterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class ProwlingHunterAi : Hero2
    { public ProwlingHunterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class AlertHunterAi : Hero2
    { public AlertHunterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.5f);
        } }
    /// <summary>
    /// Same EvadeHPRate and ThreatDistance as SteadyHunterAi, with ChaseHPRate lowered from 0.5 to
    /// 0.3.
    /// </summary>
    class CautiousHunterAi : Hero2
    { public CautiousHunterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class QuickHunterAi : Hero2
    { public QuickHunterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
        } }
    partial class EventfulAi : Hero2
    { public EventfulAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
            // ChaseHPRate is set first. The flag is then cleared before OnUpdated is attached to
            // the inherited Updated event, so it reads false until the first raise and true
            // afterwards. OnUpdated ignores its sender and event arguments.
            eventRaised = false;
            Updated += OnUpdated;
        } private bool eventRaised;
        private void OnUpdated(object sender, EventArgs e) { eventRaised = true; } }
    class ReactiveAi : Hero2
    { public ReactiveAi(int heroId, HeroStats stat) : base(heroId, stat)
        { } private bool reacted;}
    /// <summary>
    /// TacticalAi, FlankingAi, AmbushAi and MarauderAi all use 0.4, 0.3 and 6.
    /// </summary>
    class TacticalAi : Hero2
    { public TacticalAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// A ThreatDistance of 8 is the largest in this file.
    /// </summary>
    class PatientAi : Hero2
    { public PatientAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.5f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 8f);
        } }
    /// <summary>
    /// Pairs the low ChaseHPRate of 0.2 with a longer ThreatDistance of 7.
    /// </summary>
    class ObservantAi : Hero2
    { public ObservantAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    /// <summary>
    /// NeutralAi adds nothing to Hero2. NeutralTargetingAi derives from it and inherits any setup
    /// placed here.
    /// </summary>
    class NeutralAi : Hero2
    { public NeutralAi(int heroId, HeroStats stat) : base(heroId, stat) { }}
    class NeutralTargetingAi : NeutralAi
    { public NeutralTargetingAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    /// <summary>
    /// EvasiveAi and DodgingAi set identical values (0.3, 0.25, 6).
    /// </summary>
    class EvasiveAi : Hero2
    { public EvasiveAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.25f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// The only preset that sets ChaseHPRate and ThreatDistance but skips EvadeHPRate, which keeps
    /// the Hero2 value.
    /// </summary>
    class ProximityAi : Hero2
    { public ProximityAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 5f);
        } }
    class DodgingAi : Hero2
    { public DodgingAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.25f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class OpportunistAi : Hero2
    { public OpportunistAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
        } }
    /// <summary>
    /// StandbyAi, ScoutAi, GuardAi, SentinelAi, PatrolAi, SkirmisherAi, DefenderAi, HoldPositionAi,
    /// RoamingAi, SupportAi, HealerAi and FollowerAi chain straight to Hero2 and set no property,
    /// so they differ only by type.
    /// </summary>
    class StandbyAi : Hero2
    { public StandbyAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class BerserkerAi : Hero2
    { public BerserkerAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
        } }
    class ScoutAi : Hero2
    { public ScoutAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class GuardAi : Hero2
    { public GuardAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class SentinelAi : Hero2
    { public SentinelAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class PatrolAi : Hero2
    { public PatrolAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class SkirmisherAi : Hero2
    { public SkirmisherAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class DefenderAi : Hero2
    { public DefenderAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class KitingAi : Hero2
    { public KitingAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class HoldPositionAi : Hero2
    { public HoldPositionAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class RoamingAi : Hero2
    { public RoamingAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class FlankingAi : Hero2
    { public FlankingAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class SupportAi : Hero2
    { public SupportAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class HealerAi : Hero2
    { public HealerAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    class AmbushAi : Hero2
    { public AmbushAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class CoverAi : Hero2
    { public CoverAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
        } }
    class SniperAi : Hero2
    { public SniperAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    class HerdAi : Hero2
    { public HerdAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.2f);
        } }
    class FollowerAi : Hero2
    { public FollowerAi(int heroId, HeroStats stat) : base(heroId, stat) { } }
    /// <summary>
    /// LeaderAi and CommanderAi set identical values (0.3, 0.4, 7).
    /// </summary>
    class LeaderAi : Hero2
    { public LeaderAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    class CommanderAi : Hero2
    { public CommanderAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    /// <summary>
    /// A ThreatDistance of 4 is the smallest in the file, shared only with AssassinAi.
    /// </summary>
    class ShieldAi : Hero2
    { public ShieldAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 4f);
        } }
    /// <summary>
    /// A ChaseHPRate of 0.15 is the lowest value any preset sets.
    /// </summary>
    class CowardAi : Hero2
    { public CowardAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.15f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 7f);
        } }
    class BruiserAi : Hero2
    { public BruiserAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.3f);
        } }
    /// <summary>
    /// ChaseHPRate and EvadeHPRate are equal here, both 0.4.
    /// </summary>
    class TricksterAi : Hero2
    { public TricksterAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    /// <summary>
    /// Combines a low EvadeHPRate of 0.2 with the short ThreatDistance of 4.
    /// </summary>
    class AssassinAi : Hero2
    { public AssassinAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.2f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 4f);
        } }
    class MarauderAi : Hero2
    { public MarauderAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.4f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.EvadeHPRate, 0.3f);
            SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ThreatDistance, 6f);
        } }
    class OgreAi : Hero2
    { public OgreAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
        } }
    class TitanAi : Hero2
    { public TitanAi(int heroId, HeroStats stat) : base(heroId, stat)
        { SetProperty(VALMEBEX.GameLogic.Character.AIProperty.ChaseHPRate, 0.8f);
        } }
    /// <summary>
    /// Center, Radius and Position setters pass values through MathHelper.Round before storing
    /// them, so a value read back can differ from the one written. Direction and TurnRate forward
    /// to the blender, with TurnRate mapped to its MaxRotateAnglePerSec. NormalizedDirection is not
    /// Direction itself but AngleConverter.Perpendicular of it. RoundedValue keeps two decimals
    /// through Math.Round, so 3.14159 is stored as 3.14.
    /// </summary>
    public class Steering
    { public Steering(float a, float b, int c)
        { circle = new Circle(Vector2.zero, a);
            // c and 30 go to the DirectionBlender constructor in that order. Later TurnRate writes
            // go to the blender's MaxRotateAnglePerSec.
            blender = new DirectionBlender(c, 30);
            MaxSpeed = b;
            // Position is assigned through its property, so even the origin passes through
            // MathHelper.Round.
            Position = Vector2.zero;
            // Direction setting starts enabled. FacingUpAi turns its MovingEntity's flag of this
            // name off after setting its facing.
            EnableSetDirection = true;
        } public Circle Boundary { get { return circle; } } public Vector2 Center { get { return circle.Center; } set { circle.Center = MathHelper.Round(value); } } public float Radius { get { return circle.Radius; } set { circle.Radius = MathHelper.Round(value); } } public Vector2 Direction { get { return blender.Direction; } set { blender.Direction = value; } } public bool EnableSetDirection { get { return enableSetDirection; } set { enableSetDirection = value; } } public Vector2 NormalizedDirection { get { return AngleConverter.Perpendicular(Direction); } } public Vector2 Position { get { return position; } set { position = MathHelper.Round(value); } } public int TurnRate { get { return blender.MaxRotateAnglePerSec; } set { blender.MaxRotateAnglePerSec = value; } } public float PositionMagnitude { get { return MathHelper.RoundedMagnitude(Position); } } public float MaxSpeed { get { return maxSpeed; } set { maxSpeed = value; } } public float RoundedValue { get { return roundedValue; } set { roundedValue = (float)Math.Round(value, 2); } } private Circle circle; private DirectionBlender blender; private Vector2 position; private float roundedValue; private bool enableSetDirection; private float maxSpeed; }
    /// <summary>
    /// The constructor creates an empty list of TimedEffect&lt;PassiveBehavior&gt; entries, so a
    /// new instance never has a null list.
    /// </summary>
    class EntryRegistry
    {
        public EntryRegistry()
        {
            entries = new List<TimedEffect<PassiveBehavior>>();
        }
        private List<TimedEffect<PassiveBehavior>> entries;
    }
    /// <summary>
    /// The fields have no setters and are assigned only in constructors. Equality and hashing use
    /// eight of the ten fields and leave out ReduceRate and Transition, so two effects that differ
    /// only in those compare equal and hash alike.
    /// </summary>
    public struct StatusEffect : IEquatable<StatusEffect>
    {
        /// <summary>
        /// The status-only form uses duration int.MaxValue, invoker EntityId.Invalid, sourceId 0,
        /// no immunity or resistance, direction Vector2.right, distance 0 and no transition.
        /// </summary>
        public StatusEffect(HeroStatus a) : this(a, int.MaxValue, EntityId.Invalid, 0, false, false, Vector2.right, 0f, VALMEBEX.Core.NMath.TransitionType.None) { }
        /// <summary>
        /// Arguments are reordered when forwarded: e becomes the duration, b the invoker, and c and
        /// d the immune and resisted flags, while sourceId is fixed at 0. For example, (s, id,
        /// true, false, 120) yields Duration 120, HasImmune true and HasResisted false.
        /// </summary>
        public StatusEffect(HeroStatus a, EntityId b, bool c, bool d, int e) : this(a, e, b, 0, c, d, Vector2.right, 0f, VALMEBEX.Core.NMath.TransitionType.None) { }
        /// <summary>
        /// A null add-effect throws ArgumentNullException before any member is read. The status,
        /// duration, invoker id and source id are copied, b and c become the immune and resisted
        /// flags, and the directional fields take the same neutral values as the status-only form.
        /// </summary>
        public StatusEffect(StatusEffect2 a, bool b, bool c)
        {
            if (a == null) { throw new ArgumentNullException("statusAddEffect"); }
            status = a.ChangedStatus;
            duration = a.Duration;
            invokerId = a.Invoker.EntityId;
            sourceId = a.SourceId;
            hasImmune = b;
            hasResisted = c;
            reduceRate = 0f;
            direction = Vector2.right;
            distance = 0f;
            transition = VALMEBEX.Core.NMath.TransitionType.None;
        }
        /// <summary>
        /// Status is always Knockback here. Direction, Distance and Transition come from the
        /// knockback effect.
        /// </summary>
        public StatusEffect(KnockBackEffect a, bool b, bool c)
        {
            if (a == null) { throw new ArgumentNullException("knockback"); }
            status = HeroStatus.Knockback;
            duration = a.Duration;
            invokerId = a.Invoker.EntityId;
            sourceId = a.SourceId;
            hasImmune = b;
            hasResisted = c;
            reduceRate = 0f;
            direction = a.Direction;
            distance = a.Distance;
            transition = a.Transition;
        }
        /// <summary>
        /// Status is always Pulling, and Direction carries the effect's Destination, so readers
        /// must interpret Direction according to Status.
        /// </summary>
        public StatusEffect(PullingEffect a, bool b, bool c)
        {
            if (a == null) { throw new ArgumentNullException("pulling"); }
            status = HeroStatus.Pulling;
            duration = a.Duration;
            invokerId = a.Invoker.EntityId;
            sourceId = a.SourceId;
            hasImmune = b;
            hasResisted = c;
            reduceRate = 0f;
            direction = a.Destination;
            distance = a.Distance;
            transition = a.Transition;
        }
        /// <summary>
        /// Thorns never records immunity or resistance. Distance carries the ReflectionRate, so for
        /// a Thorns status Distance is that rate rather than a length.
        /// </summary>
        public StatusEffect(ThornsEffect a)
        {
            if (a == null) { throw new ArgumentNullException("thorns"); }
            status = HeroStatus.Thorns;
            duration = a.Duration;
            invokerId = a.Invoker.EntityId;
            sourceId = a.SourceId;
            hasImmune = false;
            hasResisted = false;
            reduceRate = 0f;
            direction = Vector2.right;
            distance = a.ReflectionRate;
            transition = VALMEBEX.Core.NMath.TransitionType.None;
        }
        /// <summary>
        /// Copies each of the ten fields from the snapshot. It is the only constructor that takes
        /// ReduceRate from its input; every other one sets it to 0.
        /// </summary>
        public StatusEffect(StatusAddedSnapshot a)
        {
            status = a.Status;
            duration = a.Duration;
            invokerId = a.InvokerId;
            sourceId = a.SourceId;
            hasImmune = a.HasImmune;
            hasResisted = a.HasResisted;
            reduceRate = a.ReduceRate;
            direction = a.Direction;
            distance = a.Distance;
            transition = a.Transition;
        }
        /// <summary>
        /// This is the shared target of the first two public constructors. d becomes sourceId, and
        /// reduceRate is 0 whatever is passed.
        /// </summary>
        private StatusEffect(HeroStatus a, int b, EntityId c, int d, bool e, bool f,
            Vector2 g, float h, VALMEBEX.Core.NMath.TransitionType i)
        { status = a; duration = b; invokerId = c; sourceId = d; hasImmune = e; hasResisted = f; reduceRate = 0f; direction = g; distance = h; transition = i; }
        public EntityId InvokerId { get { return invokerId; } }
        public int SourceId { get { return sourceId; } }
        public HeroStatus Status { get { return status; } }
        public bool HasImmune { get { return hasImmune; } }
        public bool HasResisted { get { return hasResisted; } }
        public float ReduceRate { get { return reduceRate; } }
        public int Duration { get { return duration; } }
        public Vector2 Direction { get { return direction; } }
        public float Distance { get { return distance; } }
        public VALMEBEX.Core.NMath.TransitionType Transition { get { return transition; } }
        /// <summary>
        /// Null or any object that is not a StatusEffect returns false. Otherwise the object is
        /// unboxed and compared with the typed Equals.
        /// </summary>
        public override bool Equals(object obj) { if (!(obj is StatusEffect)) { return false; } return Equals((StatusEffect)obj); }
        /// <summary>
        /// Folds the eight compared fields in a fixed order: each step multiplies the running value
        /// by 397 and XORs in the next field's hash. Starting from 0, the first step leaves just
        /// the invoker hash h1, and the second gives h1*397 ^ h2. Changing the order changes every
        /// hash. In the default unchecked context the multiplication wraps on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            int num = 0;
            num = num * 397 ^ this.invokerId.GetHashCode();
            num = num * 397 ^ this.sourceId.GetHashCode();
            num = num * 397 ^ this.status.GetHashCode();
            num = num * 397 ^ this.duration.GetHashCode();
            num = num * 397 ^ this.hasImmune.GetHashCode();
            num = num * 397 ^ this.hasResisted.GetHashCode();
            num = num * 397 ^ this.direction.GetHashCode();
            return num * 397 ^ this.distance.GetHashCode();
        }
        /// <summary>
        /// Compares exactly the eight fields the hash uses, so equal values always produce equal
        /// hashes.
        /// </summary>
        public bool Equals(StatusEffect other) { return (InvokerId == other.InvokerId) && SourceId == other.SourceId && Status == other.Status && Duration == other.Duration && HasImmune == other.HasImmune && HasResisted == other.HasResisted && Direction == other.Direction && Distance == other.Distance; }
        private EntityId invokerId;
        private int sourceId;
        private HeroStatus status;
        private bool hasImmune;
        private bool hasResisted;
        private float reduceRate;
        private int duration;
        private Vector2 direction;
        private float distance;
        private VALMEBEX.Core.NMath.TransitionType transition;
    }
    abstract partial class StatusHandler
    { public abstract void Apply(StatusEffect effect); protected StatusHandler(Hero2 a) { owner = a; } protected Hero2 Owner { get { return owner; } } public EntityId InvokerId { get { return invokerId; } } public int SourceId { get { return sourceId; } } private Hero2 owner; private EntityId invokerId; private int sourceId; }
    partial class KnockbackHandler : StatusHandler
    {
        /// <summary>
        /// The StatusHandler base stores the hero it acts on and exposes it to subclasses as Owner.
        /// Apply is abstract, so each concrete handler defines how it applies a StatusEffect. Every
        /// handler constructor below only forwards its hero to this base.
        /// </summary>
        public KnockbackHandler(Hero2 a) : base(a) { }
    }
        partial class PullingHandler : StatusHandler
        {
            public PullingHandler(Hero2 a) : base(a) { } }
        partial class CharmedHandler : StatusHandler
        {
            public CharmedHandler(Hero2 a) : base(a) { } }
        partial class FearHandler : StatusHandler
        {
            public FearHandler(Hero2 a) : base(a) { } }
        partial class TauntedHandler : StatusHandler
        {
            public TauntedHandler(Hero2 a) : base(a) { } }
        partial class DeadHandler : StatusHandler
        {
            public DeadHandler(Hero2 a) : base(a) { } }
        partial class PolymorphHandler : StatusHandler
        {
            public PolymorphHandler(Hero2 a) : base(a) { } }
        partial class ThornsHandler : StatusHandler
        {
            public ThornsHandler(Hero2 a) : base(a) { } }
    /// <summary>
    /// Orders timed statuses by the integer value of their HeroStatus, and a null on either side
    /// counts as equal. For example, underlying values 3 and 5 compare as -1, so an ascending sort
    /// puts 3 first.
    /// </summary>
    class StatusComparer : Comparer<TimedEffect<HeroStatus>>
    {
        public override int Compare(TimedEffect<HeroStatus> x, TimedEffect<HeroStatus> y)
        {
            if (x == null || y == null) { return 0; }
            int num = (int)x.Value;
            int num2 = (int)y.Value;
            if (num > num2) { return 1; }
            if (num < num2) { return -1; } return 0;
        }
    }
    partial class StatusManager
    {
        /// <summary>
        /// Every collection is created here, so none is null on a new manager. Handlers exist for
        /// eight statuses (Knockback, Pulling, Charmed, Fear, Taunted, Dead, Polymorph and Thorns),
        /// each bound to the same hero. Indexing handlers with any other status, such as None,
        /// throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public StatusManager(Hero2 a)
        {
            hero = a;
            timedStatuses = new List<TimedEffect<HeroStatus>>();
            statuses = new List<HeroStatus>();
            comparer = new StatusComparer();
            pendingEffects = new List<StatusEffect>();
            statusSet = new HashSet<HeroStatus>();
            handlers = new Dictionary<HeroStatus, StatusHandler>
            {
                {
                    HeroStatus.Knockback,
                    new KnockbackHandler(a)
                },
                {
                    HeroStatus.Pulling,
                    new PullingHandler(a)
                },
                {
                    HeroStatus.Charmed,
                    new CharmedHandler(a)
                },
                {
                    HeroStatus.Fear,
                    new FearHandler(a)
                },
                {
                    HeroStatus.Taunted,
                    new TauntedHandler(a)
                },
                {
                    HeroStatus.Dead,
                    new DeadHandler(a)
                },
                {
                    HeroStatus.Polymorph,
                    new PolymorphHandler(a)
                },
                {
                    HeroStatus.Thorns,
                    new ThornsHandler(a)
                }
            };
        }
        /// <summary>
        /// Builds a new list on each call, with untimed statuses first and then each timed status
        /// value in list order. A status held in both lists appears twice, and changing the
        /// returned list leaves the manager untouched.
        /// </summary>
        public List<HeroStatus> AllStatuses {
            get {
                List<HeroStatus> list = new List<HeroStatus>(statuses);
                for (int i = 0; i < timedStatuses.Count; i++) { list.Add(timedStatuses[i].Value); }
                return list;
            }
        }
        /// <summary>
        /// Returns the value of the first timed entry when HasActiveStatus() is true and None
        /// otherwise, so the order kept in timedStatuses decides which status is reported.
        /// </summary>
        public HeroStatus CurrentStatus {
            get {
                if (HasActiveStatus()) { return timedStatuses[0].Value; } return HeroStatus.None;
            }
        }
        /// <summary>
        /// One handler per status, filled at construction.
        /// </summary>
        private Dictionary<HeroStatus, StatusHandler> handlers;
        /// <summary>
        /// Timed entries, the first of which CurrentStatus reports.
        /// </summary>
        private List<TimedEffect<HeroStatus>> timedStatuses;
        /// <summary>
        /// Untimed statuses, listed before timed ones in AllStatuses.
        /// </summary>
        private List<HeroStatus> statuses;
        private List<StatusEffect> pendingEffects;
        private HashSet<HeroStatus> statusSet;
        private Hero2 hero;
        /// <summary>
        /// A single comparer instance, created once, that orders timed entries by status value.
        /// </summary>
        private StatusComparer comparer;
    }
}
