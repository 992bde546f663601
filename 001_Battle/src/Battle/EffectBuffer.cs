/*
 * Holds two lists that are created empty at construction; only the skill-area list is exposed.
 */
namespace Battle
{
    using System.Collections.Generic;

    internal class EffectBuffer
    {
        private List<TimedEffect<DamageOverTimeEffect>> _dotEffects;
        private List<SkillArea> _skillAreas;

        public EffectBuffer()
        {
            _dotEffects = new List<TimedEffect<DamageOverTimeEffect>>();
            _skillAreas = new List<SkillArea>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove areas change the buffer
        /// itself.
        /// </summary>
        public ICollection<SkillArea> Effects
        {
            get { return _skillAreas; }
        }
    }
}
