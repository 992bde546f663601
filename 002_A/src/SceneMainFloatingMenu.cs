/*
 * Drives one floating menu button on the main scene. On wake it decides whether the button is
 * shown, runs a chain of unlock checks, tints its label and pushes a matching state to an
 * Animator. A touch repeats the same checks and then either requests a delayed scene change with a
 * sound, or plays a refusal sound and shows a popup built from the error message id and argument
 * of the failed check. Subclasses override CheckForbiddenPassed and InitMenuState to add
 * conditions or to choose a Progress state, so both paths pick up their extra rules. The animation
 * coroutine waits until SetMenuAnimator supplies an Animator.
 */
using System.Collections;
using Assets.GameClient.Script.Base;
using DG.Tweening;
using UnityEngine;

public class SceneMainFloatingMenu : MonoBehaviour
{
    public bool HideMenu;
    [SerializeField] private GameObject WidgetParent;
    [SerializeField] private GameObject IsForbidden;

    [SerializeField] private bool CheckDevelopmentBuild;
    [SerializeField] private bool IsDevFeature;
    [SerializeField] private float SceneChangeDelay;

    [SerializeField] private UILabel MenuNameLabel;
    private Color32 ForbiddenColor = new Color32(255, 255, 255, 127);
    private Color32 OpenColor = new Color32(255, 255, 255, 255);
    [SerializeField] private bool CheckTutorial = true;
    [SerializeField] private string CheckTutorialString = string.Empty;
    [SerializeField] private string JoinRankText = string.Empty;
    [SerializeField] private string CheckMetaActiveString = string.Empty;

    [SerializeField] private string TargetSceneName = string.Empty;
    [SerializeField] private string SoundName = string.Empty;

    private Animator MenuAnimator;

    private MenuStatus _State;
    private MenuStatus _PrevStatus;

    public enum MenuStatus
    {
        Disabled = 0,
        Normal,
        Progress,
        Touch
    }

    public MenuStatus State
    {
        get { return this._State; }
        // Each assignment, even of the same value, records the previous state. Only while the
        // object is active in the hierarchy does it start the coroutine, using the enum name such
        // as "Progress" as the Animator parameter name.
        set
        {
            this._PrevStatus = this._State;
            this._State = value;

            // AnimatorController SetTrigger
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(this.SetAnimationTrigger(value.ToString()));
        }
    }

    private void Awake()
    {
        this.Init();
    }

    protected virtual void Init()
    {
        if (this.CheckDevelopmentBuild)
        {
            this.HideMenu = true;

            if (this.WidgetParent)
                this.WidgetParent.SetActive(false);
        }
        else
        {
            this.HideMenu = false;

            if (this.WidgetParent)
                this.WidgetParent.SetActive(true);
        }

        this.InitMenuState();
    }

    public virtual bool InitMenuState()
    {
        // Deactivating first means the State assignment below starts no animation when a
        // development build hides the menu.
        this.gameObject.SetActive(!this.HideMenu);

        int errorMessageId;
        string strArg;
        bool isForbiddenPassed = this.CheckForbiddenPassed(out errorMessageId, out strArg);

        // The overlay is switched off whatever the result, so a locked menu is shown only by the
        // half-transparent label and the Disabled state.
        if (this.IsForbidden)
            this.IsForbidden.SetActive(false);

        this.SetLabelColor(isForbiddenPassed);
        this.State = isForbiddenPassed ? MenuStatus.Normal : MenuStatus.Disabled;

        return isForbiddenPassed;
    }

    /// <summary>
    /// Checks run in order and the first failure sets the message: tutorial or meta unlock, then
    /// rank, then the dev-feature rule. On success the id stays 0 and strArg stays empty.
    /// </summary>
    protected virtual bool CheckForbiddenPassed(out int errorMessageId, out string strArg)
    {
        errorMessageId = 0;
        strArg = string.Empty;

        if ((this.CheckTutorialSuccess() == false) || (this.CheckMetaActive() == false))
        {
            errorMessageId = 10601; // 아직 기능이 개방되지 않았습니다.
            return false;
        }

        int rankLimit;

        if (this.CheckRankSuccess(out rankLimit) == false)
        {
            errorMessageId = 10602; // 기능을 이용하기 위해서는 랭크 x 이상이어야 합니다.
            strArg = rankLimit.ToString();
            return false;
        }

        if (this.CheckDevelopmentBuild && this.IsDevFeature)
        {
            errorMessageId = 10604; // 인게임 버전에서는 지원하지 않는 기능입니다.
            return false;
        }

        return true;
    }

