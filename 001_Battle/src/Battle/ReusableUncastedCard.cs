/*
 * A plain card that tracks the same reuse cooldown values. It is castable only while it has not
 * been cast and its trigger condition holds.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Cards;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class ReusableUncastedCard : Card, ICooldownCard
    {
        private int _intervalToReuse;
        private int _reuseCool;

        public ReusableUncastedCard(CardData cardData, TeamSide ownerTeamSide, BattleBase battle) : base(cardData, ownerTeamSide, battle)
        {
            _intervalToReuse = cardData.ReuseCoolTime;
            _reuseCool = _intervalToReuse - cardData.StartCoolTime;
        }

        public override bool IsCastable
        {
            // Checks for NotCasted first, and because && short-circuits, the trigger test runs
            // only when that check passes.
            get { return Status == CardStatus.NotCasted && this.TestTriggerCondition(); }
        }
    }
}
