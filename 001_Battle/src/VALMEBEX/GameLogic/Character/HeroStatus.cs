/*
 * Lists hero states by code, grouped in numeric bands. The 1000s hold death and crowd control such
 * as stun, fear or charm. The 2000s hold restrictions such as taunt, silence, blind and disabled
 * attacks or skills. The 3000s hold immunities, the 4000s special states, and 5000 is thorns.
 * Inside a band, the tens digit separates related states.
 */
namespace VALMEBEX.GameLogic.Character
{
    public enum HeroStatus
    {
        None = 0,

        Dead = 1100,
        
        Suppressed = 1200,

        Stasis = 1300,
        
        Knockback = 1410, 
        Pulling = 1420, 
        Airborn = 1430,
        
        Stoned = 1500, 

        Stunned = 1600,

        Charmed = 1710,
        Fear = 1720,
        
        Polymorph = 1800,
        FeebleMind = 1900, 

        Taunted = 2100,
        MindControlled = 2200,
        
        Silence = 2300,
        
        Blind = 2400, 

        Entangle = 2500,

        DisableNormalAttack = 2600,
        /// <summary>
        /// The skill-disabling members are DisableNormalAttack (2600) plus 1 to 6 for the active
        /// skill slots and plus 7 for the ultimate.
        /// </summary>
        DisableActiveSkill01 = 2601,
        DisableActiveSkill02 = 2602,
        DisableActiveSkill03 = 2603,
        DisableActiveSkill04 = 2604,
        DisableActiveSkill05 = 2605,
        DisableActiveSkill06 = 2606,
        DisableUltimateSkill = 2607,

        ImmuneMelee = 3110,
        ImmuneRange = 3120,
        ImmunePhysical = 3130,
        ImmuneMagic = 3140,
        ImmuneDamage = 3150,
        
        /// <summary>
        /// From ImmuneDead at 3200 to ImmuneBlind at 3330, the codes rise by 10 each.
        /// </summary>
        ImmuneDead = 3200,
        ImmuneCrowdControl = 3210,
        ImmuneStoned = 3220, 
        ImmuneKnockback = 3230,
        ImmunePulling = 3240,
        ImmuneAirborn = 3250, 
        ImmuneStunned = 3260, 
        ImmuneCharmed = 3270,
        ImmuneFear = 3280, 
        ImmunePolymorph = 3290, 
        ImmuneFeebleMind = 3300, 
        ImmuneMindControl = 3310, 
        ImmuneSilence = 3320, 
        ImmuneBlind = 3330, 

        Rage = 4100,
        Untargetable = 4200,
        Exiled = 4300,
        Metamorph = 4400,

        Thorns = 5000,

        /// <summary>
        /// All is 99, below every nonzero member, so it lies in no band.
        /// </summary>
        All = 99,

        // Client-only members (item/skill texts): the battle logic does not use them.
        DisableSkill8 = 6000,
        StopMovement = 6010,
        DisableAttack = 6020,
        DisableSpear = 6030,
        DisableBlast = 6040,
        DisableAstral = 6050,
        ReverseMoveDirection = 6060,
        DisableStealth = 6070,
        Invincible = 6080,
        Absorption = 6090,
        Vision_True = 6100,
        Vision_X = 6110,
        Armor = 6120,
        Freeze = 6130,
        Bind = 6140,
        Immune = 6150,
        Sleep = 6160,
        Unstoppable = 6170,
        PoisonImmune = 6180,
        SmallDamageCut = 6190,
        Chaos = 6200,
    }

}
