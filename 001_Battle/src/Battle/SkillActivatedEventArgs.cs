/*
 * Event payload carrying an entity id, a source id and an activated flag, all fixed by the
 * constructor because the setters are private.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

using UnityEngine;

namespace Battle
{
  public class SkillActivatedEventArgs : EventArgs
  {
    public SkillActivatedEventArgs (EntityId id, int sourceId, bool isActivated )
    {
      EntityId = id;
      SourceId = sourceId;
      IsActivated = isActivated;
    }

  #region Properties

    public EntityId EntityId { get; private set; }

    public int SourceId { get; private set; }

    public bool IsActivated { get; private set; }

  #endregion
  }
}
