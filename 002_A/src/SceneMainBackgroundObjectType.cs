/// <summary>
/// Six background object kinds numbered 0 to 5, with Arena first.
/// </summary>
public enum SceneMainBackgroundObjectType
{
	Arena			= 0,
	Conquest		= 1,
	Raid			= 2,
	ResearchLab		= 3,
	Spector			= 4,
	SpecialDungeon	= 5,
}
