using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Character;

public partial class HeroActor {
    /// <summary>
    /// Reads the hero's skill slots again from its logic hero in the running battle, as Initialize
    /// does, so the slot table matches the battle that starts. Without a battle or a valid logic
    /// hero the table is left as it is.
    /// </summary>
    public void CachingAbilitySlot() {
        SceneBattle scene = FindObjectOfType<SceneBattle>();
        Battle.Hero2 heroLogic = scene != null ? scene.LogicComponent.Battle.Logic.FindHero(EntityId) : null;
        if (heroLogic == null || !heroLogic.IsValid)
            return;

        skillIdTable = new Dictionary<SkillSlots, int>();
        foreach (KeyValuePair<SkillSlots, Battle.SkillState> kv in heroLogic.SkillSlots) {
            skillIdTable.Add(kv.Key, kv.Value.SkillId);
        }
    }
}
