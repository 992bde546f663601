/*
 * Shows which bonus effects the live events on one area grant, as a row of effect elements with
 * their rates printed as percentages. Start falls back to the parent widget when none is assigned,
 * then refreshes once. After that, Update refreshes again about once a second. Each refresh reads
 * the area's event pairs and skips events that are not running now or have no data. It then shows
 * or hides each assigned element by its rate, and lays the grid out again at the end.
 */
using UnityEngine;
using System.Linq;

public class AreaEventEffectList : MonoBehaviour 
{
    /// <summary>
    /// Key passed to GetEventOnArea on every refresh.
    /// </summary>
    public int AreaId;
    [SerializeField] UIGrid Grid;
    [SerializeField] UIWidget ParentWidget;
    [SerializeField] UIWidgetFollower Follower;
    [SerializeField] AreaEventEffectElement EnergyDown;
    [SerializeField] AreaEventEffectElement GoldUp;
    [SerializeField] AreaEventEffectElement TownXPUp;
    [SerializeField] AreaEventEffectElement HeroXPUp;
    [SerializeField] AreaEventEffectElement ItemDropUp;
    [SerializeField] AreaEventEffectElement SpecialItem;

    /// <summary>
    /// Time.time of the last refresh; together with deltaTime it throttles Update.
    /// </summary>
    private float prevUpdateTime = 0;
    /// <summary>
    /// Seconds between refreshes: with prevUpdateTime at 10.0, the next refresh runs on the first
    /// frame where Time.time exceeds 11.0.
    /// </summary>
    private float deltaTime = 1.0f;

    void Start()
    {
        // not set by inspector
        if (ParentWidget == null)
        {
            // Uses the parent's UIWidget and makes the follower track it.
            ParentWidget = transform.parent.GetComponent<UIWidget>();
            Follower.Target = ParentWidget;
        }
        UpdateEventEffectList();
    }
    
    void Update()
    {
        if (prevUpdateTime + deltaTime < Time.time)
        {
            UpdateEventEffectList();
        }
    }

    void UpdateEventEffectList()
    {
        // Stamped first so the throttle restarts even when the method returns early.
        prevUpdateTime = Time.time;
        // ToList lets the loop index the pairs: Key is the event id checked by IsEventOnNow, and
        // Value is the event data.
        var eventIdList = GamePlayer.Instance.EventComponent.GetEventOnArea(AreaId).ToList();
        // An area with no events at all hides the whole list.
        if (eventIdList.Count < 1)
        {
            gameObject.SetActive(false);
            return;
        }

        // Every active event sets each element in turn, so when several run, the last one in the
        // list decides what an element shows.
        for (int i = 0; i < eventIdList.Count; i++)
        {
            ExploreAreaEvent eventData = eventIdList[i].Value;
            if (GamePlayer.Instance.EventComponent.IsEventOnNow(eventIdList[i].Key) == false || eventData == null)
                continue;

            if (EnergyDown)
            {
                if (eventData.EnergyDownRate > 0)
                {
                    EnergyDown.Show(true);
                    // P0 prints the rate as a whole percentage, so 0.25 shows as 25 percent; a
                    // rate of 0 or less hides the element instead.
                    EnergyDown.SetValueText(eventData.EnergyDownRate.ToString("P0"));
                }
                else
                {
                    EnergyDown.Show(false);
                }
            }

            if (GoldUp)
            {
                if (eventData.GoldUpRate > 0)
                {
                    GoldUp.Show(true);
                    GoldUp.SetValueText(eventData.GoldUpRate.ToString("P0"));
                }
                else
                {
                    GoldUp.Show(false);
                }
            }

            if (TownXPUp)
            {
                if (eventData.TownXPUpRate > 0)
                {
                    TownXPUp.Show(true);
                    TownXPUp.SetValueText(eventData.TownXPUpRate.ToString("P0"));
                }
                else
                {
                    TownXPUp.Show(false);
                }
            }

            if (HeroXPUp)
            {
                if (eventData.HeroXPUpRate > 0)
                {
                    HeroXPUp.Show(true);
                    HeroXPUp.SetValueText(eventData.HeroXPUpRate.ToString("P0"));
                }
                else
                {
                    HeroXPUp.Show(false);
                }
            }

            if (ItemDropUp)
            {
                if (eventData.ItemDropUpRate > 0)
                {
                    ItemDropUp.Show(true);
                    ItemDropUp.SetValueText(eventData.ItemDropUpRate.ToString("P0"));
                }
                else
                {
                    ItemDropUp.Show(false);
                }
            }

            if (SpecialItem)
            {
                if (eventData.IsSpecialItemDrops)
                {
                    SpecialItem.Show(true);
                    int boxId;
                    // A UIText1 that parses as an integer is a text id looked up in
                    // UITextRepository; an empty one gets a fixed label; any other string is shown
                    // as written.
                    if (int.TryParse(eventData.UIText1, out boxId))
                    {
                        SpecialItem.SetValueText(GameData.UITextRepository.Instance.GetText(boxId));
                    }
                    else if(string.IsNullOrEmpty(eventData.UIText1))
                    {
                        SpecialItem.SetValueText("Special Drop Event");
                    }
                    else
                    {
                        SpecialItem.SetValueText(eventData.UIText1);
                    }
                }
                else
                {
                    SpecialItem.Show(false);
                }
            }
        }

        if (Grid)
        {
            // Lays the grid out again after elements were shown or hidden.
            Grid.Reposition();
        }
    }
}
