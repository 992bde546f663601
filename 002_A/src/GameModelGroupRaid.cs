using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Services;
using System;

/// <summary>
/// 공통 정보가 더해진 정보
/// </summary>
public class RaidGroupInfo
{
	/// <summary>
	/// 훈련장 여부
	/// </summary>
	public bool IsTrainingRaid = false;
	/// <summary>
	/// 공용레이드 종료 여부
	/// </summary>
    public string IsGroupRaidEnded { get; set; }
	/// <summary>
	/// 보스 몹 격파 여부
	/// </summary>
    public string IsGroupBossKill { get; set; }
	/// <summary>
	/// 공용 레이드 아이디
	/// </summary>
    public int GroupRaidId { get; set; }
	/// <summary>
	/// 보스 몹의 표시상 총 개수
	/// </summary>
    public int GroupBossCount { get; set; }
    /// <summary>
    /// 내 기여 순위
    /// </summary>
    public int GroupMyRanking { get; set; }
	/// <summary>
	/// 보스 몹 격파 보상 획득 여부
	/// </summary>
    public int GroupIsReward { get; set; }	
	/// <summary>
	/// 마지막 보스 몹의 번호
	/// </summary>
    public int LastBossNum { get; set; }
	/// <summary>
	/// 마지막 RaidNo
	/// </summary>
    public int LastRaidNo { get; set; }
	/// <summary>
	/// 마지막 레이드 ID
	/// </summary>
    public int LastRaidId { get; set; }
	/// <summary>
	/// 공용 레이드의 시작 시간 유닉스 타임 스템프
	/// </summary>
    public int StartTime { get; set; }
	/// <summary>
	/// 공용 레이드의 시작 시간
	/// </summary>
	public DateTime StartDateTime
	{
		get { return TimeService.UnixTimeStampToServerTime(StartTime); }
	}
	/// <summary>
	/// 공용 레이드의 종료 시간 유닉스 타임 스템프
	/// </summary>
	public int EndTime { get; set; }
	/// <summary>
	/// 공용 레이드의 종료 시간
	/// </summary>
	public DateTime EndDateServerTime
	{
		get { return TimeService.UnixTimeStampToServerTime(EndTime); }
	}
	/// <summary>
	/// 공용 레이드의 종료 시간
	/// </summary>
	public DateTime EndDateLocalTime
	{
		get { return TimeService.UnixTimeStampToLocalTime(EndTime); }
	}
	/// <summary>
	/// 공용 레이드에 포함된 보스 몹 생성 정보들(순서가 있음)
	/// </summary>
	public List<RaidBattleInfo> List { get; set; }
	public RaidBattleInfo GetCurrentRaidBattle()
	{
		if (List == null) return null;
		
		// Checks in order: a killed boss with an unclaimed reward, then a boss still alive, then
		// the last boss. The first match wins, and if none matches the final entry is returned.
		for (int i = 0; i < List.Count;++i )
		{
			if (List[i].IsSuccess() && List[i].IsReward == 0)
			{
				return List[i];
			}

			if (List[i].IsBossKill == "N")
			{
				return List[i];
			}

			if (LastBossNum == List[i].BossNum)
			{
				return List[i];
			}
		}
		// Last() throws on an empty list; only a null List gives null.
		return List.Last();
	}

	public int GetCurrentRaidNo()
	{
		var currentBattle = GetCurrentRaidBattle();
		return currentBattle != null ? currentBattle.RaidNo : 0;
	}

    /// <summary>
    /// 보스몹이 죽었는가
    /// </summary>
    /// <param name="bossNum"></param>
    /// <returns></returns>
	public bool IsBossKilled(int bossNum)
	{
		// List must be non-null here, unlike in GetCurrentRaidBattle.
		var boss = List.Find(x => x.BossNum == bossNum);

        if (boss == null)
            return false;

		return boss.IsSuccess();
	}

	/// <summary>
	/// 마지막 보스몹이 죽었는가
	/// </summary>
	/// <returns></returns>
    public bool IsLastBossKilled()
    {
		return IsBossKilled(LastBossNum);
    }

    /// <summary>
    /// 보스몹이 다 막혔는가?
    /// </summary>
    /// <returns></returns>
    public bool IsSuccess()
    {
        return IsGroupBossKill == "Y";
    }

