/*
 * Holds one Specter Chase stage row. It records the previous stage, a team name id, an open flag,
 * run days as text, three clear rewards, map and direction ids, hero limits, allowed hero classes
 * as text and a continue cost. StageId is both the primary key and the validity test.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

[SerializationType(SerializationTypes.UseAttribute)]
public class SpecterChaseCSV : ISQLiteData, ISQLiteData<int>
{
  [PrimaryKey]
  public int StageId { set; get; }

  public int prev_stage_id { set; get; }

  public int team_name_id { set; get; }

  public int IsOpened { set; get; }

  public string RunDay { set; get; }

  /// <summary>
  /// Clear rewards come as three kind/item/count triples that share the same numeric suffix.
  /// </summary>
  public int clear_kind_01 { set; get; }

  public int clear_item_01 { set; get; }

  public int clear_item_count_01 { set; get; }

  public int clear_kind_02 { set; get; }

  public int clear_item_02 { set; get; }

  public int clear_item_count_02 { set; get; }

  public int clear_kind_03 { set; get; }

  public int clear_item_03 { set; get; }

  public int clear_item_count_03 { set; get; }

  public string map_id { set; get; }

  public string direction_id { set; get; }

  public int UsableHeroCount { set; get; }

  public int MinimumUsableHeroGrade { set; get; }

  public string AllowedHeroClass { set; get; }

  public int ContinueCostCurrencyType { set; get; }

  public int ContinueCostCurrencyAmount { set; get; }

  [Battle.Computed]
  [Ignore]
  public int PrimaryKey
  {
    get
    {
        return StageId;
    }
  }

  [Battle.Computed]
  [Ignore]
  public bool IsValid
  {
    get
    {
        return StageId != 0;
    }
  }
}
