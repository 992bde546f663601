/*
 * Carries the identifiers of a match and turns them into a random seed that can be reproduced for
 * league, arena, guild and tournament matches. Each factory method fills only the fields that its
 * match kind uses. GenerateRandomSeed concatenates exactly those fields, so a seed depends on the
 * factory used and the match type agreeing. The class also holds the state for continuing a match
 * and maps tournament match numbers to rounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
	[System.Serializable]
	public class MatchMetadata
	{
		public MatchMetadata()
		{
		}

		public int SeasonId { get; set; }
		public int MatchId { get; set; }

		public int LeagueId { get; set; }

		/// <summary>
		/// True only when ContinueCount is positive and both dictionaries exist; an empty
		/// dictionary still counts.
		/// </summary>
		public bool HasContinueInfo()
		{
			return ContinueCount > 0 && ContinuePosition != null && ContinueDirection != null;
		}

		public int DayOfWeek { get; set; }
		public int HourIndex { get; set; }

		public int Round { get; set; }
		public int User1Account { get; set; }
		public int User2Account { get; set; }
		public long BattleTime { get; set; }

		public int TournamentNo { get; set; }
		public TournamentMatchType TournamentMatch { get; set; }

		public int ContinueCount { get; set; }
		public Dictionary<int, Vector2> ContinuePosition { get; set; }
		public Dictionary<int, Vector2> ContinueDirection { get; set; }

		internal int GenerateRandomSeed(MatchTypes matchType)
		{
			switch (matchType)
			{
				case MatchTypes.League:
					// Invariant culture keeps number formatting identical on every machine, so the
					// same fields give the same string and hash; for example, Season 3, Day 1,
					// Hour 12, Round 2, League 5 and Match 7 join to "3112257" before hashing.
					var leagueSeed = string.Format(CultureInfo.InvariantCulture
						, "{0}{1}{2}{3}{4}{5}"
						, SeasonId, DayOfWeek, HourIndex, Round, LeagueId, MatchId
						);
					return leagueSeed.GetSha2256HashCode();
				case MatchTypes.Arena:
				case MatchTypes.Guild:
					var arenaSeed = string.Format(CultureInfo.InvariantCulture
						, "{0}{1}{2}{3}"
						, SeasonId, User1Account, User2Account, BattleTime
						);
					return arenaSeed.GetSha2256HashCode();
				case MatchTypes.Tournament:
					var tournamentSeed = string.Format(CultureInfo.InvariantCulture
						, "{0}{1}{2}"
						, SeasonId, TournamentNo, MatchId
						);
					return tournamentSeed.GetSha2256HashCode();
				default:
					// Other match types get the current UTC millisecond, 0 to 999, which differs
					// between runs.
					return DateTime.UtcNow.Millisecond;
			}
		}

		public static MatchMetadata CreateLeagueMetadata(int season, int league, int day, int hour, int set, int match)
		{
			MatchMetadata metadata = new MatchMetadata();
			metadata.SeasonId = season;
			metadata.LeagueId = league;
			metadata.MatchId = match;
			metadata.DayOfWeek = day;
			metadata.HourIndex = hour;
			metadata.Round = set;
			return metadata;
		}

		public static MatchMetadata CreateArenaAndGuildMetadata(int season, int user1Account, int user2Account, long battleTime, int set)
		{
			MatchMetadata metadata = new MatchMetadata();
			metadata.SeasonId = season;
			// The set number is stored in MatchId, which the arena and guild seed string does not
			// include.
			metadata.MatchId = set;
			metadata.User1Account = user1Account;
			metadata.User2Account = user2Account;
			metadata.BattleTime = battleTime;
			return metadata;
		}

		public static MatchMetadata CreateTournamentMetadata(int season, int tournamentNo, int matchNo)
		{
			MatchMetadata metadata = new MatchMetadata();
			metadata.SeasonId = season;
			metadata.TournamentNo = tournamentNo;
			metadata.MatchId = matchNo;
			metadata.TournamentMatch = TournamentMatchTypeFromMatchNo(matchNo);
			return metadata;
		}

		public static MatchMetadata CreateTournamentMetadata(int season, int userlevel, int user1Account, int user2Account)
		{
			return null;
		}

		public static TournamentMatchType TournamentMatchTypeFromMatchNo(int matchNo)
		{
			// Integer division keeps the hundreds digit: 205 gives 2, so SemiFinal; 0 to 99 give
			// None; 400 and above throw. C# truncates toward zero, so -50 also gives None.
			switch (matchNo / 100)
			{
				case 0:
					return TournamentMatchType.None;
				case 1:
					return TournamentMatchType.Final;
				case 2:
					return TournamentMatchType.SemiFinal;
				case 3:
					return TournamentMatchType.QuarterFinal;
				default:
					throw new System.NotImplementedException("N/A tournament matchNo :" + matchNo.ToString());
			}
		}
	}
}
