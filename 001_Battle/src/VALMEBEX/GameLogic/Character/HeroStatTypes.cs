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
    }
}
