/*
 * Previews a bulk sale. It fills a grid of item icons from inventory indices and totals gold and
 * magic stone sell values into a currency grid. On confirm it sends one sell request for all
 * indices, closes, and ends the inventory's selection mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using UnityEngine.UI;

public class SellSelectedPopup : MonoBehaviour
{
    [SerializeField]
    private InventoryPopup      Inventory;
    [SerializeField]
    private UIGrid              Grid;
    [SerializeField]
    private GameObject          ItemIconPrefab;
    [SerializeField]
    private CurrencyGrid        CurrencyGrid;

    private List<ItemIconUI>    ItemIconList = new List<ItemIconUI>();
    /// <summary>
    /// Kept from Init, so OnClickConfirmSell sends exactly the previewed indices.
    /// </summary>
    private List<int>           mSelectedItemIndex = null;

    public void Init(List<int> SelectedItemsIndex)
    {
        try
        {
            mSelectedItemIndex = SelectedItemsIndex;

            // Sixteen icons are created on the first call and reused on later calls.
            if (ItemIconList.Count <= 0)
            {
                for (int i = 0; i < 16; ++i)
                {
                    GameObject SellIconPrefab = NGUITools.AddChild(Grid.gameObject, ItemIconPrefab);
                    ItemIconUI IconUI = SellIconPrefab.GetComponent<ItemIconUI>();

                    if (IconUI != null)
                    {
                        ItemIconList.Add(IconUI);
                        IconUI.InitEmpty();
                    }
                }
            }

            int iItemIconIndex = 0;
            int totSellValue = 0;
            int totMagicStone = 0;

            // Indices not found in the inventory are skipped, so the filled icons stay contiguous.
            // An item missing from the repository still shows its icon but adds nothing to the
            // totals.
            foreach (int Index in SelectedItemsIndex)
            {
                PlayerEquipItem item = GamePlayer.Instance.InvenEquipComponent.Find(Index);
                if (item != null)
                {
                    ItemIconList[iItemIconIndex].InitEquipItem(item);

                    ItemData id = null;
                    if (ItemDataRepository.Instance.TryGetValue(item.ItemId, out id))
                    {
                        totSellValue += id.SellValue;
                        totMagicStone += id.SellMagicStone;
                    }
                    iItemIconIndex++;
                }
            }

            // Slots after the last filled one are reset to empty.
            for (int i = iItemIconIndex; i < ItemIconList.Count; ++i)
            {
                ItemIconList[i].InitEmpty();
            }
            
            Dictionary<CurrencyType, int> totalPriceDic = new Dictionary<CurrencyType, int>();
            // Currencies with a zero total are left out.
            if (totMagicStone > 0)
                totalPriceDic.Add(CurrencyType.CURRENCY_MAGICSTONEPOINT, totMagicStone);
            if (totSellValue > 0)
                totalPriceDic.Add(CurrencyType.CURRENCY_GOLD, totSellValue);
            this.CurrencyGrid.Init(totalPriceDic);
        }
        catch
        {
            // Any exception during setup shows an error popup.
            SceneManager.Instance.ShowConfirmPopup(10004
                                                 , string.Empty
                                                 , string.Empty
                                                 , null);
        }
    }
	#region UIEvents
    public void OnClickConfirmSell()
    {
        // An empty or missing selection sends nothing, but the popup still closes and the
        // inventory selection is still reset.
        if ( mSelectedItemIndex != null && mSelectedItemIndex.Count > 0 )
        {
            SendManager.SendEquipmentSell(mSelectedItemIndex.ToArray());
            SceneManager.Instance.ShowNetLoading(true);
        }
        gameObject.SetActive(false);

        if (Inventory)
        {
            Inventory.OnClickCancelSelect();
        }
    }

    public void OnClickCancelSell()
    {
        gameObject.SetActive(false);
    }
	#endregion
}
