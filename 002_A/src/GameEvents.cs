using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Character;
using System;
using System.Collections.Generic;
using System.Linq;


#region EventTask

// 이벤트 예약.
// UTC기준으로 시작 끝.
public class EventTask {
	/// <summary>
	/// Start and End are Unix seconds. Both ends are inclusive in IsEventOn.
	/// </summary>
	public string Type { get; set; }
	public int Start { get; set; }
	public int End { get; set; }
	public DateTime StartServerTime { get { return TimeService.UnixTimeStampToServerTime(Start); } }
	public DateTime StartLocalTime { get { return TimeService.UnixTimeStampToLocalTime(Start); } }
	public DateTime EndServerTime { get { return TimeService.UnixTimeStampToServerTime(End); } }
	public DateTime EndLocalTime { get { return TimeService.UnixTimeStampToLocalTime(End); } }
	public string Title { get; set; }

	public bool IsEventOn() {
		return GamePlayer.Instance.serverTime >= StartServerTime && GamePlayer.Instance.serverTime <= EndServerTime;
	}
}
#endregion

// QA 테스트에서 노가다를 줄이기 위한 샘플 이벤트
public class ExploreAreaEvent {
	public int AreaId { get; set; }

	public float EnergyDownRate { get; set; }

	public float GoldUpRate { get; set; }

	public float TownXPUpRate { get; set; }

	public float HeroXPUpRate { get; set; }

	public float ItemDropUpRate { get; set; }

	public bool IsSpecialItemDrops { get; set; }

	public string UIText1 { get; set; }

	public string UIText2 { get; set; }
}

// 물고기 도감 이벤트.
// gachaId안에 해당 유닛들을 리스트에 넣어서 FishDex에서 보여줌
public class TodayLegentEvent {
	public List<int> GachaId { get; set; }
	public string EventBanner { get; set; }
	public List<CommonItemObject> ItemList { get; set; }
}

// Desc : 지정 마일리지를 채우면 보상을 주는 컨텐츠입니다.
// 횟수제한 무한
// 지정 마일리지 : CurrencyForGacha 테이블에 보상없는 항목.
// 보상 : CurrencyForGacha 테이블에 보상있는 항목. Duration 이벤트 기간 동안만 지급 가능
public class GachaMileageEvent {
	public string EventBanner { get; set; }

	// Duration 정상적으로 파싱할 수 없는 값, 이벤트 기간 동안만 맞으면 지급.
	public SortedDictionary<int, CommonItemObject> Reward { get; set; }
}

// 배율이벤트, 특정유닛이 나올 확률이 몇 배로 증가한다.
// ex. 2배면 5성유닛이 나올 확률이 1%에서 2%로 뻥튀기 된다.
public class GachaFestivalEvent {
	public HeroTypes HeroType { get; set; }
	public float Ratio { get; set; }
	public string EventBanner { get; set; }
}

// 매일매일 출석하고 날마다 숫자가 쌓이는 이벤트.
// 몇일 지나가면 분리된 보상이 지급된다.
public class AttendEvent {
	/// <summary>
	/// Sentinels for an unknown day or date. InvalidEventDate is default(DateTime), which compares
	/// equal to any other default date.
	/// </summary>
	public static int InvalidEventDay = int.MinValue;
	public static System.DateTime InvalidEventDate = new System.DateTime();

	public string Title { get; set; }
	public string EventBanner { get; set; }

	public enum AttendType {
		NoneFixedStarting_AccumulatedDates = 1, // 출석일과 관계없이 날마다 숫자가 쌓이다가 보상을 지정했을 때 일괄 수령이 가능하다. (지급방식이 따로 바뀔 가능성이 큼)
		FixedStarting_SerialDates = 2, // 출석하면 연속으로 숫자가 쌓여서 몇일이 지나가면 한번에 지급되는 방식인데 출첵일이 확정되어있음 출첵에 실패해도 날짜가 바뀌고 한번에 받을 수 있음
		NoneFixedStarting_SerialDates = 3 // 출석하지 못하면 숫자가 쌓이지 않음 (지급방식이 따로 바뀔 가능성이 큼)
		}
		// EventData
		public AttendType CheckType { get; set; }

	/// <summary>
	/// 보상을 지정된 날에 일괄수령이 가능한 이벤트
	/// 최근에 한번 출석하면 if(latestAttendTime < GamePlayer.Instance.serverTime) 문 타고 보상 수령 가능하면 수령가능
	/// </summary>
	public SortedDictionary<int, AttendEvent_Data> EventData { get; set; }
	/// <summary>
	/// 다른 데이터에서 확인이 불가능하여 시간계산에 영향을 미치므로 false면 출석일과 다르게 짜여져있으므로 고정된 보상을 받을 수 있다는 확신이 서면 true. return 문에서 false 처리
	/// </summary>
	public bool SpecialAttendRewardGet { get; set; }

