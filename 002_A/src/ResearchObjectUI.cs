/*
 * Base class for the tappable research objects in the lab scene, each bound to one ResearchType
 * set in the inspector. A touch plays the touch trigger and sound. After LevelUpPanelDelay seconds
 * it broadcasts a ResearchShowLevelUpMessage for its type. The upgrade animation is driven by
 * PlayResearchLevelUpAnimationMessage, which every instance hears but only the matching type acts
 * on. Animator triggers go through the SceneResearchBackground given by SetBackground, and are
 * dropped when none is set. Subclasses extend Awake, OnDestroy, touch and refresh handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ResearchLevelUpMessage : BaseMessage
{
    public ResearchLevelUpMessage() { }
}

/// <summary>
/// Carries the type so that only the matching object plays its upgrade animation.
/// </summary>
internal class PlayResearchLevelUpAnimationMessage : BaseMessage
{
    public PlayResearchLevelUpAnimationMessage(GamePlayerResearchLab.ResearchType type)
    {
        Type = type;
    }

    public GamePlayerResearchLab.ResearchType Type { get; set; }
}

public class ResearchObjectUI : MonoBehaviour
{
    [SerializeField]
    private GamePlayerResearchLab.ResearchType Type;

    [SerializeField]
    private UILabel LevelLabel;

    public SceneResearchBackground Background;

    [SerializeField]
    private GameObject Upgradable;

    [SerializeField]
    private string SoundName = string.Empty;
    private string TouchTriggerString = "touch";

    [SerializeField]
    private string UpgradeSoundName = string.Empty;
    private string UpgradeTriggerString = "upgrade";

    /// <summary>
    /// Seconds between the touch and the panel message, during which the touch animation and sound
    /// already run.
    /// </summary>
    [SerializeField]
    private float LevelUpPanelDelay = 0.7f;

    protected virtual void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(PlayResearchLevelUpAnimationMessage), HandlePlayResearchLevelUpAnimationMessage);
    }

    protected virtual void OnDestroy()
    {
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(PlayResearchLevelUpAnimationMessage), HandlePlayResearchLevelUpAnimationMessage);
        }
    }

    private bool HandlePlayResearchLevelUpAnimationMessage(BaseMessage msg)
    {
        PlayResearchLevelUpAnimationMessage playMessage = msg as PlayResearchLevelUpAnimationMessage;
        // Returning false for other types reports the message as not handled by this instance.
        if (playMessage != null && playMessage.Type == Type)
        {
            SetAnimatorTrigger(UpgradeTriggerString);
            SoundEffectManager.Instance.PlayClip(UpgradeSoundName, true);
            return true;
        }

        return false;
    }

    // Use this for initialization
    void Start()
    {
        // Missing references are filled before the first refresh, so RefreshUpgradable can use a
        // marker found by path.
        CheckSerializedField();
        RefreshUpgradable();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void CheckSerializedField()
    {
        if (LevelLabel == null)
        {
            // Fallbacks search under the parent by path: "Lv" for the level label and
            // "brush/upgrade" for the upgrade marker.
            Transform childObj = this.transform.parent.FindChild("Lv");
            if (childObj != null)
            {
                LevelLabel = childObj.GetComponent<UILabel>();
            }
        }

        if (Upgradable == null)
        {
            Transform upgradableObj = this.transform.parent.FindChild("brush/upgrade");
            if (upgradableObj != null)
            {
                Upgradable = upgradableObj.gameObject;
            }
        }

        UIEventTrigger eventTrigger = this.GetComponent<UIEventTrigger>();
        // The click delegate is added only when the trigger has no handlers, so handlers wired in
        // the inspector are not doubled.
        if (eventTrigger != null && eventTrigger.onClick.Count < 1)
        {
            // Bound by name; reflection still dispatches virtually, so a subclass override is what
            // runs on click.
            eventTrigger.onClick.Add(new EventDelegate(this, "OnTouchObejctUI"));
        }
    }

    public void SetBackground(SceneResearchBackground back)
    {
        Background = back;
    }

    public virtual void OnTouchObejctUI()
    {
        SetAnimatorTrigger(TouchTriggerString);
        SoundEffectManager.Instance.PlayClip(SoundName, true);

        // Unity stops the coroutine if this object is deactivated before the delay ends, and then
        // no panel message is sent.
        StartCoroutine(ShowResearchLevelUpPanel());
    }

    public void SetAnimatorTrigger(string trigger)
    {
        if (Background)
        {
            Background.SetControllerTriger(Type, trigger);
        }
    }

    IEnumerator ShowResearchLevelUpPanel()
    {
        yield return new WaitForSeconds(LevelUpPanelDelay);

        MessagingSystem.Instance.TriggerMessage(new ResearchShowLevelUpMessage(Type));

        yield return true;
    }

    public void RefreshResearchLevel()
    {
        if (LevelLabel == null) { return; }
        // The none type has no level, so the label keeps its current text.
        if (Type == GamePlayerResearchLab.ResearchType.none) { return; }

        int currentLevel = GamePlayer.Instance.ResearchLabComponent.GetResearchLevel(Type);
        LevelLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(23000), currentLevel);
    }

    public virtual void RefreshUpgradable()
    {
        if (Upgradable == null) { return; }

        if (Type == GamePlayerResearchLab.ResearchType.none)
        {
            Upgradable.SetActive(false);
        }
        else
        {
            Upgradable.SetActive(GamePlayer.Instance.ResearchLabComponent.CanLevelUp(Type, false));
        }
    }

}
