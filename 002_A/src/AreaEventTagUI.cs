/*
 * Shows a tag with one area's active event bonus and its remaining time, and hides the widget when
 * no event applies. SetAreaId stores the area and refreshes at once. After that, Update re-runs
 * UpdateUI about once every Interval seconds of Time.time. UpdateUI asks the player's event
 * component which events touch the area, takes the first one whose task exists and is on, and
 * fills both labels from it.
 */
using System.Collections.Generic;
using UnityEngine;

using Assets.GameClient.Script.Base;


public class AreaEventTagUI : MonoBehaviour
{
    [SerializeField]
    private GameObject WidgetRoot;
    [SerializeField]
    private UILabel EventLabel;
    [SerializeField]
    private UILabel TimeLabel;

    private int AreaId { get; set; }
    private float LastUpdate = 0.0f;
    private float Interval = 1.0f;

    public void SetAreaId(int id)
    {
        AreaId = id;
        UpdateUI();
    }

    private void Update()
    {
        // LastUpdate starts at 0, so the first frame refreshes; with Interval 1 and a refresh at
        // Time.time 3.4, the next refresh waits until 4.4 or later.
        if (LastUpdate + Interval <= Time.time)
        {
            UpdateUI();
            LastUpdate = Time.time;
        }
    }

    private void UpdateUI()
    {
        if (GamePlayer.Instance.EventComponent.IsAreaOnEvent(AreaId))
        {
            // Copies the area's events into a list; each pair's Key is looked up as an event task,
            // and its Value holds the bonus rates shown in the label.
            List<System.Collections.Generic.KeyValuePair<int, ExploreAreaEvent>> groupTokenList = new List<KeyValuePair<int, ExploreAreaEvent>>(GamePlayer.Instance.EventComponent.GetEventOnArea(AreaId));
            for (int i = 0; i < groupTokenList.Count; i++)
            {
                // Entries with no task, or whose task is not on, are skipped.
                var task = GamePlayer.Instance.EventComponent.TryGetEvent(groupTokenList[i].Key);
                if (task == null)
                    continue;

                if (!task.IsEventOn())
                    continue;

                SetEventLabel(groupTokenList[i].Value);
                SetTimeLabel(task);
                WidgetRoot.SetActive(true);
                // Only the first live event is displayed; if the loop finds none, the widget is
                // hidden below.
                return;
            }
            WidgetRoot.SetActive(false);
        }
        else
        {
            WidgetRoot.SetActive(false);
        }
    }

    private void SetEventLabel(ExploreAreaEvent areaEvent)
    {
        EventLabel.text = GetString(areaEvent);
    }

    private void SetTimeLabel(EventTask task)
    {
        // The remaining time is the task's end time minus the player's current server time,
        // wrapped in parentheses.
        TimeLabel.text = string.Format("({0})", GameDataUtility.GetLeftTimeString(task.EndServerTime - GamePlayer.Instance.serverTime, false, false, true));
    }

    private string GetString(ExploreAreaEvent exploreEvent)
    {
        if (exploreEvent == null)
        {
            return string.Empty;
        }

        // Rates are checked in a fixed order and only the first positive one is shown; with #0.#,
        // 12.5 prints as 12.5 and 3 as 3, and when no rate is positive the text is empty.
        if (exploreEvent.EnergyDownRate > 0.0f)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(71000), string.Format("{0:#0.#}", exploreEvent.EnergyDownRate));
        }
        else if (exploreEvent.GoldUpRate > 0.0f)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(71001), string.Format("{0:#0.#}", exploreEvent.GoldUpRate));
        }
        else if (exploreEvent.TownXPUpRate > 0.0f)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(71002), string.Format("{0:#0.#}", exploreEvent.TownXPUpRate));
        }
        else if (exploreEvent.HeroXPUpRate > 0.0f)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(71003), string.Format("{0:#0.#}", exploreEvent.HeroXPUpRate));
        }
        else if (exploreEvent.ItemDropUpRate > 0.0f)
        {
            return string.Format(GameData.UITextRepository.Instance.GetText(71004), string.Format("{0:#0.#}", exploreEvent.ItemDropUpRate));
        }

        return string.Empty;
    }
}