	/// <summary>
	/// 막혔거나 시간이 지났는가?
	/// </summary>
	/// <returns></returns>
	public bool IsEnded()
	{
		// The raid ends when the server flag says so, even before EndTime is reached.
		return IsGroupRaidEnded == "Y" || EndDateServerTime < GamePlayer.Instance.serverTime;
	}

	/// <summary>
	/// 전투에 참여할 수 있는가?
	/// 현재 진행중인 보스몹이 있고 싸울 수 있는 횟수가 존재해야 한다
	/// </summary>
	/// <returns></returns>
	public bool CanJoinBattle()
	{
		return List.Any(battle => battle.IsRaiding() && battle.BattleCount > 0);
	}
}

/// <summary>
/// 레이드 보스 몹의 생성에 관한 정보
/// </summary>
public class RaidBattleInfo
{
	/// <summary>
	/// 레이드타입
	/// </summary>
	public string RaidType { get; set; }
	/// <summary>
	/// 레이드번호
	/// </summary>
	public int RaidTypeNo { get; set; }
	/// <summary>
	/// 레이드 타입 공용 여부
	/// </summary>
	public string RaidTypeInfo { get; set; }
	/// <summary>
	/// 레이드 번호
	/// </summary>
	public int RaidNo { get; set; }
	private int raidId;
	private int CoolCount;
	public int MaxBattleCount;
	private int _BattleCount;
	/// <summary>
	/// 레이드 몹 ID
	/// </summary>
    public int RaidId 
	{
		get { return raidId; }
		// Setting RaidId also loads the cooldown and maximum charges from the enemy table; if no
		// row is found, the old values stay.
		set {
			raidId = value;
			var tb = RaidEnemyCSVRepository.Instance.Find(value); 
			if (tb != null)
			{
				CoolCount = tb.CountCool;
				MaxBattleCount = tb.Battlecount;
			}
		}
	}
	/// <summary>
	/// 공용 레이드 번호
	/// </summary>
	public int GroupRaidId { get; set; }
	/// <summary>
	/// 보스 몹 생성 번호
	/// </summary>
	public int BossNum { get; set; }

	/// <summary>
	/// 내가 공격할 수 있는 횟수
	/// </summary>
	public int BattleCount 
	{
		get
		{
			// Whole minutes since charging began; one charge is added per CoolCount minutes,
			// capped at MaxBattleCount. With 25 minutes elapsed, CoolCount 10 and 1 stored, this
			// gives min(2 + 1, max). With CoolCount 0 only the stored charges are returned.
			if (CoolCount == 0) return _BattleCount;
			int availableCount = (int)(GamePlayer.Instance.serverTime - ChargeUpDateTime).TotalMinutes;
			return Math.Min(availableCount / CoolCount + _BattleCount, MaxBattleCount);
		}
		set
		{
			_BattleCount = value;
		}
	}
	/// <summary>
	/// 충전을 시작한 Unix
	/// </summary>
	public int ChargeUpTime { get; set; }
	/// <summary>
	/// 충전을 시작된 시간
	/// </summary>
	public DateTime ChargeUpDateTime
	{
		get { return TimeService.UnixTimeStampToServerTime(ChargeUpTime); }
	}

	public DateTime GetNextChargeUpTime()
	{
		// The time the next charge arrives is ChargeUpTime plus the minutes for the earned charges
		// plus one more. In the example above, 10 × (3 + 1 − 1) = 30 minutes after ChargeUpTime.
		return this.ChargeUpDateTime.AddMinutes(CoolCount * (this.BattleCount + 1 - _BattleCount));
	}

