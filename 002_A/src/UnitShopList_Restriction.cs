/*
 * Lays out purchase-restriction widgets for one shop entry and reports whether they all pass. A
 * table with restrictions fills slots in dictionary order and hides the "no restriction" marker. A
 * table without restrictions hides the grid and shows the marker with a hero or non-hero label. A
 * null table only hides the grid.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Base;

public class UnitShopList_Restriction : MonoBehaviour
{
    [SerializeField] private UIGrid Grid = null;
    [SerializeField] private ShopPurchaseRestrictionUI[] RestrictionList = null;

    [SerializeField] private GameObject NoRestriction = null;
    [SerializeField] private UILabel NoRestrictionLabel = null;

    /// <summary>
    /// Kept as a field because ShowNoRestriction reads it. A null table leaves it unchanged.
    /// </summary>
    private bool IsShopItemHero = false;


    public bool Init(ShopTable table)
    {
        // A null table returns true and does not touch the no-restriction marker.
        if (table == null)
        {
            HideRestrictionGrid();
            return true;
        }

        IsShopItemHero = (table.Kind == ObjectKind.KIND_HERO);
        Dictionary<ShopTable.eShopPurchaseRestrictionType, int> restrictionDict = table.GetRestrictionDictionary();


        // 제한이 1개 이상 존재
        if (restrictionDict != null && restrictionDict.Count > 0)
        {
            ShowNoRestriction(false);
            return SetRestrictions(restrictionDict);
        }
        
        // 그렇지 않으면
        else
        {
            HideRestrictionGrid();
            ShowNoRestriction(true);
            return true;
        }
    }

    private bool SetRestrictions(Dictionary<ShopTable.eShopPurchaseRestrictionType, int> restrictionDict)
    {
        bool retVal = true;

        int index = 0;
        foreach (var element in restrictionDict)
        {
            // Entries beyond the number of slots are dropped and do not affect the result. For
            // example, three restrictions with two slots fill both slots and ignore the third.
            if (index < RestrictionList.Length)
            {
                RestrictionList[index].gameObject.SetActive(true);
                retVal &= ShopPurchaseRestrictionUI.Init(RestrictionList[index].gameObject, element.Key, element.Value);
            }
            
            else
            {
                break;
            }

            ++index;
        }

        // Slots left unused by a shorter dictionary are hidden.
        for (int i = index; i < RestrictionList.Length; ++i)
        {
            RestrictionList[i].gameObject.SetActive(false);
        }

        Grid.gameObject.SetActive(true);
        // Reposition runs after the toggling so the grid lays out only the active slots.
        Grid.Reposition();

        return retVal;
    }

    private void HideRestrictionGrid()
    {
        Grid.gameObject.SetActive(false);
    }

    private void ShowNoRestriction(bool bShow)
    {
        if(NoRestriction)
        {
            NoRestriction.SetActive(bShow);
        }

        if(NoRestrictionLabel)
        {
            NoRestrictionLabel.text = (IsShopItemHero) ? GameData.UITextRepository.Instance.GetText(22012) : GameData.UITextRepository.Instance.GetText(22013);
        }
    }
}
