/*
 * Battleground object created from a card ability instead of a skill state. The base gets a null
 * skill state, so SkillId reads the ability's CardId rather than ctx.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public partial class CardBattleObject : BattleGroundObject
    {
        private readonly CreateBattleGroundObjectAbility _ability;

        private readonly Dictionary<Hero2, int> _lastHitTime;

        public CardBattleObject(Hero2 invoker, Ability ability, Vector2 position)
            : base(invoker, null, position)
        {
            var data = ability as CreateBattleGroundObjectAbility;

            // Any ability that is not a CreateBattleGroundObjectAbility, null included, is
            // rejected with ArgumentException.
            if (data == null)
            {
                throw new System.ArgumentException();
            }

            _ability = data;

            _lastHitTime = new Dictionary<Hero2, int>();
        }

        public override int SkillId => _ability.CardId;
    } // class
} // namespace
