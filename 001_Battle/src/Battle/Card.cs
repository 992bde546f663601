/*
 * Wraps a CardData record for one team in a battle, exposing its fields read-only and tracking the
 * card's cast status. The constructor checks its inputs and builds a trigger message from the
 * data's trigger condition. The Status setter copies that message's text into TriggeredLog when
 * the card first becomes Castable. Both target lists start null and are filled elsewhere.
 */
namespace Battle
{
    using System;
    using System.Collections.Generic;
    using VALMEBEX.GameLogic.Cards;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    public partial class Card
    {
        public const int Unset = 0;

        private CardData _cardData;
        private CardStatus _status;
        /// <summary>
        /// Both target collections are null after construction until other code fills them.
        /// TargetIds and SecondaryTargetIds return these same references, so readers must handle
        /// null.
        /// </summary>
        protected ICollection<EntityId> targetIds;
        protected ICollection<EntityId> secondaryTargetIds;
        protected BattleBase battle;
        private SourcedMessage _triggerMessage;
        private TeamSide _ownerTeamSide;
        private string _triggeredLog;

        public Card(CardData cardData, TeamSide ownerTeamSide, BattleBase battle)
        {
            // Null card data or a null battle is rejected up front, because the properties below
            // and the trigger message all read from them.
            if (cardData == null)
            {
                throw new ArgumentNullException("cardData");
            }

            if (battle == null)
            {
                throw new ArgumentNullException("battle");
            }

            _cardData = cardData;
            OwnerTeamSide = ownerTeamSide;
            targetIds = null;
            secondaryTargetIds = null;
            // Status is set while _triggerMessage is still unassigned and the value is NotCasted,
            // so the setter writes no log here. TriggeredLog is then set to empty explicitly, so
            // it is never null after construction.
            Status = CardStatus.NotCasted;
            this.battle = battle;
            _triggerMessage = MessageFactory.Create(battle, ownerTeamSide, cardData.TriggerCondition);
            TriggeredLog = string.Empty;
        }

        public int Id
        {
            get { return _cardData.Id; }
        }

        public string CardName
        {
            get { return _cardData.CardName; }
        }

        public bool Countable
        {
            get { return _cardData.Countable; }
        }

        public bool IsYellow
        {
            get { return _cardData.Color == CardColor.Yellow; }
        }

        public CardColor Color
        {
            get { return _cardData.Color; }
        }

        public CardTriggerType TriggerType
        {
            get { return _cardData.TriggerType; }
        }

        /// <summary>
        /// Defaults to EntityId.Invalid; subclasses that own a battle entity override it.
        /// </summary>
        public virtual EntityId OwnEntityId
        {
            get { return EntityId.Invalid; }
        }

        protected ICollection<CardAbilityData> CardAbilities
        {
            get { return _cardData.CardAbilityData; }
        }

        public TeamSide OwnerTeamSide
        {
            get { return _ownerTeamSide; }
            set { _ownerTeamSide = value; }
        }

        public CardStatus Status
        {
            get { return _status; }
            set
            {
                // The log is captured only on the transition into Castable. For example, NotCasted
                // to Castable records the message text, Castable to Castable keeps the earlier
                // text, and a null message records nothing.
                if (_status != CardStatus.Castable && value == CardStatus.Castable && _triggerMessage != null)
                {
                    TriggeredLog = _triggerMessage.ToString();
                }

                _status = value;
            }
        }

        /// <summary>
        /// True only while Status is NotCasted; subclasses override this to add their own checks.
        /// </summary>
        public virtual bool IsCastable
        {
            get { return Status == CardStatus.NotCasted; }
        }

        public ICollection<EntityId> TargetIds
        {
            get { return targetIds; }
        }

        public ICollection<EntityId> SecondaryTargetIds
        {
            get { return secondaryTargetIds; }
        }

        public string TriggeredLog
        {
            get { return _triggeredLog; }
            private set { _triggeredLog = value; }
        }
    }
}
