/*
 * Builds a chaining ability with two effect sets. Pivot effects go into the base LogicEffects,
 * while chain effects go into a separate ChainEffects list. It also copies from the data whether
 * chaining reaches allies and enemies, and the maximum chain count.
 */
namespace Battle
{
    using System.Collections.Generic;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class PivotChainAbility : Ability
    {
        private bool _allyChain;
        private bool _enemyChain;
        private int _maxChainCount;
        private ICollection<SkillEffect> _chainEffects;

        public PivotChainAbility(int cardId, TeamSide invokerTeam, PivotChainAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            // ChainEffects must be created before the loop below adds to it, or that Add would
            // throw on null.
            ChainEffects = new List<SkillEffect>();

            AllyChain = data.AllyChain;
            EnemyChain = data.EnemyChain;
            MaxChainCount = data.MaxChainCount;

            foreach (LogicEffectData effectData in data.PivotEffectData)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }

            foreach (LogicEffectData chainEffectData in data.ChainEffectData)
            {
                ChainEffects.Add(LogicEffectFactory.CreateLogicEffect(chainEffectData, 1));
            }
        }

        #region Getter & Setter

        public bool AllyChain
        {
            get { return _allyChain; }
            set { _allyChain = value; }
        }

        public bool EnemyChain
        {
            get { return _enemyChain; }
            set { _enemyChain = value; }
        }

        public int MaxChainCount
        {
            get { return _maxChainCount; }
            set { _maxChainCount = value; }
        }

        /// <summary>
        /// The setter replaces the whole list, so code still holding the old reference does not see
        /// items added to the new one.
        /// </summary>
        public ICollection<SkillEffect> ChainEffects
        {
            get { return _chainEffects; }
            set { _chainEffects = value; }
        }

        #endregion
    }
}
