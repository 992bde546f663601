/*
 * Draws one weekly reward row. It shows the grade object that matches the given type and fills in
 * the rank label, the reward amount and the player's own-rank marker.
 */
using UnityEngine;

public class ArenaRankingRewardUnit : MonoBehaviour
{
	#region nested class
	[System.Serializable]
	public class ArenaRankingRewardTypeObject
	{
		public ArenaRankingRewardPopup.ArenaRankingRewardUnitType type;
		public GameObject Objects;
		public UILabel RankLabel;
	}
	#endregion

	#region Members
	[SerializeField]
	ArenaRankingRewardTypeObject[] RewardGrade;
	[SerializeField]
	UILabel RewardCount;
	[SerializeField]
	GameObject MyPosition;
	#endregion

	#region Operations

	public void Init(ArenaWeeklyRewardCSV item, ArenaRankingRewardPopup.ArenaRankingRewardUnitType type, bool isMyPosition)
	{
		foreach(var obj in RewardGrade)
		{
			obj.Objects.SetActive(type == obj.type);
			// For ranking type 1, only the matching grade's label is set, as one rank or as a
			// start-to-end range. For other types, every grade's label gets a percentage range:
			// start 1 and end 10 gives "1%~" above "10%".
			if(item.RankingType == 1)
			{
				if(type == obj.type)
				{
					if(item.RankingStart == item.RankingEnd)
					{
						obj.RankLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.arena_ranking_reward_ranking_set, item.RankingStart.ToString());
					}
					else
					{
						obj.RankLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.arena_ranking_reward_ranking_range, item.RankingStart.ToString(), item.RankingEnd.ToString());
					}
				}
			}
			else
			{
				obj.RankLabel.text = string.Format("{0}%~\n{1}%", item.RankingStart, item.RankingEnd);
			}
		}

		RewardCount.text = item.Amount.ToString();
		MyPosition.SetActive(isMyPosition);
	}
	#endregion
}
