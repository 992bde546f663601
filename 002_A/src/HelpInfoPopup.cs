/*
 * Popup that lists the help entries under one title. ShowHelpInfo fetches the entry ids and
 * returns without showing anything when there are none. Otherwise it fills a growing pool of row
 * objects, selects the first entry through a queued SelectHelpInfoContentsMessage and takes the
 * title from that entry. Selection messages, whether queued here or triggered by a row, reach this
 * popup, which highlights the matching row.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpInfoPopup : PanelBase 
{
	[SerializeField]
	private UILabel Title;
		
	[SerializeField]
	private GameObject ListPrefab;        

	[SerializeField]
	private UIGrid ListGrid;
	
	[SerializeField]
	private UIScrollView ListScroll;
	
	/// <summary>
	/// Rows only grow: CreateList adds missing ones and never removes extras, and RefreshList calls
	/// Init(0) on the surplus rows.
	/// </summary>
	private List<UnitHelpInfoContentsList> UnitList = new List<UnitHelpInfoContentsList>();

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(SelectHelpInfoContentsMessage), HandleSelectHelpInfoContentsMessage);
	}
	
	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(SelectHelpInfoContentsMessage), HandleSelectHelpInfoContentsMessage);
		}
	}
	
	bool HandleSelectHelpInfoContentsMessage(BaseMessage msg)
	{
		var selectHelpInfoContentsMsg = msg as SelectHelpInfoContentsMessage;
		
		if (selectHelpInfoContentsMsg != null)
		{
			SelectContents(selectHelpInfoContentsMsg.Id);
		}
		
		return true;
	}
	
	public void ShowHelpInfo(int titleId)
	{
		List<int> infoList = HelpInfoSQLiteRepository.Instance.GetInfoList(titleId);
		
		if (infoList == null || infoList.Count < 1)
		{
			return;
		}

		Show();
		
		RefreshList(infoList);
	}
	
	void CreateList(int count)
	{
		// Example: 5 ids with 3 existing rows creates 2 rows; 2 ids with 3 rows creates none.
		int diffCount = count - UnitList.Count;
		
		if (diffCount > 0)
		{
			for (int i = 0; i < diffCount; ++i)
			{
				GameObject go = NGUITools.AddChild(ListGrid.gameObject, ListPrefab);
				
				UnitList.Add(go.GetComponent<UnitHelpInfoContentsList>());
			}
		}
	}
		
	void RefreshList(List<int> infoList)
	{
		CreateList(infoList.Count);
		
		for (int i = 0; i < UnitList.Count; ++i)
		{
			if (i < infoList.Count)
			{
				UnitList[i].Init(infoList[i]);
			}
			else
			{
				UnitList[i].Init(0);
			}
		}
		
		// Queued rather than triggered; both this popup and the contents panel handle it, one
		// highlighting the row and the other showing the entry.
		MessagingSystem.Instance.QueueMessage(new SelectHelpInfoContentsMessage(infoList[0]));
		
		SetTitle(infoList[0]);

		ListGrid.Reposition();
		ListScroll.ResetPosition();
	}
	
	void SetTitle(int firstId)
	{
		HelpInfoCSV csv = null;
		
		if (HelpInfoSQLiteRepository.Instance.TryGetValue(firstId, out csv))
		{
			Title.text = csv.TitleName;
		}
		else
		{
			Title.text = string.Empty;
		}
	}
	
	void SelectContents(int id)
	{
		for (int i = 0; i < UnitList.Count; ++i)
		{
			UnitList[i].SetSelected(id);
		}
	}
}
