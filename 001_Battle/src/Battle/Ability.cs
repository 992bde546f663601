namespace Battle
{
    using System.Collections.Generic;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// Base for every card ability: which card and team invoke it, how targets are chosen, and the
    /// effects applied to them.
    /// </summary>
    public abstract partial class Ability
    {
        private TeamSide _invokerTeam;
        private int _cardId;
        private TargetSelector _targetingRule;
        private ICollection<SkillEffect> _logicEffects;

        protected Ability(int cardId, TeamSide invokerTeam, TargetSelector rule)
        {
            CardId = cardId;
            InvokerTeam = invokerTeam;
            TargetingRule = rule;
            // Starts empty so subclass constructors can append effects right after this base call.
            LogicEffects = new List<SkillEffect>();
        }

        public TeamSide InvokerTeam
        {
            get { return _invokerTeam; }
            protected set { _invokerTeam = value; }
        }

        public int CardId
        {
            get { return _cardId; }
            protected set { _cardId = value; }
        }

        public TargetSelector TargetingRule
        {
            get { return _targetingRule; }
            protected set { _targetingRule = value; }
        }

        /// <summary>
        /// Only the setter is private, so subclasses fill the collection but cannot replace it.
        /// </summary>
        public ICollection<SkillEffect> LogicEffects
        {
            get { return _logicEffects; }
            private set { _logicEffects = value; }
        }

        /// <summary>
        ///     이 능력이 적용될 수 있는지 테스트합니다.
        /// </summary>
        /// <param name="battle">현재 진행 중인 전투 그래프.</param>
        /// <param name="targetIds">능력을 적용할 대상이 되는 개체 아이디 목록.</param>
        public abstract bool TryMakeEffect(BattleBase battle, out ICollection<EntityId> invokerIds, out ICollection<EntityId> targetIds);

        /// <summary>
        ///     이 능력이 적용될 수 있는지 테스트합니다.
        /// </summary>
        /// <param name="battle">현재 진행 중인 전투 그래프.</param>
        public abstract bool TryFindTargetsFor(BattleBase battle, out ICollection<EntityId> targetIds, EntityId invokerIds);
    }
}
