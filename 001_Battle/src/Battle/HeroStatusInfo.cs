/*
 * Sets up a per-hero stat tracker that keeps the hero's starting stats beside a working copy,
 * per-stat slots for stat-change effects, a set of timed effects and a StatChanged event whose
 * subscription locks on the tracker. The rest is a family of Hero2 subclasses that differ only in
 * the AI property values their constructors pass to SetProperty after the base constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.GameLogic.Logic;

namespace Battle
{
  internal partial class StatTracker
  {
    /// <summary>
    /// Each key is a stat type and each value a list of stat-change effects. The constructor
    /// creates keys 1 to 14 holding null, so indexing those keys works but callers must handle a
    /// null list.
    /// </summary>
    private Dictionary<HeroStatTypes, List<StatChangeEffect>> _relatedStatusSkillIncientLevel;
    /// <summary>
    /// The HashSet keeps each timed effect once, judged by TimedEffect's own equality.
    /// </summary>
    private HashSet<TimedEffect<StatChangeEffect>> _relatedSkillIds;
    private Hero2 owner;
    private EventHandler<StatChangedEventArgs> _statChanged;

    public StatTracker (Hero2 hero, HeroStats stat)
    {
      owner = hero;
      // These are two separate clones, so CurrentStat can change while DefaultStat and the
      // caller's object stay as they were.
      DefaultStat = ( HeroStats ) stat.Clone ();
      CurrentStat = ( HeroStats ) stat.Clone ();
      _relatedStatusSkillIncientLevel = new Dictionary<HeroStatTypes, List<StatChangeEffect>> ();
      // This presets enum values 1 through 14 only, so indexing 0 or 15 and above directly throws
      // KeyNotFoundException.
      for (int i = 1; i < 15; i++)
      {
        _relatedStatusSkillIncientLevel [ (HeroStatTypes)i ] = null;
      }

      _relatedSkillIds = new HashSet<TimedEffect<StatChangeEffect>> ();
    }

    /// <summary>
    /// Synchronized instance accessors lock the tracker itself, so concurrent subscribe and
    /// unsubscribe calls cannot lose a handler.
    /// </summary>
    public event EventHandler<StatChangedEventArgs> StatChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _statChanged += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _statChanged -= value; }
    }

    public HeroStats DefaultStat { get; private set; }

    public HeroStats CurrentStat { get; private set; }
  }

  /// <summary>
  /// Sets chase rate 0.2, evade rate 0.5 and threat distance 6. BalancedGuard and BalancedSentry
  /// pass the same three values.
  /// </summary>
  internal class BalancedAiProfile : Hero2
  {
    public BalancedAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.5f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  /// <summary>
  /// Sets only ChaseHPRate, so the other two properties stay as Hero2 leaves them. ChaseOnlyVariant
  /// and ChaseMinimal pass the same 0.2.
  /// </summary>
  internal class ChaseOnlyAiProfile : Hero2
  {
    public ChaseOnlyAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
    }
  }

  internal class CautiousAiProfile : Hero2
  {
    public CautiousAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.4f);
      SetProperty (AIProperty.ThreatDistance, 7.0f);
    }
  }

  internal class LightChaseAiProfile : Hero2
  {
    public LightChaseAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
    }
  }

  internal class ThreatWideAiProfile : Hero2
  {
    public ThreatWideAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.5f);
      SetProperty (AIProperty.ThreatDistance, 7.0f);
    }
  }

  /// <summary>
  /// This is one of the two public profiles. ModerateGuardAiProfile repeats its values.
  /// </summary>
  public class ModerateAiProfile : Hero2
  {
    public ModerateAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
      SetProperty (AIProperty.EvadeHPRate, 0.4f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  internal class SkittishAiProfile : Hero2
  {
    public SkittishAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.2f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  internal class ChaseOnlyVariantAiProfile : Hero2
  {
    public ChaseOnlyVariantAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
    }
  }

  internal class QuarterChaseAiProfile : Hero2
  {
    public QuarterChaseAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.25f);
    }
  }

  internal class HeavyChaseAiProfile : Hero2
  {
    public HeavyChaseAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
    }
  }

  internal class BalancedGuardAiProfile : Hero2
  {
    public BalancedGuardAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.5f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  internal class BalancedSentryAiProfile : Hero2
  {
    public BalancedSentryAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.5f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  /// <summary>
  /// This profile is public and has the highest ChaseHPRate here, 0.4.
  /// </summary>
  public class ChaseHeavyAiProfile : Hero2
  {
    public ChaseHeavyAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.4f);
    }
  }

  internal class EvenAiProfile : Hero2
  {
    public EvenAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
      SetProperty (AIProperty.EvadeHPRate, 0.3f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }

  internal class ThreatNearAiProfile : Hero2
  {
    public ThreatNearAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
      SetProperty (AIProperty.EvadeHPRate, 0.5f);
      SetProperty (AIProperty.ThreatDistance, 5.0f);
    }
  }

  internal class ChaseMinimalAiProfile : Hero2
  {
    public ChaseMinimalAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
    }
  }

  /// <summary>
  /// This profile has the highest EvadeHPRate here, 0.6, with the wider 7.0 threat distance.
  /// </summary>
  internal class EvasiveAiProfile : Hero2
  {
    public EvasiveAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.2f);
      SetProperty (AIProperty.EvadeHPRate, 0.6f);
      SetProperty (AIProperty.ThreatDistance, 7.0f);
    }
  }

  internal class ModerateGuardAiProfile : Hero2
  {
    public ModerateGuardAiProfile (int heroId, HeroStats stat) : base(heroId, stat)
    {
      SetProperty (AIProperty.ChaseHPRate, 0.3f);
      SetProperty (AIProperty.EvadeHPRate, 0.4f);
      SetProperty (AIProperty.ThreatDistance, 6.0f);
    }
  }
}
