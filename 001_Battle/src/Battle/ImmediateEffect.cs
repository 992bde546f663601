/*
 * Skill effect whose ApplyType is Immediate; it adds nothing else to SkillEffect2.
 */
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;

namespace Battle {
    public class ImmediateEffect : SkillEffect2 {
        public ImmediateEffect() : base() {
        }

        public override EffectApplyTypes ApplyType {
            get { return EffectApplyTypes.Immediate; }
        }
    }

}
