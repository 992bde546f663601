/*
 * Shows one reward tier of a raid ranking: a percentage range label, a selected or unselected
 * marker, and a grid of item icons for the tier's boss rewards. SetRaidRankReward is the entry
 * point. It grows the icon pool to the reward count, hides the whole row for a null table, then
 * sets the marker, the label and the icons. Icons are kept between calls and surplus ones are
 * hidden rather than destroyed. Each shown icon gets a drag handler bound to the passed scroll
 * view, so dragging an icon scrolls the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitRaidRankReward : MonoBehaviour {

    #region SerializeField

    [SerializeField]
    private UILabel RangeLabel = null;

    [SerializeField]
    private UIGrid RewardIconGrid = null;

    [SerializeField]
    private GameObject IsSelected = null;

    [SerializeField]
    private GameObject IsNotSelected = null;

    [SerializeField]
    private GameObject ItemIconPrefab = null;

    #endregion

    /// <summary>
    /// Scroll view from the latest SetRaidRankReward call, assigned to each shown icon's drag
    /// handler.
    /// </summary>
    private UIScrollView View = null;

    private int RangeTextStringId = 15062;

    /// <summary>
    /// Pooled icons. The pool only grows, and icons beyond the current reward count are set
    /// inactive.
    /// </summary>
    private List<ItemIconUI> ItemIconList = new List<ItemIconUI>();

    public void SetRaidRankReward(RaidRewardTable rewardTable, bool isInRange, int lastBossNum, bool allClear, UIScrollView view)
    {
        View = view;

        // 報酬アイコンが足りなければオブジェクトを生やす
        if (rewardTable != null && rewardTable.BossRewardList != null
            && ItemIconList.Count < rewardTable.BossRewardList.Count)
        {
            // Adds prefab children under the grid until the pool size equals the reward count.
            // This runs only when the pool is smaller, so it never removes icons.
            while (ItemIconList.Count != rewardTable.BossRewardList.Count)
            {
                GameObject go = NGUITools.AddChild(RewardIconGrid.gameObject, ItemIconPrefab);
                ItemIconUI component = go.GetComponent<ItemIconUI>();
                if (component != null)
                    ItemIconList.Add(component);
            }
        }

        // The pool is grown before this check, so a null table only hides the row.
        if (rewardTable == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        // 選択されているか？
        SetSelected(isInRange);

        // 設定を表示
        SetRangeLabel(rewardTable);
        SetRewardList(rewardTable);
    }

    /// <summary>選ばれている方のWidgetを返す</summary>
    public UIWidget GetWidget()
    {
        // The selected marker wins when both are active in the hierarchy; the method returns null
        // when neither is.
        if (IsSelected != null 
            && IsSelected.activeInHierarchy)
        {
            return IsSelected.GetComponent<UIWidget>();
        }

        if (IsNotSelected != null 
            && IsNotSelected.activeInHierarchy)
        {
            return IsNotSelected.GetComponent<UIWidget>();
        }

        return null;
    }

    private void SetSelected(bool isInRange)
    {
        if (IsSelected != null)
        {
            // 〇
            IsSelected.SetActive(isInRange);
        }

        if (IsNotSelected != null)
        {
            // ☆
            IsNotSelected.SetActive(!isInRange);
        }
    }

    private void SetRangeLabel(RaidRewardTable rewardTable)
    {
        if (RangeLabel == null)
            return;

        // Range bounds are shown as whole percents: RangeMin 0.1 and RangeMax 0.3 fill the
        // template with 10% and 30%.
        RangeLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(RangeTextStringId), rewardTable.RangeMin.ToString("P0"), rewardTable.RangeMax.ToString("P0"));
    }

    private void SetRewardList(RaidRewardTable rewardTable)
    {
        if (rewardTable == null)
            return;

        for (int i = 0; i < ItemIconList.Count; ++i)
        {
            if(ItemIconList[i] == null)
                continue;

            // Icon i shows reward i with its kind, id and amount plus a tooltip; icons past the
            // end of the list are hidden.
            if (rewardTable.BossRewardList != null 
                && i < rewardTable.BossRewardList.Count)
            {
                ItemIconList[i].gameObject.SetActive(true);
                ItemIconList[i].Init(rewardTable.BossRewardList[i].Kind, rewardTable.BossRewardList[i].ObjectId, rewardTable.BossRewardList[i].Amount);
                ItemIconList[i].AddTooltipHandler(rewardTable.BossRewardList[i].Kind, rewardTable.BossRewardList[i].ObjectId, rewardTable.BossRewardList[i].Amount);

                UIDragScrollView dragView = ItemIconList[i].GetComponent<UIDragScrollView>();
                // The drag handler is added once and reused, and its scroll view is updated on
                // every call.
                if (dragView == null)
                    dragView = ItemIconList[i].gameObject.AddComponent<UIDragScrollView>();

                dragView.scrollView = View;
            }
            else
            {
                ItemIconList[i].gameObject.SetActive(false);
            }
        }

        if(RewardIconGrid != null)
        {
            // Repositions the grid after the activation changes so the visible icons are laid out
            // without gaps.
            RewardIconGrid.Reposition();
        }
    }
}
