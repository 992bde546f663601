using System.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

/// <summary>
/// What the card target selection asks of a strategy card: does the player pick its target, and
/// on which side.
/// </summary>
public static class StrategyCardHelper
{
    /// <summary>
    /// An active card whose ability takes a single target lets the player pick that target.
    /// </summary>
    public static bool IsCardTargetSetting(int cardId)
    {
        CardData card = CardDataRepository.Instance.Find(cardId);
        return card != null && card.TriggerType == CardTriggerType.Active
            && card.CardAbilityData.Any(a => a.TargetingRule != null && a.TargetingRule.SelectCount == 1);
    }

    /// <summary>
    /// The side the card's first targeting rule picks from; None for a card with no rule.
    /// </summary>
    public static TargetSide GetTargetSide(int cardId)
    {
        CardData card = CardDataRepository.Instance.Find(cardId);
        Battle.TargetSelector rule = card == null ? null : card.CardAbilityData.Select(a => a.TargetingRule).FirstOrDefault(r => r != null);
        return rule != null ? rule.Side : TargetSide.None;
    }
}
