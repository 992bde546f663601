/*
 * Opens the help info popup and, once it exists, shows the entries for this button's title id.
 */
using UnityEngine;

public class ButtonHelpInfo : MonoBehaviour
{
	public int HelpInfoTitleId;
	
	public void OnClickHelpInfoButton()
	{
		 SceneManager.Instance.ShowPopup<HelpInfoPopup>(PopupType.HelpInfoPopup, delegate(HelpInfoPopup popup)
		 {
		 	if (popup)	popup.ShowHelpInfo(HelpInfoTitleId);
		 });
	}	
}
