/// <summary>
/// Kind of a PvE area (area_type of PVEAreaCSV): None for the story areas, then the special
/// dungeons that SceneExploreSpecial lists from Daily up to Max.
/// </summary>
public enum AreaType
{
	None,
	Daily,
	Jewel,
	Hero,
	Skill,
	Challenge,
	Max,
}
