/*
 * Popup for the daily legendary gacha event. It appears only when the "GACHA_TODAY_LEGEND" event
 * is running and no tutorial is active. It stays hidden if the player has already ticked the
 * "checked today" box, unless it is forced open. Closing it with the tick on saves that choice,
 * and the grid is filled with the event's reward icons.
 */
using UnityEngine;

public class TodayLegendaryPanel : PanelBase {

	private int EventId;

	[SerializeField]
	private UILabel EndTime;
	[SerializeField]
	private GameObject CheckOff;
	[SerializeField]
	private GameObject CheckOn;

	[SerializeField]
	private GameObject ItemIconPref;
	[SerializeField]
	private UIGrid ItemGrid;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Show(bool bForceShow)
	{
		// Any running tutorial hides the panel, even when it is forced open.
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			gameObject.SetActive(false);
			return;
		}

		EventTask task;
		int idEvent;
		if (GamePlayer.Instance.EventComponent.TryGetCurrentEvent("GACHA_TODAY_LEGEND", out idEvent, out task))
		{
			ShowTodayLegendary(idEvent, bForceShow);
			// ShowTodayLegendary sets EventId, so it must run before this call reads EventId.
			SetToggle(GamePlayer.Instance.IsEventTodayChecked(EventId));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void ShowTodayLegendary(int idEvent, bool bForceShow)
	{
		EventId = idEvent;

		if (!GamePlayer.Instance.IsEventTodayChecked(EventId) || bForceShow)
		{
			Show();
			RefreshList();
			SetEndTimeLabel();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void CloseTodayLegendary()
	{
		// The day is saved as checked only when the "on" box is visible at close.
		if (CheckOn != null && CheckOn.activeSelf)
		{
			SaveEventPopupToday();
		}
		Hide();
	}

	private void SaveEventPopupToday()
	{
		GamePlayer.Instance.SaveEventTodayCheck(EventId);
	}

	public void OnPressButtonCheckOn()
	{
		// Pressing the visible "on" button switches it off, and the "off" button does the reverse.
		SetToggle(false);
	}

	public void OnPressButtonCheckOff()
	{
		SetToggle(true);
	}

	private void SetToggle(bool bOn)
	{
		if (CheckOn)
		{
			CheckOn.SetActive(bOn);
		}
		if (CheckOff)
		{
			CheckOff.SetActive(!bOn);
		}
	}

	private void RefreshList()
	{
		TodayLegentEvent ev;
		if (GamePlayer.Instance.EventComponent.TryGetTodayLegendary(EventId, out ev))
		{
			// The icons are rebuilt only when the item count differs from the grid's child count;
			// otherwise the grid is just repositioned.
			if (ev.ItemList.Count != ItemGrid.transform.childCount)
			{
				CreateItemList();
			}
			else
			{
				ItemGrid.Reposition();
			}
		}
	}

	private void CreateItemList()
	{
		if (ItemGrid == null || ItemIconPref == null)
		{
			return;
		}

		NGUIService.DestroyAllChildUI(ItemGrid.transform);
		TodayLegentEvent ev;
		if (GamePlayer.Instance.EventComponent.TryGetTodayLegendary(EventId, out ev))
		{
			foreach (CommonItemObject item in ev.ItemList)
			{
				GameObject go = NGUITools.AddChild(ItemGrid.gameObject, ItemIconPref);
				// A mileage count of 0 leaves the label empty, and the item is shown as not
				// received.
				UnitMileageItem.Init(go, 0, item, false);
			}
		}

		ItemGrid.Reposition();
	}

	private void SetEndTimeLabel()
	{
		if (EndTime == null)
		{
			return;
		}

		EventTask evTask = GamePlayer.Instance.EventComponent.TryGetEvent(EventId);
		if (evTask != null)
		{
			System.DateTime t = evTask.EndLocalTime;
			EndTime.text = string.Format(GameData.UITextRepository.Instance.GetText(22103), t.ToString(GameData.UITextRepository.Instance.GetText(22104), DSLocaleManager.Instance.GetCultureInfo()));
		}
		else
		{
			EndTime.text = string.Empty;
		}
	}
}
