/*
 * Popup listing the tournament rewards for the player's current league grade. Init sets the title
 * and league badge, grows a pool of reward units to fit the grade's reward list, fills them in
 * rank order, hides the spare units, and only then shows the popup. Any exception skips Show and
 * opens confirm popup 10004 instead.
 */
using UnityEngine;
using A;
using System;
using System.Collections.Generic;

public class TournamentRewardPopup : PanelBase
{
    [SerializeField]
    UILabel Title;
    [SerializeField]
    UIScrollView ScrollView;
    [SerializeField]
    UIGrid RewardGrid;
    [SerializeField]
    UIWidget[] InformationTextAlignObjects;
    [SerializeField]
    UILabel InformationText;
    [SerializeField]
    UISprite LeagueIcon;
    [SerializeField]
    UILabel LeagueName;
    [SerializeField]
    GameObject RewardUnitPrefab;

    /// <summary>
    /// Pool of reward units; it only grows, and units are reused on every Init.
    /// </summary>
    List<TournamentRewardUnit> RewardList = new List<TournamentRewardUnit>();

    public void Init()
    {
        try
        {
            LeagueGradeCSV leagueCsv = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
            // A grade with no league row throws here, which ends in the catch.
            Title.text = GameData.UITextRepository.Instance.GetText(10802, leagueCsv.league_name);
            NGUIService.SetLeagueGradeIcon(LeagueIcon, GamePlayer.Instance.LeagueComponent.currentGrade, "NewGameUI", "CBT_Icon");
            NGUIService.SetLeagueGradeText(LeagueName, GamePlayer.Instance.LeagueComponent.currentGrade, "{0}");
            // The grade text set just above is wrapped in text 30022.
            LeagueName.text = GameData.UITextRepository.Instance.GetText(30022, LeagueName.text);

            List<TournamentRewardCsvExt> list = GameData.TournamentRewardRepository.Instance.FindRewardList(GamePlayer.Instance.LeagueComponent.currentGrade);
            if (RewardList.Count < list.Count)
            {
                // add unit
                int addCount = list.Count - RewardList.Count;
                for (int i = 0; i < addCount; i++)
                {
                    GameObject objUnit = NGUITools.AddChild(RewardGrid.gameObject, RewardUnitPrefab);
                    TournamentRewardUnit unit = objUnit.GetComponent<TournamentRewardUnit>();
                    // Prefab instances without the unit component are not added to the pool.
                    if (unit != null)
                    {
                        RewardList.Add(unit);
                    }
                }
            }

            // Sorts the returned list in place by ascending rank.
            list.Sort((TournamentRewardCsvExt a, TournamentRewardCsvExt b) => a.Rank.CompareTo(b.Rank));


            // Units beyond the list length are hidden.
            int unitIdx = 0;
            foreach (TournamentRewardCsvExt csv in list)
            {
                RewardList[unitIdx].gameObject.SetActive(true);
                RewardList[unitIdx].Init(csv);
                unitIdx++;
            }
            for (; unitIdx < RewardList.Count; unitIdx++)
            {
                RewardList[unitIdx].gameObject.SetActive(false);
            }

            RewardGrid.Reposition();
            ScrollView.ResetPosition();

            InformationText.text = GameData.UITextRepository.Instance.GetText(10814);
            // Needs at least two align objects; the information text and its neighbour are aligned
            // after the text changes.
            NGUIService.AlignObjectsPositionWidth(0, 0, InformationTextAlignObjects[0], InformationTextAlignObjects[1]);

            Show();
        }
        catch
        {
            SceneManager.Instance.ShowConfirmPopup(10004);
        }
    }
}
