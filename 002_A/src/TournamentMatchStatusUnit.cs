/*
 * Shows one tournament match's status row. Init records the match number and status, shows the
 * icon objects paired with that status, and for RewardInTime fills in the reward amount for the
 * player's league grade. Its clicks broadcast the status for this match or request this match's
 * reward.
 */
using UnityEngine;
using System;
using A;

public class TournamentMatchStatusUnit : MonoBehaviour
{
    [System.Serializable]
    public class MatchStatusButtonPair
    {
        public MatchStatus status;
        public GameObject objects;
    }

    [SerializeField]
    MatchStatusButtonPair[] MatchStatusIcon;
    [SerializeField]
    TextWithIconAligned InTimeReward;

    int mMatchNo;
    /// <summary>
    /// Stays Max until Init runs, so a click before Init sends Max.
    /// </summary>
    MatchStatus Status = MatchStatus.Max;

    public void Init(int matchNo, MatchStatus status, DateTime matchTime = default(DateTime) )
    {
        mMatchNo = matchNo;
        Status = status;

        for (int i = 0; i < MatchStatusIcon.Length; i++)
        {
			// Every pair whose status matches is shown, and all other pairs are hidden.
			MatchStatusIcon[i].objects.SetActive( MatchStatusIcon[i].status == status );
        }

        if (status == MatchStatus.RewardInTime)
        {
            LeagueGradeCSV csv = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
            
            // The reward text is empty when the league grade has no table row.
            string rewardStr = csv != null ? csv.latest_reward_amount.ToString() : string.Empty;
            InTimeReward.Init(15.0f, 0, rewardStr);
        }
    }

    public void OnClickMatchStatus()
    {
        MessagingSystem.Instance.TriggerMessage(new TournamentShowStatusMessage(Status, mMatchNo));
    }

    public void OnClickReceiveReward()
    {
        // The loading indicator is shown before the reward request for this match in the current
        // tournament is sent.
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendTournamentReward(GamePlayer.Instance.LeagueComponent.TournamentNo, mMatchNo);
    }
}
