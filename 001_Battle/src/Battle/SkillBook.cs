/*
 * Maps skill slots to skill states, alongside per-slot integer settings, per-slot max levels and a
 * set of timed skill-modifying effects, all of which start empty.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

namespace Battle
{
  public class SkillBook
  {
    private Dictionary<SkillSlots, SkillState> _mapBoundSkills;
    private Dictionary<SkillSlots, int> _skillSlotIncientSettings;
    private Dictionary<SkillSlots, int> _skillSlotMaxLevels;
    private HashSet<TimedEffect<ModifySkillEffect>> _relatedSkillIds;

    public SkillBook ()
    {
      _mapBoundSkills = new Dictionary<SkillSlots, SkillState> ();
      _skillSlotIncientSettings = new Dictionary<SkillSlots, int> ();
      _skillSlotMaxLevels = new Dictionary<SkillSlots, int> ();
      _relatedSkillIds = new HashSet<TimedEffect<ModifySkillEffect>> ();
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made through Skills alter the book
    /// itself.
    /// </summary>
    public IDictionary<SkillSlots, SkillState> Skills { get { return _mapBoundSkills; } }
  }
}
