/*
 * Holds conquest settings in the typed form that ConquestRepository.Translate builds from a
 * ConquestCSV row. Both lists start empty, so Translate can add weakness types and reward objects
 * without null checks.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class ConquestTable
{
    /// <summary>
    /// Weak hero types parsed from up to two CSV columns, in column order.
    /// </summary>
    public List<HeroTypes> WeakHeroes = new List<HeroTypes>();
	public List<CommonItemObject> RewardList = new List<CommonItemObject>();

    public ConquestTable()
    {
    }

    public string Name { get; set ; }
    public string ImagePath { get; set ; }
    public bool IsEnabled { get; set; }
    public int OpenRank { get; set; }
    public float OpenTimeInMinute { get; set ; }
    public ConquestReopenType ReopenType { get; set ; }
    /// <summary>
    /// Set from the CSV only for Daily reopen; for other reopen types it stays Sunday.
    /// </summary>
    public DayOfWeek ReopenDay { get; set; }
    public float ReopenTimeInMinute { get; set; }
    public int MaxHeroCount { get; set; }
    public int EnemyBattlepower { get; set ; }
    public int PlayTime { get; set; }
    public int MaxFriendCount { get; set; }
    public int HeroExp { get; set; }
    public int SocialPoint { get; set; }
    public int Rank { get; set; }
    public int MinutePerCash { get; set; }    
}
