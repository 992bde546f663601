/*
 * Chooses which match-status marker a schedule slot shows from a LeagueHour's match state, or
 * hides the slot. In team-analysis use, a finished match shows win or lose with the finish marker.
 * Otherwise, while sets remain unrewarded, it shows a watch marker with the grade's latest reward
 * amount as long as that reward can still be claimed.
 */
using UnityEngine;


public class SceneLeagueScheduleMatchStatusUI : MonoBehaviour
{
	[SerializeField] private GameObject	Win						= null;
	[SerializeField] private GameObject	Lose					= null;
	[SerializeField] private GameObject	Finish					= null;
	[SerializeField] private GameObject NotReady				= null;
	[SerializeField] private GameObject Watch						= null;
	[SerializeField] private UILabel	WatchRewardAmouont			= null;
    
	public void SetupMatchStatusUI(LeagueHour schedule, bool useForTeamAnalysis)
	{
		if (schedule == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		switch (schedule.GetMatchState())
		{
		case LeagueHour.MatchState.MatchNotReady:
			{
				this.gameObject.SetActive(true);
				Win.SetActive(false);
				Lose.SetActive(false);
				Finish.SetActive(false);
				NotReady.SetActive(true);
                Watch.SetActive(false);
			}
			break;
		case LeagueHour.MatchState.MatchPlaying:
			{
				// Playing hides the whole status and leaves the markers as they were.
				this.gameObject.SetActive(false);
			}
			break;
		case LeagueHour.MatchState.MatchFinish:
			{
				this.gameObject.SetActive(true);
				if (useForTeamAnalysis)
				{
					Win.SetActive(schedule.IsMatchWon());
					Lose.SetActive(schedule.IsMatchLost());
					Finish.SetActive(true);
					NotReady.SetActive(false);
                    Watch.SetActive(false);
				}
				else
				{
					// While the rewarded count differs from dwLeagueMatchSetCount, only Watch
					// (reward still claimable) or Finish is shown; win and lose appear only once
					// every set is rewarded.
					if (schedule.GetRewardedCount() != GlobalConstants.dwLeagueMatchSetCount)
					{
						NotReady.SetActive(false);
						Win.SetActive(false);
						Lose.SetActive(false);

						var canStillClaim = GamePlayer.Instance.LeagueComponent.CanReceiveLatestRewards(schedule.match_day, schedule.match_hour, GlobalConstants.DefaultSetNo);
                        Finish.SetActive(canStillClaim == false);
                        Watch.SetActive(canStillClaim == true);

						var leagueGradeCSV = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
						// The amount is blank when the current grade row is not found.
						WatchRewardAmouont.text = leagueGradeCSV != null ? leagueGradeCSV.latest_reward_amount.ToString() : string.Empty;
					}
					else
					{
						NotReady.SetActive(false);
						Win.SetActive(schedule.IsMatchWon());
						Lose.SetActive(schedule.IsMatchLost());
						Finish.SetActive(true);
                        Watch.SetActive(false);
					}
				}
			}
			break;
		// Other states leave the object and its markers unchanged.
		default:
			break;
		}
	}
}
