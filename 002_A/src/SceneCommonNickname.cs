/*
 * Collects a nickname from an NGUI input, checks its length, asks for confirmation and sends a
 * signup request, with Nickname as the state shared by every step. Start fills the label with a
 * default text and the input's placeholder, and OnSubmit or a click on ButtonEnter copies the
 * typed name into Nickname. CheckNicknameLength then rejects names shorter than 2 or longer than
 * 12 text elements with a popup; otherwise an OK/Cancel popup calls ConfirmNickname, which sends
 * the signup and shows a network loading indicator. The reply arrives as a SignupNameMessage. When
 * the name is set, it is stored on the player, ParentUI is hidden, and after the fade and
 * CloseDelay the object triggers AdvanceDelayedStepMessage and deactivates itself.
 */
using System.Collections;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SceneCommonNickname : MonoBehaviour
{
    public UILabel nicknameLabel;

    [SerializeField]
    TweenAlpha MasterAlphaTween;

    [SerializeField]
    GameObject ParentUI;

    [SerializeField]
    float CloseDelay;

    public string Nickname { get; set; }

    private void Awake()
    {
        // The listener is attached in Awake and removed in OnDestroy, so replies are still handled
        // while the object is inactive.
        MessagingSystem.Instance.AttachListener(typeof(SignupNameMessage), HandleSignupNameMessage);
    }

    private void OnDestroy()
    {
        // The detach is skipped when the messaging singleton is no longer alive, as can happen
        // during shutdown.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SignupNameMessage), HandleSignupNameMessage);
        }
    }

    private void Start()
    {
        // Both the starting nickname and the placeholder come from the UI text repository, so they
        // follow the text data rather than the code.
        Nickname = GameData.UITextRepository.Instance.GetText(10050);
        if( nicknameLabel )
        {
            nicknameLabel.text = Nickname;
            nicknameLabel.gameObject.GetComponent<UIInput>().defaultText = GameData.UITextRepository.Instance.GetText(10051);
        }
        if (ParentUI)
        {
            ParentUI.SetActive(true);
        }
    }

    /// <summary>
    /// After the first activation, this puts the current Nickname back into both the label and the
    /// input value. On the first enable it runs before Start, so Nickname has not been set yet.
    /// </summary>
    private void OnEnable()
    {
        if (nicknameLabel)
        {
            nicknameLabel.text = Nickname;
            nicknameLabel.GetComponent<UIInput>().value = Nickname;
        }
    }
    public void OnSubmit()
    {
        if (nicknameLabel)
        {
            Nickname = nicknameLabel.text;
            if (CheckNicknameLength())
            {
                SceneManager.Instance.ShowOkCancelPopup(12010, Nickname, null, new EventDelegate(ConfirmNickname), null, null, CurrencyType.CURRENCY_NONE, 0, null);
            }
        }
    }
    private bool CheckNicknameLength()
    {
        // Counting text elements rather than chars makes a surrogate pair or a combined character
        // count as one. For example, a 2-element name passes, and a 13-element name triggers the
        // second popup.
        int length = new System.Globalization.StringInfo(Nickname).LengthInTextElements;
        if (length < 2)
        {
            SceneManager.Instance.ShowConfirmPopup(12011, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
            return false;
        }
        else if (length > 12)
        {
            SceneManager.Instance.ShowConfirmPopup(12012, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Only a touch on the object named ButtonEnter reacts. It reads UIInput.value, while OnSubmit
    /// reads the label text.
    /// </summary>
    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null)
            return;
        string buttonName = UICamera.currentTouch.current.name;


        if (buttonName == "ButtonEnter" && nicknameLabel)
        {
            Nickname = nicknameLabel.GetComponent<UIInput>().value;

            if (CheckNicknameLength())
            {
                SceneManager.Instance.ShowOkCancelPopup(12010, Nickname, null, new EventDelegate(ConfirmNickname), null, null, CurrencyType.CURRENCY_NONE, 0, null);
            }
        }
    }
    public void ConfirmNickname()
    {
        // This sends the Nickname that passed the length check. The outcome comes back
        // asynchronously through HandleSignupNameMessage.
        SendManager.SendAuthSignup(Nickname, NPAManager.Instance.qwNPSN, NPAManager.Instance.strNPToken);
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

        TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.NickNameComplete);
        AdjustManager.TrackEvent(AdjustEventType.CreateNickName);
    }
    private bool HandleSignupNameMessage(BaseMessage msg)
    {
        SignupNameMessage signupNameMsg = msg as SignupNameMessage;
        if (signupNameMsg != null)
        {
            // A reply with IsNameSet false changes nothing, so the panel stays open for another
            // try. The handler returns true in either case.
            if (signupNameMsg.IsNameSet)
            {
                GamePlayer.Instance.PlayerName = Nickname;
                if (ParentUI)
                {
                    ParentUI.SetActive(false);
                }
                if (MasterAlphaTween)
                {
                    MasterAlphaTween.PlayForward();
                }
                else
                {
                    // Without a tween, the close sequence is started directly so the tutorial
                    // still advances.
                    OnTweenEnd();
                }
            }
        }
        return true;
    }

    IEnumerator DelayOnTweenEnd()
    {
        yield return new WaitForSeconds(CloseDelay);

        // The message is triggered before SetActive(false), because deactivating this object stops
        // its coroutines.
        MessagingSystem.Instance.TriggerMessage(new AdvanceDelayedStepMessage());
        gameObject.SetActive(false);
    }

    public void OnTweenEnd()
    {
        StartCoroutine(DelayOnTweenEnd());
    }
}
