/*
 * Confirmation popup for raising one formation buff position by a level. Init stores the position
 * and fills the title and button texts from a message box entry. It then looks up the player's
 * current buff id for that position and shows the current and next levels side by side. It also
 * shows two requirements, total formation level and level-up points, each colored by whether the
 * player meets it. OK sends the level-up request for the stored position and closes the popup,
 * while Cancel goes through the panel's back handling.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class FormationBuffLevelUpPopup : PanelBase
{
	[System.Serializable]
	public class FormationBuffPositionBuffText
	{
		public FormationBuffPositionType		buffType;
		public UILabel							Text;
	}
	
	[System.Serializable]
	public class FormationBuffInfoUnit
	{
		public FormationBuffPositionBuffText[]	BuffTypeText;
		public UILabel							Value;
	}
	
	[SerializeField]
	private UILabel Title;
	
	[SerializeField]
	private FormationBuffInfoUnit Current;

	[SerializeField]
	private FormationBuffInfoUnit Next;
	
	[SerializeField]
	private UILabel TotalSpentPointsNeeded;

	[SerializeField]
	private UILabel RequiredPoints;

	[SerializeField]
	private UILabel RequirementInfoText;

	[SerializeField]
	private UILabel InfoText;
	
	[SerializeField]
	private UILabel OkText;
	
	[SerializeField]
	private UILabel CancelText;
	
	/// <summary>
	/// Set by Init and read by OnClickOkButton, so Init has to run before OK is pressed.
	/// </summary>
	private FormationBuffPositionType mPositionType;
	
	public void Init(FormationBuffPositionType type)
	{
		mPositionType = type;
		
		MessageBoxCSV csv = GameData.MessageBoxRepository.Instance.Find(10324);
		
		// The position's enum value indexes the constant tables of name and value text ids.
		int index = (int)type;
		
		Title.text = string.Format(csv.Title, GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffNameTextId[index]));
		
		InfoText.text = csv.Contents;
		OkText.text = csv.Ok;
		CancelText.text = csv.Cancel;
		
		RequirementInfoText.text = GameData.UITextRepository.Instance.GetText(10738);
		
		int curFormationBuffId = 0;
				
		// If the player has no entry for this position, the buff sections and requirement labels
		// keep their previous text and the popup is still shown.
		if (GamePlayer.Instance.FormationBuffDic.TryGetValue(type, out curFormationBuffId))
		{
			FormationBuff curFormationBuff = FormationBuffRepository.Instance.Find(curFormationBuffId);
			
			if (curFormationBuff != null)
			{
				SetBuffInfo(type, Current, curFormationBuff);	
			}
			
			// A null next entry makes SetBuffInfo show the Lv.Max state with an empty value.
			FormationBuff nextFormationBuff = FormationBuffRepository.Instance.Find(curFormationBuff.NextId);
			
			SetBuffInfo(type, Next, nextFormationBuff);
			
			if (nextFormationBuff != null)
			{
				// The needed total level and the player's total are formatted together, with the
				// color tag chosen by the comparison; for example, a requirement of 12 against a
				// total of 10 passes false to GetResourceColorTag.
				TotalSpentPointsNeeded.text = GameData.UITextRepository.Instance.GetText(10739, "[FFA200]", nextFormationBuff.FormationTotalLevel.ToString(), GameDataUtility.GetResourceColorTag(nextFormationBuff.FormationTotalLevel <= GamePlayer.Instance.TotalFormationBuffLevel), GamePlayer.Instance.TotalFormationBuffLevel.ToString());
				// The cost comes from the current level's entry, not the next one, and is compared
				// with the player's level-up points.
				RequiredPoints.text = GameData.UITextRepository.Instance.GetText(10740, "[FFA200]", curFormationBuff.CostAmount.ToString(), GameDataUtility.GetResourceColorTag((curFormationBuff.CostAmount <= GamePlayer.Instance.FormationBuffLevelUpPoint)), GamePlayer.Instance.FormationBuffLevelUpPoint.ToString());
			}
			else
			{
				TotalSpentPointsNeeded.text = string.Empty;
				RequiredPoints.text = string.Empty;
			}
		}
		
		Show();
	}
	
	void SetBuffInfo(FormationBuffPositionType type, FormationBuffInfoUnit unit, FormationBuff data)
	{
		int index = (int)type;
				
		if (data != null)
		{
			foreach(FormationBuffPositionBuffText BuffText in unit.BuffTypeText)
			{
				// Only the label for this position stays active, though every label in the unit
				// gets the text.
				BuffText.Text.gameObject.SetActive(type == BuffText.buffType);
				
				BuffText.Text.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffNameTextId[index]) + " Lv." + data.FormationBuffLevel;
			}
			
			unit.Value.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffValueTextId[index], data.BuffValue1.ToString("N0"));
		}
		else
		{
			foreach(FormationBuffPositionBuffText BuffText in unit.BuffTypeText)
			{
				BuffText.Text.gameObject.SetActive(type == BuffText.buffType);
				
				BuffText.Text.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.FormationBuffNameTextId[index]) + " Lv.Max";
			}
			
			unit.Value.text = string.Empty;
		}
	}
	
	public void OnClickOkButton()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click");

		// The loading indicator is switched on before sending, and this method does not switch it
		// off.
		SceneManager.Instance.ShowNetLoading(true);

		SendManager.SendTeamLevelUp(mPositionType);
		
		// Closes directly by hiding the object and unregistering the panel instead of going
		// through OnBackButtonPressed.
		gameObject.SetActive(false);
        SceneManager.Instance.UnregisterPanel(this);
	}
	
	public void OnClickCancelButton()
	{
		OnBackButtonPressed();
	}
}
