using System;

namespace com.adjust.sdk
{
    /// <summary>
    /// getGoogleAdId hands its id to a callback rather than returning it, so callers cannot read
    /// the id synchronously.
    /// </summary>
    public interface IAdjust
    {
        //Lifecycle methods
        bool isEnabled();
        void onPause();
        void onResume();
        void setEnabled(bool enabled);
        void setOfflineMode(bool enabled);

        // Event - Revenue - Session tracking methods
        void start(AdjustConfig adjustConfig);
        void trackEvent(AdjustEvent adjustEvent);

        // Deeplink methods
        void setDeviceToken(String deviceToken);

        // Getter methods
        String getIdfa();
        void setReferrer(String referrer);

        // Android specific methods
        void getGoogleAdId(Action<String> onDeviceIdsRead);
    }
}
