/*
 * Describes a status applied to an entity: who applied it, its source and duration, whether
 * immunity or resistance applied, a reduce rate, and a direction, distance and transition. An
 * instance can be built from raw values, from a StatusEffect or from a StatusAddedSnapshot.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.Core.NMath;
using UnityEngine;

namespace Battle
{
  public partial class StatusAddedEventArgs : EventArgs
  {
    /// <summary>
    /// All three constructors funnel through Initialize, so every way of building this event fills the
    /// same set of properties.
    /// </summary>
    public StatusAddedEventArgs (EntityId id, HeroStatus status, int duration, EntityId invokerId, int sourceId, bool immune, bool resisted, float reduceRate, UnityEngine.Vector2 dir, float distance, TransitionType transition)
    {
      Initialize (id, status, duration, invokerId, sourceId, immune, resisted, reduceRate, dir, distance, transition);
    }

    public StatusAddedEventArgs (EntityId id, StatusEffect buff)
    {
      // Every value is read from buff before Initialize runs, so a null buff throws
      // NullReferenceException before any property is set.
      Initialize (id, buff.Status, buff.Duration, buff.InvokerId, buff.SourceId, buff.HasImmune, buff.HasResisted, buff.ReduceRate, buff.Direction, buff.Distance, buff.Transition);
    }

    public StatusAddedEventArgs (StatusAddedSnapshot snapshot)
    {
      Initialize (snapshot.EntityId, snapshot.Status, snapshot.Duration, snapshot.InvokerId, snapshot.SourceId, snapshot.HasImmune, snapshot.HasResisted, snapshot.ReduceRate,
      snapshot.Direction, snapshot.Distance, snapshot.Transition);
    }

    #region Properties

    /// <summary>
    /// The setters are private, so only this class, through Initialize, fills these properties.
    /// </summary>
    public EntityId EntityId { get; private set; }

    public EntityId InvokerId { get; private set; }

    public int SourceId { get; private set; }

    public HeroStatus Status { get; private set; }

    public bool HasImmune { get; private set; }

    public bool HasResisted { get; private set; }

    public float ReduceRate { get; private set; }

    public int Duration { get; private set; }

    /// <summary>
    /// The type is spelled out as UnityEngine.Vector2, which keeps it fixed whatever the other
    /// imported namespaces declare.
    /// </summary>
    public UnityEngine.Vector2 Direction { get; private set; }

    public float Distance { get; private set; }

    public TransitionType Transition { get; private set; }

    #endregion
  }
}
