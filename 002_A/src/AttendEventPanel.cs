/*
 * Drives the attendance-event popup. On enable it sets the title, hides the day units, disables
 * the scale tween with the loading overlay shown, and requests the banner. When the banner reports
 * it has loaded, the panel waits until the end of the frame. It then either sends an attend
 * request and keeps the overlay up, or reveals everything at once. A later
 * AttendEventAttendMessage performs the same reveal, which re-enables the tween, hides the overlay
 * and shows the day units. Hiding resets the tween and triggers the main-scene popup message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AttendEventPanel : PanelBase
{
    [SerializeField] UILabel Title;
    [SerializeField] AttendEventBanner Banner;
    [SerializeField] GameObject ScaleTween;
    [SerializeField] GameObject DaysParent;

    List<UnitAttendEvent_Day> DayUnitList = new List<UnitAttendEvent_Day>();

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(AttendEventBannerLoadedMessage), HandleAttendEventBannerLoadedMessage);
        MessagingSystem.Instance.AttachListener(typeof(AttendEventAttendMessage), HandleAttendEventAttendMeesage);
    }


    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(AttendEventBannerLoadedMessage), HandleAttendEventBannerLoadedMessage);
            MessagingSystem.Instance.DetachListener(typeof(AttendEventAttendMessage), HandleAttendEventAttendMeesage);
        }
    }

    bool HandleAttendEventBannerLoadedMessage(BaseMessage msg)
    {
        StartCoroutine(OnBannerLoaded());
        return true;
    }

    bool HandleAttendEventAttendMeesage(BaseMessage msg)
    {
        ShowAll();
        return true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SetTitle();

        ShowDays(false);
        EnableTween(false);

        SetBanner();
    }

    void SetTitle()
    {
        Title.text = GamePlayer.Instance.EventComponent.GetAttendEventTitle();
    }

    void SetBanner()
    {
        var url = GamePlayer.Instance.EventComponent.GetAttendEventBannerUrl();
        if (Banner != null)
        {
            Banner.SetBanner(EventBannerImageManager.EventBannerUrl_MainKey.Banner_AttendEvent, string.Empty, url);
        }
    }

    public override void Hide()
    {
        base.Hide();
        ResetTween();
        MessagingSystem.Instance.TriggerMessage(new SceneMainPopupMessage());
    }

    void ResetTween()
    {
        NGUIService.ResetTweens(ScaleTween);
    }

    void EnableTween(bool bEnable)
    {
        // ShowNetLoading receives the inverse flag, so disabling the tween shows the loading
        // overlay and enabling it hides the overlay.
        SceneManager.Instance.ShowNetLoading(!bEnable, false, string.Empty);
        ScaleTween.GetComponent<UITweener>().enabled = bEnable;
    }

    IEnumerator OnBannerLoaded()
    {
        // Defers the attend-or-reveal decision until the frame that delivered the banner-loaded
        // message has finished.
        yield return new WaitForEndOfFrame();

        if (GamePlayer.Instance.EventComponent.NeedToAttend())
        {
            SendManager.SendAttendEvent_Attend();
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        }
        else
        {
            ShowAll();
        }
    }

    void ShowAll()
    {
        EnableTween(true);
        ShowDays(true);
    }

    void ShowDays(bool bShow)
    {
        DaysParent.SetActive(bShow);
    }
}
