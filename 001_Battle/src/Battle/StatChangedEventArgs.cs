/*
 * Event payload for a change to one stat of one entity: which stat, the float amount and the
 * source id. All are set once in the constructor and are read-only afterwards.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

using UnityEngine;

namespace Battle
{
  public class StatChangedEventArgs : EventArgs
  {
    public StatChangedEventArgs (EntityId id, HeroStatTypes changedStat, float amount, int sourceId)
    {
      EntityId = id;
      ChangedStat = changedStat;
      Amount = amount;
      SourceId = sourceId;
    }

    #region Properties

    public EntityId EntityId { get; private set; }

    public HeroStatTypes ChangedStat { get; private set; }

    public float Amount { get; private set; }

    public int SourceId { get; private set; }

    #endregion
  }
}
