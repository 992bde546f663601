/// <summary>
/// Banner for the today-legend event. It takes the banner URL from the event when
/// TryGetTodayLegendary finds one, otherwise it leaves BannerUrl untouched. A touch asks the shop
/// to show today-legendary info.
/// </summary>
public class GachaEventBanner_TodayLegend : GachaEventBannerBase
{
    protected override void SetEventBannerUrl()
    {
        TodayLegentEvent ev;
        if (GamePlayer.Instance.EventComponent.TryGetTodayLegendary(EventId, out ev))
        {
            BannerUrl = ev.EventBanner;
        }
    }

    protected override void SetEventDictKey()
    {
        Banner_MainKey = EventBannerImageManager.EventBannerUrl_MainKey.Banner_TodayLegend;
    }

    public override void OnTouch()
    {
        MessagingSystem.Instance.TriggerMessage(new ShopShowTodayLegendaryMessage());
    }
}
