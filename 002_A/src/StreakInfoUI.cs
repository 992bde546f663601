/*
 * Shows the player's arena win streak. RefreshStreakInfo copies the count, next medal and streak
 * end time from the arena info, or zeroes the count and medal when there is none, then redraws.
 * Update redraws about once a second. A streak is active while the count is at least 1 and the end
 * time has not passed server time. In that state the OnStreak object shows along with the
 * remaining mm:ss.
 */
using UnityEngine;

public class StreakInfoUI : MonoBehaviour
{
	[SerializeField]
	UILabel StreakCount;

	[SerializeField]
	UILabel NextStreakWinMedal;

	[SerializeField]
	GameObject OnStreak;
	
	[SerializeField]
	GameObject NotOnStreak;

	[SerializeField]
	UILabel StreakWinLeftTime;
	
	float updateInterval = 1.0f;
	float lastUpdate = 0.0f;
	int currentStreakCount = 0;
	float nextStreakMedal = 0;	
	System.DateTime streakWinEndTime;
	double defaultStreakWinTime = 1800; // 30분

	void Update () {
		// UpdateStreak resets lastUpdate, so direct refreshes also restart the one-second
		// interval.
		if( Time.time > lastUpdate + updateInterval ) {
			UpdateStreak();
		}
	}


	void UpdateStreak()
	{
		lastUpdate = Time.time;
		
		// 스트릭 여부 체크
		bool isOnStreak = IsOnStreak();

		StreakCount.text = GameData.UITextRepository.Instance.GetText(90006, currentStreakCount.ToString());
		// When off streak, the medal label is blank rather than showing a stale value.
		NextStreakWinMedal.text = isOnStreak ? GameData.UITextRepository.Instance.GetText(90004, nextStreakMedal.ToString()) : string.Empty;
		OnStreak.SetActive(isOnStreak);
		NotOnStreak.SetActive(!isOnStreak);

			//남은 시간 표시		
			if(isOnStreak) {
				// Only the Minutes and Seconds components are printed, so hours are dropped. For
				// example, 1h05m30s shows as 05:30.
				System.TimeSpan restTime = streakWinEndTime - GamePlayer.Instance.serverTime;
				 
				if(StreakWinLeftTime) {
					StreakWinLeftTime.text = string.Format("{0}:{1}", restTime.Minutes.ToString("D2"), restTime.Seconds.ToString("D2"));
				} 
			}
	} 

	bool IsOnStreak()
	{
		// A zero count means no streak, whatever the end time.
		if(currentStreakCount < 1)
		{
			return false;
		}
		
		if(streakWinEndTime < GamePlayer.Instance.serverTime)
		{
			return false;
		}
		
		return true;
	}

	public void RefreshStreakInfo()
	{		
		if(GamePlayer.Instance.ArenaComponent.MyArenaInfo != null)
		{
			currentStreakCount = GamePlayer.Instance.ArenaComponent.MyArenaInfo.StreakWin;		
			nextStreakMedal = GamePlayer.Instance.ArenaComponent.MyArenaInfo.NextStreakWinMedal;
			streakWinEndTime = GamePlayer.Instance.ArenaComponent.MyArenaInfo.StreakCoolTimeDateTime;
		}
		else
		{
			// The old streakWinEndTime is kept, but the zero count already makes IsOnStreak false.
			currentStreakCount = 0;
			nextStreakMedal = 0;
		}

		UpdateStreak();
	}
}
