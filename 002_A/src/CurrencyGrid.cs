/*
 * Fills a grid with one CurrencyDisplayUI per dictionary entry, reusing display objects from
 * earlier calls and instantiating more from a prefab only when the dictionary has grown. Entries
 * are shown in dictionary enumeration order. Entries with a zero or negative amount, and any
 * pooled displays beyond the dictionary's size, are hidden, and then the grid is repositioned.
 */
using Assets.GameClient.Script.Base;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurrencyGrid : MonoBehaviour
{
	[SerializeField]
	private UIGrid Grid;

	/// <summary>
	/// Pool of displays that only grows; it is created lazily on the first Init.
	/// </summary>
	private List<CurrencyDisplayUI> CurrencyDisplayList;

	private string CurrencyPrefPath = "Prefab/UI/Scene/SceneCommon/Item/CurrencyDisplay";

	public void Init(Dictionary<CurrencyType, int> CurrencyDict)
	{
		if (this.CurrencyDisplayList == null)
		{
			this.CurrencyDisplayList = new List<CurrencyDisplayUI>();
		}
		// Example: 3 entries with 1 pooled display gives num 2, so two more are created; when the
		// pool is already large enough, nothing is created.
		int num = CurrencyDict.Count - this.CurrencyDisplayList.Count;
		if (num > 0)
		{
			this.CreateList(num);
		}
		List<KeyValuePair<CurrencyType, int>> list = CurrencyDict.ToList<KeyValuePair<CurrencyType, int>>();
		for (int i = 0; i < this.CurrencyDisplayList.Count; i++)
		{
			// Only active displays take part in the Reposition, so hidden slots leave no gaps.
			if (i < CurrencyDict.Count && list[i].Value > 0)
			{
				this.CurrencyDisplayList[i].gameObject.SetActive(true);
				// A single currency is drawn at full scale; two or more are shrunk to 0.7 so that
				// they fit.
				this.CurrencyDisplayList[i].Init(list[i].Key, list[i].Value, (CurrencyDict.Count != 1) ? 0.7f : 1f);
			}
			else
			{
				this.CurrencyDisplayList[i].gameObject.SetActive(false);
			}
		}
		this.Grid.Reposition();
	}

	private void CreateList(int count)
	{
		GameObject original = ResourceWrapper.Load<GameObject>(this.CurrencyPrefPath);
		for (int i = 0; i < count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.Grid.gameObject, original);
			CurrencyDisplayUI component = gameObject.GetComponent<CurrencyDisplayUI>();
			if (component != null)
			{
				this.CurrencyDisplayList.Add(component);
			}
		}
	}
}