	/// <summary>
	/// 보스 몹의 생성 시작된 시간
	/// </summary>
	public int StartTime { get; set; }
	/// <summary>
	/// 보스 몹의 생성 시작된 시간
	/// </summary>
	public DateTime StartDateTime
	{
		get { return TimeService.UnixTimeStampToServerTime(StartTime); }
	}
	/// <summary>
	/// 보스 몹의 생성 종료된 시간
	/// </summary>
	public int EndTime { get; set; }
	/// <summary>
	/// 보스 몹의 생성 종료된 시간
	/// </summary>
	public DateTime EndDateTime
	{
		get { return TimeService.UnixTimeStampToServerTime(EndTime); }
	}
	/// <summary>
	/// 전체 플레이어의 레이드 참여 수
	/// </summary>
	public int PlayerCount { get; set; }
    /// <summary>
    /// 내가 이 보스몹에게 입힌 데미지
    /// </summary>
	public long MyDamage { get; set; }
	/// <summary>
	/// 현재 보스몹의 총 HP
	/// </summary>
    public long MaxBossHP { get; set; }
	/// <summary>
	/// 현재 보스몹의 남은 HP
	/// </summary>
	private long _NowBossHP;
    public long NowBossHP 
	{
		get { 
			// Negative HP from overkill is shown as 0, so IsSuccess becomes true once HP reaches
			// 0.
			return Math.Max(0, _NowBossHP); 
		}
		set {
			_NowBossHP = value;
		}
	}

	/// <summary>
	/// 남은 체력 비율
	/// </summary>
	public float GetHPRatio()
	{
		// A MaxBossHP of 0 shows full health instead of dividing by zero.
		float hpRatio = MaxBossHP == 0 ? 1.0f : NowBossHP / (float)MaxBossHP;
		return hpRatio;
	}
	/// <summary>
	/// 현재 리그순위에 일치하는가?
	/// </summary>
	public int IsMyLeague { get; set; }
	/// <summary>
	/// 보상을 받은 몹인가
	/// </summary>
	public int IsReward { get; set; }
	/// <summary>
	/// 공격에 참여한 몹인가
	/// </summary>
	public int IsBattleJoin { get; set; }
	/// <summary>
	/// 죽었는가?
	/// </summary>
	public string IsBossKill { get; set; }
    /// <summary>
    /// 시간이 끝났는가?
    /// </summary>
    /// <returns></returns>
    public bool IsEnded()
    {
        return (EndDateTime < GamePlayer.Instance.serverTime || IsSuccess());
    }
	/// <summary>
	/// 이몹을 처치했는가?
	/// </summary>
	/// <returns></returns>
	public bool IsSuccess()
	{
        // A boss counts as killed either by the server flag or by HP at or below 0.
        return IsBossKill == "Y" || NowBossHP <= 0;
	}

    /// <summary>
    /// 실패한 경우인가?
    /// </summary>
    /// <returns></returns>
    public bool IsFailure()
    {
        if (IsSuccess())
            return false;
        if (this.EndDateTime > GamePlayer.Instance.serverTime)
            return false;
        return true;
    }

	/// <summary>
	/// 아직 시작되지 않은 몹인가?
	/// </summary>
	/// <returns></returns>
	public bool IsNotReady()
	{
		return this.StartDateTime > GamePlayer.Instance.serverTime;
	}

	/// <summary>
	/// 지금 교전 중인가?
	/// </summary>
	/// <returns></returns>
	public bool IsRaiding()
	{
		// Both time bounds are inclusive, and a killed boss is never counted as raiding.
		return StartDateTime <= GamePlayer.Instance.serverTime && EndDateTime >= GamePlayer.Instance.serverTime && !IsSuccess();
	}
}

/// <summary>
/// 공용 레이드 랭킹 정보
/// </summary>
public class RaidRanking
{
	/// <summary>
	/// 순위
	/// </summary>
	public int Ranking { get; set; }
	/// <summary>
	/// 계정 Unique No
	/// </summary>
	public int AccountNo { get; set; }
	/// <summary>
	/// 유저 닉네임
	/// </summary>
	public string UserName { get; set; }
	/// <summary>
	/// 데미지 총량
	/// </summary>
	public long Damage { get; set; }
	/// <summary>
	/// 데미지 비율
	/// </summary>
	public float Rate { get; set; }
}

/// <summary>
/// 레이드 공격 응답
/// </summary>
public class RaidBattleReponse
{
	/// <summary>
	/// RaidNo
	/// </summary>
	public int RaidNo { get; set; }
	/// <summary>
	/// Battle Count
	/// </summary>
	public int BattleCount { get; set; }
	/// <summary>
	/// ChargeUpTime
	/// </summary>
	public int ChargeUpTime { get; set; }
	/// <summary>
	/// MyDamage 데미지
	/// </summary>
	public long MyDamage { get; set; }
	/// <summary>
	/// 몹의 HP
	/// </summary>
	public long NowBossHP { get; set; }
}
