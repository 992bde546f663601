/*
 * Popup listing the top-three league rewards for one statistics type. Init rebuilds the title,
 * description and three reward units only when the type differs from the last one shown. It then
 * shows the panel in either case.
 */
using UnityEngine;


public class Top3RewardInfoUI : PanelBase
{
    [SerializeField] UILabel Title;
    [SerializeField] UILabel Text;
    [SerializeField] Top3RewardUnitUI[] RewardsUnit;

    /// <summary>
    /// Starts as Max, so the first Init with any other type builds the contents.
    /// </summary>
    private GamePlayerHistory.StatLeagueData.TopStatisticsTypes currentType
        = GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Max;

    public void Init(GamePlayerHistory.StatLeagueData.TopStatisticsTypes type)
    {
        if (currentType != type)
        {
            currentType = type;
            Title.text = GameData.UITextRepository.Instance.GetText(30041, new[] { 
                GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldNameId[(int)type]) 
            });
            Text.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldTextId[(int)type]);

            // The reward type is the statistics type plus one; for example, statistics value 0
            // maps to reward value 1.
            var leagueRewardType = (LeagueRewardType)((int)type + 1);
            var tables = A.LeagueRewardRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);

            // Each rank takes the entry for the player's current grade whose range is exactly that
            // single rank. If none matches, Find yields null and the unit hides all its slots.
            var rewardTable1st = tables.Find(x => x.Type == leagueRewardType && x.RankMin == 1 && x.RankMax == 1);
            var rewardTable2nd = tables.Find(x => x.Type == leagueRewardType && x.RankMin == 2 && x.RankMax == 2);
            var rewardTable3rd = tables.Find(x => x.Type == leagueRewardType && x.RankMin == 3 && x.RankMax == 3);

            RewardsUnit[0].Init(rewardTable1st);
            RewardsUnit[1].Init(rewardTable2nd);
            RewardsUnit[2].Init(rewardTable3rd);
        }

        Show();
    }
}
