/*
 * One day cell of the attendance calendar, keyed by AttendDay. On enable it shows the failed and
 * rewarded marks from the event component. If this day is the latest reward still awaiting a
 * check, it marks the event checked and plays the receive animation and sound after end-of-frame
 * waits.
 */
using UnityEngine;
using System.Collections;


public class UnitAttendEvent_Day : MonoBehaviour
{
    [SerializeField] GameObject Failed;
    [SerializeField] GameObject Rewarded;

    [SerializeField] GameObject AnimEffectRoot;
    [SerializeField] Animator RewardAnim;

    [SerializeField] string SoundName = string.Empty;

    public int AttendDay;

    void OnEnable()
    {
        AnimEffectRoot.SetActive(false);

        SetFailed();

        var bDecided = DecideToPlayReward();
        if (bDecided)
        {
            StartCoroutine(PlayRewardAnim());
            GamePlayer.Instance.EventComponent.SetAttendEventChecked();
        }

        // The rewarded mark is suppressed for the day being animated. Other days show it when they
        // are rewarded.
        SetRewarded(!bDecided);
    }

    void SetFailed()
    {
        if (Failed)
        {
            Failed.SetActive(GamePlayer.Instance.EventComponent.IsAttendFailed(AttendDay));
        }
    }

    void SetRewarded(bool bShow)
    {
        if (Rewarded)
        {
            Rewarded.SetActive(GamePlayer.Instance.EventComponent.IsAttendRewarded(AttendDay) && bShow);
        }
    }

    IEnumerator PlayRewardAnim()
    {
        // The effect root is enabled one frame before the animator flag is set. The sound plays
        // afterwards even if no Animator is assigned.
        yield return new WaitForEndOfFrame();

        AnimEffectRoot.SetActive(true);

        yield return new WaitForEndOfFrame();

        if (RewardAnim)
        {
            RewardAnim.SetBool("ShowReceiveAnimation", true);
        }

        // エフェクト音
        SoundEffectManager.Instance.PlayClip(SoundName, true);
    }

    bool DecideToPlayReward()
    {
        if (GamePlayer.Instance.EventComponent.NeedToCheckLatestReward())
        {
            return GamePlayer.Instance.EventComponent.GetAttendEventLatestRewardDay() == AttendDay;
        }

        return false;
    }

    public void OnTouch()
    {
    }
}
