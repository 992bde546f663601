/*
 * Adds ban, stance, target, strategy-card and formation fields to a tournament player record. The
 * constructor copies five base fields, starts both lists empty and sets the counters to zero; the
 * formation fields stay 0 until assigned.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

// server data merged with FormationTypes
public class TournamentSchedulePlayerInfoExtended : TournamentSchedulePlayerInfo
{
	public List<int> BanSelectedHero;
	public int BanCount;
	public int TeamStance;
	public int TargetHero;
	public List<int> StrategyCard;
	public int idFormation;
	public int buffFormationFront;
	public int buffFormationRear;
	public int buffFormationCommon;

	public TournamentSchedulePlayerInfoExtended(TournamentSchedulePlayerInfo info)
	{
		this.Idx = info.Idx;
	    this.PlayerNo = info.PlayerNo; 
	    this.IsNPC = info.IsNPC;
	    this.PROFILE_IMAGE = info.PROFILE_IMAGE;
	    this.TEAM_NAME = info.TEAM_NAME;
		this.BanSelectedHero = new List<int>();
		this.BanCount = 0;
		this.TeamStance = 0;
		this.TargetHero = 0;
		this.StrategyCard = new List<int>();

	}
}
