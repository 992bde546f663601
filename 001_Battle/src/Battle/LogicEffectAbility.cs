/*
 * Builds plain effect abilities in three ways. The first takes a list of effect data. The other
 * two roll a random damage or life-gain value with a supplied generator and wrap it in a single
 * new effect. Each random constructor draws an integer amount and a proportion once, so the rolled
 * values stay fixed for the ability's lifetime.
 */
namespace Battle
{
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    internal partial class LogicEffectAbility : Ability
    {
        public LogicEffectAbility(int cardId, TeamSide invokerTeam, LogicEffectAbilityData data) : base(cardId, invokerTeam, data.TargetingRule)
        {
            foreach (LogicEffectData effectData in data.LogicEffects)
            {
                LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
            }
        }

        public LogicEffectAbility(int cardId, TeamSide invokerTeam, RandomDamageAbilityData data, MersenneTwister rng) : base(cardId, invokerTeam, data.TargetingRule)
        {
            // Each draw advances the passed generator, so building abilities in a different order
            // changes which numbers each one gets.
            int amount = rng.Next(data.MinDamage, data.MaxDamage);
            // Linear interpolation between the minimum and maximum proportion. With min 0.1, max
            // 0.3 and a draw of 0.5, the proportion is 0.2.
            float proportion = ((data.MaxProportion - data.MinProportion) * rng.NextFloatPositive()) + data.MinProportion;

            // The by-level fields use collection initializers. These add the rolled value to
            // collections the new data object already holds, instead of assigning new ones.
            DamageEffectData effectData = new DamageEffectData
                {
                    DamageType = data.DamageType,
                    AmountByLevel = {amount},
                    ProportionalDamageSource = data.ProportionalDamageSource,
                    ProportionalDamageByLevel = {proportion},
                    IsTrueDamage = data.IsTrueDamage
                };

            LogicEffects.Add(LogicEffectFactory.CreateLogicEffect(effectData, 1));
        }

        public LogicEffectAbility(int cardId, TeamSide invokerTeam, RandomGainLifeAbilityData data, MersenneTwister rng) : base(cardId, invokerTeam, data.TargetingRule)
        {
            // Rolls the same way as the damage constructor, but the result builds life-gain effect
            // data with no damage type and no true-damage flag.
            int amount = rng.Next(data.MinAmount, data.MaxAmount);
            float proportion = ((data.MaxProportion - data.MinProportion) * rng.NextFloatPositive()) + data.MinProportion;

            GainLifeEffectData effectData = new GainLifeEffectData
                {
                    AmountByLevel = {amount},
                    ProportionalGainLifeSource = data.ProportionalSource,
                    ProportionalGainLifeByLevel = {proportion}
                };

            SkillEffect effect = LogicEffectFactory.CreateLogicEffect(effectData, 1);

            LogicEffects.Add(effect);
        }
    }
}
