/*
 * Describes tournament rewards for each league grade and rank: a localized rank name and up to
 * three rewards. TournamentRewardCsvExt copies the keys and the name, then gathers the used reward
 * slots into three parallel lists.
 */
using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;
using SQLite;

public class TournamentRewardCsv : LocaleCSVData, ISQLiteData
{
	[CompositePrimaryKey]
	public int LeagueGrade { get; set; }
	
	[CompositePrimaryKey]
	public int Rank { get; set; }

    [Ignore]
    public bool IsValid { get { return Rank != 0 && LeagueGrade != 0; } }
	
	[LocaleText]
	public string RankName { get; set; }
	
	public int Reward1_Kind { get; set; }
	
	public int Reward1_ObjectId { get; set; }
	
	public int Reward1_Amount { get; set; }
	
	public int Reward2_Kind { get; set; }
	
	public int Reward2_ObjectId { get; set; }
	
	public int Reward2_Amount { get; set; }
	
	public int Reward3_Kind { get; set; }
	
	public int Reward3_ObjectId { get; set; }
	
	public int Reward3_Amount { get; set; }
}

public class TournamentRewardCsvExt
{
	public int Rank;
	
	public string RankName;
	
	public int LeagueGrade;
	
    public List<int> RewardKind = new List<int>();
    public List<int> RewardObjectId = new List<int>();
    public List<int> RewardAmount = new List<int>();
	
	public TournamentRewardCsvExt(TournamentRewardCsv csv)
	{
		Rank = csv.Rank;
		RankName = csv.RankName;
		LeagueGrade = csv.LeagueGrade;

		// A slot with Kind 0 is left out, and the remaining slots move up. Kinds 3, 0 and 5 give
		// RewardCount 2, with slot 3's reward at index 1 of all three lists.
		if(csv.Reward1_Kind != 0)
		{
			RewardKind.Add(csv.Reward1_Kind);
			RewardObjectId.Add(csv.Reward1_ObjectId);
			RewardAmount.Add(csv.Reward1_Amount);
		}

		if(csv.Reward2_Kind != 0)
		{
			RewardKind.Add(csv.Reward2_Kind);
			RewardObjectId.Add(csv.Reward2_ObjectId);
			RewardAmount.Add(csv.Reward2_Amount);
		}
		
		if(csv.Reward3_Kind != 0)
		{
			RewardKind.Add(csv.Reward3_Kind);
			RewardObjectId.Add(csv.Reward3_ObjectId);
			RewardAmount.Add(csv.Reward3_Amount);
		}
	}
	
    /// <summary>
    /// Equals the length of each of the three lists, since they are always added to together.
    /// </summary>
    public int RewardCount { get { return RewardKind.Count; } }
}
