/*
 * Keeps a server clock as the local clock minus an offset, and counts played time. SyncServerTime
 * sets the offset from a Unix timestamp, and SyncPlayedTime raises the total from a server value.
 * OnUpdate, driven by the update loop, resets today's time and broadcasts DayChangedMessage when
 * the server-time day differs from the previous update. It adds played time while the state is
 * Playing, which OnApplicationPause switches to and from Paused.
 */
using VALMEBEX.GameLogic.Services;
using System;
using UnityEngine;

public class PlayerTimeComponent : UpdateableMonoBehaviour
{
    public DateTime ServerTime
    {
        get { return DateTime.Now.ToLocalTime() - diffLocalToServerTime; }
    }

    public int ServerTimeStamp
    {
        get
        {
            double timeStamp = (ServerTime.ToUniversalTime() - TimeService.UnixEpoch).TotalSeconds;
            return (int)timeStamp;
        }
    }

    public TimeSpan TotalPlayedTime { get; private set; }

    public TimeSpan TodayPlayedTime { get; private set; }

    private enum PlayerState
    {
        None,
        Playing,
        Paused,
        Logout
    }
    private PlayerState playerState;

    private DateTime lastUpdateTime;

    private static readonly TimeSpan second = new TimeSpan(0, 0, 1);

    private TimeSpan diffLocalToServerTime;

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (playerState == PlayerState.Playing)
            {
                playerState = PlayerState.Paused;
            }
        }
        else if (playerState == PlayerState.Paused)
        {
            playerState = PlayerState.Playing;
        }
    }

    protected override void Initialize()
    {
        diffLocalToServerTime = TimeSpan.Zero;
    }

    public void SyncServerTime(int serverTimeStamp)
    {
        DateTime serverTime = serverTimeStamp.UnixTimeStampToLocalTime();
        // Example: a local time of 12:00:10 and a server time of 12:00:00 give an offset of 10 s,
        // so ServerTime subtracts 10 s from the local clock.
        diffLocalToServerTime = DateTime.Now.ToLocalTime() - serverTime;
    }

    public void SyncPlayedTime(int timeStamp)
    {
        // Only raises the total, so a smaller server value never rolls it back.
        if (timeStamp >= TotalPlayedTime.TotalSeconds)
        {
            TotalPlayedTime = new TimeSpan(0, 0, timeStamp);
        }
    }

    public override void OnUpdate(float dt)
    {
        if (lastUpdateTime.Day != ServerTime.Day)
        {
            TodayPlayedTime = TimeSpan.Zero;
            MessagingSystem.Instance.TriggerMessage(new DayChangedMessage(ServerTime));
        }
        
        if(playerState == PlayerState.Playing)
        {
            // Each OnUpdate call adds exactly one second, independent of dt.
            TotalPlayedTime = TotalPlayedTime.Add(second);
            TodayPlayedTime = TodayPlayedTime.Add(second);
        }

        lastUpdateTime = ServerTime;
    }
}
