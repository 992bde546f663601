/*
 * Holds one row of the platform achievement table, keyed by Id, linking a mission id to platform
 * achievement ids. An Id of 0 marks the row invalid, and the SQLite mapping ignores PrimaryKey and
 * IsValid.
 */
using SQLite;
using VALMEBEX.GameLogic.Data;

public class PlatformAchievementCSV : ISQLiteData, ISQLiteData<int>
{
    [PrimaryKey]
    public int Id { get; set; }
    public string Description { get; set; }
    public int RelatedMissionId { get; set; }
    public string GoogleId { get; set; }
    public string AppleId { get; set; }

    [CreateOnLoadAttribute(CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY)]
    [IgnoreAttribute]
    public int PrimaryKey
    {
        get { return Id; }
    }

    [CreateOnLoadAttribute(CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY)]
    [IgnoreAttribute]
    public bool IsValid
    {
        get
        {
            return Id != 0;
        }
    }
}
