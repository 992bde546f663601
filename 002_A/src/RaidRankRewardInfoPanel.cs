/*
 * Fills a raid group's ranking-reward panel from a raid number, and hides the panel when no group
 * is found for it. Otherwise it colours the boss labels and clear markers by progress, builds
 * reward rows from the rate-type reward entries, and sets three text labels. Reward rows are
 * created from a prefab under a grid and kept in a list that only grows, so later calls reuse
 * them. When the player's own row comes after the first three, a coroutine scrolls to it after
 * layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RaidRankRewardInfoPanel : MonoBehaviour
{
	[SerializeField]
	UILabel[] BossNameList;

	[SerializeField]
	GameObject[] BossClearList;

    [SerializeField]
    UIScrollView RewardScroll;

    [SerializeField]
    UIGrid RewardGrid;

    [SerializeField]
    UILabel Text1;

	[SerializeField]
	UILabel Text2;

	[SerializeField]
	UILabel Text3;

	Color32 BossNameClear_Top = new Color32(204, 201, 201, 255);
	Color32 BossNameClear_Bottom = new Color32(127, 109, 109, 255);
	Color32 BossNameClear_Border = new Color32(32, 18, 18, 255);

	Color32 BossNameNotClear_Top = new Color32(255, 68, 68, 255);
	Color32 BossNameNotClear_Bottom = new Color32(197, 15, 15, 255);
	Color32 BossNameNotClear_Border = new Color32(30, 4, 4, 255);

	private string RankRewardPrefPath = "Prefab/UI/Scene/SceneRaid/UnitRaidRankReward";
	/// <summary>
	/// Pooled rows under RewardGrid; rows beyond the current table are cleared instead of
	/// destroyed.
	/// </summary>
	private List<UnitRaidRankReward> RankRewardList = new List<UnitRaidRankReward>();

	void Start()
	{
	}
	
	void Update()
	{
	}

	public void CloseRaidRankInfoPanel()
	{
		gameObject.SetActive(false);
	}

	public void ShowRaidRankInfoPanel(int raidNo)
	{
		RaidGroupInfo groupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(raidNo);
		if(groupInfo == null)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		SetBossNameList(groupInfo);
		SetBossClearList(groupInfo);
		SetRewardList(groupInfo, raidNo);
		SetTexts(groupInfo);
	}

	void SetTexts(RaidGroupInfo raidGroupInfo)
	{
		if (Text1)
		{
			Text1.text = GameData.UITextRepository.Instance.GetText(15300);
		}

		if (Text2)
		{
			Text2.text = GameData.UITextRepository.Instance.GetText(15301);
		}

		if (Text3)
		{
            // The day name uses the locale manager's culture; the hour uses the two-digit 24-hour
            // pattern, e.g. 21 for nine in the evening.
            Text3.text = string.Format(GameData.UITextRepository.Instance.GetText(15302), raidGroupInfo.EndDateLocalTime.ToString("dddd", DSLocaleManager.Instance.GetCultureInfo()), raidGroupInfo.EndDateLocalTime.ToString("HH"));
        }
	}
	void SetBossNameList(RaidGroupInfo groupInfo)
	{
		if (BossNameList == null)
		{
			return;
		}

		RaidGroupTable groupTable = RaidDataRepository.Instance.Find(groupInfo.GroupRaidId);
		if (groupTable == null)
		{
			return;
		}

		List<int> bossIds = groupTable.BossIds;

		for (int i = 0; i < BossNameList.Length; i++)
		{
			if (BossNameList[i] == null)
			{
				continue;
			}

			// The label number is one-based, so index 0 fills the format with 1.
			BossNameList[i].text = string.Format(GameData.UITextRepository.Instance.GetText(15200), i + 1);

			if (i < bossIds.Count)
			{
				// Bosses before the last reached one count as cleared, or all of them once the
				// group succeeded; e.g. LastBossNum 3 and not successful clears indices 0 and 1
				// and leaves 2 onward in not-cleared colours. Labels past the table's boss count
				// always fall through to the not-cleared colours.
				if (i < groupInfo.LastBossNum - 1 || groupInfo.IsSuccess())
				{
					BossNameList[i].gradientTop = BossNameClear_Top;
					BossNameList[i].gradientBottom = BossNameClear_Bottom;
					BossNameList[i].effectColor = BossNameClear_Border;
					continue;
				}
			}

			BossNameList[i].gradientTop = BossNameNotClear_Top;
			BossNameList[i].gradientBottom = BossNameNotClear_Bottom;
			BossNameList[i].effectColor = BossNameNotClear_Border;
		}
	}

	void SetBossClearList(RaidGroupInfo groupInfo)
	{
		if (BossClearList == null)
		{
			return;
		}

		for (int i = 0; i < BossClearList.Length; i++)
		{
			if (BossClearList[i] == null)
			{
				continue;
			}

			// Same rule as the names but without the boss-count bound, so markers past the table's
			// bosses can still be shown.
			BossClearList[i].SetActive((i < groupInfo.LastBossNum - 1 || groupInfo.IsSuccess()));
		}
	}

	void SetRewardList(RaidGroupInfo groupInfo, int raidNo)
	{
		List<RaidRewardTable> table = RaidRewardRepository.Instance.Find(groupInfo.GroupRaidId);

		// Only rate-based entries become rows; entries of other reward types are dropped.
		table = table.Where(x => (x.RewardType == RaidRewardType.Rate)).ToList();

		GameObject rankRewardObj = ResourceWrapper.Load<GameObject>(RankRewardPrefPath);
		if(rankRewardObj == null)
		{
			return;
		}


		// Example: 2 pooled rows and 5 entries builds 3 more; 5 pooled rows and 3 entries builds
		// none, and rows 3 and 4 are cleared below.
		if (RankRewardList.Count < table.Count)
		{
			int buildCount = table.Count - RankRewardList.Count;
			for (int i = 0; i < buildCount; i++)
			{
				GameObject userItem = NGUITools.AddChild(RewardGrid.gameObject, rankRewardObj);

				RankRewardList.Add(userItem.GetComponent<UnitRaidRankReward>());
			}
		}

		for (int i = 0; i < RankRewardList.Count; i++)
		{
			if (i < table.Count)
			{
				RaidRanking ranking = GamePlayer.Instance.RaidComponent.GetMyRaidRankingByRaidNo(raidNo);

				float rankingRate;

				if (ranking != null)
				{
					rankingRate = ranking.Rate;
				}
				else
				{
					// With no ranking, int.MinValue is passed to IsInRange as the rate.
					rankingRate = int.MinValue;
				}

				RaidRewardTable raidRewardTable = table[i];
				bool isMyRank = raidRewardTable.IsInRange(rankingRate);

				RankRewardList[i].SetRaidRankReward(table[i], isMyRank, groupInfo.LastBossNum, groupInfo.IsSuccess(), RewardScroll);

				RankRewardList[i].gameObject.name = table[i].RangeMin.ToString();
				
				// The first three rows never start the scroll coroutine.
				if (isMyRank && i > 2)
				{
					StartCoroutine(SetScrollPos(RankRewardList[i]));
				}

			}
			else
			{
				RankRewardList[i].SetRaidRankReward(null, false, 0, false, null);
			}
		}

		if (RewardGrid)
		{
			// Layout and scroll reset happen in this frame; SetScrollPos waits for the end of the
			// frame, so its position is applied after this reset.
			RewardGrid.Reposition();
		}

		if (RewardScroll)
		{
			RewardScroll.ResetPosition();
		}
	}

	IEnumerator SetScrollPos(UnitRaidRankReward target)
	{
		yield return new WaitForEndOfFrame();

		UIWidget widget = target.GetWidget();

		if (widget != null)
		{
			Vector4 pos = RewardScroll.panel.clipOffset;
			// Example: a row at local y -400 gives clip offset y -100 and scroll view y -66 -
			// (-100) = 34; transform and clip offset are moved together.
			pos.y = target.transform.localPosition.y + 300;
			RewardScroll.transform.localPosition = new Vector3(0, -66 - pos.y, 0);
			RewardScroll.panel.clipOffset = pos;
		}

		yield break;
	}
}
