/*
 * Holds one enemy set row: a hero id, scale, boss flag, level and grade, three skill levels, five
 * equipment id/enchant pairs and a condition value. The row is keyed by EnemyId, and Id 0 marks it
 * invalid.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

[SerializationType(SerializationTypes.UseAttribute)]
public class SpecterChaseEnemySetCSV : ISQLiteData, ISQLiteData<int>
{
  [PrimaryKey]
  public int EnemyId { set; get; }

  public int hero_id { set; get; }

  public float scale { set; get; }

  public int boss { set; get; }

  public int hero_lvl { set; get; }

  public int hero_grade { set; get; }

  public int skill_lvl_1 { set; get; }

  public int skill_lvl_2 { set; get; }

  public int skill_lvl_3 { set; get; }

  /// <summary>
  /// Each equip_id_n goes with equip_enchant_n. GetForHeroSetting passes the two as parallel
  /// arrays.
  /// </summary>
  public int equip_id_1 { set; get; }

  public int equip_enchant_1 { set; get; }

  public int equip_id_2 { set; get; }

  public int equip_enchant_2 { set; get; }

  public int equip_id_3 { set; get; }

  public int equip_enchant_3 { set; get; }

  public int equip_id_4 { set; get; }

  public int equip_enchant_4 { set; get; }

  public int equip_id_5 { set; get; }

  public int equip_enchant_5 { set; get; }

  public int condition { set; get; }

  [Battle.Computed]
  [Ignore]
  public int PrimaryKey
  {
    get
    {
        return EnemyId;
    }
  }

  [Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    get
    {
        return EnemyId != 0;
    }
  }
}
