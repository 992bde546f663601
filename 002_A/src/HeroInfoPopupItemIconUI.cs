/*
 * Fills one equipment slot icon in the hero info popup and reports whether a recommended item
 * could go in that slot. For an equipped item it shows the item and, when that item's set has
 * equipped pieces, the piece count colored by whether the set option is active; otherwise it shows
 * the slot's part label. For an empty slot it shows a slot-specific background and, if a
 * recommended item exists, a badge chosen by that item's grade. The return value is true when the
 * recommended item differs from the equipped one, or when a recommended item exists for an empty
 * slot.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoPopupItemIconUI : ItemIconUI
{
    [SerializeField]
    private UILabel SetPieces;

    [SerializeField]
    private UILabel EquipPart;

    [SerializeField]
    private UISprite ItemIconBg;

    [SerializeField]
    private UISprite RecommendedItemExist;

    public bool Init(PlayerHero playerHero, int itemSlot)
    {
        bool hasItemToReplace = false;
        // itemSlot is zero-based while ItemSlot values start one higher, so slot 0 maps to
        // (ItemSlot)1; itemSlot also indexes ItemIndexList and EquipSlotStringId.
        ItemSlot equipPart = (ItemSlot)(itemSlot + 1);
        int recommendedEquipIndex = GamePlayer.GetMostRecommendedItemIdx(playerHero, equipPart);
        PlayerEquipItem playerEquipoItem;
        if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(playerHero.ItemIndexList[itemSlot], out playerEquipoItem) == true)
        {
            InitEquipItem(playerEquipoItem);

            ItemData itemData = null;
            if (ItemDataRepository.Instance.TryGetValue(playerEquipoItem.ItemId, out itemData))
            {
                ItemIconBg.gameObject.SetActive(false);
                RecommendedItemExist.gameObject.SetActive(false);

                // setPieces is how many equipped items share this item's set; 0 shows the part
                // label instead of a count.
                int setPieces = CheckSetPieces(itemData, playerHero.ItemIdList);
                SetPieces.gameObject.SetActive(setPieces > 0);
                EquipPart.gameObject.SetActive(setPieces <= 0);
                if (setPieces > 0)
                {
                    ItemSetData setData;
                    if (ItemSetRepository.Instance.TryGetValue(itemData.SetId, out setData))
                    {
                        // Shows, for example, 2/4 for two equipped pieces of a set whose
                        // MaxOptionSetPieceCount is 4.
                        SetPieces.text = setPieces.ToString() + "/" + setData.MaxOptionSetPieceCount;
                    }
                    else
                    {
                        // A set id with no ItemSetRepository entry throws instead of showing a
                        // count.
                        throw new System.Exception();
                    }

                    SetTextColorForSetPieceInfo(setPieces >= setData.MinOptionSetPieceCount);
                }

                // True when the recommendation points to a different inventory item than the one
                // equipped.
                hasItemToReplace = recommendedEquipIndex != playerEquipoItem.ItemIndex;
            }
        }
        else
        {
            InitEmpty();

            // The background sprite name uses the one-based slot, so itemSlot 2 gives
            // CBT_Icon/ItemSlotEx_03.
            string atlasName = "CBT_Icon/ItemSlotEx_0" + (itemSlot + 1).ToString();
            NGUIService.SetUISprite("NewGameUI", atlasName, this.ItemIconBg, false);
            ItemIconBg.MakePixelPerfect();
            ItemIconBg.gameObject.SetActive(true);
            SetPieces.gameObject.SetActive(false);
            EquipPart.gameObject.SetActive(true);

            PlayerEquipItem recommandItem;
            if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(recommendedEquipIndex, out recommandItem))
            {
                ItemData itemData = null;
                if (ItemDataRepository.Instance.TryGetValue(recommandItem.ItemId, out itemData))
                {
                    // The badge sprite is chosen by the recommended item's grade.
                    string recommendItemExistAtlasName = "CBT_Icon/AddItemIcon_0" + ((int)itemData.Grade).ToString();
                    NGUIService.SetUISprite("NewGameUI", recommendItemExistAtlasName, this.RecommendedItemExist, false);
                    hasItemToReplace = true;
                }
            }
            RecommendedItemExist.gameObject.SetActive(hasItemToReplace);
        }
        // Runs for both paths; on the equipped path the label may be hidden while set pieces are
        // shown.
        EquipPart.text = GameData.UITextRepository.Instance.GetText((int)GlobalConstants.EquipSlotStringId[itemSlot]);
        return hasItemToReplace;
    }

    private int CheckSetPieces(ItemData itemData, IList<int> allEquips)
    {
        Dictionary<int, int> appliedEquipSet = GameDataUtility.GetAppliedEquipSet(allEquips, true);
        int setPieces = 0;
        // When the set id is absent, TryGetValue sets setPieces to 0, so a missing set counts as
        // no pieces.
        appliedEquipSet.TryGetValue(itemData.SetId, out setPieces);
        return setPieces;
    }

    private void SetTextColorForSetPieceInfo(bool isSetOptionActivated)
    {
        // Active set options use a bright green, inactive ones a dark gray.
        if (isSetOptionActivated)
        {
            SetPieces.color = new Color32(00, 255, 24, 255);
        }
        else
        {
            SetPieces.color = new Color32(61,64,68,255);
        }
    }
}
