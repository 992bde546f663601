/*
 * Identifies what a character is doing: moving, attacking, using a skill slot, suffering a
 * crowd-control state, dying, entering from a summon or following. Each member has an explicit
 * number, so the order of the members is not the order of the values.
 */
namespace VALMEBEX.GameLogic.Character
{
    public enum BehaviorTypes
    {
        None = 0,

        Walk = 1,
        Stop = 3,
        Seek = 4, // move to a target
        Flee = 5,
        Evade = 6,
        Wander = 7,
        SeekPosition = 8,

        NormalAttack01 = 11,

        UseSkill_01 = 12,
        UseSkill_02 = 13,
        UseSkill_03 = 14,
        UseSkill_04 = 16,
        UseSkill_05 = 17,
        UseSkill_06 = 18,
        /// <summary>
        /// UseSkill_Ult is 15, between UseSkill_03 (14) and UseSkill_04 (16).
        /// </summary>
        UseSkill_Ult = 15,

        Stunned = 21,
        Feared = 22,
        Airborn = 23,
        Knockback = 24,
        Dead = 25,
        Charmed = 26,
        Pulling = 27,
        Stasis = 28,

        NormalAttack02 = 32,
        MetamorphNormalAttack01 = 33,
        MetamorphNormalAttack02 = 34,
        SummoningEntry = 35, 
        Following = 36,

        // a value to represent non-behavior
        Idle = 99,
    }
}
