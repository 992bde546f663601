/*
 * Skill state that adds nothing to SkillState and passes data and level straight to its base.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

namespace Battle {
    public class BasicSkill : SkillState {

        public BasicSkill(SkillData data, int level)
            : base(data, level) {
        }
    }

}
