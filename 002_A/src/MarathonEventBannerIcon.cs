/*
 * An event-list icon for one marathon event. Init stores the event id and banner keys, then shows
 * either a downloaded banner or a fallback sprite, along with the event title. It hides itself
 * when no such marathon event exists. A click opens the marathon shop while the event is running;
 * otherwise it reports that the event has ended and removes the icon from its grid.
 */
using UnityEngine;

public class MarathonEventBannerIcon : EventBannerTexture
{    
    [SerializeField]
    private UISprite IconSprite;

    [SerializeField]
    private UILabel EventLabel;


    protected int EventId;

    public void Init(int idEvent)
    {
        EventId = idEvent;

        // The main and sub keys passed to SetBanner pick the banner image by the marathon category
        // and this event's id.
        Banner_MainKey = EventBannerImageManager.EventBannerUrl_MainKey.Marathon;
        Banner_SubKey = idEvent.ToString();

        SetIcon();
        SetLabel();
    }

    private void SetIcon()
    {
        MarathonEvent marathonEvent;
        if (GamePlayer.Instance.EventComponent.TryGetMarathonEvent(EventId, out marathonEvent))
        {
            // An empty banner address shows the sprite icon instead of a banner texture.
            if (string.IsNullOrEmpty(marathonEvent.EventBanner) == false)
            {
                Banner.enabled = true;
                IconSprite.gameObject.SetActive(false);

                SetBanner(Banner_MainKey, Banner_SubKey, marathonEvent.EventBanner);
            }
            else
            {
                Banner.enabled = false;
                IconSprite.gameObject.SetActive(true);
            }

            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void SetLabel()
    {
        var eventTask = GamePlayer.Instance.EventComponent.TryGetEvent(EventId);
        EventLabel.text = (eventTask != null) ? eventTask.Title : string.Empty;
    }

    public void OnClickIcon()
    {
        var eventTask = GamePlayer.Instance.EventComponent.TryGetEvent(EventId);

        MarathonEvent marathonEvent;
        // The shop opens only when the event exists, is on, and still has marathon data; anything
        // else counts as ended.
        if (eventTask != null && eventTask.IsEventOn() && GamePlayer.Instance.EventComponent.TryGetMarathonEvent(EventId, out marathonEvent))
        {
            SceneManager.Instance.ShowPopup<MarathonEventShopUI>(
                PopupType.MarathonEventShopPopup,
                (popup) =>
                    {
                        popup.Init();
                        popup.Show();
                    });
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(
                (int)TextKey.COMMON_SUB_EVENT_END, 
                string.Empty, 
                string.Empty,
                null);

            this.gameObject.SetActive(false);
            // Repositioning the parent UIGrid closes the gap left by this icon, so the parent must
            // carry a UIGrid.
            this.transform.parent.GetComponent<UIGrid>().Reposition();
        }
    }
}
