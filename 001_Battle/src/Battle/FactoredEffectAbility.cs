/*
 * Builds an ability that carries a factor calculator delegate from its data, together with one
 * skill effect for each listed logic effect.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class FactoredEffectAbility : Ability
    {
        private FactorCalculatorFunc _calculator;

        public FactoredEffectAbility(int cardId, TeamSide invokerTeam, FactoredLogicEffectAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            Calculator = data.Calculator;
            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }
        }

        /// <summary>
        /// Publicly settable, so the delegate can be replaced after construction; it is null if the
        /// data's calculator was null.
        /// </summary>
        public FactorCalculatorFunc Calculator
        {
            get { return _calculator; }
            set { _calculator = value; }
        }
    }
}
