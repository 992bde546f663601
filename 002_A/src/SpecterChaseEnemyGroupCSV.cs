/*
 * Holds one enemy group row: a stage and a group number, with five enemy set ids. Rows keyed by Id
 * 0 are invalid.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

[SerializationType(SerializationTypes.UseAttribute)]
public class SpecterChaseEnemyGroupCSV : ISQLiteData, ISQLiteData<int>
{
  [PrimaryKey]
  public int Id { set; get; }

  public int GroupId { set; get; }

  public int Stage { set; get; }

  public int EnemyId1 { set; get; }

  public int EnemyId2 { set; get; }

  public int EnemyId3 { set; get; }

  public int EnemyId4 { set; get; }

  public int EnemyId5 { set; get; }

  [Ignore]
  [Battle.Computed]
  public int PrimaryKey
  {
    get
    {
        return Id;
    }
  }

  [Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    get
    {
        return Id != 0;
    }
  }
}
