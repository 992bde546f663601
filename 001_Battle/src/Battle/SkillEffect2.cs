/*
 * Base for skill effects: subclasses report how they apply through ApplyType, while the source id,
 * target side, start delay and a list of logic effects are shared by all of them.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;

namespace Battle {
    public abstract class SkillEffect2 {

        protected SkillEffect2() {
            // The setter is private and only this constructor assigns the list, so the reference
            // stays the same, though callers may still add to it.
            this.LogicEffects = new List<SkillEffect>();
        }

        public abstract EffectApplyTypes ApplyType {
            get;
        }

        public int SourceId {
            get;
            set;
        }

        public TargetSide TargetSide {
            get;
            set;
        }

        public int StartDelay {
            get;
            set;
        }

        public ICollection<SkillEffect> LogicEffects {
            get;
            private set;
        }
    }

}
