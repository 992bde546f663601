/*
 * Fills one ranking reward row of the league info panel. The row shows a rank label as a single
 * rank or a range, puts gold into its own label, and shows other rewards as item icons; icons left
 * unused are hidden.
 */
using UnityEngine;

public class SceneMainLeagueInfoRankingUnitUI : MonoBehaviour {

    [SerializeField]
    private UILabel     Ranking;
    [SerializeField]
    private UILabel     GoldReward;
    [SerializeField]
    private ItemIconUI[] RewardIcon;
    [SerializeField]
    private UILabel LowRankRewardAmount;
        
    public void Init(LeagueRewardTable reward)
    {
        // A row with RankMin 1 and RankMax 1 uses text 10542 with "1". A row with RankMin 4 and
        // RankMax 10 uses text 10543 with "4" and "10".
        if (reward.RankMin == reward.RankMax)
        {
            Ranking.text = GameData.UITextRepository.Instance.GetText(10542, new string[] { reward.RankMin.ToString() });
        }
        else
        {
            Ranking.text = GameData.UITextRepository.Instance.GetText(10543, new string[] { reward.RankMin.ToString(), reward.RankMax.ToString() });
        }

        int iconIndex = 0;

        foreach (var item in reward.ItemList)
        {
            CommonObjectTableCSV itemCSV = null;

            //보상이 중에 gold는 다르게 적용.
            if (item.Kind == 2)
            {
                // Within kind 2, ObjectId 1 only sets the gold label, with group separators (1500
                // becomes "1,500" in many cultures). ObjectId 8 gets an icon through SetCommonIcon
                // and skips the table lookup.
                if( item.ObjectId == 1 )
                {
                    GoldReward.text = item.Amount.ToString("N0");
                    continue;
                }
                else if (item.ObjectId == 8)
                {
                    RewardIcon[iconIndex].gameObject.SetActive(true);
                    NGUIService.SetCommonIcon(RewardIcon[iconIndex].transform, item.Kind, item.ObjectId, item.Amount, true);
                    iconIndex += 1;
                    continue;
                }

                itemCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(item.Kind, item.ObjectId);
            }
            else
            {
                itemCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(item.Kind, item.ObjectId);
            }

            // A reward with no table entry is skipped and does not use up an icon slot.
            if (itemCSV != null)
            {
                RewardIcon[iconIndex].gameObject.SetActive(true);
                RewardIcon[iconIndex].Init(itemCSV.Grade, itemCSV.IconName, itemCSV.Name, item.Amount, false, 0, false, string.Empty, true);
                
                if(LowRankRewardAmount != null)
                {
                    // Every displayed item overwrites this label, so it ends up showing the amount
                    // of the last displayed item.
                    LowRankRewardAmount.text = string.Format("x {0}", item.Amount);
                }

                RewardIcon[iconIndex].AddTooltipHandler(item.Kind, item.ObjectId, item.Amount);
                iconIndex += 1;
            }
        }

        // Hides the icons that no reward filled, so a row reused for fewer rewards shows no
        // leftovers.
        for (int i = iconIndex; i < RewardIcon.Length; i++)
        {
            RewardIcon[i].gameObject.SetActive(false);
        }
    }
}
