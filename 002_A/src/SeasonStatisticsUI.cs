/*
 * Shows the player's per-season statistics rows and one MVP entry per league, built from the
 * history data held on GamePlayer. Awake subscribes to StatSeasonMessage. OnEnable asks the server
 * for fresh season stats only when the update interval has passed since the last request, and
 * shows the network loading indicator while it waits. When the reply message arrives, RefreshUI
 * rebuilds the screen from GamePlayer's history data. OnEnable also hides the MVP popup, and
 * OnClickLeagueMvp opens it for the league whose unit was touched.
 */
using System;
using System.Linq;
using UnityEngine;

public class SeasonStatisticsUI : MonoBehaviour
{
    [SerializeField] private UIScrollView ScrollView = null;
    [SerializeField] private StatSeasonItemUI[] SeasonStatistics = null;
    [SerializeField] private LeagueStatisticsMvpUnitUI[] MvpUnits = null;
    [SerializeField] private SeasonStatisticsMvpPopupUI MvpPopup = null;

    /// <summary>
    /// Starting at MinValue makes the interval check pass on the first enable, so the first opening
    /// always sends a request.
    /// </summary>
    private DateTime LastUpdateTime = DateTime.MinValue;
    private bool needUpdate = false;

    /// <summary>
    /// Reacts only to StatSeasonMessage: it redraws and returns true, and any other message type
    /// returns false.
    /// </summary>
    private bool HandleStatSeason(BaseMessage msg)
    {
        StatSeasonMessage retMsg = msg as StatSeasonMessage;

        if(retMsg != null)
        {
            this.RefreshUI();
            this.needUpdate = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The IsAlive check keeps teardown from going through MessagingSystem.Instance when the
    /// singleton is no longer alive.
    /// </summary>
    private void OnDestroy()
    {
        if(SingletonAsComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(StatSeasonMessage), HandleStatSeason);
    }

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(StatSeasonMessage), HandleStatSeason);
    }

    private void OnEnable()
    {
        // Example: with an interval of 60 seconds, reopening 30 seconds after the last request
        // sends nothing, and the rows drawn last time stay as they are.
        if(this.LastUpdateTime.AddSeconds(GlobalConstants.dwLeagueUpdateInterval) < GamePlayer.Instance.serverTime)
        {
            SendManager.SendStatSeason();
            SceneManager.Instance.ShowNetLoading(true);
            // The stamp uses server time, so the next comparison measures elapsed time on the same
            // clock as the check above.
            this.LastUpdateTime = GamePlayer.Instance.serverTime;
            this.needUpdate = true;
        }
        this.MvpPopup.gameObject.SetActive(false);
    }
    
    private void RefreshUI()
    {
        this.ScrollView.ResetPosition();
        int index = 0;

        if(GamePlayer.Instance.HistoryComponent.statSeasonData.SortedSeason != null)
        {
            foreach(var season in GamePlayer.Instance.HistoryComponent.statSeasonData.SortedSeason)
            {
                // Inside a season, entries are walked from last to first, and the overall first
                // row drawn gets true as its last Init argument.
                foreach(var statInfo in season.Value.Reverse())
                {
                    // This break leaves only the inner loop, but once the row pool is full every
                    // later season also breaks at once, so the extra seasons are dropped.
                    if(index >= this.SeasonStatistics.Length)
                        break;

                    this.SeasonStatistics[index].gameObject.SetActive(true);
                    this.SeasonStatistics[index].Init(season.Key, statInfo.Key, statInfo.Value, index == 0);

                    index++;
                }
            }
        }

        // Rows past the last filled index are hidden, so rows left over from a longer earlier list
        // do not linger.
        for(int i = index; i < this.SeasonStatistics.Length; ++i)
            this.SeasonStatistics[i].gameObject.SetActive(false);

        for(int i = 0; i < this.MvpUnits.Length; ++i)
        {
            // Units map to leagues starting at 1: MvpUnits[0] is league 1, MvpUnits[2] is league
            // 3.
            int league = i + 1;
            // A league missing from ChampBest, or a null ChampBest, gives the unit null data
            // rather than skipping it, so the unit is still initialised.
            if(GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest != null && GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest.ContainsKey(league))
                this.MvpUnits[i].Init(league, GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest[league]);
            else
                this.MvpUnits[i].Init(league, null);
        }
    }

    public void OnClickLeagueMvp()
    {
        for(int i = 0; i < this.MvpUnits.Length; ++i)
        {
            // The touched object is matched against each unit's GameObject, and the popup receives
            // the same 1-based league number used in RefreshUI.
            if(UICamera.currentTouch.current == this.MvpUnits[i].gameObject)
            {
                this.MvpPopup.Init(i + 1);
                break;
            }
        }
    }
}
