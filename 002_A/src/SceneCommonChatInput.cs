using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneCommonChatInput : MonoBehaviour
{
    [SerializeField] private UIInput mInput;
    [SerializeField] private SceneCommonChat Chat;
    
    private void Start()
    {
        mInput.label.maxLineCount = 1; // this one, and the setting in Unity editor. otherwise, it will replace newline into space
    }

    public void OnSubmit()
    {
        if (mInput != null && Chat != null)
        {
            // Symbol markup is stripped so the player cannot inject NGUI formatting codes.
            string text = NGUIText.StripSymbols(mInput.value);
            IrcChatManager.Instance.SendUserChatMessage(Chat.ChatType, text);

            mInput.value = string.Empty;
            mInput.isSelected = false;
        }
    }
}
