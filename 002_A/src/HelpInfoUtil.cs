/*
 * Defines the message that carries a selected help entry id, and the list row that shows an
 * entry's name, sends that message when touched and shows its highlight when the selected id
 * equals its own.
 */
using UnityEngine;

// Message

class SelectHelpInfoContentsMessage : BaseMessage
{
    public SelectHelpInfoContentsMessage(int id)
    {
        Id = id;
    }
    
	public int Id { get; set; }
}

public class UnitHelpInfoContentsList : MonoBehaviour 
{
	[SerializeField]
	private UILabel[] ContentsListName;
	
	[SerializeField]
	private GameObject IsSelected;
	
	private int Id;
	
	public void Init(int id)
	{
		Id = id;
		
		HelpInfoCSV csv = null;
		
		if (HelpInfoSQLiteRepository.Instance.TryGetValue(Id, out csv))
		{
			SetName(csv.ListName);
			
			gameObject.SetActive(true);
		}
		else
		{
			SetName(string.Empty);
			
			// An id with no entry hides the row.
			gameObject.SetActive(false);
		}		
		
		// Clears the highlight; the next selection message sets it again.
		SetSelected(0);
	}
	
	void SetName(string strName)
	{
		if (ContentsListName != null)
		{
			for (int i = 0; i < ContentsListName.Length; ++i)
			{
				ContentsListName[i].text = strName;
			}
		}	
	}

	public void OnTouch()
	{
		MessagingSystem.Instance.TriggerMessage(new SelectHelpInfoContentsMessage(Id));
	}	
	
	public void SetSelected(int selectedId) 
	{
		if (IsSelected)
		{
			IsSelected.SetActive(Id == selectedId);
		}
	}
}
