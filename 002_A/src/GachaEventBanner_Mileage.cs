/*
 * Mileage gacha banner. After the base setup, it fills a grid with the current mileage reward
 * items, each drawn as an item icon nested inside a mileage frame. Touching the banner sends a
 * message asking the shop to show mileage info.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaEventBanner_Mileage : GachaEventBannerBase
{
    [SerializeField] UIGrid Grid;
    [SerializeField] GameObject MileageItemIconPref;	// 마일리지 도안
    [SerializeField] GameObject ItemIconPref;	// 아이템 도안

    public override void SetEventId(int eventId)
    {
        // The time label and banner are set up by the base before the reward grid is rebuilt.
        base.SetEventId(eventId);
        this.SetGrid();
    }

    private void SetGrid()
    {
        // If any serialized reference is missing, the whole grid step is skipped, and existing
        // children stay.
        if (this.Grid == null || this.MileageItemIconPref == null || this.ItemIconPref == null)
            return;

        // Old icons are cleared on every call, so repeated SetEventId calls don't stack items.
        NGUIService.DestroyAllChildUI(Grid.transform);

        SortedDictionary<int, CommonItemObject> mileageItemList;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentGachaMileageItemList(out mileageItemList))
        {
            // SortedDictionary enumerates in ascending key order, so the icons appear in key
            // order.
            foreach (var item in mileageItemList)
            {
                var mileageIconObj = NGUITools.AddChild(Grid.gameObject, MileageItemIconPref);	// 마일리지 도안 생성  
                var itemObj = NGUITools.AddChild(mileageIconObj, ItemIconPref);	// 아이템 도안 생성
                
                NGUIService.SetCommonIcon(itemObj.transform, item.Value);

                var collider = itemObj.GetComponent<Collider>();
                if (collider != null)
                    collider.enabled = false;   // 이벤트 캐치되지 않도록 콜라이더 꺼 둠
                
            }

            // Reposition runs only when a list came back; otherwise the grid is left empty after
            // clearing.
            Grid.Reposition();
        }
    }

    protected override void SetEventBannerUrl()
    {
        BannerUrl = GamePlayer.Instance.EventComponent.GetGachaMileageBannerUrl(EventId);
    }

    protected override void SetEventDictKey()
    {
        Banner_MainKey = EventBannerImageManager.EventBannerUrl_MainKey.Banner_MileageEvent;
    }

    public override void OnTouch()
    {
        MessagingSystem.Instance.TriggerMessage(new ShopShowMileageInfoMessage());
    }
}
