/*
 * Builds an ability that keeps the trigger condition string from its data. It creates one skill
 * effect for each listed logic effect, passing the same second argument, 1, to the factory each
 * time.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class ConditionalEffectAbility : Ability
    {
        private readonly string _triggerCondition;
        private SourcedMessage _eventObserver;

        public ConditionalEffectAbility(int cardId, TeamSide invokerTeam, ConditionalLogicEffectAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            _triggerCondition = data.TriggerCondition;
            // The observer starts null; this constructor does not set it.
            _eventObserver = null;

            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }
        }
    }
}