	/// <summary>
	/// 날짜 지정으로 출석했는지 해당날짜에 출석했으면 true
	/// </summary>
	/// <param name="day">출석한 날짜 지정</param>
	public bool IsAttended(int day) {
		if (EventData.ContainsKey(day)) {
			return EventData[day].IsAttended();
		}
		return false;
	}

	/// <summary>
	/// 날짜 지정으로 보상을 출석했는지 해당날짜에 수령했으면 true
	/// </summary>
	/// <param name="day">보상을 받을 날짜 지정</param>
	public bool IsRewared(int day) {
		if (EventData.ContainsKey(day)) {
			return EventData[day].IsRewarded();
		}
		return false;
	}
	/// <summary>
	/// 날짜 지정으로 출석했는지 해당날짜에 출석했는데 실패했는지에 대한 결과 보상 실패여부
	/// </summary>
	/// <param name="day">현재 날짜 지정</param>
	public bool IsFailed(int day) {
		// 출석 성공 여부에 체크하고
		if (IsAttended(day)) {
			return false;
		} else if (EventData.ContainsKey(day)) {
			switch (CheckType) {
				case AttendType.NoneFixedStarting_AccumulatedDates:// 출석 우선시
                    return false;
				case AttendType.FixedStarting_SerialDates:
				case AttendType.NoneFixedStarting_SerialDates:
					var startingDate = GetAttendEventStartingDate();
					if (startingDate == InvalidEventDate) {
						// 정보가 불확실하므로 실패로 뜸
						return true;
					}
					return startingDate.AddDays(day - 1) < GamePlayer.Instance.serverTime.Date;
			}
		}
		return true;
	}
	/// <summary>
	/// 이벤트 날짜를 체크하기 전에 날짜에 따른 참여 여부로 추합하는 방식은 처음 참여한 날을 기준으로 일데이터가 체크된다. 시작 날짜를 유추하는 함수이므로 정상적이지 못한 데이터가 있으면 유추 결과를 수긍할 수 없다.
	/// </summary>
	private System.DateTime GetAttendEventStartingDate() {
		var index = GetFirstAttendedDay();
		if (index == InvalidEventDay) {
			return InvalidEventDate;
		}
		var result = EventData[index].AttendDateTime.Date;
		switch (CheckType) {
			case AttendType.NoneFixedStarting_AccumulatedDates:
				return result;
			case AttendType.FixedStarting_SerialDates:
			case AttendType.NoneFixedStarting_SerialDates:
				return result.AddDays(-(index - 1));
			default:
				return InvalidEventDate;
		}
	}

	private int GetFirstAttendedDay() {
		try {
			// First throws when nothing is attended, and that is mapped to InvalidEventDay.
			var result = EventData.First(pair => pair.Value.IsAttended());
			return result.Key;
		} catch (System.Exception e) {
			DebugTools.Log(e.Message);
			DebugTools.Log(e.StackTrace);
			return InvalidEventDay;
		}
	}

	/// <summary>
	/// 컨트롤 주체의 변화에 따라 LastDay를 변동시키기 위해 서버의 보상 수령 여부만 체크
	/// </summary>
	public bool NeedToCheckLatestReward() {
		return SpecialAttendRewardGet;
	}

	/// <summary>
	/// LastOrDefault gives key 0, not InvalidEventDay, when no day is attended.
	/// </summary>
	public int GetLatestRewardDay() {
		int result = InvalidEventDay;
		try {
			result =
				EventData.LastOrDefault(pair => pair.Value.AttendTime != 0L).Key;
		} catch (System.Exception e) {
			DebugTools.Log(e.Message);
			DebugTools.Log(e.StackTrace);
			return result;
		}
		return result;
	}
	public bool IsLastDayRewarded() {
		// Last throws when EventData is empty.
		return !(EventData.Last().Value.AttendTime == 0L);
	}

}

[Serializable]
public class AttendEvent_Data {
	/// <summary>
	/// 해당 날짜에 출석했는가에 대한 유니타임스탬프
	/// </summary>
	public long AttendTime { get; set; }
	/// <summary>
	/// The long is cut to int before conversion.
	/// </summary>
	public DateTime AttendDateTime { get { return TimeService.UnixTimeStampToServerTime((int)AttendTime); } }
	/// <summary>
	/// 해당 날짜에 보상 수령했는가에 대한 유니타임스탬프
	/// </summary>
	public long RewardTime { get; set; }
	public DateTime RewardDateTime { get { return TimeService.UnixTimeStampToServerTime((int)RewardTime); } }

	public bool IsAttended() {
		return !(AttendTime == 0L);
	}
	public bool IsRewarded() {
		return !(RewardTime == 0L);
	}
}



public class WebViewEvent {
	public string WebUrl { get; set; }
	public string IconName { get; set; }
	public string EventBanner { get; set; }
}
