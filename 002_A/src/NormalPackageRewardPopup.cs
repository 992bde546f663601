/*
 * Popup that lists the rewards of one package product. On confirm it hides itself and broadcasts
 * ShopBuyProductMessage for the product it last showed. Icons come from a grow-only pool: missing
 * ones are created with a name plate child, and surplus ones are hidden.
 */
using System.Collections.Generic;

using UnityEngine;

public class NormalPackageRewardPopup : PanelBase
{
	[SerializeField]
	private UISprite ShopFrame;
	
	[SerializeField]
	private UIGrid	Grid;

    private int ProductId;

	[SerializeField]
	private string	IconPrefPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIconNew";
	
	[SerializeField]
	private string RewardNamePrefab = "Prefab/UI/Scene/SceneShop/RewardNamePlate";

	private List<Transform>	IconList = new List<Transform>();

	public void Show(int id)
	{
        // Uses the first reward table that matches the id. If none matches, the popup stays as it
        // was and ProductId is not updated.
        IAPRewardTable table = System.Linq.Enumerable.FirstOrDefault(A.IAPRewardRepository.Instance.Rewards, reward => reward.ProductId == id);
		if (table == null)	return;

		NGUIService.SetUISprite("ShopUI", "ShopPop_GoodsBG", ShopFrame, false);

		ProductId = id;
		
		Show();

		SetRewards(table);		
	}

	void SetRewards(IAPRewardTable table)
	{
		// Example: 3 rewards with 5 pooled icons creates none and hides two. 6 rewards creates one
		// more icon.
		int listDiff = table.RewardList.Count - IconList.Count;
		if (listDiff > 0)
		{
			CreateIcons(listDiff);
		}
		for (int i = 0; i < IconList.Count; i++)
		{
			if (i < table.RewardList.Count)
			{
				IconList[i].gameObject.SetActive(true);
				NGUIService.SetCommonIcon(IconList[i], table.RewardList[i]);
				IconList[i].GetComponent<ItemIconUI>().AddTooltipHandler(table.RewardList[i]);
				// Finds the name plate by the name CreateIcons gave it.
				IconList[i].transform.FindChild("RewardName").GetComponent<UILabel>().text = GameDataUtility.GetItemName(table.RewardList[i]); 
			}
			else
			{
				IconList[i].gameObject.SetActive(false);
			}
		}
		Grid.Reposition();
	}

	void CreateIcons(int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject IconPrefab = ResourceWrapper.Load<GameObject>(IconPrefPath);
			GameObject Icon = NGUITools.AddChild(Grid.gameObject, IconPrefab);
			
			GameObject RewardNamePref = ResourceWrapper.Load<GameObject>(RewardNamePrefab);
			GameObject RewardName = NGUITools.AddChild(Icon, RewardNamePref);
			RewardName.name = "RewardName";
			
			RewardName.transform.localPosition = new Vector3(0, -74, 0);
			IconList.Add(Icon.transform);
		}
	}

	public void OnClickConfirm()
	{
		Hide();
		MessagingSystem.Instance.TriggerMessage(new ShopBuyProductMessage(ProductId));
	}
}
