/*
 * Asks the player to type a confirmation word before the account is unregistered. Each time the
 * popup is enabled, SetTexts fills the title, the instruction and the shown word from the text
 * looked up by WordIndex, and clears the input. OnSubmit compares the typed text with that same
 * lookup.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class AccountUnregisterPopup : PanelBase
{
    [SerializeField]
    private UILabel Title;
    [SerializeField]
    private UILabel Instruction;
    [SerializeField]
    private UILabel UnregisterWord;
    [SerializeField]
    private UIInput Input;
    
    private int WordIndex = 100500;

    protected override void OnEnable()
    {
        base.OnEnable();
        SetTexts();
    }

    private void SetTexts()
    {
        string word = GameData.UITextRepository.Instance.GetText(WordIndex);
        Title.text = word;
        Instruction.text = string.Format(GameData.UITextRepository.Instance.GetText(100501), word);
        UnregisterWord.text = word;
        Input.value = string.Empty;
    }

    public void OnSubmit()
    {
        if (Input)
        {
            string value = Input.value;
            // The comparison is exact and case-sensitive, so any extra space or different letter
            // case shows the error popup instead.
            if (value.Equals(GameData.UITextRepository.Instance.GetText(WordIndex)))
            {
                NPAManager.Instance.UnregisterService();
                Hide();
            }
            else
            {
                // 문자가 올바르지 않습니다.
                SceneManager.Instance.ShowConfirmPopup(26001);
            }
        }
    }
}
