/*
 * Schedules the game's local push notifications and in-app alarm messages. Starting or resuming
 * clears pending pushes, rebuilds the alarm table with league start times for today and the next
 * two days, and starts a 10-second coroutine loop that shows one due alarm per tick. Pausing
 * registers league, conquest, energy and research pushes through NPAManager, following the
 * player's option strings, unless in server test mode or with pushes off. League pushes come from
 * LPush_ flags in the player's client string data, which ScheduleAlarms(true) turns into times in
 * the current week.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using UnityEngine;

public class NotificationManager : SingletonAsComponent<NotificationManager> 
{
	public enum NotificationType
	{
		LeagueStart,
		JewelDungeonStart,
	}

	/// <summary>
	/// Each of these kinds has one fixed push ID, so re-registering it reuses that ID; league
	/// pushes are numbered upward from 10001 in ScheduleAlarms.
	/// </summary>
	private const int CONQUEST_PUSH_ID = 20000;
	private const int ENERGY_PUSH_ID = 21000;
	private const int RESEARCH_PUSH_ID = 22000;

	/// <summary>
	/// Alarm table keyed by push ID, holding each alarm's fire time and type; ScheduleAlarms
	/// rebuilds it, ProcessSchedule consumes it and RegisterLeagueNotifications reads it.
	/// </summary>
	private Dictionary<int, KeyValuePair<DateTime, NotificationType>> alarms = new Dictionary<int, KeyValuePair<DateTime, NotificationType>>();

	public static NotificationManager Instance
	{
		get
		{
			return _Instance as NotificationManager;
		}
	}

	public void StartManager()
	{
		ClearAllNotifications();
		ScheduleAlarms(false);
		StartCoroutine(StartSchedule());
	}

	void OnApplicationPause(bool paused)
	{
		if (paused == true) // pause
		{
			if (CommunicationManager.Instance.IsServerTest == true)
				return;

			string opt = GamePlayer.Instance.GetClientStringData("option_push"); 
			// An empty option counts as on, so pushes are registered by default.
			if (opt == string.Empty || opt == "1")
			{
				// turn on local notification
				RegisterAllNotifications();
			}
		}
		else // resume
		{
			ClearAllNotifications();
			ScheduleAlarms(false);
			StartCoroutine(StartSchedule());
		}
	}

	IEnumerator StartSchedule()
	{
		// Polls every 10 seconds; ProcessSchedule starts this coroutine again, which forms the
		// loop.
		yield return new WaitForSeconds(10);

		ProcessSchedule();
	}

    private void ProcessSchedule()
    {
		bool bRemove = false;
		int keyToRemove = -1;

		// Handles at most one due alarm per tick and breaks out before removing it, because the
		// dictionary can't be changed while it is enumerated.
		foreach (var kv in alarms)
		{
			KeyValuePair<DateTime, NotificationType> alarm = kv.Value;
            if (alarm.Key <= DateTime.Now)
			{
				// A due league alarm is still removed, but it shows no message while the player
				// has no league (idLeague <= 0).
				if (!(alarm.Value == NotificationType.LeagueStart && GamePlayer.Instance.LeagueComponent.idLeague <= 0))
					GameLogic.Instance.QueueMessage(GetAlarmMessage(alarm.Key.Hour, alarm.Value), false);

				bRemove = true;
				keyToRemove = kv.Key;
				break;
			}
		}

		if (bRemove == true)
			alarms.Remove(keyToRemove);

		StartCoroutine(StartSchedule());
    }

	private void ScheduleAlarms(bool bCheckNotiButtons)
	{
		// remove all scheduled alarms
		alarms.Clear();

		if (CommunicationManager.Instance.IsServerTest == true)
			return;

		int pushId = 10001;

		KeyValuePair<int, int>[] hours = 
		{
			new KeyValuePair<int, int>(8, 45),
			new KeyValuePair<int, int>(10, 45),
			new KeyValuePair<int, int>(12, 45),
			new KeyValuePair<int, int>(14, 45),
			new KeyValuePair<int, int>(16, 45),
			new KeyValuePair<int, int>(18, 45),
			new KeyValuePair<int, int>(20, 45),
			new KeyValuePair<int, int>(22, 45),
		};

		DateTime now = DateTime.Today;
		// Steps back DayOfWeek days (Sunday is 0) to midnight of this week's Sunday, which is the
		// base for the LPush_ day offsets.
		DateTime date = now.AddDays(-((int)now.DayOfWeek));

		DateTime nowDateTime = DateTime.Now;

		List<string> removeTargets = new List<string>();

		if (bCheckNotiButtons == true)
		{
			foreach (string key in GamePlayer.Instance.m_cClientStringData.Keys)
			{
				if (key.StartsWith("LPush_"))
				{
					string[] keyToken = key.Split('_');

					// Keys look like LPush_{season}_{day}_{hour}: field 2 is a day offset from
					// Sunday and field 3 is a 1-based index into hours, so LPush_5_3_2 fires on
					// Wednesday of this week at 10:45.
					int weekday = int.Parse(keyToken[2]);
					int hourset = int.Parse(keyToken[3]);

					DateTime shotTime = date.AddDays(weekday);
					shotTime = shotTime.AddHours(hours[hourset - 1].Key).AddMinutes(hours[hourset - 1].Value);

					if (shotTime > nowDateTime)
					{
						alarms.Add(pushId, new KeyValuePair<DateTime, NotificationType>(shotTime, NotificationType.LeagueStart));
						++pushId;
					}
					else
                    {
						removeTargets.Add(key);
					}
				}
			}
		}
		else
		{
			// Covers today and the next two days, skipping Sundays and, on Saturdays, the 20:45
			// and 22:45 slots (j 6 and 7); for example, Saturday at 15:00 yields 16:45 and 18:45,
			// then all eight Monday slots.
			int count = 3;

			for (int i = 0; i < count; ++i)
			{
				for (int j = 0; j < hours.Length; ++j)
				{
					if (now.DayOfWeek != DayOfWeek.Sunday)
					{
						if (now.DayOfWeek == DayOfWeek.Saturday && j >= 6)
							continue;

						DateTime shotTime = now.AddHours(hours[j].Key).AddMinutes(hours[j].Value);
						if (shotTime > nowDateTime)
						{
							alarms.Add(pushId, new KeyValuePair<DateTime, NotificationType>(shotTime, NotificationType.LeagueStart));
							++pushId;
						}
					}
				}

				now = now.AddDays(1);
			}
		}
	}

	public void RegisterAllNotifications()
	{
		RegisterLeagueNotifications();

		// Conquest pushes are on by default (empty option), while energy and research pushes need
		// an explicit "1".
		string opt = GamePlayer.Instance.GetClientStringData("option_push_conquest"); 
		if (string.IsNullOrEmpty(opt) || opt == "1")
		{
			RegisterConquestNotifications();	
		}

		opt = GamePlayer.Instance.GetClientStringData("option_push_energy"); 
		if (opt == "1")
		{
			RegisterEnergyNotification();
		}

		opt = GamePlayer.Instance.GetClientStringData("option_push_research"); 
		if (opt == "1")
		{
			RegisterResearchNotification();
		}
	}

	private void RegisterLeagueNotifications()
	{
		// Flags from other seasons are dropped first, so only current-season LPush_ keys become
		// pushes; ScheduleAlarms(true) also replaces the in-app alarm table until the next resume
		// rebuilds it.
		CleanPrevLeagueNotificationFlags();
	
		ScheduleAlarms(true);
		foreach (var kv in alarms)
		{
			KeyValuePair<DateTime, NotificationType> alarm = kv.Value;
			NPAManager.Instance.RegisterLocalPush(kv.Key, alarm.Key, GetAlarmMessage(alarm.Key.Hour, alarm.Value));
		}
	}

	private void RegisterConquestNotifications()
	{
		DateTime finishTime;
		bool bExist = GamePlayer.Instance.ConquestComponent.GetNearestFinishTime(out finishTime);
		if (bExist == true)
		{
			finishTime = GetMannerTime(finishTime);
			NPAManager.Instance.RegisterLocalPush(CONQUEST_PUSH_ID, finishTime, GameData.UITextRepository.Instance.GetText(18500));
		}
	}

	private void RegisterEnergyNotification()
	{
		double sec = GamePlayer.Instance.GetEnergyTimeSec();
		if (sec > 0)
		{
			DateTime curTime = GamePlayer.Instance.serverTime;
			// Full-charge time is server time plus the remaining seconds, then moved out of night
			// hours.
			DateTime fullChargeTime = curTime.AddSeconds(sec);
			fullChargeTime = GetMannerTime(fullChargeTime);
			NPAManager.Instance.RegisterLocalPush(ENERGY_PUSH_ID, fullChargeTime, GameData.UITextRepository.Instance.GetText(18501));
		}
	}

	private void RegisterResearchNotification()
	{
		if (GamePlayer.Instance.ResearchLabComponent.EnergyResearchLevel >= 1)
		{	
			DateTime curTime = GamePlayer.Instance.serverTime;
			
			// Targets the next 12:00 or 18:00 slot: 13:30 gives 18:00 today, and 19:00 gives 12:00
			// tomorrow.
			if (curTime.Hour < 12)
			{
				curTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 12, 0, 0);
			}
			else if (curTime.Hour < 18)
			{
				curTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 18, 0, 0);
			}
		    else
		    {
			    curTime = curTime.AddDays(1);
			    curTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 12, 0, 0);
		    }

			NPAManager.Instance.RegisterLocalPush(RESEARCH_PUSH_ID, curTime, GameData.UITextRepository.Instance.GetText(18502));
		}
	}

	private DateTime GetMannerTime(DateTime original)
	{
		string opt = GamePlayer.Instance.GetClientStringData("option_push_night"); 
		// With the night option empty or "0", times from 21:00 on move to 08:00 the next day
		// (23:10 gives 08:00 tomorrow), and times before 08:00 move to 08:00 the same day;
		// otherwise the time is returned unchanged.
		if (string.IsNullOrEmpty(opt) || opt == "0")
		{
			if (original.Hour >= 21)
			{
				original = original.AddDays(1);
				original = new DateTime(original.Year, original.Month, original.Day, 8, 0, 0);
			}
			else if (original.Hour < 8)
			{
				original = new DateTime(original.Year, original.Month, original.Day, 8, 0, 0);
			}
		}

		return original;
	}

	private string GetAlarmMessage(int hour, NotificationType type)
	{
		string message = string.Empty;

		switch (type)
		{
		case NotificationType.LeagueStart:
			// The text receives the hour after the alarm's hour, so an 8:45 alarm passes 9; other
			// types give an empty message.
			message = GameData.UITextRepository.Instance.GetText(18503, (hour+1).ToString());
			break;
		}

		return message;
	}

	public void ClearAllNotifications()
	{
		NPAManager.Instance.ClearAllLocalPush();
	}

	public bool GetLeagueNotificationFlag(int idSeason, int matchDay, int matchHour)
	{
		string key = string.Format("LPush_{0}_{1}_{2}", idSeason, matchDay, matchHour);
		string on = GamePlayer.Instance.GetClientStringData(key);
		// Only the exact value "1" counts as on.
		return !string.IsNullOrEmpty(on) && on.Equals("1");
	}

	public void SetLeagueNotificationFlag(bool bOn, int idSeason, int matchDay, int matchHour)
	{
		string key = string.Format("LPush_{0}_{1}_{2}", idSeason, matchDay, matchHour);
		if (bOn == true)
		{
			GamePlayer.Instance.SetClientStringData(key, "1", true);
		}
		else
		{
			// Turning a flag off deletes the key rather than storing "0", so ScheduleAlarms(true)
			// no longer sees it.
			GamePlayer.Instance.RemoveClientStringData(key);
		}
	}

	private void CleanPrevLeagueNotificationFlags()
	{
		List<string> removeKeyList = new List<string>();

		foreach (string key in GamePlayer.Instance.m_cClientStringData.Keys)
		{
			// Collects LPush_ keys whose season differs from the current idSeason and removes them
			// in a second loop, so the key collection is not changed while it is enumerated.
			if (key.StartsWith("LPush_"))
			{
				if (!key.StartsWith(string.Format("LPush_{0}_", GamePlayer.Instance.LeagueComponent.idSeason)))
				{
					removeKeyList.Add(key);
				}
			}
		}

		foreach (string key in removeKeyList)
		{
			GamePlayer.Instance.RemoveClientStringData(key);
		}
	}
}
