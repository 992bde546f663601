/*
 * Reports one-time milestone events to Adjust. TrackEvent checks a PlayerPrefs flag named after
 * the event type and marks it. On first use it fills the static event-to-token table, and it sends
 * an AdjustEvent only when a non-empty token is mapped.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using com.adjust.sdk;

public class AdjustManager
{
    public AdjustManager()
    {

    }

    static Dictionary<AdjustEventType, string> AdjustEventToken = new Dictionary<AdjustEventType, string>();

    static void FillTokens()
    {
        AdjustEventToken.Add(AdjustEventType.Login, "ADJUST_LOGIN_EVENT_TOKEN");
        AdjustEventToken.Add(AdjustEventType.CreateNickName, "ADJUST_CREATE_NICKNAME_EVENT_TOKEN");
        AdjustEventToken.Add(AdjustEventType.StageComplete_1_1, "ADJUST_STAGE_1_1_EVENT_TOKEN");
        AdjustEventToken.Add(AdjustEventType.StageComplete_1_10, "ADJUST_STAGE_1_10_EVENT_TOKEN");
    }

    public static void TrackEvent(AdjustEventType eventType)
    {
        int cleared = PlayerPrefs.GetInt(eventType.ToString());
        if (cleared > 0)
        {
            return;
        }

        // The flag is stored before the token lookup, so an event type with no mapped token is
        // still marked and is never retried.
        PlayerPrefs.SetInt(eventType.ToString(), 1);

        string token = string.Empty;
        if (AdjustEventToken.Count <= 0)
            FillTokens();
        AdjustEventToken.TryGetValue(eventType, out token);

        if (string.IsNullOrEmpty(token) == false)
        {
            AdjustEvent adjustEvent = new AdjustEvent(token);
            Adjust.trackEvent(adjustEvent);
        }
    }
}
