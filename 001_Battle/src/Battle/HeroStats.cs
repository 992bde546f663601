/*
 * Holds one hero's combat numbers with fixed defaults, and lets code read or write any of them
 * through a HeroStatTypes indexer instead of naming each property. Clone gives an independent
 * copy, and equality compares HeroId, Grade and Level plus most combat values.
 */
using System;

using Newtonsoft.Json;

using VALMEBEX.GameLogic.Character;


namespace Battle
{
  public partial class HeroStats : ICloneable, IEquatable<HeroStats>
  {
    /// <summary>
    /// A fresh instance has 1 hit point, 40 armor, CriticalPower, AttackSpeed and BodyRadius of 1,
    /// MaxRotation 360, and every other stat at 0.
    /// </summary>
    public HeroStats ()
    {
      MaxHitPoint = 1;
      MaxMana = 0;
      Armor = 40.0f;
      MagicResist = 0.0f;
      CriticalChance = 0.0f;
      CriticalPower = 1.0f;
      EvadeChance = 0.0f;
      PhysicalAttack = 0.0f;
      MagicAttack = 0.0f;
      MaxSpeed = 0.0f;
      MaxRotation = 360;
      BodyRadius = 1.0f;
      AttackSpeed = 1.0f;
      LifeSteal = 0.0f;
    }

    /// <summary>
    /// A memberwise copy is a full copy here because every property is an int, long or float, so
    /// editing the clone never touches the source.
    /// </summary>
    public object Clone ()
    {
      HeroStats stat = ( HeroStats ) MemberwiseClone ();
      return stat;
    }

    [Computed]
    public float this [ HeroStatTypes statType ]
    {
      get
      {
        // Reads are widened to float, so a MaxHitPoint above 16,777,216 loses precision. A stat
        // type not listed returns 0 instead of throwing.
        switch (statType)
        {
          case HeroStatTypes.MaxHitPoint:    return System.Convert.ToSingle (MaxHitPoint);
          case HeroStatTypes.MaxMana:        return MaxMana;
          case HeroStatTypes.Armor:          return Armor;
          case HeroStatTypes.MagicResist:    return MagicResist;
          case HeroStatTypes.CriticalChance: return CriticalChance;
          case HeroStatTypes.CriticalPower:  return CriticalPower;
          case HeroStatTypes.EvadeChance:    return EvadeChance;
          case HeroStatTypes.PhysicalAttack: return PhysicalAttack;
          case HeroStatTypes.MagicAttack:    return MagicAttack;
          case HeroStatTypes.BodyRadius:     return BodyRadius;
          case HeroStatTypes.MaxSpeed:       return MaxSpeed;
          case HeroStatTypes.AttackSpeed:    return AttackSpeed;
          case HeroStatTypes.LifeSteal:      return LifeSteal;
          case HeroStatTypes.MaxRotation:    return MaxRotation;
        }

        return 0.0f;
      }

      set
      {
        // Writes truncate toward zero to fit each property: 99.9 as MaxHitPoint becomes 99, and
        // Armor and MagicResist go through int, so 12.7 is stored as 12.0. Stat types not listed
        // are ignored.
        switch (statType)
        {
          case HeroStatTypes.MaxHitPoint:    MaxHitPoint    = (long)value; break;
          case HeroStatTypes.MaxMana:        MaxMana        = (int)value; break;
          case HeroStatTypes.Armor:          Armor          = (int)value; break;
          case HeroStatTypes.MagicResist:    MagicResist    = (int)value; break;
          case HeroStatTypes.CriticalChance: CriticalChance = value; break;
          case HeroStatTypes.CriticalPower:  CriticalPower  = value; break;
          case HeroStatTypes.EvadeChance:    EvadeChance    = value; break;
          case HeroStatTypes.PhysicalAttack: PhysicalAttack = value; break;
          case HeroStatTypes.MagicAttack:    MagicAttack    = value; break;
          case HeroStatTypes.BodyRadius:     BodyRadius     = value; break;
          case HeroStatTypes.MaxSpeed:       MaxSpeed       = value; break;
          case HeroStatTypes.AttackSpeed:    AttackSpeed    = value; break;
          case HeroStatTypes.LifeSteal:      LifeSteal      = value; break;
          case HeroStatTypes.MaxRotation:    MaxRotation    = (int)value; break;
        }
      }
    }

    public int HeroId { get; set; }

    public int Grade { get; set; }

    public int Level { get; set; }

    public long MaxHitPoint { get; set; }

    public int MaxMana { get; set; }

    public float Armor { get; set; }

    public float MagicResist { get; set; }

    public float CriticalChance { get; set; }

    public float CriticalPower { get; set; }

    public float EvadeChance { get; set; }

    public float PhysicalAttack { get; set; }

    public float MagicAttack { get; set; }

    public float BodyRadius { get; set; }

    public float MaxSpeed { get; set; }

    public int MaxRotation { get; set; }

    public float AttackSpeed { get; set; }

    /// <summary>
    /// Json.NET neither writes nor reads this property, so a deserialized instance keeps the
    /// constructor's 0.
    /// </summary>
    [JsonIgnore]
    public float LifeSteal { get; set; }

    /// <summary>
    /// Only the three identifying fields are hashed, and Equals requires them to match, so equal
    /// objects always hash alike.
    /// </summary>
    public override int GetHashCode ()
    {
      return CombineHash (HeroId, Grade, Level);
    }

    public bool Equals (HeroStats other)
    {
      if (other == null)
      {
        return false;
      }

      // MaxMana and MaxRotation are not compared, and floats are compared exactly.
      return HeroId == other.HeroId &&
             Grade == other.Grade &&
             Level == other.Level &&
             MaxHitPoint == other.MaxHitPoint &&
             Armor == other.Armor &&
             MagicResist == other.MagicResist &&
             CriticalChance == other.CriticalChance &&
             CriticalPower == other.CriticalPower &&
             EvadeChance == other.EvadeChance &&
             PhysicalAttack == other.PhysicalAttack &&
             MagicAttack == other.MagicAttack &&
             BodyRadius == other.BodyRadius &&
             MaxSpeed == other.MaxSpeed &&
             AttackSpeed == other.AttackSpeed &&
             LifeSteal == other.LifeSteal;
    }
  }
}
