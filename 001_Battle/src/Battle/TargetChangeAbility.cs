/*
 * Builds an ability whose own targeting rule is the reversed form of the data's rule. The subject
 * whose target gets changed and a duration are kept separately. Each listed logic effect becomes
 * one skill effect.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class TargetChangeAbility : Ability
    {
        private TargetSelector _targetChangedSubject;
        private int _duration;

        /// <summary>
        /// The base gets the reversed rule, so TargetingRule differs from data.TargetingRule, while
        /// TargetChangedSubject keeps its selector exactly as given.
        /// </summary>
        public TargetChangeAbility(int cardId, TeamSide invokerTeam, TargetChangeAbilityData data) : base(cardId, invokerTeam, data.TargetingRule.GetReversedTargetingRule())
        {
            Duration = data.Duration;
            TargetChangedSubject = data.TargetChangedSubject;

            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }
        }

        #region Getter & Setter

        public TargetSelector TargetChangedSubject
        {
            get { return _targetChangedSubject; }
            set { _targetChangedSubject = value; }
        }

        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        #endregion
    }
}
