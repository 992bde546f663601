using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// The tags that a line-up activates.
/// </summary>
public static class HeroTagActivation
{
	/// <summary>
	/// A tag is active when at least three heroes of the line-up carry it (as on the team screen);
	/// ids without hero data are skipped. The ids come in ascending order.
	/// </summary>
	public static List<int> ActivationTagIdList(this int[] heroIds)
	{
		SortedDictionary<int, int> tagCounter = new SortedDictionary<int, int>();
		foreach (int heroId in heroIds)
		{
			HeroData heroData = HeroDataRepository.Instance.Find(heroId);
			if (heroData == null)
			{
				continue;
			}
			foreach (int tagId in heroData.Tags)
			{
				int count;
				tagCounter.TryGetValue(tagId, out count);
				tagCounter[tagId] = count + 1;
			}
		}

		List<int> activated = new List<int>();
		foreach (KeyValuePair<int, int> pair in tagCounter)
		{
			if (pair.Value >= 3)
			{
				activated.Add(pair.Key);
			}
		}
		return activated;
	}
}
