/*
 * Creates an ability that has only a targeting rule and no logic effects.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Logic;

    internal partial class NoEffectAbility : Ability
    {
        public NoEffectAbility(int cardId, TeamSide invokerTeam, TargetSelector rule) : base(cardId, invokerTeam, rule)
        {
        }
    }
}
