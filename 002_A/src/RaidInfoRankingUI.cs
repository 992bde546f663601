/*
 * Fills the ranking side of a raid detail view in one of two modes, chosen by Init's isTraining
 * flag. In ranking mode it shows the player's own rank row and a grid of at least eight rank rows
 * sorted by rank. In training mode it hides the own-rank row and builds three record rows: the
 * player's total, best and latest contribution, each as a share of the group's combined boss HP.
 * Init must run first because every refresh reads SelectedRadiNo and IsTraining, and RefreshList
 * clears the grid before either mode adds rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RaidInfoRankingUI : MonoBehaviour {

	public RaidInfoRankingUI()
	{		
	}

	private bool IsTraining
	{
		get;
		set;
	}
    
    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    GameObject MyRankObject;
    [SerializeField]
    UILabel MyRank;
    [SerializeField]
    UILabel MyName;
    [SerializeField]
    UILabel MyDamage;

    [SerializeField]
    GameObject TopFrame_Ranking;
    [SerializeField]
    GameObject TopFrame_Training;

    [SerializeField]
    GameObject RewardPanelButton;
    [SerializeField]
    GameObject UpturnHeroButton;
    [SerializeField]
    RaidUpturnPopup UpturnPopup;

    int SelectedRadiNo;

    [SerializeField]
    string RaidRankingPrefabPath = "Prefab/UI/Scene/SceneRaid/UnitRaidRank";
    [SerializeField]
    string RaidTrainingRecordPrefabPath = "Prefab/UI/Scene/SceneRaid/UnitRaidTrainingRecord";

    /// <summary>
    /// Minimum number of ranking rows; positions with no entry become empty rows.
    /// </summary>
    int rankShowCount = 8;

    public void Init(int raidNo, bool isTraining)
    {

        SelectedRadiNo = raidNo;
        IsTraining = isTraining;

        this.gameObject.SetActive(true);
        RefreshMyRanking();
        RefreshList();
        RefreshTopFrame();
        // Init always closes the upturn popup, so it does not stay open from a previous raid.
        UpturnPopup.CloseUpturn();
    }

    void RefreshList()
    {
        // Old rows are destroyed before rebuilding, so repeated Init calls do not stack rows.
        NGUIService.DestroyAllChildUI(grid.transform);

        if (IsTraining)
        {
            RefreshList_Training();
        }
        else
        {
            RefreshList_Ranking();
        }
        // Reposition lays out the new rows in the grid, then ResetPosition moves the scroll view
        // back to its start.
        grid.Reposition();
        scrollView.ResetPosition();

    }

    void RefreshList_Ranking()
    {

        var BasePrefab = ResourceWrapper.Load<GameObject>(RaidRankingPrefabPath);
        if (BasePrefab == null)
            return;

        List<RaidRanking> rankList = GamePlayer.Instance.RaidComponent.GetRaidRankingByRaidNo(SelectedRadiNo);
        if (rankList != null)
        {
            // Sorted in place, ascending by Ranking, so rank 1 comes first whatever order the list
            // arrives in.
            rankList.Sort((a, b) => a.Ranking.CompareTo(b.Ranking));
        }

        int totalCount = (rankList == null ? 0 : rankList.Count);
        // Example: 3 entries give max(3, 8) = 8 rows, the last five with null data, while 12
        // entries give 12 rows. The last argument alternates true and false from row to row.
        int showCount = Math.Max(totalCount, rankShowCount);
        for(int i = 0 ; i < showCount ; ++i)
        {
            var item = NGUITools.AddChild(this.grid.gameObject, BasePrefab);
            UnitRaidRank.Init(item, (rankList == null ? null : (i < rankList.Count ? rankList[i] : null)), i % 2 == 0);
        }
    }

    void RefreshList_Training()
    {
        var BasePrefab = ResourceWrapper.Load<GameObject>(RaidTrainingRecordPrefabPath);
        if (BasePrefab == null)
            return;

        RaidGroupInfo groupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(SelectedRadiNo);
        if (groupInfo == null)
            return;

        // Denominator for every percentage below: the sum of MaxBossHP over all battles in the
        // group.
        float maxSum = groupInfo.List.Sum(battle => battle.MaxBossHP);
        string title = string.Empty;
        string value = string.Empty;

        float playerSum = GamePlayer.Instance.RaidComponent.GetRaidTrainingRecordSum(groupInfo.GroupRaidId);
        int playerTrialCount = GamePlayer.Instance.RaidComponent.GetRaidTrainingRecordCount(groupInfo.GroupRaidId);
        var item = NGUITools.AddChild(this.grid.gameObject, BasePrefab);
        // Text 15310 is a format string that receives the trial count.
        title = string.Format(GameData.UITextRepository.Instance.GetText(15310), playerTrialCount); // 개인 기여도 (%1회 시도)
        value = string.Format("{0}({1})", playerSum.ToString("N0"), GetTrainingRecordValueString(playerSum, maxSum));
        UnitRaidRank.InitForTraining(item, title, value, false);

        float playerMax = GamePlayer.Instance.RaidComponent.GetRaidTrainingRecordMax(groupInfo.GroupRaidId);
        var item2 = NGUITools.AddChild(this.grid.gameObject, BasePrefab);
        title = string.Format(GameData.UITextRepository.Instance.GetText(15311)); // 개인 최대기여도
        value = string.Format("{0}({1})", playerMax.ToString("N0"), GetTrainingRecordValueString(playerMax, maxSum));
        UnitRaidRank.InitForTraining(item2, title, value, true);

        float playerRecent = GamePlayer.Instance.RaidComponent.GetRaidTrainingRecordRecent(groupInfo.GroupRaidId);
        var item3 = NGUITools.AddChild(this.grid.gameObject, BasePrefab);
        title = string.Format(GameData.UITextRepository.Instance.GetText(15312)); // 최근 기여도
        value = string.Format("{0}({1})", playerRecent.ToString("N0"), GetTrainingRecordValueString(playerRecent, maxSum));
        UnitRaidRank.InitForTraining(item3, title, value, false);
    }

    string GetTrainingRecordValueString(float value, float max)
    {
        // Example: value 2,500 and max 10,000 give rate 0.25, shown with P1 as 25.0 % (formatting
        // depends on culture). Rates of 10 or more, that is 1000 % and up, drop the decimal by
        // using P0.
        float rate = value / max;
        string result;
        if (rate < 10f)
        {
            result = rate.ToString("P1");
        }
        else
        {
            result = rate.ToString("P0");
        }
        return result;
    }

    void RefreshMyRanking()
    {
        if (IsTraining)
        {
            MyRankObject.SetActive(false);
        }
        else
        {
            MyRankObject.SetActive(true);

            // A null ranking means the player has no entry; it shows "-" for rank and "--" for
            // damage.
            RaidRanking myRanking = GamePlayer.Instance.RaidComponent.GetMyRaidRankingByRaidNo(SelectedRadiNo);

            // 나의 순위
            if (MyRank)
                MyRank.text = (myRanking != null ? myRanking.Ranking.ToString() : "-");

            // 나의 이름
            if (MyName)
                MyName.text = GamePlayer.Instance.PlayerName;

            // 나의 데이지 (쌓은 데미지)
            if (MyDamage)
                MyDamage.text = (myRanking != null ? myRanking.Damage.ToString("N0") : "--");
        }
    }

    void RefreshTopFrame()
    {
        if (TopFrame_Ranking)
            TopFrame_Ranking.SetActive(!IsTraining);
        if (TopFrame_Training)
            TopFrame_Training.SetActive(IsTraining);
        if (RewardPanelButton)
            RewardPanelButton.SetActive(!IsTraining);
        // The upturn hero button shows whenever a hero id is set for this season, in both modes.
        if (UpturnHeroButton)
            UpturnHeroButton.SetActive(GamePlayer.Instance.UpturnHeroComponent.GetThisSeasonUpturnHeroId() != 0);
    }

    #region on click
    public void OnButtonUpturnHero()
    {
        UpturnPopup.ToggleUpturn();
    }
    #endregion
}
