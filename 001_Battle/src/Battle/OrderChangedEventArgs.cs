/*
 * Event payload pairing an entity with the hero order it now has. Both values are fixed by the
 * constructor.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

using UnityEngine;

namespace Battle
{
  public class OrderChangedEventArgs : EventArgs
  {
    public OrderChangedEventArgs (EntityId id, HeroOrder order)
    {
      EntityId = id;
      Order = order;
    }

    #region Properties

    public EntityId EntityId { get; private set; }

    public HeroOrder Order { get; private set; }

    #endregion
  }
}
