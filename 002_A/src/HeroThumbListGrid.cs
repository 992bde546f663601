/*
 * A UIGrid for hero-thumb lists. When sorting, it keeps children named "EmptySlot" after all the
 * others, and it sets how many placeholder slots are shown. BuildHeroList and RefreshHeroList are
 * empty virtual hooks here.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroThumbListGrid : UIGrid {
	
	public HeroThumbDragDropHandler mainHandler;
	public GameObject DragPanel;
	public GameObject[] EmptySlot;
	public int currentEmptySlotCount;

	public void ClearGrid()
	{
		// Children are collected first and destroyed afterwards, so destroying them does not
		// disturb the index loop; placeholder slots survive.
		List<GameObject> deleteList = new List<GameObject> ();

		for(int i = 0; i < transform.childCount; i ++ )
		{
			Transform t = transform.GetChild (i);

			if(t.name != "EmptySlot")
				deleteList.Add(t.gameObject);
		}

		foreach (GameObject obj in deleteList)
		{
			NGUITools.Destroy(obj);
		}
	}

	public void IncrementEmptySlotCount()
	{
		SetEmptySlotCount(currentEmptySlotCount + 1);
	}

	public void DecrementEmptySlotCount()
	{
		SetEmptySlotCount(currentEmptySlotCount - 1);
	}

	public void SetEmptySlotCount(int count)
	{
		// A negative count wraps once and the result is then taken modulo maxPerLine; with
		// maxPerLine 5, -1 gives 4 and 7 gives 2.
		if(count < 0)
			count += maxPerLine;

		currentEmptySlotCount = count % maxPerLine;
		for(int i = 0; i < EmptySlot.Length; i ++)
		{
			// The first currentEmptySlotCount entries of EmptySlot are shown and the rest are
			// hidden.
			if(i < currentEmptySlotCount)
				EmptySlot[i].SetActive(true);
			else
				EmptySlot[i].SetActive(false);
		}
	}

	/// <summary>
	/// Returns 1 to put an EmptySlot after a real item, -1 for the reverse, and 0 when both are the
	/// same kind.
	/// </summary>
	public static int SortEmptyHeroListGrid(Transform a, Transform b)
	{
		if (a.name == "EmptySlot" && b.name != "EmptySlot")
			return 1;

		if (a.name != "EmptySlot" && b.name == "EmptySlot")
			return -1;

		return 0;
	}

	protected override void Sort (List<Transform> list)
	{
		list.Sort(SortEmptyHeroListGrid);
	}

	public virtual void BuildHeroList(MatchTypes teamCategory, bool ignoreConquestHero = true, float heroThumbScale = 1f)
	{
	}

	public virtual void RefreshHeroList(MatchTypes teamCategory, int heroIndexToPushBack = -1, bool ignoreConquestHero = true)
	{

	}
}
