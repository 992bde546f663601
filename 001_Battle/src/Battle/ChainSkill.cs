/*
 * Skill state that also carries chaining settings. The constructor reads ChainSkillData once. It
 * copies the chain target and the duplicate flag, and it looks up the delay, effect rate, count
 * limit and distance limit for the given skill level through SkillTypeCatalog.ToDepthValue. All
 * six values are fixed after that, because their setters are private and only the constructor
 * assigns them.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

namespace Battle {
    public class ChainSkill : SkillState {
        public ChainSkill(ChainSkillData data, int skillLevel)
            : base(data, skillLevel) {

            if (data == null) {
                throw new ArgumentNullException("data");
            }

            ChainTarget = data.ChainTarget;

            // Integer and float lookups share one helper, and the generic argument picks the
            // result type.
            ChainDelay = SkillTypeCatalog.ToDepthValue<int>(data.ChainDelayByLevel, skillLevel);

            ChainEffectAmountRate = SkillTypeCatalog.ToDepthValue<float>(data.ChainEffectAmountRateByLevel, skillLevel);

            ChainCountLimit = SkillTypeCatalog.ToDepthValue<int>(data.ChainCountLimitByLevel, skillLevel);

            ChainDistaceLimit = SkillTypeCatalog.ToDepthValue<float>(data.ChainDistaceLimitByLevel, skillLevel);

            CanDuplicate = data.CanDuplicate;
        }

        public SearchGoal ChainTarget {
            get;
            private set;
        }

        public int ChainDelay {
            get;
            private set;
        }

        public float ChainEffectAmountRate {
            get;
            private set;
        }

        public int ChainCountLimit {
            get;
            private set;
        }

        public float ChainDistaceLimit {
            get;
            private set;
        }

        public bool CanDuplicate {
            get;
            private set;
        }
    }
}
