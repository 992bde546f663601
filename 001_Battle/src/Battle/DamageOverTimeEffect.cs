/*
 * Damage-over-time skill effect that records when ticking starts, how many ticks there are and the
 * spacing between them. It takes these values either from SkillAbilityData or from explicit
 * numbers, and Duration derives the finishing time from all three.
 */
using System;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Skills;

namespace Battle {

    public class DamageOverTimeEffect : SkillEffect2 {

        public DamageOverTimeEffect(SkillAbilityData effectData) {
            if(effectData == null)
                throw new ArgumentNullException("effectData");

            this.StartDelay = effectData.StartDelay;
            this.TotalCount = effectData.DotCount;
            this.Interval = effectData.DotInterval;
            this.CurrentCount = 0;
        }

        /// <summary>
        /// Takes the values exactly as given, with no null or range checks, for callers that have
        /// no SkillAbilityData.
        /// </summary>
        public DamageOverTimeEffect(int startDelay, int totalCount, int interval) {
            this.StartDelay = startDelay;
            this.TotalCount = totalCount;
            this.CurrentCount = 0;
            this.Interval = interval;
        }

        public override EffectApplyTypes ApplyType {
            get {
                return EffectApplyTypes.DamageOverTime;
            }
        }

        public int TotalCount {
            get;
            private set;
        }

        public int Interval {
            get;
            private set;
        }

        public int CurrentCount {
            get;
            private set;
        }

        // 완료되는 시기.
        public int Duration {
            get {
                int result;
                try {
                    // With StartDelay 2, TotalCount 3 and Interval 4 this gives 2 + 12 + 1 = 15.
                    // If the arithmetic throws OverflowException, int.MaxValue is returned
                    // instead.
                    result = StartDelay + (TotalCount * Interval) + 1;
                }
                catch (OverflowException) {
                    result = int.MaxValue;
                }

                return result;
            }
        }
    }

}
