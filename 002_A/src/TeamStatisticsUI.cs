/*
 * Team statistics screen. On enable it asks the server for fresh data, but only when the last
 * request is older than the league update interval. The StatTeam message then triggers RefreshUI.
 * RefreshUI fills the fixed all-time and special rows by index. It grows the hero and card pools
 * up to five items each and fills them in order from the stored collections, then repositions both
 * grids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class StatTeam : BaseMessage
{
    public StatTeam()
    {
    }
}

public class TeamStatisticsUI : MonoBehaviour
{
    /// <summary>
    /// Caps on the rows shown per grid. The item pools grow to these sizes, and later entries in
    /// the source data are ignored.
    /// </summary>
    private const int mostUsedHeoresShowCount = 5;
    private const int mostUsedCardsShowCount = 5;

    [SerializeField] UIScrollView ScrollView;
    [SerializeField] StatTeamItemUI[] AllTimeStatistics;
    [SerializeField] StatTeamItemUI[] SpecialStatistics;
    [SerializeField] UIGrid mostUsedHeroesGrid;
    [SerializeField] UIGrid mostUsedCardsGrid;
    [SerializeField] GameObject mostUsedHeroPrefab;
    [SerializeField] GameObject mostUsedCardPrefab;

    /// <summary>
    /// Title text ids are matched by position to the serialized rows. AllTimeStatistics needs at
    /// least six rows and SpecialStatistics at least four, or the indexing in RefreshUI throws.
    /// </summary>
    private int[] AllTimeStatisticsTextId = new[]
    {
        30006, 30007, 30008, 30009, 30010, 30011
    };

    private int[] SpecialStatisticsTextId = new[]
    {
        30012, 30014, 30016, 30017
    };

    private List<StatTeamMostUsedHeroItemUI> mostUsedHeroList = new List<StatTeamMostUsedHeroItemUI>();
    private List<StatTeamMostUsedCardItemUI> mostUsedCardList = new List<StatTeamMostUsedCardItemUI>();

    /// <summary>
    /// A default DateTime is the minimum value, so the first enable passes the age check and sends
    /// a request.
    /// </summary>
    private DateTime LastUpdateTime;
    private bool needUpdate = false;

#region unity systems
    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(StatTeam), HandleStatTeam);
        }
    }

    /// <summary>
    /// Refreshes only for an actual StatTeam instance and clears the pending flag. Any other
    /// message returns false.
    /// </summary>
    bool HandleStatTeam(BaseMessage msg)
    {
        var messageImpl = msg as StatTeam;
        if (messageImpl != null)
        {
            RefreshUI();
            needUpdate = false;
            return true;
        }
        return false;
    }

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(StatTeam), HandleStatTeam);
    }

    void OnEnable()
    {
        // Example: with a 60-second interval, enabling again 30 seconds after a request reuses the
        // stored data. The timestamp is taken when the request is sent, not when the reply
        // arrives.
        if (LastUpdateTime.AddSeconds(GlobalConstants.dwLeagueUpdateInterval) < GamePlayer.Instance.serverTime)
        {
            SendManager.SendStatTeam();
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

            LastUpdateTime = GamePlayer.Instance.serverTime;
            needUpdate = true;
        }
    }
#endregion unity systems

    void RefreshUI()
    {
        ScrollView.ResetPosition();
        var statTeam = GamePlayer.Instance.HistoryComponent.statTeamData.History;

        AllTimeStatistics[0].Init(AllTimeStatisticsTextId[0], statTeam.TotalSeason, 30061);
        AllTimeStatistics[1].Init(AllTimeStatisticsTextId[1], statTeam.TotalMatch, 30062);
        AllTimeStatistics[2].Init(AllTimeStatisticsTextId[2], statTeam.TotalMatchWin, 30062);
        AllTimeStatistics[3].Init(AllTimeStatisticsTextId[3], statTeam.TotalMatchLose, 30062); 
        AllTimeStatistics[4].Init(AllTimeStatisticsTextId[4], statTeam.WinningRate, 30066);
        AllTimeStatistics[5].Init(AllTimeStatisticsTextId[5], statTeam.AvgRanking, 30063); 

        SpecialStatistics[0].Init(SpecialStatisticsTextId[0], statTeam.MaxStreakMatch, 30062);
        SpecialStatistics[1].Init(SpecialStatisticsTextId[1], statTeam.NoDeath, 30065);
        SpecialStatistics[2].Init(SpecialStatisticsTextId[2], statTeam.FiveKill, 30065);

        // The last special row shows a hero name instead of a number. It uses the MaxFiveKill hero
        // when that record exists and the hero is found in the table, and fallback text 30069
        // otherwise.
        string heroName = string.Empty;
        HeroClientCSV hero = null;
        if (statTeam.MaxFiveKill != null && HeroClientCSVRepository.Instance.TryGetValue(statTeam.MaxFiveKill.HeroId, out hero))
        {
            heroName = hero.localname;
        }
        else
        {
            heroName = GameData.UITextRepository.Instance.GetText(30069);
        }

        // Entry 30067 serves as a format string for the MaxFiveKill count, which is 0 when the
        // record is null.
        string unitText = string.Format(
            GameData.UITextRepository.Instance.GetText(30067),
            statTeam.MaxFiveKill != null ? statTeam.MaxFiveKill.Count : 0
        );

        SpecialStatistics[3].Init(
            SpecialStatisticsTextId[3],
            heroName,
            unitText
        );


        // most used hero

        // add item when need
        if (mostUsedHeroList.Count <= mostUsedHeoresShowCount)
        {
            // Example: with three items pooled, two more are instantiated under the hero grid to
            // reach five. Once the pool is full, addCount is zero and nothing is added.
            int addCount = mostUsedHeoresShowCount - mostUsedHeroList.Count;
            for(int i = 0; i < addCount; i++)
            {
                GameObject newObj = NGUITools.AddChild(mostUsedHeroesGrid.gameObject, mostUsedHeroPrefab);
                StatTeamMostUsedHeroItemUI item = newObj.GetComponent<StatTeamMostUsedHeroItemUI>();
                mostUsedHeroList.Add(item);
            }
        }
        // add item when need
        if (mostUsedCardList.Count <= mostUsedCardsShowCount)
        {
            int addCount = mostUsedCardsShowCount - mostUsedCardList.Count;
            for (int i = 0; i < addCount; i++)
            {
                GameObject newObj = NGUITools.AddChild(mostUsedCardsGrid.gameObject, mostUsedCardPrefab);
                StatTeamMostUsedCardItemUI item = newObj.GetComponent<StatTeamMostUsedCardItemUI>();
                mostUsedCardList.Add(item);
            }
        }

        int idx = 0;

        // Heroes fill pooled rows in enumeration order and stop at five. Rows beyond the data
        // count are left as they are.
        foreach (var hero_ in GamePlayer.Instance.HistoryComponent.statTeamData.FavorHero)
        {
            if (idx >= mostUsedHeoresShowCount) break;

            mostUsedHeroList[idx++].Init(hero_.HeroId, hero_.Count);
        }

        mostUsedHeroesGrid.Reposition();
        

        idx = 0;
        // Cards are skipped when the collection is null. Each card that is shown activates its row
        // and converts its key to an integer card id.
        if (GamePlayer.Instance.HistoryComponent.statTeamData.StrategyCard != null)
        {
            foreach (var card in GamePlayer.Instance.HistoryComponent.statTeamData.StrategyCard)
            {
                if (idx >= mostUsedCardsShowCount) break;
                int cardId = Convert.ToInt32(card.Key);
                mostUsedCardList[idx].gameObject.SetActive(true);
                mostUsedCardList[idx++].Init(cardId, card.Value.Count, card.Value.Ratio);
            }
        }

        mostUsedCardsGrid.Reposition();
    }
}
