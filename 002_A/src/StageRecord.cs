/// <summary>
/// Plain data holder for one stage, with eight settable properties and an empty parameterless
/// constructor.
/// </summary>
public class StageRecord {
	public int StageId {get; set;}
	public float ClearTime {get; set;}
	public float PlayDate {get; set;}
	public int PlayCount {get; set;}
	public int ResetCount {get; set;}
	public int ResetDate {get; set;}
	public int AliveHero {get; set;}
	public int ClearStar {get; set;}
	
	public StageRecord() {}
}
