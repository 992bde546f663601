/*
 * A card entity with a reuse cooldown taken from its card data. It is castable only when the base
 * checks pass and its trigger condition holds.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class ReusableCard : CardEntity, ICooldownCard
    {
        private int _intervalToReuse;
        private int _reuseCool;

        public ReusableCard(CardData cardData, TeamSide ownerTeamSide, BattleBase battle) : base(cardData, ownerTeamSide, battle)
        {
            _intervalToReuse = cardData.ReuseCoolTime;
            // The starting cooldown is the reuse time minus the start cool time; for example,
            // reuse 10 and start 4 give 6.
            _reuseCool = _intervalToReuse - cardData.StartCoolTime;
        }

        public override bool IsCastable
        {
            get { return base.IsCastable && this.TestTriggerCondition(); }
        }
    }
}
