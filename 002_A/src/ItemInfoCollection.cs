/*
 * Collection-view variant of the item panel. Set effects are listed with their piece thresholds
 * but without the applied or not-applied color, because no hero's gear is counted. Stat lines are
 * built with hero id 0.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
// for collection

public class ItemInfoCollection : ItemInfoBase 
{
	/// <summary>
	/// Uses the same threshold rule as the base, where option i needs i + 2 pieces, but writes
	/// plain text.
	/// </summary>
	protected override void InitSetOptionList(ItemData itemData, PlayerHero playerHero)
	{
		if (itemData == null)
		{
			ItemSetEffectCounts.ForEach(label => label.gameObject.SetActive(false));
			return;
		}

		ItemSetData setData = ItemSetRepository.Instance.Find(itemData.SetId);
		if (setData == null)
		{
			ItemSetEffectCounts.ForEach(label => label.gameObject.SetActive(false));
		}
		else
		{
			int appliedStatsCount = 0;
			for (int i = 0; i < setData.ItemOptions.Count; ++i)
			{
				if (!setData.ItemOptions[i].IsActive)
					continue;
				
				int setEffectMinimumItemCount = i + 2;

				ItemSetEffectCounts[appliedStatsCount].gameObject.SetActive(true);
				ItemSetEffectCounts[appliedStatsCount].text = GameData.UITextRepository.Instance.GetText(12049, new string[] { setEffectMinimumItemCount.ToString() });
				ItemSetEffects[appliedStatsCount].text = GameDataUtility.GetItemStatString(setData.ItemOptions[i]);
				
				appliedStatsCount++;
			}

			for (int j = appliedStatsCount; j < ItemSetEffectCounts.Count; j++)
			{
				ItemSetEffectCounts[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Ignores the hero id it is given and always passes 0.
	/// </summary>
	protected override void InitOptionList(ItemData itemData, int enchantCount , int heroId )
	{
		base.InitOptionList(itemData, enchantCount , 0 );
	}
}
