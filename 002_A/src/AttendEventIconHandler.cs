/*
 * Keeps the attendance-event icon visible only while the event runs and its last attendance reward
 * has not been collected. The check runs again on enable and on every user-info change message.
 * After each check, the parent grid, if there is one, is repositioned so sibling icons close any
 * gap left by a hidden icon.
 */
using UnityEngine;


public class AttendEventIconHandler : MonoBehaviour
{
    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
    }

    void OnDestroy()
    {
        // The messaging singleton may already be gone during teardown, so detaching is skipped in
        // that case.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
        }
    }

    bool HandleUserInfoChangedMessage(BaseMessage msg)
    {
        SetIcon();
        return true;
    }

    void OnEnable()
    {
        SetIcon();
    }

    void SetIcon()
    {
        gameObject.SetActive(DicideToShow());
        if (gameObject.transform.parent != null)
        {
            var grid = gameObject.transform.parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }
    }

    bool DicideToShow()
    {
        if (GamePlayer.Instance.EventComponent.IsOnAttendEvent())
        {
            return !GamePlayer.Instance.EventComponent.IsLastAttendRewarded();
        }
        else
        {
            return false;
        }
    }
}
