/*
 * Builds the row of mileage reward icons from the current gacha mileage list, keyed by the mileage
 * each reward needs. TrySetMileageItemList stores a starting mileage, shows the set name when one
 * resolves, and reuses or rebuilds the icons, marking keys at or below that start as received.
 * PlayReceived later compares the same stored start with the player's current mileage, so it must
 * follow a successful TrySetMileageItemList.
 */
using System.Collections.Generic;

using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class MileageItemList : MonoBehaviour
{
	[SerializeField]
	private UILabel		MileageName; 
	
	[SerializeField]
	private UIGrid		ItemGrid;
	
	[SerializeField]
	private GameObject	MileageItemPref;

	private int			MileageToDisplayReceived;
	
	private List<GameObject> ItemIconList = new List<GameObject>();

	private Vector3 SetExistGridPos = new Vector3(0f, -19f, 0f);
	private Vector3 NoSetGridPos = new Vector3(0f, 11f, 0f);

    public bool TrySetMileageItemList(int mileage)
    {
        MileageToDisplayReceived = mileage;
        SortedDictionary<int, CommonItemObject> itemList;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentGachaMileageItemList(out itemList))
        {
            SetMileageName(itemList);
            SetMileageItemList(itemList);
            return true;
        }

        return false;
    }

	void SetMileageName(SortedDictionary<int, CommonItemObject> itemList)
	{
		if (MileageName == null || itemList == null || itemList.Count < 1)
			return;

		// The first item whose set id resolves supplies the name. If none resolves, the label is
		// blanked and hidden. An empty list returns before ShowSetInfo, so visibility stays
		// unchanged.
		foreach (var item in itemList)
		{
			var setID = ItemSetRepository.Instance.FindSetId( item.Value.ObjectId );
			
			ItemSetData itemSetData;
			if (ItemSetRepository.Instance.TryGetValue(setID, out itemSetData))
			{
				MileageName.text = itemSetData.SetName;
				ShowSetInfo(true);
				return;
			}
			else
			{
				MileageName.text = string.Empty;
				continue;
			}			
		}

		ShowSetInfo(false);
		return;
	}

	void SetMileageItemList(SortedDictionary<int, CommonItemObject> itemList)
	{
		if (ItemGrid == null || MileageItemPref == null)
			return;

        int listCount = itemList.Count;
        // Icons are destroyed and recreated only when the count differs from either the grid's
        // children or the tracked list. Otherwise the existing objects are reinitialised in place.
        if (listCount != ItemGrid.transform.childCount || listCount != ItemIconList.Count)
            CreateList(listCount);

        int i = 0;
        foreach (KeyValuePair<int, CommonItemObject> itemObject in itemList)
        {
            if (itemObject.Value == null)
                continue;

            // Example: with a start mileage of 25 and keys 10, 20 and 30, the first two show as
            // received.
            bool bReceived = (MileageToDisplayReceived >= itemObject.Key);
            UnitMileageItem.Init(ItemIconList[i], itemObject.Key, itemObject.Value, bReceived);
            i++;
        }

        ItemGrid.Reposition();
    }
    
    private void CreateList(int count)
    {
        NGUIService.DestroyAllChildUI(ItemGrid.transform);
        ItemIconList.Clear();
        for (int i = 0; i < count; ++i)
        {
            var itemIcon = NGUITools.AddChild(ItemGrid.gameObject, MileageItemPref);
            ItemIconList.Add(itemIcon);
        }
    }

    public void PlayReceived()
    {
        SortedDictionary<int, CommonItemObject> itemList;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentGachaMileageItemList(out itemList))
        {
            int i = 0;
            foreach (KeyValuePair<int, CommonItemObject> itemObject in itemList)
            {
                // Only thresholds passed between the stored start and the current mileage animate.
                // A start of 15, a current mileage of 32 and keys 10, 20 and 30 animate 20 and 30.
                if (itemObject.Key > MileageToDisplayReceived && itemObject.Key <= GamePlayer.Instance.GachaMileageCount)
                {
                    ItemIconList[i].GetComponent<UnitMileageItem>().PlayReceived();
                }

                i++;
            }
        }
    }
	
	void ShowSetInfo(bool bShow)
	{
		MileageName.gameObject.SetActive(bShow);
		// The grid sits lower when the set name is visible and higher when it is hidden.
		ItemGrid.transform.localPosition = (bShow) ? SetExistGridPos : NoSetGridPos;
	}
}
