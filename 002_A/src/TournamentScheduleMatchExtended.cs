/*
 * Adds a winner, a match time and bonus info to a tournament match record and copies the base
 * fields from the server record; the constructor leaves the added fields at their defaults. Time
 * checks compare MatchTime with GamePlayer.Instance.serverTime. CanReceiveReward combines the bye
 * test, the winner, finish and time conditions, IsReward and the all-NPC check.
 */
using System;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class TournamentScheduleMatchExtended : TournamentScheduleMatchInfo
{
    public int winnerIdx;
    public DateTime MatchTime;

    public A.LeagueRewardBonusInfo BonusInfo;

    public TournamentScheduleMatchExtended(TournamentScheduleMatchInfo info)
    {
        this.MatchNo = info.MatchNo;
        this.Player = info.Player;
        this.NextMatch = info.NextMatch;
        this.NextLevel = info.NextLevel;
        this.FinishedTime = info.FinishedTime;
        this.IsReward = info.IsReward;
    }

    /// <summary>
    /// 최근 전투에 대해서 보상을 줄 수 있는 범위
    /// </summary>
    public bool IsLatestRewardAvailable()
    {
        TimeSpan passed = GamePlayer.Instance.serverTime - MatchTime;
        return (passed.TotalMinutes > 0 && passed.TotalMinutes <= GlobalConstants.dwLeagueLatestRewardAvailableMin);
    }

    /// <summary>
    /// True within the hour before MatchTime: 30 minutes before gives true, while exactly at
    /// MatchTime or later gives false.
    /// </summary>
    public bool IsMatchTournamentHeroBanFinished()
    {
        TimeSpan passed = MatchTime - GamePlayer.Instance.serverTime;
        return (passed.TotalMinutes > 0 && passed.TotalMinutes <= 60);
    }

    /// <summary>
    /// 보상이 있는지 확인.
    /// </summary>
    public bool CanReceiveReward()
    {
        // 부전승 여부
        if (IsUnearnedWin())
            return false;

        // 승자가 있는경우만.
        if (winnerIdx != 0 && FinishedTime > 0 && MatchTime < GamePlayer.Instance.serverTime) // 끝나는 시간이 되었는지.
        {
            return IsReward && !IsAllNpc();
        }
        return false;
    }

    public bool IsUnearnedWin()
    {
        // A player value of 0 in any entry means a bye.
        return Player.Values.Any(player => player == 0);
    }

    public bool IsAllNpc()
    {
        // Every player is looked up and its result is used directly; an empty Player map gives
        // true.
        foreach (var kvp in Player)
        {
            TournamentSchedulePlayerInfo info = GamePlayer.Instance.TournamentComponent.FindPlayerInfo(kvp.Value);
            if (info.IsNPC != 1)
                return false;
        }
        return true;
    }
}
