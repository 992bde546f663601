using System.Collections.Generic;
using Assets.GameClient.Script.Base;

/// <summary>
/// Sums of the rewards that a reply hands out.
/// </summary>
public class QuickRewardManager
{
	private static readonly QuickRewardManager instance = new QuickRewardManager();

	public static QuickRewardManager Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// The gold in a league reward list: the amounts of every currency entry whose id is gold.
	/// </summary>
	public int GetLeagueSumGold(List<CommonObjectInfo> rewards)
	{
		int gold = 0;
		if (rewards == null)
		{
			return gold;
		}
		foreach (CommonObjectInfo reward in rewards)
		{
			if (reward.Kind == (int)ObjectKind.KIND_CURRENCY && reward.ObjectId == (int)CurrencyType.CURRENCY_GOLD)
			{
				gold += reward.Amount;
			}
		}
		return gold;
	}
}
