/*
 * Event payload pairing an entity with its new hero status. Both values are fixed by the
 * constructor.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

using UnityEngine;

namespace Battle
{
  public class StatusChangedEventArgs : EventArgs
  {
    public StatusChangedEventArgs (EntityId id, HeroStatus status)
    {
      EntityId = id;
      Status = status;
    }

    #region Properties

    public EntityId EntityId { get; private set; }

    public HeroStatus Status { get; private set; }

    #endregion
  }
}
