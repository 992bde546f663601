/*
 * Holds the client's view of the server's timed events. SyncEventTasks clears the per-type caches
 * and stores an EventTask with type, start, end and title for every event id. It then parses the
 * JSON payload into the cache chosen by the event case text; ENCHANT_RATE_UP and unlisted cases
 * get only the EventTask. Queries join a payload cache with EventTaskDictionary by id and test the
 * task window against GamePlayer.Instance.serverTime. The attend event is kept apart, and its
 * wrappers return neutral defaults when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Base;

public class GamePlayerEvent
{
	/// <summary>
	/// Set only by SyncAttendEvent; null means no attend event, and every attend wrapper checks for
	/// that first.
	/// </summary>
	AttendEvent AttendEvent;

	Dictionary<int, EventTask> EventTaskDictionary = new Dictionary<int, EventTask>();
	Dictionary<int, PVEAreaTable> DungeonDictionary = new Dictionary<int, PVEAreaTable>();
	Dictionary<int, ExploreAreaEvent> ExploreEventDictionary = new Dictionary<int, ExploreAreaEvent>();
	Dictionary<int, GachaMileageEvent> GachaMileageDictionary = new Dictionary<int, GachaMileageEvent>();
	Dictionary<int, TodayLegentEvent> GachaTodayLegendDictionary = new Dictionary<int, TodayLegentEvent>();
	Dictionary<int, List<int>> GachaSocialDictionary = new Dictionary<int, List<int> >();
	Dictionary<int, GachaFestivalEvent> GachaFestivalDictionary = new Dictionary<int,GachaFestivalEvent>();
	Dictionary<int, WebViewEvent> WebViewEventDict = new Dictionary<int, WebViewEvent>();
	Dictionary<int, MarathonEvent> MarathonEventDic = new Dictionary<int, MarathonEvent>();
	
	public GamePlayerEvent()
	{ 

	}
	
	/// <summary>
	/// Replaces any previous attend event; passing null switches all the attend wrappers to their
	/// defaults.
	/// </summary>
	public void SyncAttendEvent(AttendEvent attendEvent)
	{
		AttendEvent = attendEvent;
	}

	public bool IsOnAttendEvent()
	{
		return AttendEvent != null;
	}

	public bool NeedToCheckLatestReward()
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.NeedToCheckLatestReward();
		}
		return false;
	}

	public string GetAttendEventTitle()
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.Title;
		}
		return string.Empty;
	}

	public string GetAttendEventBannerUrl()
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.EventBanner;
		}
		return string.Empty;
	}

	public bool IsAttended(int day)
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.IsAttended(day);
		}
		return false;
	}

	public bool IsAttendFailed(int day)
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.IsFailed(day);
		}
		return false;
	}

	public bool IsAttendRewarded(int day)
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.IsRewared(day);
		}
		return false;
	}

	/// <summary>
	/// Clearing the flag makes NeedToCheckLatestReward return false until another AttendEvent is
	/// synced.
	/// </summary>
	public void SetAttendEventChecked()
	{
		if(IsOnAttendEvent())
		{
			AttendEvent.SpecialAttendRewardGet = false;
		}
	}

	public int GetAttendEventLatestRewardDay()
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.GetLatestRewardDay();
		}
		// When the field is null, AttendEvent.InvalidEventDay still resolves to the static member
		// of the type, so this fallback does not touch the null field.
		return AttendEvent.InvalidEventDay;
	}
	
	/// <summary>
	/// Attending is needed when no day is attended yet. It is not needed when the latest attended
	/// day is the event's final day or was attended on today's server date. Example: days 1 to 7
	/// with day 3 attended today give false, and attended yesterday give true. With nothing
	/// attended, the latest day comes back as the default key 0, which is not a key unless the data
	/// has a day 0, so this returns true.
	/// </summary>
	public bool NeedToAttend()
	{
		if(!IsOnAttendEvent())
			return false;
		
		var latestAttendDay = GetAttendEventLatestRewardDay();
		if(latestAttendDay == AttendEvent.InvalidEventDay || !AttendEvent.EventData.ContainsKey(latestAttendDay))
		{
			return true;
		}

		if(AttendEvent.EventData.Keys.Last() == latestAttendDay)
			return false;

		return AttendEvent.EventData[latestAttendDay].AttendDateTime.Date != GamePlayer.Instance.serverTime.Date;
	}
	
	/// <summary>
	/// True when there is no attend event, so callers see nothing pending.
	/// </summary>
	public bool IsLastAttendRewarded()
	{
		if(IsOnAttendEvent())
		{
			return AttendEvent.IsLastDayRewarded();
		}
		return true;
	}

	/// <summary>
	/// MarathonEventDic and the attend event are left alone, so marathon entries and their currency
	/// amounts persist across syncs.
	/// </summary>
	void ClearEvents()
	{
		EventTaskDictionary.Clear();
		DungeonDictionary.Clear();
		ExploreEventDictionary.Clear();
		GachaMileageDictionary.Clear();
		GachaTodayLegendDictionary.Clear();
		GachaSocialDictionary.Clear();
		GachaFestivalDictionary.Clear();
		WebViewEventDict.Clear();
	}

	/// <summary>
	/// Returns the first task of the given type whose window holds the server time, both ends
	/// inclusive. When none does, idEvent stays 0 and task stays null.
	/// </summary>
	public bool TryGetCurrentEvent(string type, out int idEvent, out EventTask task)
	{
		idEvent = 0;
		task = null;
		var keyList = EventTaskDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(!EventTaskDictionary[keyList[i]].Type.Equals(type))
				continue;

			if(EventTaskDictionary[keyList[i]].StartServerTime <= GamePlayer.Instance.serverTime && 
				EventTaskDictionary[keyList[i]].EndServerTime >= GamePlayer.Instance.serverTime)
			{
				idEvent = keyList[i];
				task = EventTaskDictionary[keyList[i]];
				return true;
			}
		}
		return false;
	}

	public bool TryGetCurrentEvent(string type, out EventTask task)
	{
		task = null;
		var keyList = EventTaskDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(!EventTaskDictionary[keyList[i]].Type.Equals(type))
				continue;
			
			if(EventTaskDictionary[keyList[i]].StartServerTime <= GamePlayer.Instance.serverTime && 
			   EventTaskDictionary[keyList[i]].EndServerTime >= GamePlayer.Instance.serverTime)
			{
				task = EventTaskDictionary[keyList[i]];
				return true;
			}
		}
		return false;
	}

	public IEnumerable<int> GetCurrentEventIds(string type)
	{
		// The LINQ query is deferred, so the type and time checks run when the result is
		// enumerated, not when it is returned.
		return EventTaskDictionary.Where(task => task.Value.Type.Equals(type) && task.Value.IsEventOn()).Select(pair => pair.Key);
	}

	public EventTask TryGetEvent(int idEvent)
	{
		if(EventTaskDictionary.ContainsKey(idEvent))
			return EventTaskDictionary[idEvent];
		return null;
	}

	public void SyncEventTasks(IDictionary<int, A.EventInfo> rawTaskDic)
	{
		// A null dictionary keeps the previous events; otherwise every cache except marathon is
		// emptied before the rebuild.
		if(rawTaskDic == null)
			return;
		
		ClearEvents();
		
		if(rawTaskDic == null)
			return;
		
		var keyList = rawTaskDic.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			var eventCase = rawTaskDic[keyList[i]].EventCase;
			int idEvent = keyList[i];
			var task = rawTaskDic[idEvent];
			JObject data = task.Data;

			// The task is saved before the payload, so every payload id also has an EventTask,
			// which GetGachaFestivalEventList and IsGachaOnTodayLegendary index directly. A saver
			// that catches a parse failure logs it and leaves only the task for that id.
			SaveEventTask(idEvent, eventCase, task);
			
			switch(eventCase)
			{
			case "TREASURE_DUNGEON":
			case "HERO_DUNGEON":
				SaveRawDungeon(idEvent, data);
				break;
			case "ENCHANT_RATE_UP":
				break;
			case "PVE_REWARD_UP":
				SaveExploreEvent(idEvent, data);
				break;
			case "GACHA_TODAY_LEGEND":
				SaveTodayLegendEvent(idEvent, data);
				break;
			case "GACHA_MILEAGE":
				SaveGachaMileageEvent(idEvent, data);
				break;
			case "GACHA_TODAY_SOCIAL":
				SaveGachaSocial(idEvent, data);
				break;
			case "GACHA_FESTIVAL":
				SaveGachaFestival(idEvent, data);
				break;
			case "WEB_VIEW":
				SaveWebViewEvent(idEvent, data);
				break;
			case "MARATHON":
				SaveMarathonEvent(idEvent, data);
				break;

			}
		}
	}

	void SaveEventTask(int idEvent, string eventType, A.EventInfo rawTask)
	{
		if(EventTaskDictionary.ContainsKey(idEvent))
		{
			EventTaskDictionary.Remove(idEvent);
		}

		EventTask newTask = new EventTask();
		newTask.Type = eventType;
		newTask.Start = rawTask.Start;
		newTask.End = rawTask.End;
		newTask.Title = rawTask.Title;
		EventTaskDictionary.Add(idEvent, newTask);
	}

	/// <summary>
	/// Each field is read as text and parsed. This saver has no catch, so a missing token or
	/// non-numeric text throws out of SyncEventTasks.
	/// </summary>
	void SaveRawDungeon(int idEvent, JObject data)
	{
		if(DungeonDictionary.ContainsKey(idEvent))
		{
			DungeonDictionary.Remove(idEvent);
		}
		// The fields fill a PVEAreaCSV row, and the area repository translates that row into the
		// PVEAreaTable stored under the event id.
		PVEAreaCSV cachedCSV = new PVEAreaCSV();
		cachedCSV.AreaId = int.Parse(data.SelectToken("AreaId").ToString());
		cachedCSV.area_name = data.SelectToken("area_name").ToString();
		cachedCSV.open_condition = int.Parse(data.SelectToken("open_condition").ToString());
		cachedCSV.is_special = int.Parse (data.SelectToken ("is_special").ToString());
		cachedCSV.area_type = int.Parse(data.SelectToken("area_type").ToString());
		cachedCSV.max_stage = int.Parse(data.SelectToken("max_stage").ToString());
		cachedCSV.teamgroup_id = int.Parse(data.SelectToken("teamgroup_id").ToString());
		cachedCSV.is_blind = int.Parse(data.SelectToken("is_blind").ToString());
		cachedCSV.repeat_type = data.SelectToken("repeat_type").ToString();
		cachedCSV.repeat_value = data.SelectToken("repeat_value").ToString();
		cachedCSV.open_time = data.SelectToken("open_time").ToString();
		cachedCSV.keep_time = data.SelectToken("keep_time").ToString();
		cachedCSV.reward_star1 = int.Parse(data.SelectToken("reward_star1").ToString());
		cachedCSV.reward_star2 = int.Parse(data.SelectToken("reward_star2").ToString());
		cachedCSV.reward_star3 = int.Parse(data.SelectToken("reward_star3").ToString());
		cachedCSV.ChallengeType = int.Parse (data.SelectToken ("ChallengeType").ToString ());
		cachedCSV.ChallengeValue = data.SelectToken ("ChallengeValue").ToString ();
		cachedCSV.icon = data.SelectToken ("icon").ToString ();
		cachedCSV.icon_sub = data.SelectToken ("icon_sub").ToString ();
		// Also loads the area's original row into the area table, so the dungeon data is known outside this
		// class.
		DungeonDictionary.Add(idEvent, GameData.PVEAreaRepository.Instance.Translate(cachedCSV));
		GameData.PVEAreaRepository.Instance.OnTheFly(cachedCSV.AreaId);
	}

	/// <summary>
	/// IsSpecialItem is true only for the exact text "Y". As in the dungeon saver, parse errors are
	/// not caught here.
	/// </summary>
	void SaveExploreEvent(int idEvent, JObject data)
	{
		if(ExploreEventDictionary.ContainsKey(idEvent))
		{
			ExploreEventDictionary.Remove(idEvent);
		}

		ExploreAreaEvent eventData = new ExploreAreaEvent();
		eventData.AreaId = int.Parse(data.SelectToken("AreaId").ToString());
		eventData.EnergyDownRate = float.Parse(data.SelectToken("EnergyDownRate").ToString());
		eventData.GoldUpRate = float.Parse(data.SelectToken("GoldUpRate").ToString());
		eventData.TownXPUpRate = float.Parse(data.SelectToken("TownXPUpRate").ToString());
		eventData.HeroXPUpRate = float.Parse(data.SelectToken("HeroXPUpRate").ToString());
		eventData.ItemDropUpRate = float.Parse(data.SelectToken("ItemDropUpRate").ToString());
		eventData.IsSpecialItemDrops = data.SelectToken("IsSpecialItem").ToString() == "Y";
		eventData.UIText1 = data.SelectToken("UIText1").ToString();
		eventData.UIText2 = data.SelectToken("UIText2").ToString();
		ExploreEventDictionary.Add(idEvent, eventData);
	}

	/// <summary>
	/// The Count token becomes a map from mileage threshold to reward, sorted ascending;
	/// IsReceivedAllMileageItem compares those keys with the player's mileage count.
	/// </summary>
	void SaveGachaMileageEvent(int idEvent, JObject data)
	{
		if(GachaMileageDictionary.ContainsKey(idEvent))
		{
			GachaMileageDictionary.Remove(idEvent);
		}

		try
		{
			GachaMileageEvent eventData = new GachaMileageEvent()
			{
				EventBanner = data.SelectToken("EventBanner").ToString(),
				Reward = data.SelectToken("Count").ToObject<SortedDictionary<int, CommonItemObject>>(),
			};

			GachaMileageDictionary.Add(idEvent, eventData);
		}
		catch(Exception e)
		{
			DebugTools.LogError(e.Message);
			DebugTools.Log(e.StackTrace);
		}
	}

	void SaveTodayLegendEvent(int idEvent, JObject data)
	{
		if(GachaTodayLegendDictionary.ContainsKey(idEvent))
		{
			GachaTodayLegendDictionary.Remove(idEvent);
		}

		try
		{
			// GachaId is a comma-separated list, e.g. "101,102" gives [101, 102]; a non-numeric
			// part throws and is caught below.
			var gachaIds = data.SelectToken("GachaId").ToString();
			var splitIds = gachaIds.Split(',');
			List<int> gachaIdList = new List<int>();
			for(int i = 0; i < splitIds.Length; i++)
			{
				gachaIdList.Add(int.Parse(splitIds[i]));
			}
			TodayLegentEvent eventData = new TodayLegentEvent()
			{
				GachaId = gachaIdList,
				ItemList = data.SelectToken("Equipment").ToObject<List<CommonItemObject>>(),
				EventBanner = data.SelectToken("EventBanner").ToString()
			};
			
			GachaTodayLegendDictionary.Add(idEvent, eventData);
		}
		catch(Exception e)
		{
			DebugTools.LogError(e.Message);
			DebugTools.Log(e.StackTrace);
		}
	}

	void SaveGachaSocial(int idEvent, JObject data)
	{
		if(GachaSocialDictionary.ContainsKey(idEvent))
		{
			GachaSocialDictionary.Remove(idEvent);
		}

		// Same comma-separated parse as the today-legend saver, but with no catch around it.
		var gachaIds = data.SelectToken("GachaId").ToString();
		var splitIds = gachaIds.Split(',');
		List<int> gachaIdList = new List<int>();
		for(int i = 0; i < splitIds.Length; i++)
		{
			gachaIdList.Add(int.Parse(splitIds[i]));
		}

		GachaSocialDictionary.Add(idEvent, gachaIdList);
	}

	void SaveGachaFestival(int idEvent, JObject data)
	{
		if(GachaFestivalDictionary.ContainsKey(idEvent))
		{
			GachaFestivalDictionary.Remove(idEvent);
		}
		
		try
		{
			// EquipmentClass must parse as a HeroTypes member name or number; otherwise Enum.Parse
			// throws and no festival entry is stored.
			GachaFestivalEvent eventData = new GachaFestivalEvent()
			{
				HeroType = (HeroTypes)Enum.Parse(typeof(HeroTypes), data.SelectToken("EquipmentClass").ToString()),
				Ratio = float.Parse(data.SelectToken("EventRatioX").ToString()),
				EventBanner = data.SelectToken("EventBanner").ToString(),
			};
			
			GachaFestivalDictionary.Add(idEvent, eventData);
		}
		catch(Exception e)
		{
			DebugTools.LogError(e.Message);
			DebugTools.Log(e.StackTrace);
		}
	}

	void SaveWebViewEvent(int idEvent, JObject data)
	{
		if(WebViewEventDict.ContainsKey(idEvent))
		{
			WebViewEventDict.Remove(idEvent);
		}
		
		try
		{
			WebViewEvent eventData = new WebViewEvent()
			{
				WebUrl = data.SelectToken("WebUrl").ToString(),
				EventBanner = data.SelectToken("EventBanner").ToString(),
				IconName = data.SelectToken("IconName").ToString()
			};
			
			WebViewEventDict.Add(idEvent, eventData);
		}
		catch(Exception e)
		{
			DebugTools.LogError(e.Message);
			DebugTools.Log(e.StackTrace);
		}
	}

	void SaveMarathonEvent(int idEvent, JObject data)
	{
		// Keeps the CurrencyAmount of any existing entry for this id, such as one SyncCurrency
		// created before the payload arrived.
		int currencyAmount = 0;
		if(MarathonEventDic.ContainsKey(idEvent))
		{
			currencyAmount = MarathonEventDic[idEvent].CurrencyAmount;
			MarathonEventDic.Remove(idEvent);
		}
		
		try
		{
			MarathonEvent eventData = new MarathonEvent()
			{
				Kind = Convert.ToInt32(data.SelectToken("Kind").ToString()),
				ObjectId = Convert.ToInt32(data.SelectToken("ObjectId").ToString()),
				EventBanner = data.SelectToken("EventBanner").ToString(),
				CurrencyAmount = currencyAmount
			};
		
			MarathonEventDic.Add(idEvent, eventData);
		}
		catch(Exception e)
		{
			DebugTools.LogError(e.Message);
			DebugTools.Log(e.StackTrace);
		}
	}

	public List<KeyValuePair<int, GachaFestivalEvent>> GetGachaFestivalEventList()
	{
		// The window here is strict, so the exact start and end moments are excluded, unlike
		// IsEventOnNow.
		return GachaFestivalDictionary.Where(item => { return EventTaskDictionary[item.Key].StartServerTime < GamePlayer.Instance.serverTime && 
				                                                        	EventTaskDictionary[item.Key].EndServerTime > GamePlayer.Instance.serverTime;  }).ToList();
	}

	public GachaFestivalEvent GetGachaFestivalEvent(int idEvent)
	{
		if(GachaFestivalDictionary.ContainsKey(idEvent))
			return GachaFestivalDictionary[idEvent];
		return null;
	}

	/// <summary>
	/// Gives the ids of social and today-legend events whose gacha lists include gachaId, social
	/// ones first. No time window is applied, unlike IsGachaOnTodayLegendary.
	/// </summary>
	public IEnumerable<int> GetShopGachaEventList(int gachaId)
	{
		return GachaSocialDictionary.Where(x => x.Value.Contains(gachaId)).Select(x => x.Key)
				   .Concat(GachaTodayLegendDictionary.Where(x => x.Value.GachaId.Contains(gachaId)).Select(x => x.Key));
	}

	/// <summary>
	/// Returns the task of the first dungeon event on the area, whatever its time window, or null
	/// when there is none.
	/// </summary>
	public EventTask TryGetEventByAreaId(int areaId)
	{
		var evtPair = DungeonDictionary.FirstOrDefault(pair => pair.Value.AreaId == areaId);
		if(!evtPair.Equals(default(KeyValuePair<int, PVEAreaTable>)))
		{
			return TryGetEvent(evtPair.Key);
		}
		return null;
	}

	public bool IsEventOnNow(int idEvent)
	{
		if(EventTaskDictionary.ContainsKey(idEvent))
		{
			return EventTaskDictionary[idEvent].StartServerTime <= GamePlayer.Instance.serverTime && 
				EventTaskDictionary[idEvent].EndServerTime >= GamePlayer.Instance.serverTime;
		}
		return false;
	}

	/// <summary>
	/// Ignores the time window; GetEventOnAreaNow is the time-filtered form.
	/// </summary>
	public bool IsAreaOnEvent(int idArea)
	{
		foreach (ExploreAreaEvent evt in ExploreEventDictionary.Values)
		{
			if(idArea == evt.AreaId)
				return true;
		}
		return false;
	}

	public IEnumerable<KeyValuePair<int, ExploreAreaEvent>> GetEventOnArea(int idArea)
	{
		return ExploreEventDictionary.Where(x => x.Value.AreaId == idArea);
	}

	public IEnumerable<KeyValuePair<int, ExploreAreaEvent>> GetEventOnAreaNow(int idArea)
	{
		return GetEventOnArea(idArea).Where(x => IsEventOnNow(x.Key));
	}

	/// <summary>
	/// Collects the ids of explore events on the area that are flagged for special drops, without a
	/// time check; true when at least one is found.
	/// </summary>
	public bool IsSpecialRewardsDrops(int idArea, out List<int> eventIdList)
	{
		eventIdList = new List<int>();
		var keyList = ExploreEventDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(ExploreEventDictionary[keyList[i]].AreaId != idArea)
				continue;

			if(!ExploreEventDictionary[keyList[i]].IsSpecialItemDrops)
				continue;

			eventIdList.Add(keyList[i]);
		}

		return eventIdList.Count > 0;
	}

	public ExploreAreaEvent GetExploreAreaEvent(int idEvent)
	{
		if(ExploreEventDictionary.ContainsKey(idEvent))
			return ExploreEventDictionary[idEvent];
		return null;
	}

	/// <summary>
	/// True when an explore event is live now on an area that the area table marks as normal and
	/// not blind; areas missing from the table are skipped.
	/// </summary>
	public bool IsNormalAreaRewardEventOn()
	{
		foreach (KeyValuePair<int, ExploreAreaEvent> pair in ExploreEventDictionary)
		{
			if(IsEventOnNow(pair.Key))
			{
				var tableArea = GameData.PVEAreaRepository.Instance.Find(pair.Value.AreaId);
				if(tableArea != null && tableArea.isNormalArea && !tableArea.isBlind)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Without considerOpenTime, the first dungeon event on the area is returned even outside its
	/// window. With it, the event must be live and CheckSpecialAreaOpenHour must accept the area.
	/// </summary>
	public bool TryGetEventDungeon(int idArea, bool considerOpenTime, out PVEAreaTable table)
	{
		table = null;
		var keyList = DungeonDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(DungeonDictionary[keyList[i]].AreaId != idArea)
				continue;

			if(considerOpenTime)
			{
				if(IsEventOnNow(keyList[i]) && GamePlayer.Instance.PVEComponent.CheckSpecialAreaOpenHour(DungeonDictionary[keyList[i]]))
				{
					table = DungeonDictionary[keyList[i]];
					return true;
				}
			}
			else
			{
				table = DungeonDictionary[keyList[i]];
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Dictionary key and value collections are live views, so these change after the next sync.
	/// </summary>
	public ICollection<int> DungeonIds
	{
		get
		{
			return DungeonDictionary.Keys;
		}
	}

	public ICollection<PVEAreaTable> DungeonTables
	{
		get
		{
			return DungeonDictionary.Values;
		}
	}

	/// <summary>
	/// Null when the id has no dungeon payload, or when considerOpenTime is set and the event is
	/// outside its window or opening hours.
	/// </summary>
	public PVEAreaTable FindEventDungeon(int idEvent, bool considerOpenTime)
	{
		PVEAreaTable table = null;
		if(!DungeonDictionary.TryGetValue(idEvent, out table))
			return null;

		if(considerOpenTime)
		{
			if(!IsEventOnNow(idEvent) || !GamePlayer.Instance.PVEComponent.CheckSpecialAreaOpenHour(DungeonDictionary[idEvent]))
				return null;
		}

		return table;
	}

	/// <summary>
	/// AreaType.None matches every area type.
	/// </summary>
	public bool IsAnyEventDungeonOpened(AreaType type = AreaType.None)
	{
		var keyList = DungeonDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(IsEventOnNow(keyList[i]))
			{
				if((type == AreaType.None || DungeonDictionary[keyList[i]].areaType == type) && GamePlayer.Instance.PVEComponent.CheckSpecialAreaOpenHour(DungeonDictionary[keyList[i]]))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Works like the overload above, except a Jewel dungeon counts only when its repeat type is
	/// not EveryDay; eventId is 0 when this returns false.
	/// </summary>
	public bool IsAnyEventDungeonOpened(AreaType type, out int eventId)
	{
		eventId = 0;
		var keyList = DungeonDictionary.Keys.ToList();
		for(int i = 0; i < keyList.Count; i++)
		{
			if(IsEventOnNow(keyList[i]))
			{
				if((type == AreaType.None || DungeonDictionary[keyList[i]].areaType == type) && GamePlayer.Instance.PVEComponent.CheckSpecialAreaOpenHour(DungeonDictionary[keyList[i]]))
				{
					if(type == AreaType.Jewel)
					{
						if(DungeonDictionary[keyList[i]].repeatType != PVEAreaTable.eRepeatType.EveryDay)
						{
							eventId = keyList[i];
							return true;
						}
					}
					else
					{
						eventId = keyList[i];
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the first live GACHA_MILEAGE task; false when none is live or its payload failed to
	/// parse.
	/// </summary>
	public bool TryGetCurrentGachaMileageItemList(out SortedDictionary<int, CommonItemObject> itemDict)
	{
		itemDict = null;
		int eventId = 0;
		EventTask task;
		if(TryGetCurrentEvent("GACHA_MILEAGE", out eventId, out task))
		{
			if(GachaMileageDictionary.ContainsKey(eventId))
			{
				itemDict = GachaMileageDictionary[eventId].Reward;
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

	public string GetGachaMileageBannerUrl(int idEvent)
	{
		if(GachaMileageDictionary.ContainsKey(idEvent))
		{
			return GachaMileageDictionary[idEvent].EventBanner;
		}
		return string.Empty;
	}

	/// <summary>
	/// True only when every threshold key is at or below GachaMileageCount: keys 10, 30, 50 with a
	/// count of 40 give false. An empty reward map gives true, and no live mileage event gives
	/// false.
	/// </summary>
	public bool IsReceivedAllMileageItem()
	{
		SortedDictionary<int, CommonItemObject> itemDict;
		if(TryGetCurrentGachaMileageItemList(out itemDict))
		{
			foreach (var item in itemDict)
			{
				if(item.Key > GamePlayer.Instance.GachaMileageCount)
					return false;
			}
			return true;
		}
		return false;
	}

	public bool TryGetTodayLegendary(int idEvent, out TodayLegentEvent legendEvent)
	{
		return GachaTodayLegendDictionary.TryGetValue(idEvent, out legendEvent);
	}

	/// <summary>
	/// Unlike GetShopGachaEventList, this counts only events that are live now.
	/// </summary>
	public bool IsGachaOnTodayLegendary(int gachaId)
	{
		return GachaTodayLegendDictionary.Any(item => { return item.Value.GachaId.Contains(gachaId) && 
				                                                   EventTaskDictionary[item.Key].IsEventOn(); });
	}

	public int GetWebViewEventCount()
	{
		return WebViewEventDict.Count;
	}

	public IEnumerable<int> GetWebViewEventIdList()
	{
		return WebViewEventDict.Keys;
	}

	public bool TryGetWebViewEvent(int idEvent, out WebViewEvent data)
	{
		return WebViewEventDict.TryGetValue(idEvent, out data);
	}

	public int GetMarathonEventCount()
	{
		return MarathonEventDic.Count;
	}

	public IEnumerable<int> GetMarathonEventIdList()
	{
		return MarathonEventDic.Keys;
	}

	public bool TryGetMarathonEvent(int idEvent, out MarathonEvent data)
	{
		return MarathonEventDic.TryGetValue(idEvent, out data);
	}

	/// <summary>
	/// Updates an existing entry. Otherwise, for a nonzero event number, adds a bare entry holding
	/// only the amount, with Kind and ObjectId 0; SaveMarathonEvent keeps that amount later.
	/// </summary>
	public void SyncCurrency(int eventNo, int currencyAmount)
	{
		MarathonEvent data;
		if(TryGetMarathonEvent(eventNo, out data))
		{
			data.CurrencyAmount = currencyAmount;
			return;
		}
		if(eventNo != 0)
		{
			data = new MarathonEvent ();
			data.CurrencyAmount = currencyAmount;
			MarathonEventDic.Add(eventNo, data);
		}
	}

	/// <summary>
	/// Returns the amount of the first entry whose ObjectId is 0 or equals the currency value, so
	/// an ObjectId of 0 matches any currency; no match gives 0.
	/// </summary>
	public int GetCurrentMarathonEventCurrencyAmount(CurrencyType currencyType = CurrencyType.CURRENCY_NONE)
	{
		if(GetMarathonEventCount() > 0)
		{
			foreach (var item in MarathonEventDic)
			{
				if(item.Value.ObjectId == 0 || item.Value.ObjectId == (int)currencyType)
				{
					return item.Value.CurrencyAmount;
				}
			}
		}
		return 0;
	}

	public int GetCurrencyAmount(int eventNo)
	{
		MarathonEvent data;
		if(TryGetMarathonEvent(eventNo, out data))
		{
			return data.CurrencyAmount;
		}
		return 0;
	}
}
