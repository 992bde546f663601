/*
 * Base class for gacha event banners. SetEventId records the event id, writes the event's local
 * start and end times into the time label, then hands off to the inherited banner setup.
 * Subclasses override the URL and key hooks.
 */
using UnityEngine;


public class GachaEventBannerBase : EventBannerTexture
{
    [SerializeField] private UILabel EventTime;

    protected int EventId;

    public virtual void SetEventId(int eventId)
    {
        // EventId has to be stored first, because SetEventTime and the subclasses' URL and key
        // overrides all read it.
        EventId = eventId;
        SetEventTime();
        base.SetBanner();
    }

    private void SetEventTime()
    {
        EventTask task = GamePlayer.Instance.EventComponent.TryGetEvent(EventId);

        // Both ends use the date format from text 22112 in the locale manager's culture, joined as
        // "start - end".
        string time = string.Format("{0} - {1}", task.StartLocalTime.ToString(GameData.UITextRepository.Instance.GetText(22112), DSLocaleManager.Instance.GetCultureInfo())
                                               , task.EndLocalTime.ToString(GameData.UITextRepository.Instance.GetText(22112), DSLocaleManager.Instance.GetCultureInfo()));

        EventTime.text = string.Format(GameData.UITextRepository.Instance.GetText(22111), time);
    }

    public virtual void OnTouch() { }
}
