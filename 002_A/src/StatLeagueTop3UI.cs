/*
 * Shows one league statistics category as either its top-three ranking or a reward panel. Init
 * sets the category name and calls InitReward, which gathers the unclaimed reward items for any
 * top-three slot held by the player's own team. It then fills the ranking and shows the reward
 * panel only when rewards were found and the league has finished. Claiming goes through
 * OnClickReceiveReward, which checks inventory room, sends the request and attaches a listener
 * that switches back to the ranking when StatLeagueReward arrives. mType stores the category index
 * plus one and is reused by the claim request and by the category popup.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

internal class StatLeagueReward : BaseMessage
{
    public StatLeagueReward() { }
}

public class StatLeagueTop3UI : MonoBehaviour
{
    /// <summary>
    /// Both InitRank and InitReward index slots 0 to 2 of the incoming list and of Units.
    /// </summary>
    public const int topRankCountToShow = 3;
    [SerializeField] private UILabel StatisticsName = null;
    [SerializeField] private StatLeagueTop3UnitUI[] Units = null;
    [SerializeField] private GameObject RankingObjects = null;
    [SerializeField] private GameObject RewardObjects = null;
    [SerializeField] private Top3RewardUnitUI RewardUI = null;
    [SerializeField] private UILabel RewardTitle = null;
    [SerializeField] private GameObject IsFirstReward = null;
    /// <summary>
    /// Stored as the category index plus one, so 0 means Init has not run yet; OnClickStatCategory
    /// relies on this.
    /// </summary>
    private int mType = 0;
    /// <summary>
    /// Filled by InitReward; Init reads it to pick which panel to show, and OnClickReceiveReward
    /// checks it before claiming.
    /// </summary>
    private List<CommonItemObject> rewardList = new List<CommonItemObject>();

    /// <summary>
    /// Static, so one handler serves every instance of this component.
    /// </summary>
    public static LeagueStatisticsUI mainHandler = null;

    public void Init(List<GamePlayerHistory.TopInfo> infoList, int type, int unitTextId, bool shortenNumber)
    {
        this.StatisticsName.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldNameId[type]);
        this.mType = type + 1;
        this.InitReward(infoList, type, unitTextId, shortenNumber);
        this.InitRank(infoList, unitTextId, shortenNumber);

        // Example: two reward items with the league state eLeagueFinished gives false, so the
        // reward objects show and the ranking is hidden; with no items, the ranking always shows.
        this.ActivateRankAndRewardRoot(!(this.rewardList.Count >= 1 && GamePlayer.Instance.LeagueComponent.eLeagueState == GamePlayerLeague.LeagueState.eLeagueFinished));
    }

    private void ActivateRankAndRewardRoot(bool activateRank)
    {
        this.RankingObjects.SetActive(activateRank);
        this.RewardObjects.SetActive(!activateRank);
    }

    /// <summary>
    /// The listener detaches itself as soon as the reply arrives, so each claim is handled once,
    /// then the view returns to the ranking.
    /// </summary>
    private bool HandleStatLeagueReward(BaseMessage msg)
    {
        if(msg as StatLeagueReward != null)
        {
            MessagingSystem.Instance.DetachListener(typeof(StatLeagueReward), HandleStatLeagueReward);

            this.ActivateRankAndRewardRoot(true);

            SceneManager.Instance.ShowConfirmPopup(10512);
            return true;
        }
        return false;
    }

    private void InitRank(List<GamePlayerHistory.TopInfo> infoList, int unitTextId, bool shortenNumber)
    {
        for(int i = 0; i < topRankCountToShow; ++i)
        {
            // A null list leaves every unit untouched, so each keeps whatever it displayed before.
            GamePlayerHistory.TopInfo info = infoList != null ? infoList[i] : null;

            if(info != null && Units[i] != null)
                Units[i].Init(info, unitTextId, shortenNumber);
        }
    }

    private void InitReward(List<GamePlayerHistory.TopInfo> infoList, int type, int unitTextId, bool shortenNumber)
    {
        this.rewardList.Clear();

        // The category index is shifted by one to form the reward type, matching the mType value
        // sent when claiming.
        LeagueRewardType leagueRewardType = (LeagueRewardType)(type + 1);
        bool foundReward = false;
        var rankList = new List<int>();

        for(int i = 0; i < topRankCountToShow; ++i)
        {
            GamePlayerHistory.TopInfo info = infoList != null ? infoList[i] : null;

            // A slot counts as the player's only when its account equals the name of the player's
            // own team.
            if(null != info && info.account == GamePlayer.Instance.LeagueComponent.GetTeamName(GamePlayer.Instance.LeagueComponent.idMyTeam))
            {
                var rewardTable = A.LeagueRewardRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
                var rank = i + 1;
                // Only a reward row whose range is exactly this rank (RankMin and RankMax both
                // equal to it) qualifies.
                var reward = rewardTable.Find(x => x.Type == leagueRewardType && x.RankMin == rank && x.RankMax == rank);

                // This is set for each slot the team holds, so when the team holds more than one,
                // the last slot checked decides whether it shows.
                this.IsFirstReward.SetActive(rank == 1);
                // The claimed check is per category, not per rank, so once the category is claimed
                // no rank in it adds items.
                var received = GamePlayer.Instance.HistoryComponent.statLeagueData.IsReceivedReward(leagueRewardType);

                if(reward != null && received == false)
                {
                    rankList.Add(rank);
                    foundReward = true;
                    this.rewardList.AddRange(reward.ItemList);
                }
            }
        }

        // Example: ranks 1 and 3 build "1,3,", and the trailing comma is cut to give "1,3" for the
        // title.
        if(rankList.Count > 0)
        {
            var ranks = new StringBuilder();
            foreach(var rank in rankList)
            {
                ranks.AppendFormat("{0},", rank);
            }
            var rankString = ranks.ToString();
            rankString = rankString.Substring(0, rankString.Length - 1);

            this.RewardTitle.text = GameData.UITextRepository.Instance.GetText(30042, GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldNameId[type]), rankString);
            this.RewardUI.Init(this.rewardList);
        }
        else
        {
            this.RewardTitle.text = string.Empty;
        }

        // Without a reward the ranking is filled here; Init also fills it afterwards.
        if(foundReward == false)
        {
            this.InitRank(infoList, unitTextId, shortenNumber);
        }
    }

    public void OnClickRewardInfo()
    {
        if(mainHandler != null)
        {
            mainHandler.OnClickTop3RewardInfo(this);
        }
    }

    public void OnClickReceiveReward()
    {
        if(null != this.rewardList)
        {
            CommonItemObject notErrItem;
            if(!GamePlayer.Instance.CanReceiveItemList(this.rewardList, true, out notErrItem))
            {// 아이템 획득 불가
                SceneManager.Instance.ShowCommonItemReceiveErrorMessage(notErrItem);
                return;
            }

            // The request carries the 1-based mType.
            SendManager.SendStatLeagueTopReward(this.mType);
            MessagingSystem.Instance.AttachListener(typeof(StatLeagueReward), HandleStatLeagueReward);
            SceneManager.Instance.ShowNetLoading(true);
        }
    }

    /// <summary>
    /// Converts mType back to the 0-based category and opens the full category popup for it; the
    /// null check on the popup skips the call when none is delivered.
    /// </summary>
    public void OnClickStatCategory()
    {
        if(this.mType == 0) return;
        var type = (GamePlayerHistory.StatLeagueData.TopStatisticsTypes)(this.mType - 1);
        SceneManager.Instance.ShowPopup<StatLeagueTopPopup>(PopupType.StatLeagueCategory, popup => {
            if(popup)
            {
                popup.ShowStatLeaguePopup(type);
            }
        });
    }
}
