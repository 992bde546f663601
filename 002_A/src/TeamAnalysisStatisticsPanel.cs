/*
 * Shows one team's season statistics and its five most used heroes and strategy cards, filled from
 * a server reply. Init clears the season view, sends a league team-check request for a team number
 * and shows the network loading indicator. The reply comes back as a LeagueCheckTeamMessage
 * through the MessagingSystem; the panel listens for it from Awake until OnDestroy and passes its
 * data to OnReceiveData. OnReceiveData copies the history into the season view, grows the hero and
 * card item pools to five entries each, then fills the items in the order the data lists them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;

public class TeamAnalysisStatisticsPanel : MonoBehaviour
{
    private const int mostUsedHeroesShowCount = 5;
    private const int mostUsedCardsShowCount = 5;

    [SerializeField]
    GameObject SeasonStatPosition;
    [SerializeField]
    UIScrollView ScrollView;
    [SerializeField]
    UIGrid mostUsedHeroesGrid;
    [SerializeField]
    UIGrid mostUsedCardsGrid;
    [SerializeField]
    GameObject SeasonStatPrefab;
    [SerializeField]
    GameObject mostUsedHeroPrefab;
    [SerializeField]
    GameObject mostUsedCardPrefab;

    StatSeasonItemUI SeasonStat;
    List<StatTeamMostUsedHeroItemUI> mostUsedHeroList = new List<StatTeamMostUsedHeroItemUI>();
    List<StatTeamMostUsedCardItemUI> mostUsedCardList = new List<StatTeamMostUsedCardItemUI>();

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(LeagueCheckTeamMessage), HandleLeagueCheckTeamMessage);
    }

    private void OnDestroy()
    {
        // Detaches only while the MessagingSystem singleton still reports itself alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(LeagueCheckTeamMessage), HandleLeagueCheckTeamMessage);
        }
    }

    /// <summary>
    /// Returns true when the message was a LeagueCheckTeamMessage and was consumed; any other
    /// message type yields false.
    /// </summary>
    private bool HandleLeagueCheckTeamMessage(BaseMessage msg)
    {
        LeagueCheckTeamMessage message = msg as LeagueCheckTeamMessage;
        if (message != null)
        {
            this.OnReceiveData(message.data);
            return true;
        }

        return false;
    }

    public void Init(int teamNo)
    {
        // The season view component is taken from the SeasonStatPrefab object on the first call
        // and cached for later calls.
        if(SeasonStat == null)
        {
            SeasonStat = SeasonStatPrefab.GetComponent<StatSeasonItemUI>();
        }

        // Resets the season view with zero ids and no statistics so nothing from an earlier team
        // shows while the request is pending.
        SeasonStat.Init(0, 0, null, true);

        SendManager.SendLeagueCheckTeam(teamNo);
        // The loading indicator is turned on here; this panel does not turn it off when the reply
        // arrives.
        SceneManager.Instance.ShowNetLoading(true);
    }

    public void OnReceiveData(NetworkHandlerLeagueCheckTeam.Data data)
    {
        GamePlayerHistory.SeasonStatistics stat = new GamePlayerHistory.SeasonStatistics();
        stat.Ranking = data.History.Ranking;
        stat.Score = data.History.Score;
        stat.Win = data.History.TotalMatchWin;
        stat.Lose = data.History.TotalMatchLose;
        stat.PerfectMatch = data.History.Perfect;
        stat.FiveKill = data.History.FiveKill;
        stat.AvgKill = data.History.AvgKill;
        stat.AvgAttack = data.History.AvgAttack;
        stat.AvgDefence = data.History.AvgDefence;
        stat.AvgHeal = data.History.AvgHeal;
        stat.AvgSkill = data.History.AvgSpecialSkill;
        stat.LeagueGrade = GamePlayer.Instance.LeagueComponent.currentGrade;

        // The stored season id packs two values: the hundreds and above give the season, the last
        // two digits give the league, e.g. 1203 gives season 12 and league 3.
        int idSeason = GamePlayer.Instance.LeagueComponent.idSeason / 100; 
        int idLeague = GamePlayer.Instance.LeagueComponent.idSeason % 100; 

        SeasonStat.Init(idSeason, idLeague, stat, true);

        // Item pools only grow. They are built on the first reply and reused afterwards, e.g. with
        // 2 existing items, needCount is 3, bringing the pool to 5.
        if (this.mostUsedHeroList.Count < TeamAnalysisStatisticsPanel.mostUsedHeroesShowCount)
        {
            int needCount = TeamAnalysisStatisticsPanel.mostUsedHeroesShowCount - this.mostUsedHeroList.Count;
            for (int i = 0; i < needCount; i++)
            {
                GameObject item = NGUITools.AddChild(this.mostUsedHeroesGrid.gameObject, this.mostUsedHeroPrefab);
                StatTeamMostUsedHeroItemUI ui = item.GetComponent<StatTeamMostUsedHeroItemUI>();
                this.mostUsedHeroList.Add(ui);
            }
        }

        if (this.mostUsedCardList.Count < TeamAnalysisStatisticsPanel.mostUsedCardsShowCount)
        {
            int needCount = TeamAnalysisStatisticsPanel.mostUsedCardsShowCount - this.mostUsedCardList.Count;
            for (int i = 0; i < needCount; i++)
            {
                GameObject item = NGUITools.AddChild(this.mostUsedCardsGrid.gameObject, this.mostUsedCardPrefab);
                StatTeamMostUsedCardItemUI ui = item.GetComponent<StatTeamMostUsedCardItemUI>();
                this.mostUsedCardList.Add(ui);
            }
        }

        int heroCount = 0;
        // At most five heroes are shown; any further entries in the reply are ignored.
        foreach (var hero in data.FavorHero)
        {
            if (heroCount >= TeamAnalysisStatisticsPanel.mostUsedHeroesShowCount)
                break;

            this.mostUsedHeroList[heroCount++].Init(hero.HeroId, hero.Count);
        }
        this.mostUsedHeroesGrid.Reposition();

        int cardCount = 0;
        foreach (var card in data.StrategyCard)
        {
            if (cardCount >= TeamAnalysisStatisticsPanel.mostUsedCardsShowCount)
                break;

            // The card key is converted with Convert.ToInt32, so a key that cannot be converted
            // throws here.
            int cardID = Convert.ToInt32(card.Key);
            
            // Reactivates the item because an earlier reply with fewer cards may have hidden it.
            this.mostUsedCardList[cardCount].gameObject.SetActive(true);
            this.mostUsedCardList[cardCount++].Init(cardID, card.Value.Count, card.Value.Ratio);
        }
        // Hides pool items past the last filled one, e.g. 3 cards leave items 3 and 4 hidden.
        for (int i = cardCount; i < this.mostUsedCardList.Count; i++)
        {
            this.mostUsedCardList[i].gameObject.SetActive(false);
        }
        // Reposition runs after the active set changes so the grid lays out only the visible
        // items.
        this.mostUsedCardsGrid.Reposition();
    }
}
