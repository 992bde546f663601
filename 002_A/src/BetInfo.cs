/*
 * Plain data holder for one team's betting entry: a name, score, match and set wins, a power value
 * and an int-to-int Betting dictionary, all freely settable.
 */
using System.Collections.Generic;

#region DUMMY
public class BetInfo
{
    public string TeamName
    {
        get;
        set;
    }
    
    public int Score
    {
        get;
        set;
    }
    
    public int MatchWin
    {
        get;
        set;
    }
    
    public int SetWin
    {
        get;
        set;
    }
    
    public int TeamPower
    {
        get;
        set;
    }
    
    public Dictionary<int, int> Betting
    {
        get;
        set;
    }
}
#endregion // DUMMY
