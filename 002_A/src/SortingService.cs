/*
 * Orders player equipment, and also friends and skins, by chaining comparison delegates in which
 * each tier returns -1 when the first argument should come first, 1 when the second should, and 0
 * to defer to the next tier. SortItemByRecommendation picks one of four in-place tier chains for
 * (key, item) pairs by slot. The public CreateList methods instead copy the input into a new list
 * and sort that copy. Most tiers fetch ItemData from ItemDataRepository.Instance by ItemId, and a
 * missing entry places that item before one with data. The friend and skin comparers are public
 * building blocks for callers to chain themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Skills;

/// @class   SortingService
/// @brief   아이템을 정렬하는 객체
///
/// 여기에서 정의되어 사용되는 '비교함수'는 C# 표준에서 정의하는 다음의 조건을 따라야 합니다만,
/// 현재는 이 조건만 가진다면 C# 표준을 따르지 않는 형태로 구현되었습니다.
///
/// x.CompareTo(y) 의 결과는
///   1보다 큰 경우
///     x가 y보다 뒤에 나옴
///   0인 경우
///     x와 y가 같은 위치에 나옴 (둘중 누가 앞으로 갔는지 알 수 없음)
///   -1보다 작은 경우
///     x가 y보다 앞에 나옴
///
/// 최상단에 나오는 우선순위에 높은 비교함수를, 가장 하위에 우선순위에 가장 낮은 비교함수를 넣어주세요.
public class SortingService
{
	#region Sort

	//--------------------------------------------------------
	// Sort
	//--------------------------------------------------------
	public enum RecommendationPriority
	{
		/// <summary>
		/// None makes CompareSelectedDefenceType return 0, so the defence tier is skipped;
		/// PhysicalDefence and MagicResist favour items whose DefaultStatType is the matching
		/// absolute or proportional stat.
		/// </summary>
		None,
		PhysicalDefence,
		MagicResist
	}

	/// <summary>
	/// Sorts candidatesList in place and returns nothing, so callers read the reordered list.
	/// priority feeds only the defence tier, which only the helmet/shoe chain uses. Of
	/// equippedItemIds, only the Helmet and Shoes entries are ever consulted, for the set-matching
	/// tiers.
	/// </summary>
	public static void SortItemByRecommendation(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, ItemSlot slot, RecommendationPriority priority, int heroId, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItemIds)
	{
		switch (slot)
		{
			case ItemSlot.Helmet:
			case ItemSlot.Shoes:
				SortHelmetAndShoe(candidatesList, priority, heroId);
				break;

			case ItemSlot.Weapon:
				SortWeapon(candidatesList, heroId, equippedItemIds);
				break;

			case ItemSlot.Accessory:
				SortAccessory(candidatesList, priority, heroId, equippedItemIds);
				break;

			case ItemSlot.Armor:
				SortArmor(candidatesList, heroId, equippedItemIds);
				break;

			default:
				// Any slot outside the four handled cases throws before sorting, leaving
				// candidatesList in its original order.
				throw new ArgumentException("slot");
		}
	}

	// 내 아이템 리스트에서 쓸만한 아이템 순으로 정렬
	// (장비창에서 보여지는 아이템 순서)
	public static IList<PlayerEquipItem> CreateListSortedByRelevant(ICollection<PlayerEquipItem> equipment, int heroId)
	{
		// Copying keeps the caller's collection untouched. List.Sort is not stable, so items that
		// tie on every tier, such as two copies with the same ItemId and EnchantCount, may come
		// out in either order.
		var sortedList = new List<PlayerEquipItem>(equipment);
		sortedList.Sort(
			(first, second) =>
			{
				// Tiers run strongest first, and each later tier is reached only when all earlier
				// ones return 0. Example: two items both marked for heroId and both fitting its
				// hero type fall through to attack type, then grade, where grade 5 precedes grade
				// 3.
				var compareValue = CompareItemByHeroId(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemByHeroType(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// CompareItemByAttackType returns 0 when either item is armor, so armor pairs go
				// straight on to grade.
				compareValue = CompareItemByAttackType(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemByGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemByOrigin(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemByEnchantCount(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// Final tiebreak: ascending ItemId.
				return CompareItemByItemId(first, second);
			}
		);

		return sortedList;
	}

	// 내 아이템 리스트를 등급, 슬롯, 아이템 ID 순으로 정렬
	public static IList<PlayerEquipItem> CreateListSortedByGrade(ICollection<PlayerEquipItem> equipments)
	{
		// Grade is read from PlayerEquipItem itself with no repository lookup, so items absent
		// from ItemDataRepository still sort by grade here.
		var sortedList = new List<PlayerEquipItem>(equipments);
		sortedList.Sort(
			(first, second) =>
			{
				var compareValue = CompareItemByGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// Enum CompareTo compares the underlying ItemSlot values, so slots follow their
				// numeric order within the same grade.
				compareValue = first.Slot.CompareTo(second.Slot);
				if (compareValue != 0)
				{
					return compareValue;
				}

				return CompareItemByItemId(first, second);
			}
		);

		return sortedList;
	}

	#endregion

	#region Sort Helmet And Shoe

	//--------------------------------------------------------
	// Sort Helmet And Shoe
	//--------------------------------------------------------
	private static void SortHelmetAndShoe(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, RecommendationPriority priority, int heroId)
	{
		// The helmet/shoe chain starts with the optional defence tier, has no set-matching or
		// attack-type tiers, and otherwise follows the same tier order as the other slot chains.
		candidatesList.Sort(
			(first, second) =>
			{
				// With priority None this returns 0 for every pair, so the hero-specific tier
				// effectively comes first.
				var compareValue = CompareSelectedDefenceType(first, second, priority);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroItemForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemOrigin(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// These two tiers place items not bound to any hero, then items without a
				// hero-type option, ahead of restricted ones, and only once grade and origin are
				// equal.
				compareValue = CompareSpecificHeroItemForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// Items that belong to some set (SetId nonzero) come before items with SetId 0.
				compareValue = CompareIsSetItem(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareEnchant(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				return CompareId(first, second);
			}
		);
	}

	#endregion

	#region Sort Accessory

	//--------------------------------------------------------
	// Sort Accessory
	//--------------------------------------------------------
	private static void SortAccessory(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, RecommendationPriority priority, int heroId, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItems)
	{
		// FindTargetItemId runs inside the delegate, so equippedItems is enumerated on each
		// comparison and must be re-enumerable. The priority argument is not read in this chain.
		candidatesList.Sort(
			(first, second) =>
			{
				var compareValue = 0;

				// An item sharing the equipped helmet's SetId comes first. Example: helmet SetId
				// 7, first SetId 7, second SetId 3 gives -1. With no helmet entry, an unknown id
				// or a helmet SetId of 0, the tier returns 0.
				var helmetItemId = FindTargetItemId(ItemSlot.Helmet, equippedItems);
				compareValue = CompareSameSetIdofTargetItem(first, second, helmetItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// The shoe set is a separate, lower tier, so a helmet-set match outranks a
				// shoe-set match.
				var shoeItemId = FindTargetItemId(ItemSlot.Shoes, equippedItems);
				compareValue = CompareSameSetIdofTargetItem(first, second, shoeItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroItemForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				// An item whose default attack stat suits the hero's damage type precedes one that
				// does not; armor pairs return 0.
				compareValue = CompareHeroNormalAttackType(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemOrigin(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}
				
				compareValue = CompareSpecificHeroItemForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareIsSetItem(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareEnchant(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				return CompareId(first, second);
			}
		);
	}

	#endregion

	#region Sort Weapon

	//--------------------------------------------------------
	// Sort Weapon
	//--------------------------------------------------------
	private static void SortWeapon(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, int heroId, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItemIds)
	{
		// The weapon chain uses exactly the same tiers, in the same order, as the accessory chain.
		candidatesList.Sort(
			(first, second) =>
			{
				var compareValue = 0;

				var helmetItemId = FindTargetItemId(ItemSlot.Helmet, equippedItemIds);
				compareValue = CompareSameSetIdofTargetItem(first, second, helmetItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				var shoeItemId = FindTargetItemId(ItemSlot.Shoes, equippedItemIds);
				compareValue = CompareSameSetIdofTargetItem(first, second, shoeItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroItemForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareHeroNormalAttackType(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemOrigin(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}
				
				compareValue = CompareSpecificHeroItemForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareIsSetItem(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareEnchant(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				return CompareId(first, second);
			}
		);
	}

	#endregion

	#region Sort Armor

	//--------------------------------------------------------
	// Sort Armor
	//--------------------------------------------------------
	private static void SortArmor(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, int heroId, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItemIds)
	{
		// The armor chain matches the weapon chain except that it has no attack-type tier.
		candidatesList.Sort(
			(first, second) =>
			{
				var helmetItemId = FindTargetItemId(ItemSlot.Helmet, equippedItemIds);
				var compareValue = CompareSameSetIdofTargetItem(first, second, helmetItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				var shoeItemId = FindTargetItemId(ItemSlot.Shoes, equippedItemIds);
				compareValue = CompareSameSetIdofTargetItem(first, second, shoeItemId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroItemForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForMe(first, second, heroId);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareGrade(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemOrigin(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}
				
				compareValue = CompareSpecificHeroItemForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareSpecificHeroTypeForAnyOthers(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareIsSetItem(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareEnchant(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				return CompareId(first, second);
			}
		);
	}
	#endregion

	#region Compare Heler

	//--------------------------------------------------------
	// Compare Heler
	//--------------------------------------------------------
	private static int CompareSelectedDefenceType(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second, RecommendationPriority priority)
	{
		if (priority == RecommendationPriority.None)
		{
			return 0;
		}

		// The code treats a null lookup result as no data. In every repository-based comparer
		// here, an item without data sorts before one with data, and two items without data tie.
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		var fistMatched = false;
		var secondMatched = false;
		// For PhysicalDefence either ArmorAbsolute or ArmorProportion counts as a match; for
		// MagicResist either MagicResistAbsolute or MagicResistProportion does.
		switch (priority)
		{
			case RecommendationPriority.PhysicalDefence:
				fistMatched = (firstItemData.DefaultStatType == ItemStatType.ArmorAbsolute ||
							   firstItemData.DefaultStatType == ItemStatType.ArmorProportion);

				secondMatched = (secondItemData.DefaultStatType == ItemStatType.ArmorAbsolute ||
								 secondItemData.DefaultStatType == ItemStatType.ArmorProportion);
				break;

			case RecommendationPriority.MagicResist:
				fistMatched = (firstItemData.DefaultStatType == ItemStatType.MagicResistAbsolute ||
							   firstItemData.DefaultStatType == ItemStatType.MagicResistProportion);

				secondMatched = (secondItemData.DefaultStatType == ItemStatType.MagicResistAbsolute ||
								 secondItemData.DefaultStatType == ItemStatType.MagicResistProportion);
				break;

			default:
				return 0;
		}

		// Only a difference in matching decides the order. When both items match or neither does,
		// the result is 0 and later tiers decide.
		if (fistMatched == true && secondMatched == false)
		{
			return -1;
		}
		if (fistMatched == false && secondMatched == true)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Items for which IsForThisHero(heroId) is true come first. The body is the same as
	/// CompareItemByHeroId, but it works on the pair's Value.
	/// </summary>
	private static int CompareSpecificHeroItemForMe(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second, int heroId)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.IsForThisHero(heroId) && !secondItemData.IsForThisHero(heroId))
		{
			return -1;
		}
		if (!firstItemData.IsForThisHero(heroId) && secondItemData.IsForThisHero(heroId))
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// The PlayerEquipItem form used by CreateListSortedByRelevant.
	/// </summary>
	private static int CompareItemByHeroId(PlayerEquipItem first, PlayerEquipItem second, int heroId)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.IsForThisHero(heroId) && !secondItemData.IsForThisHero(heroId))
		{
			return -1;
		}
		if (!firstItemData.IsForThisHero(heroId) && secondItemData.IsForThisHero(heroId))
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Unwraps the pairs so the pair-based chains and CreateListSortedByRelevant share one
	/// hero-type rule.
	/// </summary>
	private static int CompareSpecificHeroTypeForMe(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second, int heroId)
	{
		return CompareItemByHeroType(first.Value, second.Value, heroId);
	}

	private static int CompareItemByHeroType(PlayerEquipItem first, PlayerEquipItem second, int heroId)
	{
		// An unknown heroId returns 0, so the tier is skipped for every pair.
		var playHero = HeroDataRepository.Instance.Find(heroId);
		if (playHero == null)
		{
			return 0;
		}

		// The test runs on the ItemId value against the hero's HeroType instead of on fetched
		// ItemData, so this tier has no missing-data branch.
		if (first.ItemId.IsForAHeroType(playHero.HeroType) && !second.ItemId.IsForAHeroType(playHero.HeroType))
		{
			return -1;
		}
		if (!first.ItemId.IsForAHeroType(playHero.HeroType) && second.ItemId.IsForAHeroType(playHero.HeroType))
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Uses the repository's Grade, unlike CompareItemByGrade, which reads PlayerEquipItem.Grade.
	/// </summary>
	private static int CompareGrade(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.Grade == secondItemData.Grade)
		{
			return 0;
		}

		// 등급 내림차순으로 정렬
		// 102등급이 1등급보다 앞에 나옴
		return ((firstItemData.Grade > secondItemData.Grade) ? -1 : 1);
	}

	/// <summary>
	/// Has no null or missing-data handling. Equal grades return 0 so the next tier decides.
	/// </summary>
	private static int CompareItemByGrade(PlayerEquipItem first, PlayerEquipItem second)
	{
		if (first.Grade == second.Grade)
		{
			return 0;
		}

		// 등급 내림차순으로 정렬
		// 102등급이 1등급보다 앞에 나옴
		return ((first.Grade > second.Grade) ? -1 : 1);
	}

	/// <summary>
	/// A greater Origin value comes first, and equal origins return 0.
	/// </summary>
	private static int CompareItemOrigin(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.Origin == secondItemData.Origin)
		{
			return 0;
		}

		// 오리진 (영웅 고유 타입) 을 기준으로 내림차순으로 정렬
		// [I > D > C] 순으로 나옴
		// 고유 타입, 직업군 제한, 일반 순서로 정렬

		int result = ((firstItemData.Origin > secondItemData.Origin) ? -1 : 1);

		if (first.Key == 384 || first.Key == 38)
		{
			string message = string.Format("[{0}/{1}/{2}] - [{3}/{4}/{5}] {6}", first.Key, first.Value.ItemId, firstItemData.Origin, second.Key, second.Value.ItemId, secondItemData.Origin, result);
			DebugTools.Log(message);
		}

		return ((firstItemData.Origin > secondItemData.Origin) ? -1 : 1);
	}

	/// <summary>
	/// The PlayerEquipItem form used by CreateListSortedByRelevant. It applies the same
	/// descending-Origin rule.
	/// </summary>
	private static int CompareItemByOrigin(PlayerEquipItem first, PlayerEquipItem second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.Origin == secondItemData.Origin)
		{
			return 0;
		}

		// 오리진 (영웅 고유 타입) 을 기준으로 내림차순으로 정렬
		// [I > D > C] 순으로 나옴
		// 고유 타입, 직업군 제한, 일반 순서로 정렬

		return ((firstItemData.Origin > secondItemData.Origin) ? -1 : 1);
	}

	private static int CompareSpecificHeroItemForAnyOthers(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		// firstItemData가 특정 영웅에 속하지 않고 secondItemData가 속하면 firstItemData를 우선
		if (firstItemData.IsForAHero() == false && secondItemData.IsForAHero() == true)
		{
			return -1;
		}
		// firstItemData가 특정 영웅에 속하고 secondItemData가 속하지 않으면 secondItemData를 우선
		if (firstItemData.IsForAHero() == true && secondItemData.IsForAHero() == false)
		{
			return 1;
		}

		return 0;
	}

	private static int CompareSpecificHeroTypeForAnyOthers(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		// secondItemData만 직업군에 속하면 firstItemData를 우선
		if (firstItemData.HasHeroTypeOption() == false && secondItemData.HasHeroTypeOption() == true)
		{
			return -1;
		}
		// firstItemData만 직업군에 속하면 secondItemData를 우선
		if (firstItemData.HasHeroTypeOption() == true && secondItemData.HasHeroTypeOption() == false)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Only set membership matters here, not which set. Two items in different sets return 0.
	/// </summary>
	private static int CompareIsSetItem(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.SetId != 0 && secondItemData.SetId == 0)
		{
			return -1;
		}
		if (firstItemData.SetId == 0 && secondItemData.SetId != 0)
		{
			return 1;
		}

		return 0;
	}

	private static int CompareEnchant(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		return CompareItemByEnchantCount(first.Value, second.Value);
	}

	/// <summary>
	/// Swapping the operands reverses int CompareTo. Example: first 20, second 10 gives
	/// 10.CompareTo(20), which is negative, so the 20 item leads.
	/// </summary>
	private static int CompareItemByEnchantCount(PlayerEquipItem first, PlayerEquipItem second)
	{
		// 강화 레벨 내림차순으로 정렬
		// 20이 10보다 앞에 나옴
		return second.EnchantCount.CompareTo(first.EnchantCount);
	}

	private static int CompareId(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second)
	{
		return CompareItemByItemId(first.Value, second.Value);
	}

	/// <summary>
	/// Plain int CompareTo, so a lower ItemId comes first. Equal ids return 0, and the delegates
	/// that end here then leave those items tied.
	/// </summary>
	private static int CompareItemByItemId(PlayerEquipItem first, PlayerEquipItem second)
	{
		// 아이템 ID 오름차순으로 정렬
		// 3099210이 8030021보다 앞에 나옴
		return first.ItemId.CompareTo(second.ItemId);
	}

	private static int CompareHeroNormalAttackType(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second, int heroId)
	{
		return CompareItemByAttackType(first.Value, second.Value, heroId);
	}

	/// <summary>
	/// Unlike the other repository comparers, this one also gives 0 when either item is armor,
	/// before any hero check.
	/// </summary>
	private static int CompareItemByAttackType(PlayerEquipItem first, PlayerEquipItem second, int heroId)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.IsArmor || secondItemData.IsArmor)
		{
			return 0;
		}

		// bool CompareTo puts false before true, so comparing second to first puts suitable items
		// first. Example: first suitable and second not gives false.CompareTo(true) = -1.
		var attackStatSecond = IsDefaultAttackStatGoodForHero(secondItemData, heroId);
		var attackStatFirst = IsDefaultAttackStatGoodForHero(firstItemData, heroId);

		return attackStatSecond.CompareTo(attackStatFirst);
	}

	/// <summary>
	/// currentItemId 0 means FindTargetItemId found no entry for the slot, and the tier then has no
	/// effect. The equipped item's data is fetched before either candidate's, so missing data for
	/// that item also returns 0.
	/// </summary>
	private static int CompareSameSetIdofTargetItem(KeyValuePair<int, PlayerEquipItem> first, KeyValuePair<int, PlayerEquipItem> second, int currentItemId)
	{
		if (currentItemId == 0)
		{
			return 0;
		}

		ItemData comparedItemData;
		ItemDataRepository.Instance.TryGetValue(currentItemId, out comparedItemData);
		if (comparedItemData == null)
		{
			return 0;
		}

		if (comparedItemData.SetId == 0)
		{
			return 0;
		}

		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		if (firstItemData.SetId == comparedItemData.SetId && secondItemData.SetId != comparedItemData.SetId)
		{
			return -1;
		}
		if (firstItemData.SetId != comparedItemData.SetId && secondItemData.SetId == comparedItemData.SetId)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Returns the value of the first entry whose key matches slot, so duplicate slot entries
	/// resolve to the earliest. It returns 0 for a null sequence or no match.
	/// </summary>
	private static int FindTargetItemId(ItemSlot slot, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItems)
	{
		if (equippedItems == null)
		{
			return 0;
		}

		foreach (var item in equippedItems)
		{
			if (item.Key == slot)
			{
				return item.Value;
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns false when heroId or item is unknown, and true for any armor item. For other items
	/// the result depends on the hero's damage type.
	/// </summary>
	public static bool IsDefaultAttackStatGoodForHero(ItemData item, int heroId)
	{
		var hero = HeroDataRepository.Instance.Find(heroId);
		if (hero == null)
		{
			return false;
		}

		if (item == null)
		{
			return false;
		}

		if (item.IsArmor == true)
		{
			return true;
		}

		// The MagicDealer bit is tested first, so a hero with both MagicDealer and
		// PhysicalAttacker bits counts as Magic. Such a hero gets false for a
		// PhysicalAttackAbsolute item.
		var heroDamageType = (hero.HeroType & VALMEBEX.GameLogic.Character.HeroTypes.MagicDealer) != 0 ? DamageTypes.Magic : (hero.HeroType & VALMEBEX.GameLogic.Character.HeroTypes.PhysicalAttacker) != 0 ? DamageTypes.Physical : DamageTypes.None;
		if (heroDamageType != DamageTypes.None)
		{
			if (item.DefaultStatType == ItemStatType.PhysicalAttackAbsolute)
			{
				return heroDamageType == DamageTypes.Physical;
			}
			if (item.DefaultStatType == ItemStatType.MagicAttackAbsolute)
			{
				return heroDamageType == DamageTypes.Magic;
			}

			// Any default stat other than the two attack stats suits every hero that has a damage
			// type. A hero with neither flag gets false for all non-armor items.
			return true;
		}

		return false;
	}

	#endregion

	#region Sort For FeedSort

	//--------------------------------------------------------
	// Sort For FeedSort
	//--------------------------------------------------------
	public static List<KeyValuePair<int, PlayerEquipItem>> SortItemListByFeedExp(List<KeyValuePair<int, PlayerEquipItem>> candidatesList, bool isOrderisAscending)
	{
		// Sorts in place. Items without data stay first in both directions because the null
		// branches are not multiplied by the direction factor. Example: descending with XP 50 and
		// 100 gives -1 * -1 = 1, so the 100 XP item leads.
		candidatesList.Sort(
			(first, second) =>
			{
				ItemData firstItemData;
				ItemDataRepository.Instance.TryGetValue(first.Value.ItemId, out firstItemData);
				ItemData secondItemData;
				ItemDataRepository.Instance.TryGetValue(second.Value.ItemId, out secondItemData);

				if (firstItemData == null && secondItemData == null)
				{
					return 0;
				}
				if (firstItemData == null)
				{
					return -1;
				}
				if (secondItemData == null)
				{
					return 1;
				}

				return firstItemData.EnchantFeedXP.CompareTo(secondItemData.EnchantFeedXP) * (isOrderisAscending ? 1 : -1);
			}
		);

		// The same list instance that was passed in, now reordered.
		return candidatesList;
	}

	#endregion

	#region Enchant

	public static IEnumerable<PlayerEquipItem> GetSortedListForEnchant(ICollection<PlayerEquipItem> candidates, PlayerEquipItem enchantTarget)
	{
		// These LINQ queries are deferred and run only when the result is enumerated, so changes
		// to candidates made before then show up. OrderBy is stable, so ties keep their collection
		// order.
		var normalMaterial = from h in candidates where h.IsEnchantMaterial == true && h.Slot == enchantTarget.Slot orderby h.EnchantFeedXP descending select h;
		var normalEquip = from h in candidates where h.IsEnchantMaterial == false && h.Slot == enchantTarget.Slot orderby h.ItemId descending select h;
		// This group takes every item from another slot, whether or not it is marked as an enchant
		// material.
		var specialMaterial = from h in candidates where h.Slot != enchantTarget.Slot orderby h.EnchantFeedXP descending select h;

		// Concatenation keeps group order: same-slot materials, then same-slot equipment, then
		// items from other slots.
		return normalMaterial.Concat(normalEquip).Concat(specialMaterial);
	}

	#endregion

	#region Sort For Enchant

	//--------------------------------------------------------
	// Sort For Enchant
	//--------------------------------------------------------
	public static IList<PlayerEquipItem> CreateListSortedForEnchant(ICollection<PlayerEquipItem> equipment, bool bGradeDesc)
	{
		// Missing data sorts first, then non-enchantable items, because false precedes true.
		// bGradeDesc true keeps higher grades first, and false negates the result so lower grades
		// lead.
		var sortedList = new List<PlayerEquipItem>(equipment);
		sortedList.Sort(
			(first, second) =>
			{
				var compareValue = CompareIsEnchantable(first, second);
				if (compareValue != 0)
				{
					return compareValue;
				}

				compareValue = CompareItemByGrade(first, second);
				return compareValue * (bGradeDesc ? 1 : -1);
			}
		);

		return sortedList;
	}

	private static int CompareIsEnchantable(PlayerEquipItem first, PlayerEquipItem second)
	{
		ItemData firstItemData;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstItemData);
		ItemData secondItemData;
		ItemDataRepository.Instance.TryGetValue(second.ItemId, out secondItemData);

		if (firstItemData == null && secondItemData == null)
		{
			return 0;
		}
		if (firstItemData == null)
		{
			return -1;
		}
		if (secondItemData == null)
		{
			return 1;
		}

		// bool CompareTo gives -1 for false against true, so items with IsEnchantable false come
		// before enchantable ones.
		return firstItemData.IsEnchantable.CompareTo(secondItemData.IsEnchantable);
	}

	#endregion

	#region Friend
	/// <summary>
	/// A null friend sorts first. A higher Rank value comes first. Example: ranks 3 and 1 give
	/// 1.CompareTo(3) = -1, so the rank-3 friend leads.
	/// </summary>
	public static int CompareFriendRank(FriendInfo first, FriendInfo second)
	{
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		return second.Rank.CompareTo(first.Rank);
	}

	/// <summary>
	/// Same null handling as CompareFriendRank. A higher LeagueGrade comes first because the
	/// operands are swapped.
	/// </summary>
	public static int CompareFriendLeagueGrade(FriendInfo first, FriendInfo second)
	{
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		return second.LeagueGrade.CompareTo(first.LeagueGrade);
	}
	#endregion

	#region Skin

	//--------------------------------------------------------
	// Compare Logic
	// 오름차순 : return 0 or -1
	// 내림차순 : return 0 or 1
	//--------------------------------------------------------
	public static int CompareSkinGrade(SkinClientCSV first, SkinClientCSV second)
	{
		//오름차순
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}
		// A lower Grade comes first, and equal grades return 0 so a caller's next comparer
		// decides.
		if (first.Grade == second.Grade)
		{
			return 0;
		}
		if (first.Grade > second.Grade)
		{
			return 1;
		}
		return -1;
	}

	public static int CompareSkinId(SkinClientCSV first, SkinClientCSV second)
	{
		//오름차순
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		// Ascending SkinId, after nulls.
		return first.SkinId.CompareTo(second.SkinId);
	}

	public static int CompareBuyPeriod(SkinClientCSV first, SkinClientCSV second)
	{
		//오름차순
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		// bool ordering puts skins whose IsInBuyPeriod is false before those where it is true.
		return first.IsInBuyPeriod.CompareTo(second.IsInBuyPeriod);
	}

	public static int CompareHasSkin(PlayerHero pHero, SkinClientCSV first, SkinClientCSV second)
	{
		//내림차순
		if (pHero == null)
		{
			// A missing hero makes every pair tie, even when one skin is null.
			return 0;
		}
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		// Negating puts owned skins first. Example: first owned and second not gives
		// true.CompareTo(false) = 1, and 1 * -1 = -1.
		return (pHero.HasSkin(first.SkinId).CompareTo(pHero.HasSkin(second.SkinId)) * -1);
	}

	public static int CompareIsEquiped(PlayerHero pHero, SkinClientCSV first, SkinClientCSV second)
	{
		//내림차순
		if (first == null && second == null)
		{
			return 0;
		}
		if (first == null)
		{
			return -1;
		}
		if (second == null)
		{
			return 1;
		}

		// Returns 0 when neither skin is the one pHero wears. Only a pair with exactly one worn
		// skin is ordered.
		if (first.SkinId == second.SkinId || (pHero.SkinId != first.SkinId && pHero.SkinId != second.SkinId))
		{
			return 0;
		}
		// The equipped skin comes first. Two skins with the same id give 0 above.
		if (pHero.SkinId == first.SkinId)
		{
			return -1;
		}
		return 1;
	}


	#endregion
}
