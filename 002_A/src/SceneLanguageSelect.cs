/*
 * Language picker popup driven by one click handler. MsgClicked reads the name of the touched
 * object. The close button hides the popup. Each language button, when its code differs from the
 * stored option_language, sets the locale suffix, saves the code to PlayerPrefs and shows a
 * confirm popup whose callback logs the player out.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneLanguageSelect : PanelBase 
{
    private void ClosePopup()
    {
        this.Hide();
    }

    public void MsgClicked()
    {
        // Nothing happens when no object is under the current touch.
        if (UICamera.currentTouch.current == null)
        {
            return;
        }

        string name = UICamera.currentTouch.current.name;
        if (name == "Button_Close")
        {
            ClosePopup();
        }
        else if (name == "Btn_Korean")
        {
            string language = PlayerPrefs.GetString("option_language");
            // Picking the language that is already saved does nothing: no locale change, no popup
            // and no logout.
            if (!language.Equals("KR"))
            {
                DSLocaleManager.Instance.SetLocaleSuffix("KR");
                PlayerPrefs.SetString("option_language", "KR");
                SceneManager.Instance.ShowConfirmPopup("언어 변경", "언어를 변경하셨습니다.\n게임을 다시 시작해 주세요.", new EventDelegate(OnLanguageChanged));
            }
        }
        else if (name == "Btn_English")
        {
            string language = PlayerPrefs.GetString("option_language");
            if (!language.Equals("EN"))
            {
                DSLocaleManager.Instance.SetLocaleSuffix("EN");
                PlayerPrefs.SetString("option_language", "EN");
                SceneManager.Instance.ShowConfirmPopup("언어 변경", "언어를 변경하셨습니다.\n게임을 다시 시작해 주세요.", new EventDelegate(OnLanguageChanged));
            }
        }
        else if (name == "Btn_Chinese")
        {
            string language = PlayerPrefs.GetString("option_language");
            if (!language.Equals("CN"))
            {
                DSLocaleManager.Instance.SetLocaleSuffix("CN");
                PlayerPrefs.SetString("option_language", "CN");
                SceneManager.Instance.ShowConfirmPopup("언어 변경", "언어를 변경하셨습니다.\n게임을 다시 시작해 주세요.", new EventDelegate(OnLanguageChanged));
            }
        }
    }

    public void OnLanguageChanged()
    {
        // Logging out after the confirm is how the new locale suffix reaches the rest of the game,
        // as the popup asks for a restart.
        LoginService.LogoutGame();
    }
}
