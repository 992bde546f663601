/*
 * Holds a player's statistics records in four sections: league top-3 rankings and rewards,
 * per-hero stat totals, team totals and favourites, and per-season figures. Each section has its
 * own isSyncComplete flag. Per-hero numbers enter through a HeroHistoryInfo's properties and are
 * copied into its mapHeroStat by ArrangeMap. GetStat and StatHeroData.CheckMaxValue read only that
 * map, so ArrangeMap must run on each hero before either is used. Clear calls each section's clear
 * method in turn, and each one resets that section's flag to false and empties its collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GamePlayerHistory
{
	public class TopInfo
	{
		public string account { get; set; }
		public int heroid { get; set; }
		public int value { get; set; }
	}

	public class Top3RewardInfo
	{
		public Dictionary<string, int> MyRank { get; set; }
		public List<int> ReceivedReward { get; set; }
	}

	public class StatLeagueData
	{
		public enum TopStatisticsTypes
		{
			Kill = 0,
			Attack,
			Defence,
			Survive,
			Heal,
			Skill,
			Max
		}

		public Top3RewardInfo Top3Reward;

		public Dictionary<TopStatisticsTypes, List<TopInfo>> Top3Statistics = new Dictionary<TopStatisticsTypes, List<GamePlayerHistory.TopInfo>>();

		public bool isSyncComplete = false;

		/// <summary>
		/// Casts the reward type to its int value and looks it up in ReceivedReward. It returns
		/// false rather than throwing when Top3Reward or its list has not been assigned.
		/// </summary>
		public bool IsReceivedReward(LeagueRewardType type)
		{
			if (this.Top3Reward != null && this.Top3Reward.ReceivedReward != null)
				return this.Top3Reward.ReceivedReward.Contains((int)type);
			return false;
		}
	}

	public enum HeroStatCategory
	{
		Join = 0,
		Kill,
		Attack,
		PhysicalAttack,
		MagicalAttack,
		NormalAttack,
		SkillAttack,
		Defence,
		PhysicalDefence,
		MagicalDefence,
		Survival,
		Heal,
		Skill,
		Best,
		FirstKill,
		PentaKill,
		SurvivalRate
	}
	
	public class HeroHistoryInfo
	{
		public string name { get; set; }
		public int HeroId { get; set; }

		public int kill { get; set; }
		public int defence { get; set; }
		public int attack { get; set; }
		public int PhysicalAttack { get; set; }
		public int MagicAttack { get; set; }
		public int PhysicalDefence { get; set; }
		public int MagicDefence { get; set; }
		public int heal { get; set; }
		public int skill { get; set; }
		public int join { get; set; }
		public int survival { get; set; }
		public int Level { get; set; }

		public int FiveKill { get; set; }
		public int Best { get; set; }
		public int FirstKill { get; set; }
		public int NormalAttack { get; set; }
		public int SkillAttack { get; set; }

		/// <summary>
		/// Filled only by ArrangeMap. It stays empty until then, so GetStat returns 0 for every
		/// category before the first call.
		/// </summary>
		public Dictionary<HeroStatCategory, int> mapHeroStat = new Dictionary<HeroStatCategory, int>();
		/// <summary>
		/// Uses Dictionary.Add, so a second call on the same instance throws ArgumentException on
		/// the first key already present. Run it exactly once after the properties are set.
		/// SurvivalRate is never added, so it has no entry.
		/// </summary>
		public void ArrangeMap()
		{
			mapHeroStat.Add(HeroStatCategory.Kill, kill);
			mapHeroStat.Add(HeroStatCategory.Defence, defence);
			mapHeroStat.Add(HeroStatCategory.Attack, attack);
			mapHeroStat.Add(HeroStatCategory.PhysicalAttack, PhysicalAttack);
			mapHeroStat.Add(HeroStatCategory.MagicalAttack, MagicAttack);
			mapHeroStat.Add(HeroStatCategory.PhysicalDefence, PhysicalDefence);
			mapHeroStat.Add(HeroStatCategory.MagicalDefence, MagicDefence);
			mapHeroStat.Add(HeroStatCategory.Heal, heal);
			mapHeroStat.Add(HeroStatCategory.Skill, skill);
			mapHeroStat.Add(HeroStatCategory.Join, join);
			mapHeroStat.Add(HeroStatCategory.Survival, survival);
			mapHeroStat.Add(HeroStatCategory.PentaKill, FiveKill);
			mapHeroStat.Add(HeroStatCategory.Best, Best);
			mapHeroStat.Add(HeroStatCategory.FirstKill, FirstKill);
			mapHeroStat.Add(HeroStatCategory.NormalAttack, NormalAttack);
			mapHeroStat.Add(HeroStatCategory.SkillAttack, SkillAttack);
		}
		/// <summary>
		/// TryGetValue sets value to 0 on a miss, so a missing category reads as 0. For example,
		/// GetStat(HeroStatCategory.SurvivalRate) is always 0, because ArrangeMap never stores that
		/// key.
		/// </summary>
		public int GetStat(HeroStatCategory category)
		{
			int value = 0;
			mapHeroStat.TryGetValue(category, out value);
			return value;
		}
	}

	public class StatHeroData
	{
		/// <summary>
		/// Values must have had ArrangeMap called, because CheckMaxValue walks each hero's
		/// mapHeroStat rather than the raw properties.
		/// </summary>
		public Dictionary<int, HeroHistoryInfo> Hero = new Dictionary<int, HeroHistoryInfo>();
		public Dictionary<HeroStatCategory, int> maxStatisticsValue = new Dictionary<HeroStatCategory, int>();
		public bool isSyncComplete = false;

		/// <summary>
		/// Keeps a running per-category maximum across all heroes, e.g. kills 3 and 7 give 7.
		/// ClearHeroHistory resets this dictionary.
		/// </summary>
		public void CheckMaxValue()
		{
			foreach (KeyValuePair<int, HeroHistoryInfo> pair in Hero)
			{
				// Only categories present in some hero's map get an entry, so a category no hero
				// stored is absent rather than 0.
				foreach (KeyValuePair<HeroStatCategory, int> statPair in pair.Value.mapHeroStat)
				{
					int maxStatValue = 0;
					if (maxStatisticsValue.TryGetValue(statPair.Key, out maxStatValue))
					{
						if (maxStatValue < statPair.Value)
							maxStatisticsValue[statPair.Key] = statPair.Value;
					}
					else
						maxStatisticsValue.Add(statPair.Key, statPair.Value);
				}
			} // foreach
		} // CheckMaxValue

	}

	public class StatTeam
	{
		public int TotalSeason = 0;
		public int TotalMatch = 0;
		public int TotalMatchWin = 0;
		public int TotalMatchLose = 0;
		public int MaxStreakMatch = 0;
		public int NoDeath = 0; // 무사고...
		public int FiveKill = 0;
		public int WinningRate = 0;
		public int AvgRanking = 0;
		public FavorHeroItem MaxFiveKill { get; set; }
	}

	public class FavorHeroItem
	{
		public int HeroId = 0;
		public int Count = 0;
	}
	public class FavorStrategyCardItem
	{
		public int Count = 0;
		public int Ratio = 0;
	}
	public class StatTeamData
	{
		public List<FavorHeroItem> FavorHero = new List<FavorHeroItem>();
		public Dictionary<string, FavorStrategyCardItem> StrategyCard = new Dictionary<string, FavorStrategyCardItem>();
		public bool isSyncComplete = false;

		public StatTeam History { get; set; }
	}

	public class SeasonStatistics
	{
		public string LeagueName;
		public int LeagueGrade;
		public int Ranking;
		public int Score;
		public int MatchJoin;
		public int Win;
		public int Lose;
		public int PerfectMatch; // 무사고
		public int Kill;
		public int FiveKill; // 5킬
		public int FirstKill;
		public int Best;
		public float AvgKill;
		public float Attack;
		public float AvgAttack;
		public float Defence;
		public float AvgDefence;
		public float Heal;
		public float AvgHeal;
		public int Skill;
		public float AvgSkill;
		public int mvp;
	};
	public class StatSeasonData
	{
		/// <summary>
		/// Has no initializer, so it is null until assigned elsewhere. ChampBest and ChampLast are
		/// the same, which is why ClearSeasonHistory null-checks them.
		/// </summary>
		public Dictionary<int, Dictionary<int, SeasonStatistics>> Season; // Key: Season Id, Value : dictionary of HeroIdx
		public Dictionary<int, SortedDictionary<int, SeasonStatistics>> SortedSeason;
		public Dictionary<int, Dictionary<string, int>> ChampBest; // 시즌별 최다챔프
		public Dictionary<int, Dictionary<int, Dictionary<int, int>>> ChampLast; // Season -> Champ -> ?? -> cnt
		public bool isSyncComplete = false;
	}

	public StatLeagueData statLeagueData = new StatLeagueData();
	public StatHeroData statHeroData = new StatHeroData();
	public StatTeamData statTeamData = new StatTeamData();
	public StatSeasonData statSeasonData = new StatSeasonData();

	/// <summary>
	/// Order does not matter; the four clear methods touch disjoint data.
	/// </summary>
	public void Clear()
	{
		ClearLeagueHistory();
		ClearHeroHistory();
		ClearTeamHistory();
		ClearSeasonHistory();
	}

	public void ClearLeagueHistory()
	{
		statLeagueData.isSyncComplete = false;
		statLeagueData.Top3Statistics.Clear();
	}
	/// <summary>
	/// maxStatisticsValue is reset here as well.
	/// </summary>
	public void ClearHeroHistory()
	{
		statHeroData.isSyncComplete = false;
		statHeroData.Hero.Clear();
		statHeroData.maxStatisticsValue.Clear();
	}
	public void ClearTeamHistory()
	{
		statTeamData.isSyncComplete = false;
		statTeamData.FavorHero.Clear();
		statTeamData.StrategyCard.Clear();
	}
	public void ClearSeasonHistory()
	{
		statSeasonData.isSyncComplete = false;
		if (statSeasonData.Season != null)
		{
			// Empties each inner dictionary before clearing the outer one. Any other reference
			// still held to an inner dictionary then sees it empty too, not stale.
			foreach (KeyValuePair<int, Dictionary<int, SeasonStatistics>> pair in statSeasonData.Season)
				pair.Value.Clear();
			statSeasonData.Season.Clear();
		}
		if (statSeasonData.ChampBest != null)
		{
			foreach (KeyValuePair<int, Dictionary<string, int>> pair in statSeasonData.ChampBest)
				pair.Value.Clear();
			statSeasonData.ChampBest.Clear();
		}
		if (statSeasonData.ChampLast != null)
		{
			// Two levels of nesting are emptied bottom-up for the same reason: inner dictionaries
			// first, then each season's map, then the outer map.
			foreach (KeyValuePair<int, Dictionary<int, Dictionary<int, int>>> pair in statSeasonData.ChampLast)
			{
				foreach (KeyValuePair<int, Dictionary<int, int>> cpair in pair.Value)
					cpair.Value.Clear();
				pair.Value.Clear();
			}
			statSeasonData.ChampLast.Clear();
		}
	}
}
