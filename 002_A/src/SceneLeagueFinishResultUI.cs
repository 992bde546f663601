/*
 * Fills the season-end result texts for one grade. These are the league title, the season heading
 * built from the season string, the league name line and a reward line. The reward line depends on
 * whether a rank-reward entry covers the final rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLeagueFinishResultUI : MonoBehaviour
{
    [SerializeField]
    private UILabel TitleLeagueName;
    [SerializeField]
    private UILabel TitleSeason;

    [SerializeField]
    private UILabel LeagueEndText_LeagueName;
    [SerializeField]
    private UILabel LeagueEndText_LeagueReward;

    // 음원 정보
    [SerializeField]
    private string SoundName = string.Empty;

    // 초기화 함수.
    public void Init(int leagueGrade, string season, int finalRank)
    {
        // 리그 등수 보상.
        LeagueGradeCSV LeagueCSV = A.LeagueGradeRepository.Instance.Find(leagueGrade);
        // LeagueCSV is dereferenced without a check, so the grade must exist in the repository.
        TitleLeagueName.text = string.Format("< {0} >", GameData.UITextRepository.Instance.GetText(30022, LeagueCSV.league_name));

        // 시즌 정보.
        string year = season.Substring(0, 4);
        string month = season.Substring(4, 2);
        string seasonMessage = GameData.UITextRepository.Instance.GetText(30021, year, month);
        TitleSeason.text = GameData.UITextRepository.Instance.GetText(10625, seasonMessage);

        // Content 설명.
        LeagueEndText_LeagueName.text = GameData.UITextRepository.Instance.GetText(10640, LeagueCSV.league_name);

        // 보상 설명.
        List<LeagueRewardTable> rewardTable = A.LeagueRewardRepository.Instance.Find(leagueGrade);
        LeagueRewardTable rewardInfo = null;
        // Takes the first rank reward whose range holds the rank inclusively. For example, RankMin
        // 1 and RankMax 3 match a final rank of 2 or 3, but not 4.
        rewardInfo = rewardTable.Find(x => (x.Type == LeagueRewardType.LeagueRankReward && x.RankMin <= finalRank && !(x.RankMax < finalRank)));

        if(rewardInfo != null && rewardInfo.ItemList != null)
        {
            // goldItem is the entry with Kind 2 and ObjectId 1, and otherItem is the first entry
            // of any other Kind; the text below reads both.
            CommonItemObject goldItem = rewardInfo.ItemList.Find(gold => gold.Kind == 2 && gold.ObjectId == 1);
            CommonItemObject otherItem = rewardInfo.ItemList.Find(other => other.Kind != 2);
            LeagueEndText_LeagueReward.text = GameData.UITextRepository.Instance.GetText(10641, finalRank.ToString(), goldItem.Amount.ToString(), GameDataUtility.GetItemName(otherItem), otherItem.Amount.ToString());
        }
        else
        {
            // Without a matching reward, text id 10642 shows only the rank.
            LeagueEndText_LeagueReward.text = GameData.UITextRepository.Instance.GetText(10642, finalRank.ToString());
        }
    }

    public void PlaySound()
    {
        SoundEffectManager.Instance.PlayClip(SoundName, true);
    }
}
