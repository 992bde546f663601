/*
 * Keeps the server's daily login reward rows sorted by day and works out which day's reward the
 * player can claim next. SyncData replaces the rows and marks the data as synced, and SetReceived
 * marks a claimed day locally. GetNextRewardDay drives RequestDailyAttendanceReward,
 * IsReceivedToday and GetTodayReward. It returns -1 before a sync and 0 when nothing can be
 * claimed today.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Services;

#region Json Serializable Class

[Serializable]
public class DailyAttendance : CommonItemObject {
    public int day { get; set; }
    public string isReceivedReward { get; set; }

    /// <summary>
    /// Setting the stamp also converts it to server time in ReceiveDateTime, which the next-day
    /// check compares with today.
    /// </summary>
    public int ReceiveTime { get { return _receiveTime; } set { _receiveTime = value; ReceiveDateTime = TimeService.UnixTimeStampToServerTime(value); } }
    public int _receiveTime { get; set; }
    public DateTime ReceiveDateTime { get; set; }
}

[Serializable]
public class DailyAttendances {
    public List<DailyAttendance> DailyAttendance;
}
#endregion

public class GamePlayerDailyAttendance {
    public bool isSyncComplete = false;

    public List<DailyAttendance> DailyAttendanceList = new List<DailyAttendance>();

	public void SyncLoginData(NetworkHandlerLogin.RootObject root) {
		if (root == null || root.Data == null) {
			return;
		}

        this.SyncData(root.Data.DailyAttendance);
    }

    /// <summary>
    /// Null data keeps the current rows and sync state.
    /// </summary>
    public void SyncData(List<DailyAttendance> data) {
        if (data == null) {
            return;
        }
		Clear();

		DailyAttendanceList.AddRange(data);
        DailyAttendanceList.Sort(delegate (DailyAttendance a, DailyAttendance b) { return a.day.CompareTo(b.day); });

        isSyncComplete = true;
    }

    /// <summary>
    /// Sets ReceiveDateTime straight to now, so GetNextRewardDay treats this day as claimed today.
    /// </summary>
    public void SetReceived(int day) {
        foreach (DailyAttendance attendance in DailyAttendanceList) {
            if (attendance.day != day) {
                continue;
            }

            attendance.isReceivedReward = "Y";
            attendance.ReceiveDateTime = GamePlayer.Instance.serverTime;
            break;
        }

        isSyncComplete = true;
    }

	public void Clear() {
		isSyncComplete = false;
		DailyAttendanceList.Clear();
	}

	public void RequestDailyAttendanceReward() {

		int day = GetNextRewardDay();
		if(day > 0) {
			SendManager.SendEventDailyAttendanceReward(day);
		}
	}

	/// <summary>
	/// 0이면 이미 받은거임. 
	/// </summary>
	/// <param name="dontCareReceivedToday">받을 수 있었다가 이미 받았어도, Next만 반환</param>
	public int GetNextRewardDay(bool dontCareReceivedToday = false) {
		if (isSyncComplete == false) {
			return -1;
		}

        // The returned day is the row position plus one, not the row's day field. Example: day 1
        // claimed yesterday and day 2 unclaimed gives 2. If day 1 was claimed today the result is
        // 0, or 2 with dontCareReceivedToday.
        int nextIndex = -1;
        for (int i = 0; i < DailyAttendanceList.Count; i++) {
            if (DailyAttendanceList[i].isReceivedReward != "N") {
                continue;
            }

            nextIndex = i;
            break;
        }

        if (nextIndex == 0) {
            return 1;
        }

        if (nextIndex == -1) {
            return 0;
        }

        // Year and day of year are both compared, so a claim on the same date in another year does
        // not count as today.
        if (DailyAttendanceList[nextIndex - 1].ReceiveDateTime.DayOfYear != GamePlayer.Instance.serverTime.DayOfYear
            || DailyAttendanceList[nextIndex - 1].ReceiveDateTime.Year != GamePlayer.Instance.serverTime.Year) {

            return nextIndex + 1;
        }

		if(dontCareReceivedToday) {
			return nextIndex + 1;
		}

        return 0;
    }

	/// <summary>
	/// 오늘 출석기록이 있는가 받는법을 몰라도 받아서.
	/// </summary>
    public bool IsReceivedToday() {
        // Also true before a sync, since -1 is not above 0.
        if (GetNextRewardDay() > 0) {
            return false;
        }

        return true;
    }

	/// <summary>
	/// 받는법을 몰라도 상관은 없음.
	/// </summary>
	public DailyAttendance GetTodayReward() {
		// Once today's claim is done, nextDay points at the row after today's, so today's row is
		// at nextDay - 2; if every row is claimed, it is the last row. Example: rows 1 to 7 with
		// day 3 claimed today give nextDay 4 and index 2.
		int nextDay = GetNextRewardDay(dontCareReceivedToday:true);
		if (IsReceivedToday()) {
			if (nextDay == 0) {
				return DailyAttendanceList[DailyAttendanceList.Count - 1];
			}

			return DailyAttendanceList[nextDay - 2];
		}

		return DailyAttendanceList[nextDay - 1];
	}

}
