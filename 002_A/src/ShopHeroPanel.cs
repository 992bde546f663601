/*
 * Shows a scrolling grid of shop entries, by default the normal-shop hero products, and rebuilds
 * it whenever ShopRefreshMessage arrives while enabled. RefreshList fetches entries through the
 * overridable GetShopList and tops up the pooled UnitShopList objects. It then initialises or
 * hides each object and broadcasts ShopNewHeroRefreshMessage. Subclasses reuse the whole flow by
 * overriding GetShopList.
 */
using System.Collections.Generic;

using UnityEngine;

using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;

class ShopNewHeroRefreshMessage : BaseMessage
{
}

public class ShopHeroPanel : MonoBehaviour
{
	[SerializeField]
	private UIGrid	Grid;

	[SerializeField]
	private UIScrollView ScrollView;
	
	[SerializeField]
	private string		PrefabPath = "Prefab/UI/Scene/SceneShop/UnitHero";
	
	private List<UnitShopList>	ShopList = new List<UnitShopList>();
	
	protected virtual void OnEnable()
	{
		RefreshList();
		
		MessagingSystem.Instance.AttachListener(typeof(ShopRefreshMessage), new MessageHandlerDelegate(HandleShopRefreshMessage));
	}
	
	protected virtual void OnDisable()
	{	
		if( SingletonAsComponent<MessagingSystem>.IsAlive )
			MessagingSystem.Instance.DetachListener(typeof(ShopRefreshMessage), new MessageHandlerDelegate(HandleShopRefreshMessage));
	}
	
	bool HandleShopRefreshMessage(BaseMessage msg)
	{
		RefreshList();
		return true;
	}
    
    public void RefreshList()
    {
        var list = GetShopList();

        int listCount = list.Count;
        if (listCount != Grid.transform.childCount)
            CreateList(listCount);

        for (int i = 0; i < ShopList.Count; ++i)
        {
            if (i < listCount)
            {
                ShopList[i].gameObject.SetActive(true);
                ShopList[i].InitForShop(list[i]);
            }
            else
            {
                ShopList[i].gameObject.SetActive(false);
            }
        }
        Grid.Reposition();
        ScrollView.ResetPosition();
        // This is an exact type check, so subclasses such as ShopMagicStonePanel refresh without
        // marking the hero can-buy list as checked.
        if (GetType() == typeof(ShopHeroPanel))
            GamePlayer.Instance.ShopComponent.SetHeroCanBuyListChecked();
        MessagingSystem.Instance.TriggerMessage(new ShopNewHeroRefreshMessage());
	}
	
	protected virtual List<ShopTable> GetShopList()
	{
        return ShopRepository.Instance.GetList(ObjectKind.KIND_HERO, ShopTable.eShopType.Normal);
	}

    private void CreateList(int count)
    {
        GameObject shopListPref = ResourceWrapper.Load<GameObject>(PrefabPath);
        if (shopListPref == null)
            return;

        // Adds only objects beyond the grid's current children and never removes any. A shorter
        // list just leaves the extras hidden.
        int assignedCount = Grid.transform.childCount;
        for (int i = assignedCount; i < count; ++i)
        {
            var obj = NGUITools.AddChild(Grid.gameObject, shopListPref);
            ShopList.Add(obj.GetComponent<UnitShopList>());
        }
    }
}
