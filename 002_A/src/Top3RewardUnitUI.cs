/*
 * Fills a fixed set of reward icon slots, either from a reward table's item list or from a plain
 * item list. Both overloads follow the same path. Slot i shows item i when that item exists and
 * resolves in the common object table; otherwise the slot is hidden. The grid is then repositioned
 * so the visible icons close ranks.
 */
using UnityEngine;
using System.Collections.Generic;


public class Top3RewardUnitUI : MonoBehaviour
{
    [SerializeField] UIGrid ItemGrid;
    [SerializeField] ItemIconUI[] RewardItem;

    public void Init(LeagueRewardTable rewardTable)
    {
        // The loop runs over slots, not items. With four slots and two items, slots 0 and 1 show
        // items and slots 2 and 3 are hidden. Items beyond the slot count are not shown.
        for (int i = 0; i < RewardItem.Length; i++)
        {
            if (rewardTable != null && i < rewardTable.ItemList.Count)
            {
                var item = rewardTable.ItemList[i];
                CommonObjectTableCSV common = null;
                common = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(item.Kind, item.ObjectId);
                // An item with no common-table entry hides its slot rather than showing partial
                // data. Later items keep their own slot index.
                if (common != null)
                {
                    RewardItem[i].gameObject.SetActive(true);
                    RewardItem[i].Init(common.Grade, common.IconName, common.Name, item.Amount, false, 0, false, string.Empty, true);
                    RewardItem[i].AddTooltipHandler(item);
                }
                else
                {
                    RewardItem[i].gameObject.SetActive(false);
                }
            }
            else
            {
                RewardItem[i].gameObject.SetActive(false);
            }
        }

        ItemGrid.Reposition();
    }

    public void Init(List<CommonItemObject> rewardList)
    {
        for (int i = 0; i < RewardItem.Length; i++)
        {
            if (rewardList != null && i < rewardList.Count)
            {
                var item = rewardList[i];
                CommonObjectTableCSV common = null;
                common = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(item.Kind, item.ObjectId);
                if (common != null)
                {
                    RewardItem[i].gameObject.SetActive(true);
                    RewardItem[i].Init(common.Grade, common.IconName, common.Name, item.Amount, false, 0, false, string.Empty, true);
                    // Same per-slot handling as the reward-table overload above.
                    RewardItem[i].AddTooltipHandler(item);
                }
                else
                {
                    RewardItem[i].gameObject.SetActive(false);
                }
            }
            else
            {
                RewardItem[i].gameObject.SetActive(false);
            }
        }

        ItemGrid.Reposition();
    }
}
