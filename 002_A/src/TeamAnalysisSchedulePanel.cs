/*
 * Schedule tab for one league team, built on SceneLeagueScheduleUI. It keeps its own day-to-hour
 * cache and refreshes it from the server once the cache is older than twenty minutes. InitSchedule
 * sends the request and shows net loading; the reply arrives as a LeagueScheduleMessage, and
 * SyncSchedule rebuilds the cache and redraws. The listener lives from Awake to OnDestroy.
 * GetSchedule answers the base class's lookups from the cache and records the day asked about,
 * which SyncSchedule reuses.
 */
using Assets.GameClient.Script.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamAnalysisSchedulePanel : SceneLeagueScheduleUI
{
    private System.DayOfWeek mDay;

    private int TeamNo;

    /// <summary>
    /// Outer key is the day number as cast from DayOfWeek; the inner key is the hour.
    /// </summary>
    private Dictionary<int, Dictionary<int, LeagueHour>> cLeagueSchedules = new Dictionary<int, Dictionary<int, LeagueHour>>();

    /// <summary>
    /// Starts at the default DateTime value, so NeedToUpdate is true until the first sync.
    /// </summary>
    private DateTime LastUpdateTime = new DateTime();

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(LeagueScheduleMessage), new MessageHandlerDelegate(this.HandleLeagueScheduleMessage));
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(LeagueScheduleMessage), new MessageHandlerDelegate(this.HandleLeagueScheduleMessage));
        }
    }

    private bool HandleLeagueScheduleMessage(BaseMessage msg)
    {
        LeagueScheduleMessage message = msg as LeagueScheduleMessage;
        if (message != null)
        {
            this.SyncSchedule(message.schedule);
            return true;
        }
        return false;
    }

    /// <summary>
    /// TeamNo is stored first because InitSchedule reads it when it requests the schedule.
    /// </summary>
    public void Init(System.DayOfWeek day, int teamNo)
    {
        this.TeamNo = teamNo;
        base.Init(day, null);
    }

    protected override void InitSchedule(System.DayOfWeek day, MonoBehaviour eventHandler)
    {
        // Cached data is drawn right away even when a refresh is requested; the reply redraws
        // through SyncSchedule.
        this.CheckToAddMatchUnits();
        if (this.NeedToUpdate())
        {
            SendManager.SendLeagueSchedule(this.TeamNo);
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        }
        this.SetMatchUnits(day, eventHandler, true);
        base.SelectedDay = day;
    }

    public void SyncSchedule(GameData.LeagueSchedule scheduleObj)
    {
        if (scheduleObj != null)
        {
            this.cLeagueSchedules.Clear();
            GamePlayerLeague.SyncLeagueSchedule(scheduleObj, this.cLeagueSchedules);
            // Stamping server time makes NeedToUpdate hold off new requests for twenty minutes.
            this.LastUpdateTime = GamePlayer.Instance.serverTime;
            // Redraws the day GetSchedule last saw, with this panel as the event handler, whereas
            // Init and OnTabDay pass null.
            this.SetMatchUnits(this.mDay, this, true);
        }
    }

    protected override LeagueHour GetSchedule(int day, int hour)
    {
        // Records the queried day for SyncSchedule's redraw. The cast assumes day follows
        // DayOfWeek numbering, where 0 is Sunday.
        this.mDay = (System.DayOfWeek) day;
        if (this.cLeagueSchedules.ContainsKey(day) && this.cLeagueSchedules[day].ContainsKey(hour))
        {
            return this.cLeagueSchedules[day][hour];
        }
        return null;
    }

    public bool NeedToUpdate()
    {
        // Example: after a sync at 10:00 server time, no request is sent until after 10:20. At
        // exactly 10:20 the cache is not yet stale, because the comparison is strict.
        return (this.LastUpdateTime.AddMinutes(20.0) < GamePlayer.Instance.serverTime);
    }

    public void OnClickSetStrategyCardButton(SceneLeagueScheduleMatchUnitUI.MatchUnitArgument arg)
    {
    }

    public void OnClickSetInteractionButton(SceneLeagueScheduleMatchUnitUI.MatchUnitArgument arg)
    {
        // A valid setting goes to the server with its day, hour and set; an invalid one shows a
        // confirm popup instead.
        if (GamePlayer.Instance.LeagueComponent.IsValidMatchSetting(arg.day, arg.hour, arg.set))
        {
            SendManager.SendLeagueSchedule(this.TeamNo, arg.day, arg.hour, arg.set);
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(0x695c, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
        }
    }

    /// <summary>
    /// Finds the clicked day by matching UIButton.current against each tab's NormalButton, redraws
    /// that day and stops; if nothing matches, only the click sound plays.
    /// </summary>
    public override void OnTabDay()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
        for (int i = 0; i < base.DayTabButtons.Length; i++)
        {
            if (UIButton.current.gameObject == base.DayTabButtons[i].NormalButton)
            {
                this.InitTabDay(base.DayTabButtons[i].Day);
                this.InitSchedule(base.DayTabButtons[i].Day, null);
                return;
            }
        }
    }
}
