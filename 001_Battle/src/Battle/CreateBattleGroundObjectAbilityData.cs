/*
 * Configures an ability that copies count, duration, check period and radius from its data and
 * turns each listed logic effect into a skill effect. All four values stay publicly settable, so
 * other code can change them after construction.
 */
namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class CreateBattleGroundObjectAbility : Ability
    {
        private int _count;
        private int _duration;
        private int _checkPeriod;
        private float _radius;

        public CreateBattleGroundObjectAbility(int cardId, TeamSide invokerTeam, CreateBattleGroundObjectAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            Count = data.Count;
            Duration = data.Duration;
            Radius = data.Radius;
            CheckPeriod = data.CheckPeriod;
            
            // Effects are added in the data's list order to the collection that the base
            // constructor created.
            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                SkillEffect effect = LogicEffectFactory.CreateLogicEffect(effectData, 1);

                LogicEffects.Add(effect);
            }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public int CheckPeriod
        {
            get { return _checkPeriod; }
            set { _checkPeriod = value; }
        }

        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
    }
}
