/*
 * Builds an ability that stores a start delay, a count and an interval from its data. It then
 * creates one skill effect for each listed logic effect.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class DotEffectAbility : Ability
    {
        /// <summary>
        /// These timing values are copied once, and only code inside the class can read them.
        /// </summary>
        private int _startDelay;
        private int _dotCount;
        private int _dotInterval;

        public DotEffectAbility(int cardId, TeamSide invokerTeam, DOTLogicEffectAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            _startDelay = data.StartDelay;
            _dotCount = data.DotCount;
            _dotInterval = data.DotInterval;
            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }
        }
    }
}
