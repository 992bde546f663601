/*
 * Shared display code for gacha tiles and rows. Subclasses call these protected helpers to set the
 * name, the three icon sprites from the ShopUI atlas, the currency icon and an event balloon.
 * SetEvent walks a list of event ids and shows the balloon for the first event that is on. It
 * hides the balloon when the list is null or empty, or when none of its events is on.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using UnityEngine;

public class UnitGachaBase : MonoBehaviour
{
    [SerializeField]
    private UILabel GachaName;
    [SerializeField]
    private UISprite Icon_Bg;
    [SerializeField]
    private UISprite Icon_Big;
    [SerializeField]
    private UISprite Icon_Small;
    [SerializeField]
    private UISprite PriceType;
    [SerializeField]
    private EventBalloonUI EventBalloon;

    protected void SetGachaName(GachaPriceTable table)
    {
        GachaName.text = table.Name;
    }

    protected void SetGachaSprites(GachaPriceTable table)
    {
        NGUIService.SetUISprite("ShopUI", table.IconBg, Icon_Bg);
        NGUIService.SetUISprite("ShopUI", table.Icon, Icon_Big);
        NGUIService.SetUISprite("ShopUI", table.IconSmall, Icon_Small);
    }

    protected void SetPriceTypeSprite(CurrencyType currecyType)
    {
        NGUIService.SetCurrencyIcon(PriceType, currecyType);
    }

    protected void SetEvent(IEnumerable<int> eventList)
    {
        if(null == eventList)
        {
            SetEventBalloon(null);
        }
        else
        {
            EventTask task = null;

            // Enumeration order decides which balloon is shown: the first active event wins, even
            // if later ones are also active.
            int count = eventList.Count();
            for (int i = 0; i < count; ++i)
            {
                task = GamePlayer.Instance.EventComponent.TryGetEvent(eventList.ElementAt(i));
                if (task.IsEventOn())
                {
                    SetEventBalloon(task);
                    return;
                }
            }

            SetEventBalloon(null);            
        }
    }

    protected void SetEventBalloon(EventTask task)
    {
        // When no balloon is assigned, event display is skipped.
        if (EventBalloon == null)
        {
            return;
        }

        if (task == null)
        {
            EventBalloon.gameObject.SetActive(false);
        }
        else
        {
            EventBalloon.gameObject.SetActive(true);
            EventBalloon.Init(task);
        }
    }
}
