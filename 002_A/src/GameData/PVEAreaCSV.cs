/*
 * Turns PVE area rows from SQLite into PVEAreaTable objects carrying parsed open dates, repeat
 * schedule, open times, sorted reward star values and challenge restrictions.
 * PVEAreaRepository.Translate first normalizes null strings on the row. It then converts flags,
 * parses dates and the comma- or pipe-separated lists, and fills only the challenge list chosen by
 * ChallengeType. The locale overrides look up and label area_name by AreaId, and Ids and Tables
 * expose the translated data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using System.Collections;
using VALMEBEX;

public class PVEAreaTable
{
	/// <summary>
	/// Values map from the integer repeat_type column: 0 None, 1 EveryMonth, 2 EveryWeek, 3
	/// EveryDay.
	/// </summary>
	public enum eRepeatType
	{
		None = 0,
		EveryMonth, 
		EveryWeek, 
		EveryDay
	}

	public List<int> repeatValues = new List<int>();
	public List<int> openTimes = new List<int>();
	public List<int> rewardStars = new List<int>();

	/// <summary>
	/// Translate fills only the list that matches ChallengeType; the other lists stay empty.
	/// </summary>
	public List<HeroTypes> ChallengableHeroTypes = new List<HeroTypes>();
	public List<Gender> ChallengableGenders = new List<Gender>();
	public List<int> ChallengableGrades = new List<int>();
	public List<int> ChallengeHeroIds = new List<int>();

	public int AreaId { get; set; }
	public string AreaName { get; set; }
	
	public string Icon { get; set; }
	public string IconSub { get; set; }

	public int idOpenCondition { get; set; }
	public int maxStage { get; set; }
	public int idTeamGroup { get; set; }
	public bool isBlind { get; set; }
	public bool isNormalArea { get; set; }
	public AreaType areaType { get; set; }
	public bool CheckAreaOpenEndByAreaType()
	{
		// False for Jewel and Hero areas and true for every other area type.
		return (areaType == AreaType.Jewel || areaType == AreaType.Hero) ? false : true;
	}

	public DateTime openStart { get; set; }
	public DateTime openEnd { get; set; }

	public eRepeatType repeatType { get; set; }

	/// <summary>
	/// For repeating areas this is the parsed keep_time, or 0 when it cannot be parsed. It is -1
	/// when the area does not repeat.
	/// </summary>
	public int keepTime { get; set; }


	public ChallengeType ChallengeType { get; set; }
}

public class PVEAreaCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	#region ISQLiteData

	[PrimaryKey]
	public int AreaId { get; set; }
	[LocaleText]
	public string area_name { get; set; }
	public string icon { get; set; }
	public string icon_sub { get; set; }
	public int open_condition { get; set; }
	public int is_special { get; set; }
	public int area_type { get; set; }
	public int max_stage { get; set; }
	public int teamgroup_id { get; set; }
	public int is_blind { get; set; }
	public string open_start { get; set; }
	public string open_end { get; set; }
	public string repeat_type { get; set; }
	public string repeat_value { get; set; }
	public string open_time { get; set; }
	public string keep_time { get; set; }
	public int reward_star1 { get; set; }
	public int reward_star2 { get; set; }
	public int reward_star3 { get; set; }

	public int ChallengeType { get; set; }
	public string ChallengeValue { get; set; }
	public int UseEventOnly { get; set; }


	[IgnoreAttribute]
	public int PrimaryKey { get { return AreaId; } }
	[IgnoreAttribute]
	public bool IsValid { get { return AreaId != 0; } }

	#endregion ISQLiteData

	/// <summary>
	/// Strings start blank rather than null, so the string fields can be trimmed and split without
	/// null checks.
	/// </summary>
	public PVEAreaCSV()
	{
		open_condition	= 0;
		is_special		= 0;
		area_type		= 0;
		open_start		= string.Empty;
		open_end		= string.Empty;
		repeat_type		= string.Empty;
		repeat_value	= string.Empty;
		open_time		= string.Empty;
		keep_time		= string.Empty;
		ChallengeType	= 0;
		ChallengeValue = string.Empty;
	}

	/// <summary>
	/// Properties set after construction can be null again, so Translate calls this first. Only the
	/// string columns that Translate parses are reset; area_name, icon and icon_sub are left as
	/// they are.
	/// </summary>
	public void InitializeNullString()
	{
		if (open_start == null)
			open_start = string.Empty;

		if (open_end == null)
			open_end = string.Empty;

		if (repeat_type == null)
			repeat_type = string.Empty;

		if (repeat_value == null)
			repeat_value = string.Empty;

		if (open_time == null)
			open_time = string.Empty;

		if (keep_time == null)
			keep_time = string.Empty;

		if (ChallengeValue == null)
			ChallengeValue = string.Empty;
	}
}

namespace GameData
{
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX;

public class PVEAreaRepository : LocaleCSVRepository<int, PVEAreaCSV, PVEAreaTable>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly PVEAreaRepository instance = new PVEAreaRepository();
	}

	private PVEAreaRepository()
	{
	}

	public static PVEAreaRepository Instance
	{
		get { return Nested.instance; }
	}


	#endregion

	#region Overriding

	public override PVEAreaTable Translate(PVEAreaCSV cAreaCSV)
	{
		cAreaCSV.InitializeNullString();

		var areaTable = new PVEAreaTable();

		areaTable.AreaId = cAreaCSV.AreaId;
		areaTable.AreaName = cAreaCSV.area_name;
		areaTable.Icon = cAreaCSV.icon;
		areaTable.IconSub = cAreaCSV.icon_sub;
		areaTable.idOpenCondition = cAreaCSV.open_condition;
		areaTable.isNormalArea = cAreaCSV.is_special == 0;
		areaTable.maxStage = cAreaCSV.max_stage;
		areaTable.idTeamGroup = cAreaCSV.teamgroup_id;
		areaTable.isBlind = cAreaCSV.is_blind != 0;
		// A blank or whitespace-only date leaves openStart at default(DateTime). Any other value
		// goes through DateTime.Parse with the current culture and throws on unreadable text.
		if(!string.IsNullOrEmpty(cAreaCSV.open_start.Trim()))
			areaTable.openStart = DateTime.Parse(cAreaCSV.open_start.ToString());
		if (!string.IsNullOrEmpty(cAreaCSV.open_end.Trim()))
			areaTable.openEnd = DateTime.Parse(cAreaCSV.open_end.ToString());
		
		areaTable.areaType = (AreaType)cAreaCSV.area_type;
		// The schedule needs both a type and a value, so repeat_type "2" with an empty
		// repeat_value gives None. For EveryDay the values are not read. Otherwise every comma
		// part must parse as an int, so "1,,15" throws.
		if(!string.IsNullOrEmpty(cAreaCSV.repeat_type) && !string.IsNullOrEmpty(cAreaCSV.repeat_value))
		{
			areaTable.repeatType = (PVEAreaTable.eRepeatType)(int.Parse(cAreaCSV.repeat_type));
			if(areaTable.repeatType != PVEAreaTable.eRepeatType.EveryDay)
			{
				string[] values = cAreaCSV.repeat_value.ToString().Split(',');
				for (int i = 0; i < values.Length; ++i)
					areaTable.repeatValues.Add(int.Parse(values[i]));
			}
		}
		else
		{
			areaTable.repeatType = PVEAreaTable.eRepeatType.None;
		}
		

		// Repeating areas get their comma-separated open times, or a single 0 when open_time is
		// empty. Non-repeating areas get none.
		if (areaTable.repeatType != PVEAreaTable.eRepeatType.None)
		{
			if (!string.IsNullOrEmpty(cAreaCSV.open_time))
			{
				string[] values = cAreaCSV.open_time.ToString().Split(',');
				for (int i = 0; i < values.Length; ++i)
					areaTable.openTimes.Add(int.Parse(values[i]));
			}
			else
			{
				areaTable.openTimes.Add(0);
			}
		}
		else
		{
			areaTable.openTimes.Clear();
		}
		
		if (areaTable.repeatType != PVEAreaTable.eRepeatType.None)
		{
			int keepTime = 0;
			// TryParse leaves 0 when keep_time is empty or not a number.
			int.TryParse(cAreaCSV.keep_time, out keepTime);
			areaTable.keepTime = keepTime;
		}
		else
		{
			areaTable.keepTime = -1;
		}

		// The three star values are stored sorted ascending, so 30, 10, 20 becomes 10, 20, 30.
		// Open times and repeat values are sorted the same way, so repeat_value "15,1" gives 1,
		// 15.
		areaTable.rewardStars.Add(cAreaCSV.reward_star1);
		areaTable.rewardStars.Add(cAreaCSV.reward_star2);
		areaTable.rewardStars.Add(cAreaCSV.reward_star3);

		areaTable.rewardStars.Sort();
		areaTable.openTimes.Sort();
		areaTable.repeatValues.Sort();

		areaTable.ChallengeType = (ChallengeType)cAreaCSV.ChallengeType;
		// ChallengeValue is pipe-separated. An empty value becomes null, so the cases below add
		// nothing.
		string[] externalValues = string.IsNullOrEmpty(cAreaCSV.ChallengeValue) ? null : cAreaCSV.ChallengeValue.Split('|');

		switch (areaTable.ChallengeType)
		{
			case ChallengeType.HeroType:
				areaTable.ChallengableHeroTypes.Clear();
				if(externalValues != null)
				{
					for (int i = 0; i < externalValues.Length; ++i )
					{
						string trimmedString = externalValues[i].Trim();
						if (string.IsNullOrEmpty(trimmedString))
						{
							continue;
						}

						// Parts are trimmed and blank ones skipped. Enum.Parse takes a member name
						// or a number, is case-sensitive, and throws on any other text.
						areaTable.ChallengableHeroTypes.Add((HeroTypes)Enum.Parse(typeof(HeroTypes), trimmedString));
					}
				}
				break;
			
			case ChallengeType.Gender:
				areaTable.ChallengableGenders.Clear();
				if(externalValues != null)
				{
					for (int i = 0; i < externalValues.Length; ++i )
					{
						string trimmedString = externalValues[i].Trim();
						if (string.IsNullOrEmpty(trimmedString))
						{
							continue;
						}

						areaTable.ChallengableGenders.Add((Gender)Enum.Parse(typeof(Gender), trimmedString));
					}
				}
				break;
			
			case ChallengeType.Grade:
				areaTable.ChallengableGrades.Clear();
				if(externalValues != null)
				{
					for (int i = 0; i < externalValues.Length; ++i )
					{
						string trimmedString = externalValues[i].Trim();
						if (string.IsNullOrEmpty(trimmedString))
						{
							continue;
						}

						// For "3| 5 |" the grades are 3 and 5; the trailing blank part is skipped.
						areaTable.ChallengableGrades.Add(int.Parse(trimmedString));
					}
				}
				break;
			case ChallengeType.HeroId:
				areaTable.ChallengeHeroIds.Clear();
				if (externalValues != null)
				{
					for (int i = 0; i < externalValues.Length; ++i)
					{
						string trimmedString = externalValues[i].Trim();
						if (string.IsNullOrEmpty(trimmedString))
						{
							continue;
						}

						areaTable.ChallengeHeroIds.Add(int.Parse(trimmedString));
					}
				}
				break;
			// Any other ChallengeType leaves every challenge list empty.
			default:
				areaTable.ChallengableHeroTypes.Clear();
				areaTable.ChallengableGenders.Clear();
				areaTable.ChallengableGrades.Clear();
				areaTable.ChallengeHeroIds.Clear();
				break;
		}

		return areaTable;
	}

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as PVEAreaCSV;
		if (csv != null)
		{
			return string.Format("select * from {0} where AreaId = {1}", localeTable, csv.AreaId);
		}

		return string.Empty;
	}
	
	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as PVEAreaCSV;
		if (csv != null)
		{
			return string.Format("<{0}:{1}.{2}>", typeof(PVEAreaCSV).Name, column, csv.AreaId);
		}

		return string.Empty;
	}

	/// <summary>
	/// Both call OnTheFly before reading dataTable.
	/// </summary>
	public System.Collections.Generic.IEnumerable<int> Ids { get { OnTheFly(); return dataTable.Keys; } }
	public System.Collections.Generic.IEnumerable<PVEAreaTable> Tables { get { OnTheFly(); return dataTable.Values; } }

	#endregion Overriding
}

}
