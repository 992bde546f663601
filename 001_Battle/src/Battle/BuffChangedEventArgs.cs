/*
 * Event payload naming the entity, the hero stat touched and the kind of buff involved; the
 * setters are private, so the constructor fixes all three values.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;

using UnityEngine;

namespace Battle
{
  public class BuffChangedEventArgs : EventArgs
  {
    public BuffChangedEventArgs (EntityId id, HeroStatTypes changedStat, BuffTypes buffType)
    {
      EntityId = id;
      ChangedStat = changedStat;
      BuffType = buffType;
    }

    #region Properties

    public EntityId EntityId { get; private set; }

    public HeroStatTypes ChangedStat { get; private set; }

    public BuffTypes BuffType { get; private set; }
    #endregion
  }
}
