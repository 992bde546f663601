/*
 * Shop tile for one gacha kind. SetGachaKind names the object after the kind and hides the tile
 * when the kind has no entries. Otherwise it shows the name, sprites and currency of the
 * single-draw entry, falling back to the first entry. It then collects the shop event ids of all
 * entries of the kind and passes them to SetEvent without duplicates. OnTouch asks the panel to
 * open the selection popup for this kind.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Data;
using UnityEngine;

public class UnitGachaKind : UnitGachaBase
{
    private string SelectedKind = string.Empty;

    public void SetGachaKind(string kind)
    {
        name = string.Format("Kind_{0}", kind);

        SelectedKind = kind;

        var list = GachaPriceSQLiteRepository.Instance.GetSelectedKind(kind);
        if (list.Count() < 1)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // Prefers the entry with GachaNumber 1. For example, with 1-draw and 10-draw entries the
        // 1-draw entry is shown, and with only 10-draw entries the first entry is shown.
        var gachaList = list.Where(item => item.GachaNumber == 1);
        if (gachaList.Count() < 1)
        {
            SetGachaName(list.ElementAt(0));
            SetGachaSprites(list.ElementAt(0));
            SetPriceTypeSprite(list.ElementAt(0).PriceCurrencyType);
        }
        else
        {
            SetGachaName(gachaList.ElementAt(0));
            SetGachaSprites(gachaList.ElementAt(0));
            SetPriceTypeSprite(gachaList.ElementAt(0).PriceCurrencyType);
        }

        List<int> SpGachaEventList = new List<int>();
        foreach (var listItem in list)
        {
            var resultIdList = GamePlayer.Instance.EventComponent.GetShopGachaEventList(listItem.GachaId);                        
            SpGachaEventList.AddRange(resultIdList);
        }

        SetEvent(SpGachaEventList.Distinct());     
    }

    public void OnTouch()
    {
        // While the tutorial meta "new_shop_hardcode" is active, every tile opens the "weapon"
        // kind instead of its own.
        if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode"))
        {
            MessagingSystem.Instance.TriggerMessage(new ShowSelectedGachaKindMessage("weapon"));
        }
        else
        {
            MessagingSystem.Instance.TriggerMessage(new ShowSelectedGachaKindMessage(SelectedKind));
        }
    }
}
