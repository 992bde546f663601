/*
 * Tracks the client-side state of one conquest entry and judges it against
 * GamePlayer.Instance.serverTime. The start and end times drive whether it has ended, whether a
 * reward can be claimed, and the cash cost to finish it early. The remaining and original
 * durations are turned into display text through the UI text repository. PlayTime from the
 * conquest table is read as minutes.
 */
using System;
using System.Collections.Generic;

#region Item Info List
public class ConquestInfo
{
    #region Properties
    public int ConquestId { get; set; }

    public int InviteCount { get; set; }   
    
    public bool IsRun { get; set; }
    
    public bool IsSuccess { get; set; }
    
    public bool IsReceivedReward { get; set; }
    
    public bool IsStarted { get; set; }
    
    public DateTime StartTime{ get; set; }
    public DateTime EndTime { get; set; }

 
    /// <summary>
    /// Always false before the conquest starts. After that it counts as ended once server time
    /// reaches EndTime, and the comparison is inclusive.
    /// </summary>
    public bool IsEnded()
    {
        if (!IsStarted) return false;

        return GamePlayer.Instance.serverTime >= EndTime;
    }

    /// <summary>
    /// True only when the conquest has ended and its reward has not been taken yet.
    /// </summary>
    public bool IsReadyToReceive()
    {
        if (IsEnded())
        {
            return !IsReceivedReward;
        }  
        return false;
    }

    /// <summary>
    /// Whole remaining minutes are divided by MinutePerCash and rounded up. For example, 125.7
    /// minutes left floors to 125, and 125/10 = 12.5 rounds up to 13. A missing table row, or a
    /// MinutePerCash of zero or less, yields 0.
    /// </summary>
    public int GetFinishCost()
    {
        var conquestTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(ConquestId);
        if (null != conquestTable && conquestTable.MinutePerCash > 0)
        {   
            // The floor runs before the division, so a partial minute left over never adds cost.
            // For example, 0.9 minutes left gives 0.
            return (int)Math.Ceiling(Math.Floor((EndTime - GamePlayer.Instance.serverTime).TotalMinutes) / conquestTable.MinutePerCash);
        }
        return 0;
    }

    #endregion

    #region Applications
    /// <summary>
    /// CreateTime is not read in this class, while OpenEndTime sets the countdown in
    /// GetOpenEndString.
    /// </summary>
    public DateTime CreateTime { get; set; }
    public DateTime OpenEndTime { get; set; }
    public float SuccessRate { get; set; }

    /// <summary>
    /// Created with the object, so callers start from an empty list rather than null.
    /// </summary>
    public List<int> Heroes = new List<int>();

    #endregion

    /// <summary>
    /// Once started, the text depends only on IsRun. Before that, it is the time left until
    /// OpenEndTime.
    /// </summary>
    public string GetOpenEndString()
    {
        if (IsStarted)
        {
            if (IsRun)
            {
                return GameData.UITextRepository.Instance.GetText(21000);
            }
            else
            {
                return GameData.UITextRepository.Instance.GetText(21001);
            }
        }
        else
        {
            return GameDataUtility.GetLeftTimeString(OpenEndTime - GamePlayer.Instance.serverTime, false, false, true);
        }
    }

    /// <summary>
    /// Started and still running, it gives the remaining time, optionally as "remaining/original".
    /// Started but not running or past EndTime, it gives fixed text. Not started, it gives the
    /// original duration alone, or an empty string when no table is given.
    /// </summary>
    public string GetDurationString(bool bDisplayOriginalDuration, ConquestTable table)
    {
        if (IsStarted)
        {
            if (IsRun && EndTime > GamePlayer.Instance.serverTime)
            {
                if (bDisplayOriginalDuration && null != table)
                {
                    // TimeSpan normalizes the minutes and only the largest non-zero unit is shown.
                    // For example, PlayTime 90 becomes 1h30m and shows "1" with text 11000, while
                    // 1500 becomes 1d1h and shows "1" with text 11004.
                    TimeSpan originalDuration = new TimeSpan(0,table.PlayTime,0);
                    string originalDurationString;

                    if (originalDuration.Days > 0)
                    {
                        originalDurationString = string.Format("{0}{1}", originalDuration.Days, GameData.UITextRepository.Instance.GetText(11004));
                    }
                    else if (originalDuration.Hours > 0)
                    {
                        originalDurationString = string.Format("{0}{1}", originalDuration.Hours, GameData.UITextRepository.Instance.GetText(11000));
                    }
                    else if (originalDuration.Minutes > 0)
                    {
                        originalDurationString = string.Format("{0}{1}", originalDuration.Minutes, GameData.UITextRepository.Instance.GetText(11001));
                    }
                    else
                    {
                        // Reached when PlayTime has no whole days, hours or minutes, such as 0.
                        originalDurationString = GameData.UITextRepository.Instance.GetText(11010);
                    }

                    return string.Format("{0}/{1}", GameDataUtility.GetLeftTimeString(EndTime - GamePlayer.Instance.serverTime,false,false,false), originalDurationString);
                }
                return GameDataUtility.GetLeftTimeString(EndTime - GamePlayer.Instance.serverTime,false,false,false);
            }
            // Covers a started conquest that is no longer running, or whose EndTime has passed.
            return GameData.UITextRepository.Instance.GetText(21007);
        }
        else
        {
            // Unlike the running branch, a conquest that has not started shows the original
            // duration without any remaining time.
            if (null != table)
            {
                TimeSpan originalDuration = new TimeSpan(0, table.PlayTime, 0);
                string originalDurationString;

                if (originalDuration.Days > 0)
                {
                    originalDurationString = string.Format("{0}{1}", originalDuration.Days, GameData.UITextRepository.Instance.GetText(11004));
                }
                else if (originalDuration.Hours > 0)
                {
                    originalDurationString = string.Format("{0}{1}", originalDuration.Hours, GameData.UITextRepository.Instance.GetText(11000));
                }
                else if (originalDuration.Minutes > 0)
                {
                    originalDurationString = string.Format("{0}{1}", originalDuration.Minutes, GameData.UITextRepository.Instance.GetText(11001));
                }
                else
                {
                    originalDurationString = GameData.UITextRepository.Instance.GetText(11010);
                }

                return originalDurationString;
            }
        }

        // Only reached when the conquest has not started and no table was given.
        return string.Empty;
    }
}
#endregion
