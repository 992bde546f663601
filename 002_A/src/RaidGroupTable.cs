/*
 * Holds one raid group in runtime form: the same scalar fields as RaidCSV, with boss ids kept in a
 * list that starts empty.
 */
using System.Collections.Generic;
using SQLite;

public class RaidGroupTable
{
    public int RaidGroupId { get; set; }
    public string RaidType { get; set; }
    public int BossCount { get; set; }
    public int MaxPlayer { get; set; }
    public int PlayHour { get; set; }

    public List<int> BossIds = new List<int>();

    public RaidGroupTable()
    {
    }
}
