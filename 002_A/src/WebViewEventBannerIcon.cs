/*
 * Shows one web-view event in a banner grid, with the event title beside it. The event appears as
 * a downloaded banner texture or, when it has no banner, as an atlas icon. SetWebViewEventId must
 * run first, because it stores the id, sets the banner keys from it and builds the icon and label.
 * A click opens the event's web page while the event is still on. Otherwise it shows an ended
 * popup, hides the icon and repositions the parent UIGrid.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;



public class WebViewEventBannerIcon : EventBannerTexture
{
    [SerializeField] private UISprite IconSprite;
    [SerializeField] private UILabel EventLabel;

    protected int EventId;

    public void SetWebViewEventId(int idEvent)
    {
        this.EventId = idEvent;
        this.Banner_MainKey = EventBannerImageManager.EventBannerUrl_MainKey.WebView;
        this.Banner_SubKey = idEvent.ToString();

        this.SetIcon();
        this.SetLabel();
    }

    private void SetIcon()
    {
        WebViewEvent webViewEvent;

        if (GamePlayer.Instance.EventComponent.TryGetWebViewEvent(EventId, out webViewEvent))
        {
            // Exactly one of the banner or the icon is rendered and clickable. The other has its
            // renderer and collider turned off, so clicks reach only the visible one.
            if (string.IsNullOrEmpty(webViewEvent.EventBanner) == false)
            {
                this.Banner.enabled = true;
                this.Banner.GetComponent<Collider>().enabled = true;

                this.IconSprite.enabled = false;
                this.IconSprite.GetComponent<Collider>().enabled = false;

                this.SetBanner(this.Banner_MainKey, this.Banner_SubKey, webViewEvent.EventBanner);
            }
            else
            {
                this.Banner.enabled = false;
                this.Banner.GetComponent<Collider>().enabled = false;

                this.IconSprite.enabled = true;
                this.IconSprite.GetComponent<Collider>().enabled = true;

                NGUIService.SetUISprite("NewGameUI", webViewEvent.IconName, this.IconSprite, true);
            }

            this.gameObject.SetActive(true);
        }
        else
        {
            // An id with no web-view event hides the whole icon.
            this.gameObject.SetActive(false);
        }
    }

    private void SetLabel()
    {
        EventTask eTask = GamePlayer.Instance.EventComponent.TryGetEvent(this.EventId);
        this.EventLabel.text = (eTask != null) ? eTask.Title : string.Empty;
    }

    public void OnClickIcon()
    {
        EventTask eTask = GamePlayer.Instance.EventComponent.TryGetEvent(this.EventId);
        WebViewEvent webViewEvent;

        if (eTask != null && eTask.IsEventOn() && GamePlayer.Instance.EventComponent.TryGetWebViewEvent(EventId, out webViewEvent))
        {
            // Replaces the two-character sequence backslash-n in the title with a space before
            // passing the title to the web view.
            string title = eTask.Title.Replace("\\n", " ");
            NPAManager.Instance.ShowWebView(title, webViewEvent.WebUrl, true);
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(22004, string.Empty, string.Empty); // 이벤트 종료
            this.gameObject.SetActive(false);
            // Requires the parent to carry a UIGrid, which closes the gap left by the hidden icon.
            this.transform.parent.GetComponent<UIGrid>().Reposition();
        }
    }
}
