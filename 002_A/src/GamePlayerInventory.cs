/*
 * Defines a value type that identifies a common object by five integer fields. It also keeps the
 * player's usable-item inventory as a dictionary from server index to CommonItemObject.
 * SyncUsableInven loads a full list, optionally clearing first. InventoryUpdate applies a server
 * delta in a fixed order: new entries, then amount changes, then removals. An index listed in both
 * New and Remove therefore ends up removed. InventorySyncedMessage is the message type that the
 * equipment sync queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using VALMEBEX.GameLogic.Data;

public struct CommonObjectInfo: IEquatable<CommonObjectInfo>
{
	public CommonObjectInfo(int kind, int id, int amount, int container, int idx)
	{
		Kind = kind;
		ObjectId = id;
		Amount = amount;
		Container = container;				// 인벤토리 우편함, 자동분해
		Idx = idx;
	}
	public static bool IsValid(CommonObjectInfo obj)
	{
		// Only the all-zero value, which is default(CommonObjectInfo), is invalid; any nonzero
		// field makes it valid.
		return !(obj.Kind == 0 && obj.ObjectId == 0 && obj.Amount == 0 && obj.Container == 0 && obj.Idx == 0);
	}

	public int Kind { get; set; }
	public int ObjectId { get; set; }
	public int Amount { get; set; }
	public int Container { get; set; }
	public int Idx { get; set; }

	// **IEquatable<CommonObjectInfo> Members
	public override bool Equals(object obj)
	{
		// Null and objects of any other type give false. A boxed CommonObjectInfo is unboxed and
		// compared field by field.
		if ((obj is CommonObjectInfo) == false)
			return false;

		return this.Equals((CommonObjectInfo)obj);
	}
	public override int GetHashCode()
	{
		// Folds the same five fields that Equals compares by multiplying by 397 and XOR-ing, so
		// equal values hash equally. Overflow wraps in the default unchecked context.
		int hash = 0;

		hash = (hash * 397) ^ (this.Kind.GetHashCode());
		hash = (hash * 397) ^ (this.ObjectId.GetHashCode());
		hash = (hash * 397) ^ (this.Amount.GetHashCode());
		hash = (hash * 397) ^ (this.Container.GetHashCode());
		hash = (hash * 397) ^ (this.Idx.GetHashCode());

		return hash;
	}
	public bool Equals(CommonObjectInfo other)
	{
		return this.Kind == other.Kind && this.ObjectId == other.ObjectId && this.Amount == other.Amount && this.Container == other.Container && this.Idx == other.Idx;
	}

	public static bool operator == (CommonObjectInfo lhs, CommonObjectInfo rhs)
	{
		return lhs.Equals(rhs);
	}
	public static bool operator != (CommonObjectInfo lhs, CommonObjectInfo rhs)
	{
		return !(lhs.Equals(rhs));
	}
}

public class InventoryUpdate
{
	public Dictionary<int, CommonItemObject> New { get; set; }
	public Dictionary<int, int> Update { get; set; }
	public List<int> Remove { get; set; }
}

public class GamePlayerInvenCommonItem
{
	Dictionary<int, CommonItemObject> cCommonItemDic = new Dictionary<int, CommonItemObject>();

	public GamePlayerInvenCommonItem()
	{ }

	// 클리어..
	public void Clear()
	{
		cCommonItemDic.Clear();
	}

	// 인벤토리 동기
	public void SyncUsableInven(List<GameData.InventoryItem> usables, bool bClear)
	{
		// With bClear false the list is merged: listed indices are replaced and all other entries
		// are kept.
		if (bClear)
			cCommonItemDic.Clear();

		if (usables == null)
			return;

		for (int i = 0; i < usables.Count; i++)
		{
			CommonItemObject item = new CommonItemObject(usables[i].Kind, usables[i].ObjectId, usables[i].Amount);
			AddInvenCommonItem(usables[i].Idx, item);
		}
	}

	public bool TryGetInvenItem(int itemIndex, out CommonItemObject item)
	{
		return cCommonItemDic.TryGetValue(itemIndex, out item);
	}

	public void AddInvenCommonItem(int idx, CommonItemObject item)
	{
		if (cCommonItemDic.ContainsKey(idx))
			cCommonItemDic.Remove(idx);

		cCommonItemDic.Add(idx, item);
	}


	/// <summary>
	/// Kind 0 acts as a wildcard and returns every item in a new dictionary.
	/// </summary>
	public Dictionary<int, CommonItemObject> GetInvenItems(int kind)
	{
		Dictionary<int, CommonItemObject> items = new Dictionary<int, CommonItemObject>();
		foreach (KeyValuePair<int, CommonItemObject> pair in cCommonItemDic)
		{
			if (kind == 0 || pair.Value.Kind == kind)
			{
				items.Add(pair.Key, pair.Value);
			}
		}
		return items;
	}

	public bool IsCommonInvenAvailable()
	{
		// Counts entries (stacks), not summed amounts.
		int currWeight = cCommonItemDic.Count;
		return currWeight < GamePlayer.Instance.UsableInvenMax;
	}

	private int GetCurrentAvailableStackCount(int kind, int objectId, CommonObjectTableCSV csv)
	{
		if (csv == null)
			return 0;

		int currentStack = 0;
		foreach (CommonItemObject item in cCommonItemDic.Values)
		{
			if (item.Kind == kind && item.ObjectId == objectId)
			{
				// Adds each matching stack's free room. For example, with Stack 99, stacks of 90
				// and 50 give 9 + 49 = 58.
				currentStack += (csv.Stack - item.Amount);
			}
		}
		return currentStack;
	}

	public int GetUsableItemAmount(int kind, int objectId)
	{
		// Sums amounts over every stack with that kind and id; stacks of 90 and 50 give 140.
		return cCommonItemDic.Values.Where(item => item.Kind == kind && item.ObjectId == objectId).Select(item => item.Amount).Sum();
	}

	public int GetUsableItemCountWithSameKind(int kind)
	{
		return cCommonItemDic.Values.Where(item => item.Kind == kind).Select(item => item.Amount).Sum();
	}

	/// <summary>
	/// 인벤토리 패킷 삭제, 변경, 추가.
	/// csv 테이블 정보와 인벤토리의 정보가 다를때는
	/// 서버 정보대로 유지한다.
	/// </summary>
	public void InventoryUpdate(InventoryUpdate inventoryUpdate)
	{
		if (inventoryUpdate == null)
		{
			return;
		}
		InventoryNew(inventoryUpdate.New);
		// Resolves to the private overload taking Dictionary<int, int>, not to this method.
		InventoryUpdate(inventoryUpdate.Update);
		InventoryRemove(inventoryUpdate.Remove);
	
	}

	private void InventoryNew(Dictionary<int, CommonItemObject> newItemDictionary)
	{
		if (newItemDictionary == null)
		{
			return;
		}
		foreach (KeyValuePair<int, CommonItemObject> pair in newItemDictionary)
		{
			if (cCommonItemDic.ContainsKey(pair.Key))
			{
				cCommonItemDic.Remove(pair.Key);
			}

			cCommonItemDic.Add(pair.Key, pair.Value);
		}
	}
	private void InventoryUpdate(Dictionary<int, int> updateList)
	{
		if (updateList == null)
		{
			return;
		}
		foreach (KeyValuePair<int, int> pair in updateList)
		{
			if (cCommonItemDic.ContainsKey(pair.Key))
			{
				// Sets the absolute amount from the server; it does not add a delta. An unknown
				// index is logged and not created.
				cCommonItemDic[pair.Key].Amount = pair.Value;
			}
			else
			{
				Debug.LogError(string.Format("Unknown Common item in Inventory : Idx[{0}]", pair.Key));
			}
		}
	}

	private void InventoryRemove(List<int> removeList)
	{
		if (removeList == null)
		{
			return;
		}
		for(int i = 0; i < removeList.Count; i++)
		{
			// Indices not in the inventory are ignored.
			if (cCommonItemDic.ContainsKey(removeList[i]))
			{
				cCommonItemDic.Remove(removeList[i]);
			}
		}
	}
}

class InventorySyncedMessage : BaseMessage
{
	public InventorySyncedMessage() : base()
	{
	}
}
