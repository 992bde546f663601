using UnityEngine;


/// <summary>
/// Hero visual data category.
/// </summary>
public class HeroVisualDataCategory
{
    public static bool IsMonster(int heroId)
	{
		// Integer division maps 12000 to 12999 to 12; negative ids never match.
		return (heroId / 1000) == 12;
	}

    public static bool IsRaid(int heroId)
    {
        // Ids 15000 to 15999 count as raid heroes.
        return (heroId / 1000) == 15;
    }
}
