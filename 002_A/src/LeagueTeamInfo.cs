/*
 * Holds a league team's record and deck as sent by the server, and lazily builds battle objects
 * from that deck. Heroes are added one at a time. The team setting, the battle team and the power
 * rating are each built from them on first request and then cached, so ClearHeroes must reset all
 * three before a new deck is loaded. NeedToUpdate compares server time with UpdateTime plus one of
 * two configured intervals.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public partial class LeagueTeamInfo 
{
	public int idTeam;
	public int idAccount;
	public int idNPC;
	public string strName;
	public string strProfileImageURL;
	public int thumbnailHeroId;

	public int idFormation;
	public int buffFormationFront;
	public int buffFormationRear;
	public int buffFormationCommon;

	public int dwMatchCount;
	public int dwMatchWin;
	public int dwMatchLose;

	public int dwKill;
	public int dwDied;
	public int dwDamage;

	public int dwBattlepower;

	public int dwLastOrder;//지난 주 순위

	#region UnityEditor
	List<HeroSetting> heroes = new List<HeroSetting>();// 덱정보가 서버에서 직접 왔으므로 HeroDeck이 아니 바로 HeroSetting을 리스트에 담아둔다.
	Battle.Team BattleTeam = null;
	Battle.AggregatePower TeamBattlePower = null;
	public DateTime UpdateTime = default (DateTime);
	#endregion

	public LeagueTeamInfo() 
	{
	}

	/// <returns><c>true</c> if this instance need to update; otherwise, <c>false</c>.</returns>
	public bool NeedToUpdate(bool onTeamCompare)
	{
		// While UpdateTime is still the default DateTime, adding the interval stays near year one,
		// so a team that was never stamped reports that it needs an update.
		if(onTeamCompare == true)
		{
			return GamePlayer.Instance.serverTime > UpdateTime.AddMinutes(GlobalConstants.dwLeagueTeamInfoInterval_Compare);
		}

		return GamePlayer.Instance.serverTime > UpdateTime.AddMinutes(GlobalConstants.dwLeagueTeamInfoInterval_Summary);
	}

	#region UnityEditor
	public List<HeroSetting> GetHeroSettings()
	{
		return heroes;
	}

	public void ClearHeroes()
	{
		heroes.Clear();
		// Assigning null through the setter drops the cached setting, so the next getter call
		// rebuilds it from the new hero list.
		EnemyTeamSetting = null;
		BattleTeam = null;
		TeamBattlePower = null;
	}

	public void AddHero(HeroSetting heroSetting)
	{
		heroes.Add(heroSetting);
	}

	public Battle.Team GetBattleTeam()
	{
		if(BattleTeam==null)
		{
			// Reading EnemyTeamSetting may create the setting here, so heroes should be added
			// before the first call. Heroes added later are ignored until ClearHeroes runs.
			BattleTeam = Battle.Team.FromSetting(EnemyTeamSetting);
		}

		return BattleTeam;
	}

	VALMEBEX.GameLogic.Data.TeamSetting _enemyTeamSetting = null;
	public VALMEBEX.GameLogic.Data.TeamSetting EnemyTeamSetting
	{
		get
		{
			if(_enemyTeamSetting == null)
			{
				_enemyTeamSetting = VALMEBEX.GameLogic.Data.TeamSettingFactory.Create(
							idAccount,
							strName,
							idTeam,
							heroes,
							null,
							HeroOrder.None,
							0,
							(FormationTypes)idFormation,
							buffFormationFront,
							buffFormationRear,
							buffFormationCommon
				);
				return _enemyTeamSetting;
			}
			else return _enemyTeamSetting;
		}

		set
		{
			_enemyTeamSetting = value;
		}
	}
	
	/// <summary>
	/// The player's own team is rated through the team component rather than this stored deck.
	/// Other teams are rated once and the cached value is reused.
	/// </summary>
	public float GetTeamBattlepower()
	{
		// 우승팀 배틀파워 확인은 팀 정보에서 가져옴.
		if(idAccount == GamePlayer.Instance.AccountId )
			return GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.League);

		if(BattleTeam==null)
		{
			BattleTeam = Battle.Team.FromSetting(EnemyTeamSetting);
		}

		if(TeamBattlePower==null)
		{
			TeamBattlePower = BattleTeam.RatePower();
		}

		if(TeamBattlePower!=null)
			return TeamBattlePower.TotalPower;

		return 0.0f;
	}

	public int GetMaxPowerHeroPositionIndex()
	{
		if(BattleTeam==null)
		{
			BattleTeam = Battle.Team.FromSetting(EnemyTeamSetting);
		}

		float maxPower = float.MinValue;
		float power = float.MinValue;
		int ret = 0;
		int idx = 0;
		foreach (var chara in BattleTeam.Members)
		{
			power = chara.TotalPower;
			// The strict comparison keeps the earliest index on ties, and an empty member list
			// returns 0.
			if(power > maxPower)
			{
				maxPower = power;
				ret = idx;
			}
			idx++;
		}
		
		return ret;
	}
	#endregion
}
