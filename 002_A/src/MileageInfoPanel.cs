/*
 * Shows the gacha mileage panel: the player's mileage or a completion text, the month-end
 * deadline, a warning, and the reward list. It can also animate rewards newly reached since a
 * given starting mileage. ShowMileageInfo_Received fills the labels first, then hands the starting
 * mileage to MileageItemList, and hides the panel when no current mileage list exists. Disabling
 * the panel broadcasts ResetGachaStartMileageMessage.
 */
using System.Collections;
using System;

using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class MileageInfoPanel : PanelBase
{
	[SerializeField]
	private MileageItemList ItemList;

	[SerializeField]
	private UILabel MileagePointLabel;

	[SerializeField]
	private UILabel MileageEndTimeLabel;

	[SerializeField]
	private UISprite WarningSpr;

	[SerializeField]
	private UILabel MileageWarningLabel;
	
	public void ShowMileageInfo_Current()
	{
		// Passing the current mileage as the start, with animation off, marks every reached reward
		// as already received.
		ShowMileageInfo_Received(GamePlayer.Instance.GachaMileageCount, false);
	}

	public void ShowMileageInfo_Received(int startGachaMileage, bool bPlayReceived)
	{
		SetMileagePointLabel();
		SetMileageEndTimeLabel();
		SetWarning();

		if (!ItemList)
			return;

		// A failed lookup deactivates the whole panel, which also fires OnDisable and its reset
		// message.
		if (!ItemList.TrySetMileageItemList(startGachaMileage))
		{
			gameObject.SetActive(false);
			return;
		}
		Show();

		// Show() runs first because a coroutine can only start on an active object.
		if (bPlayReceived)
			StartCoroutine(PlayReceived());		
	}

	void SetMileagePointLabel()
	{
		if (MileagePointLabel == null)
			return;

		MileagePointLabel.text = GamePlayer.Instance.EventComponent.IsReceivedAllMileageItem() ?
			GameData.UITextRepository.Instance.GetText( 22105 ) :
			string.Format(GameData.UITextRepository.Instance.GetText( 22100 ), GamePlayer.Instance.GachaMileageCount);
	}

	void SetMileageEndTimeLabel()
	{
		if (MileageEndTimeLabel == null)
			return;
		
		DateTime MileageEndTime = GetMileageEndTime();
		MileageEndTimeLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(22103), 
			MileageEndTime.ToString(GameData.UITextRepository.Instance.GetText(22104), DSLocaleManager.Instance.GetCultureInfo()));
	}

	void SetWarning()
	{
		MileageWarningLabel.text = GameData.UITextRepository.Instance.GetText(22123);
	}
	
	// 월말 23시 59분 59초 고정
	DateTime GetMileageEndTime()
	{
		// Takes the 1st of the server-time month, adds a month, then subtracts one second. A
		// server time in a 30-day month therefore yields day 30 at 23:59:59.
		DateTime Terminal = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, 1);
		Terminal = Terminal.AddMonths(1);
		Terminal = Terminal.AddSeconds(-1);
		
		return Terminal;
	}

	IEnumerator PlayReceived()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.3f);  //연출을 위해서 0.3초 후에 연출 시작
		ItemList.PlayReceived();
	}
    
    protected override void OnDisable()
    {
        MessagingSystem.Instance.TriggerMessage(new ResetGachaStartMileageMessage());
        base.OnDisable();
    }
}
