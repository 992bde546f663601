/*
 * Fills the set-item section of the item info view from the local player's inventory rather than
 * from a hero. Both CanMarkSetItem and GetAppliedSetItemCount ignore their playerHero argument and
 * query GamePlayer's equipment component instead. InitSetItemList hides every set widget when
 * there is no item or no set. Otherwise it shows the set name and the owned-notice text, then
 * gives each member icon its sprite, its grade frame and a background alpha that depends on
 * ownership.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

public class ItemInfoSelectTicket : ItemInfoBase
{
	[SerializeField] UILabel SetItemOwnedNotifier;

	protected override void InitSetItemList(ItemData itemData, PlayerHero playerHero)
	{
		// Without a name label the method returns at once, so all the other set widgets keep their
		// current state.
		if ( ItemSetName == null ) return;

		if (itemData == null)
		{
			ItemSetName.gameObject.SetActive(false);
			SetItemOwnedNotifier.gameObject.SetActive(false);

			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(false));
			SetItemPartsIcon.ForEach(obj => obj.gameObject.SetActive(false));

			return;
		}

		var setData = ItemSetRepository.Instance.Find(itemData.SetId);
		if (setData == null)
		{
			ItemSetName.gameObject.SetActive(false);
			SetItemOwnedNotifier.gameObject.SetActive(false);

			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(false));
			SetItemPartsIcon.ForEach(obj => obj.gameObject.SetActive(false));
		}
		else
		{
			ItemSetName.gameObject.SetActive(true);
			SetItemOwnedNotifier.gameObject.SetActive(true);

			ItemSetName.text = setData.SetName;
			SetItemOwnedNotifier.text = GameData.UITextRepository.Instance.GetText(14003, setData.SetName);

			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(true));
			SetItemPartsIcon.ForEach(obj => obj.gameObject.SetActive(true));

			// Zero entries in SetMembers are dropped, so positions here follow only real members;
			// the icon loop indexes this list per icon and hides any icon past the end of this
			// list.
			var setMembers = setData.SetMembers.Where(x => x != 0).ToList();

			for (int i = 0; i < SetItemPartsIcon.Count; i++)
			{
				var icon = SetItemPartsIcon[i];
				if (i >= setMembers.Count)
				{
					icon.gameObject.SetActive(false);
					SetItemPartsIconBack[i].gameObject.SetActive(false);
					continue;
				}
				// Null is passed for the hero because the override here ignores it.
				var marked = CanMarkSetItem(null, setMembers[i]);

				// 툴팁 표기에 투명도 적용
				var iconBack = SetItemPartsIconBack[i];
				// An owned member gets a fully transparent background and an unowned one a
				// half-transparent background, so the two look different in the tooltip.
				iconBack.alpha = marked ? 0.0f : 0.5f;

				ItemData d;
				// If the member id is missing from the repository, the icon stays active with the
				// sprite it had before.
				if (ItemDataRepository.Instance.TryGetValue(setMembers[i], out d))
				{
					NGUIService.SetUISprite("ItemUI", d.IconName, icon);

					var grade = icon.gameObject.transform.FindChild("Grade").GetComponent<UISprite>();
					if (grade != null)
					{
						var spriteName = ItemIconUI.GetItemGradeSpriteName((int)d.Grade);
						NGUIService.SetUISprite("NewGameUI", spriteName, grade);
					}
				}
			}
		}
	}

	protected override bool CanMarkSetItem(PlayerHero playerHero, int itemId)
	{
		// enchant 되어 있지 않은 자동 장착 칸을 포함해서 게임에서 최종적으로 게산되는 아이템 목록들을 읽어들임
		var equipsWithSameId = GamePlayer.Instance.InvenEquipComponent.GetEquipsWithSameId(itemId, true);
		// A member counts as marked as soon as one equip with that id is found.
		return equipsWithSameId.Count > 0;
	}

	protected override int GetAppliedSetItemCount(PlayerHero playerHero, ItemSetData setData)
	{
		// The built list runs parallel to SetMembers, with the id kept where the player owns it
		// and 0 where not. For example, members [101, 102, 103] with only 101 and 103 owned give
		// [101, 0, 103], and GetSetElementCount counts from that.
		var equipIds = new List<int>();
		foreach (var id in setData.SetMembers)
		{
			var equipsWithSameId = GamePlayer.Instance.InvenEquipComponent.GetEquipsWithSameId(id, true);
			equipIds.Add(equipsWithSameId.Count > 0 ? id : 0);
		}

		return setData.GetSetElementCount(equipIds);
	}
}
