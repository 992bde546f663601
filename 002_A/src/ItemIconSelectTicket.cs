/*
 * Icon for an item-selection list. Kind 6 entries are built from item data and show markers for
 * whether that item is already owned. Any other kind goes through the base Init.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

public class ItemIconSelectTicket : ItemIconUI
{
	[SerializeField]
	private GameObject OwnedInInventory;

	[SerializeField]
	private GameObject EquippedByHeroes;

	public void InitForItemSelect(int kind, int objectId, int amount)
	{
		bool active = false;
		bool active2 = false;
		if (kind == 6)
		{
			ItemData itemData = ItemDataRepository.Instance.Find(objectId);
			Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, 1, false, amount, false, string.Empty, false);
			DisplayEquipOriginGachaEffect(itemData);
			// The owned-in-inventory marker takes precedence. The second lookup, with true, runs
			// only when the first finds nothing, so at most one marker is shown.
			Dictionary<int, PlayerEquipItem> equipsWithSameId = GamePlayer.Instance.InvenEquipComponent.GetEquipsWithSameId(objectId, false);
			if (equipsWithSameId.Count > 0)
			{
				active = true;
			}
			else
			{
				Dictionary<int, PlayerEquipItem> equipsWithSameId2 = GamePlayer.Instance.InvenEquipComponent.GetEquipsWithSameId(objectId, true);
				if (equipsWithSameId2.Count > 0)
				{
					active2 = true;
				}
			}
		}
		else
		{
			Init(kind, objectId, amount);
		}
		OwnedInInventory.SetActive(active);
		EquippedByHeroes.SetActive(active2);
	}
}
