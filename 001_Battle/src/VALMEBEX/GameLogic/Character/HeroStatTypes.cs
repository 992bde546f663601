namespace VALMEBEX.GameLogic.Character
{
    public enum HeroStatTypes
    {
        None,
        MaxHitPoint,
        MaxMana,
        Armor,
        MagicResist,
        CriticalChance,
        CriticalPower,
        EvadeChance,
        PhysicalAttack,
        MagicAttack,
        BodyRadius,
        MaxSpeed,
        AttackSpeed,
        LifeSteal,
        MaxRotation,
        /// <summary>
        /// Max is 14, one past MaxRotation at 13; inserting stats shifts it.
        /// </summary>
        Max,
        // Stats the client names that the battle's tables don't hold: they read as 0.
        CC_Persistence,
        IncreaseDamage,
        IncreaseHit,
        CriticalAvoidanceChance,
        MOB_CONTROL_POWER,
        MOB_REFLECT,
    }
}
