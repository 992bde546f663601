/*
 * Shows the current quest as a small balloon with title, progress count and a completed marker,
 * and opens the quest popup when touched. It refreshes on enable and whenever a QuestUpdateMessage
 * arrives, and deactivates itself when there is no current quest or no table row for it. A
 * position tween is held off for one frame after enabling and then turned back on. The data comes
 * from GamePlayer's mission component and the mission CSV table.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Carries no data; receiving it is the signal to refresh the quest balloon.
/// </summary>
internal class QuestUpdateMessage : BaseMessage
{
    public QuestUpdateMessage()
    {
    }
}

public class QuestBalloonUI : MonoBehaviour
{
    [SerializeField]
    private UILabel QuestTitleLabel;

    [SerializeField]
    private UILabel QuestStatusLabel;

    [SerializeField]
    private GameObject IsCompleted;

    [SerializeField]
    private TweenPosition PosTween;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(QuestUpdateMessage), new MessageHandlerDelegate(this.HandleQuestUpdateMessage));
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in Awake.
            MessagingSystem.Instance.DetachListener(typeof(QuestUpdateMessage), new MessageHandlerDelegate(this.HandleQuestUpdateMessage));
        }
    }

    private bool HandleQuestUpdateMessage(BaseMessage msg)
    {
        QuestUpdateMessage questUpdateMessage = msg as QuestUpdateMessage;
        if (questUpdateMessage == null)
        {
            // Other message types return false, so only QuestUpdateMessage counts as handled here.
            return false;
        }
        this.Refresh();
        return true;
    }

    private void OnEnable()
    {
        // Refresh runs first and may deactivate this object when there is no current quest.
        this.Refresh();
        if (this.PosTween)
        {
            this.PosTween.enabled = false;
            // Checked after Refresh because a coroutine cannot be started on an inactive object.
            if (base.gameObject.activeSelf)
            {
                base.StartCoroutine(this.ShowTween());
            }
        }
    }

    private IEnumerator ShowTween()
    {
        // The tween stays disabled until the end of the current frame and is then enabled.
        yield return new WaitForEndOfFrame();
        this.PosTween.enabled = true;
        yield break;
    }

    public void Refresh()
    {
        MissionInfo currentQuest = GamePlayer.Instance.MissionComponent.GetCurrentQuest();
        MissionTable missionTable = MissionCSVRepository.Instance.Find(GamePlayer.Instance.MissionComponent.CurrentQuestId);
        if (currentQuest == null || missionTable == null)
        {
            // With no current quest or no table row, the whole balloon is hidden rather than
            // showing empty labels.
            base.gameObject.SetActive(false);
        }
        else
        {
            base.gameObject.SetActive(true);
            this.SetLabels(currentQuest, missionTable);
            this.SetIsComplete(currentQuest.IsCompleted);
        }
    }

    private void SetLabels(MissionInfo info, MissionTable table)
    {

		this.QuestTitleLabel.text = table.Title;
        int goalCount = table.GoalCount;
        int num;
        if (info.IsCompleted)
        {
            // A completed quest always shows the goal, whatever the stored count.
            num = goalCount;
        }
        else
        {
			num = info.Count;
        }
        int num2 = num;
        UILabel statusLabel = this.QuestStatusLabel;
        string format = "({0}/{1})";
        int shownCount;
        // The shown count is capped at the goal: goal 5 and count 7 give "(5/5)", while an
        // unfinished count of 3 gives "(3/5)".
        if (num2 > goalCount)
        {
            shownCount = goalCount;
        }
        else
        {
            shownCount = num2;
        }
        statusLabel.text = string.Format(format, shownCount, goalCount);
    }

    private void SetIsComplete(bool bIsCompleted)
    {
        // The completed marker is optional and skipped when not assigned.
        if (this.IsCompleted == null)
        {
            return;
        }
        this.IsCompleted.SetActive(bIsCompleted);
    }

    public void OnTouch()
    {
        SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);
		// The popup is shown from the callback, after SceneManager has provided the panel
		// instance.
		SceneManager.Instance.ShowPopup<PanelBase>(PopupType.QuestPopup, delegate(PanelBase popup)
        {
            popup.Show();
        }, false);
    }
}
