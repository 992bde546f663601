/// <summary>
/// Banner for a gacha festival event. It looks up the festival by EventId to get the banner URL and
/// a sub-key from its hero type, and falls back to empty strings when no festival matches.
/// </summary>
public class GachaEventBanner_GachaFestival : GachaEventBannerBase
{
    protected override void SetEventBannerUrl()
    {
        var ev = GamePlayer.Instance.EventComponent.GetGachaFestivalEvent(EventId);
        BannerUrl = (ev == null) ? string.Empty : ev.EventBanner;
    }

    protected override void SetEventDictKey()
    {
        var ev = GamePlayer.Instance.EventComponent.GetGachaFestivalEvent(EventId);

        Banner_MainKey = EventBannerImageManager.EventBannerUrl_MainKey.Banner_GachaFestival;
        Banner_SubKey =  (ev == null) ? string.Empty : ev.HeroType.ToString();
    }
}
