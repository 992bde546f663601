/*
 * Lists the weekly arena ranking rewards each time the popup is enabled. CreateList grows a pool
 * of reward units to the size of the reward table. RefreshList then gives each reward row a
 * display grade, marks the row that covers the player's own rank, and lays the grid out again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaRankingRewardPopup : PanelBase
{
	#region Constants
	public enum ArenaRankingRewardUnitType { Gold = 0, Silver, Bronze, Etc, None }
	#endregion

	#region Members
	[SerializeField]
	UIScrollView RewardListScrollView;
	[SerializeField]
	UIGrid RewardListGrid;
	[SerializeField]
	UIWidget[] RewardInfoAlignObjects;

	[SerializeField]
	UILabel InfoText;
	[SerializeField]
	GameObject RewardUnitPrefab;

	List<ArenaRankingRewardUnit> RewardUnitList = new List<ArenaRankingRewardUnit>();
	#endregion

	#region Operations
	void Awake()
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshList();
	}

	void CreateList()
	{
		var weeklyRewardList = GameData.ArenaWeeklyRewardRepository.Instance.Values;
		if(RewardUnitList.Count < weeklyRewardList.Count)
		{
			var createCount = weeklyRewardList.Count - RewardUnitList.Count;
			for(int i = 0; i < createCount; ++i)
			{
				var unitObj = NGUITools.AddChild(RewardListGrid.gameObject, RewardUnitPrefab);
				var unitScr = unitObj.GetComponent<ArenaRankingRewardUnit>();
				// Instances without the unit component are not pooled, and the index guard in
				// RefreshList allows for this.
				if(unitScr != null)
				{
					RewardUnitList.Add(unitScr);
				}
			}
		}
	}

	void RefreshList()
	{
		CreateList();
		var weeklyRewardList = GameData.ArenaWeeklyRewardRepository.Instance.Values;
		var index = 0;

		ArenaRankingRewardUnitType type;

		// Set by the first ranged row, so only that row is Bronze and later ranged rows are Etc.
		bool BronzeScratch = false;
		int myRank = GamePlayer.Instance.ArenaComponent.MyArenaInfo.ArenaRank;

		foreach(var item in weeklyRewardList)
		{
			if(index < RewardUnitList.Count)
			{
				bool isMyPosition = false;
				switch(item.RankingType)
				{
					case 1:
						{
							// For ranking type 1, a single-rank row is Gold when it is rank 1 and
							// Silver otherwise. For example, rows 1-1, 2-2, 3-10 and 11-50 in that
							// order become Gold, Silver, Bronze and Etc.
							if(item.RankingStart == item.RankingEnd)
							{
								if(item.RankingStart == 1)
									type = ArenaRankingRewardUnitType.Gold;
								else
									type = ArenaRankingRewardUnitType.Silver;
							}
							else
							{
								if(BronzeScratch == true)
									type = ArenaRankingRewardUnitType.Etc;
								else
								{
									type = ArenaRankingRewardUnitType.Bronze;
									BronzeScratch = true;
								}
							}
							if(myRank >= item.RankingStart && myRank <= item.RankingEnd)
							{
								isMyPosition = true;
							}
						}
						break;
					default:
						type = ArenaRankingRewardUnitType.None;
						// Other ranking types get no grade. Their row is marked by comparing the
						// player's reward range with the row's range, not by the rank.
						if(GamePlayer.Instance.ArenaComponent.MyArenaRewardInfo != null &&
							GamePlayer.Instance.ArenaComponent.MyArenaRewardInfo.RankingStart == item.RankingStart &&
							GamePlayer.Instance.ArenaComponent.MyArenaRewardInfo.RankingEnd == item.RankingEnd)
						{
							//자신 보상id와는 다르지만 같은 랭킹에 해당한다면
							isMyPosition = true;
						}
						break;
				}


				RewardUnitList[index++].Init(item, type, isMyPosition);
			}
		}

		RewardListGrid.Reposition();
		RewardListScrollView.ResetPosition();

		InfoText.text = GameData.UITextRepository.Instance.GetText((int)TextKey.arena_ranking_reward_info);
		// Needs at least two entries in RewardInfoAlignObjects.
		NGUIService.AlignObjectsPositionWidth(0, 0, RewardInfoAlignObjects[0], RewardInfoAlignObjects[1]);
	}
	#endregion

}
