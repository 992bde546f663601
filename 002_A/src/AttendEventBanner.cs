/*
 * Broadcasts an attendance-banner-loaded message whenever a banner image message arrives, then
 * defers to the base handling.
 */
using UnityEngine;


public class AttendEventBanner : EventBannerTexture
{
    protected override bool HandleEventBannerImageMessage(BaseMessage msg)
    {
        MessagingSystem.Instance.TriggerMessage(new AttendEventBannerLoadedMessage());
        return base.HandleEventBannerImageMessage(msg);
    }
}