    private bool CheckTutorialSuccess()
    {
        if (this.CheckTutorial)
        {
            if (TutorialManager.Instance.IsTutorialCompleted())
                return true;

            if (string.IsNullOrEmpty(this.CheckTutorialString) == false)
            {
                // Example: with CheckTutorialString "5", the check passes once the current
                // tutorial id is 6 or more. A string that does not parse becomes 0.
                int checkTutorialValue = (int.TryParse(this.CheckTutorialString, out int tutorialValue) ? tutorialValue : 0);
                return (checkTutorialValue < TutorialManager.Instance.GetCurrentTutorialId());
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    private bool CheckMetaActive()
    {
        // Finishing the whole tutorial also satisfies the meta check, and an empty key skips the
        // check.
        if (string.IsNullOrEmpty(this.CheckMetaActiveString) == false)
            return (TutorialManager.Instance.IsTutorialCompleted() || TutorialManager.Instance.IsMetaActive(this.CheckMetaActiveString));

        else
            return true;
    }

    private bool CheckRankSuccess(out int rankLimit)
    {
        rankLimit = 0;

        if (string.IsNullOrEmpty(this.JoinRankText))
            return true;

        // Example: JoinRankText "10" with PlayerRank 8 fails and returns 10, which OnTouch passes
        // to the popup as strArg.
        rankLimit = (int.TryParse(this.JoinRankText, out int rankValue) ? rankValue : 0);
        return (GamePlayer.Instance.PlayerRank >= rankLimit);
    }

    public virtual void OnTouch()
    {
        int errorMessageId;
        string strArg;
        bool isForbiddenPassed = this.CheckForbiddenPassed(out errorMessageId, out strArg);

        if (isForbiddenPassed)
        {
            if (string.IsNullOrEmpty(this.TargetSceneName) == false)
            {
                // Clears the selected area and stage to -1, and only when entering this one scene.
                if (this.TargetSceneName.Equals("SceneExploreBook"))
                {
                    GamePlayer.Instance.selectedArea = -1;
                    GamePlayer.Instance.selectedStage = -1;
                }

                this.State = MenuStatus.Touch;
                MessagingSystem.Instance.TriggerMessage(new ChangeSceneMessage(this.TargetSceneName, this.SceneChangeDelay));
                SoundEffectManager.Instance.PlayClip(this.SoundName, true);
            }
            else
            {
                DebugTools.LogError("No Target Scene Name : " + this.gameObject.name);
            }
        }
        else
        {
            SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute", true);
            SceneManager.Instance.ShowConfirmPopup(errorMessageId, strArg, string.Empty);
        }
    }

    private void SetLabelColor(bool bOpen)
    {
        if (this.MenuNameLabel)
            this.MenuNameLabel.color = (bOpen) ? this.OpenColor : this.ForbiddenColor;
    }

    public void SetMenuAnimator(Animator anim)
    {
        this.MenuAnimator = anim;
    }

    private IEnumerator SetAnimationTrigger(string strTriggerName)
    {
        // Polls once per frame until SetMenuAnimator supplies an Animator. Unity stops the
        // coroutine if the object is deactivated.
        while (null == this.MenuAnimator)
            yield return null;

        if (this.MenuAnimator)
        {
            // The new state name is set as a bool, then the other three state names are reset as
            // triggers, which clears any trigger left pending by earlier changes.
            this.MenuAnimator.SetBool(strTriggerName, true);
            for (int i = (int)MenuStatus.Disabled; i <= (int)MenuStatus.Touch; ++i)
            {
                MenuStatus eMenuStatus = (MenuStatus)i;
                string strAnimVariableName = eMenuStatus.ToString();
                if (strTriggerName.Equals(strAnimVariableName))
                    continue;

                this.MenuAnimator.ResetTrigger(strAnimVariableName);
            }
        }
    }

    private IEnumerator SetStateBeforeTouch()
    {
        // After 0.1 seconds it restores the state recorded before the last assignment, which
        // replays that state's animation.
        yield return new WaitForSeconds(0.1f);
        this.State = this._PrevStatus;
    }
}
