/*
 * Detail popup for one star threshold of an area: it lists that threshold's reward items, says
 * whether they can be claimed and sends the claim request. Init reads the threshold from
 * rewardStars by index and looks up the reward table for the area and threshold. It grows a pooled
 * list of item icons as needed and sets the buttons from two flags: enough stars, and already
 * claimed. OnClickReceive reuses the AreaTable and RewardIndex stored by Init, so Init must run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class AreaRewardPopup : MonoBehaviour
{
    [SerializeField] private UIGrid ItemGrid;

    [SerializeField] private UISprite Icon_Alert;
    [SerializeField] private UILabel ReceiveInfo;

    [SerializeField] private UISprite Icon_Star;
    [SerializeField] private UILabel StarCount;

    [SerializeField] GameObject Btn_Active;
    [SerializeField] GameObject Btn_Disabled;

    [SerializeField] GameObject BtnLabel_Receive;
    [SerializeField] GameObject BtnLabel_Receive_Disabled;
    [SerializeField] GameObject BtnLabel_Received;

    [SerializeField] private GameObject ItemIconPrefab;

    private PVEAreaTable AreaTable;
    private List<ItemIconUI> RewardItemList = new List<ItemIconUI>();
    /// <summary>
    /// Set by Init; it stays -1 until a popup has been shown.
    /// </summary>
    private int RewardIndex = -1;

    public void Init(PVEAreaTable areaTable, int rewardIndex)
    {
        // An index at or past the threshold count returns before any state changes.
        if (areaTable.rewardStars.Count <= rewardIndex)
            return;

        try
        {
            AreaTable = areaTable;
            RewardIndex = rewardIndex;

            int totalStars;
            int restStars;
            GamePlayer.Instance.PVEComponent.GetAreaStars(areaTable.AreaId, out totalStars, out restStars);

            base.gameObject.SetActive(true);

            int rewardStar = areaTable.rewardStars[rewardIndex];

            bool rewardGot = GamePlayer.Instance.PVEComponent.GotAreaReward(areaTable, rewardStar);

            // A missing reward table falls back to a new PVEAreaRewardTable, and its Rewards list
            // is used as is.
            List<CommonItemObject> RewardItems = (GameData.PVEAreaRewardRepository.Instance.Find(areaTable.AreaId, rewardStar) ?? new PVEAreaRewardTable()).Rewards;

            // Icons are pooled, so only the shortfall is created: 2 existing icons and 5 rewards
            // adds 3. Surplus icons are hidden later, never destroyed.
            if (RewardItemList.Count < RewardItems.Count)
            {
                int i = RewardItems.Count - RewardItemList.Count;
                for (int a = 0; a < i; a++)
                {
                    GameObject obj = NGUITools.AddChild(ItemGrid.gameObject, ItemIconPrefab);
                    ItemIconUI rewardItemUI = obj.GetComponent<ItemIconUI>();
                    if (rewardItemUI != null)
                    {
                        rewardItemUI.AddTooltipHandler(RewardItems[a].Kind, RewardItems[a].ObjectId, RewardItems[a].Amount);
                        RewardItemList.Add(rewardItemUI);
                    }
                }
            }

            int rewardGroupIndex = 0;
            foreach (CommonItemObject item in RewardItems)
            {
                // Entries with Kind 0 and ObjectId 0 are skipped, so rewardGroupIndex counts only
                // real items and the shown icons stay packed at the start of the list.
                if (item.Kind == 0 && item.ObjectId == 0)
                    continue;

                ItemIconUI rewardItemUI = RewardItemList[rewardGroupIndex];
                rewardItemUI.gameObject.SetActive(true);

                rewardItemUI.AddTooltipHandler(item.Kind, item.ObjectId, item.Amount);

                NGUIService.SetCommonIcon(rewardItemUI.transform, item);

                rewardGroupIndex++;
            }

            for (int i = rewardGroupIndex; i < RewardItemList.Count; i++)
            {
                RewardItemList[i].gameObject.SetActive(false);
            }

            bool ableTOReceive = totalStars >= rewardStar;

            int textTableId = 0;
            // Picks one of three text entries from the two flags; the last branch covers every
            // case the first two miss, so textTableId never stays 0.
            if (ableTOReceive && rewardGot)
                textTableId = 10206;
            else if (ableTOReceive && !rewardGot)
                textTableId = 10207;
            else if (!ableTOReceive)
                textTableId = 10208;

            ReceiveInfo.text = GameData.UITextRepository.Instance.GetText(textTableId, rewardStar.ToString());
            NGUIService.AlignObjectsPositionWidth(0, 0, Icon_Alert, ReceiveInfo);

            // Unlike AreaRewardInfo, which shows stars over the last threshold, this shows total
            // stars over the restStars value from GetAreaStars.
            StarCount.text = totalStars.ToString() + " / " + restStars.ToString();
            NGUIService.AlignObjectsPositionWidth(0, 0, Icon_Star, StarCount);

            // Btn_Active and Btn_Disabled are exact opposites: the active button shows only when
            // there are enough stars and no earlier claim.
            Btn_Active.SetActive(ableTOReceive && !rewardGot);
            Btn_Disabled.SetActive(!ableTOReceive || rewardGot);

            BtnLabel_Receive_Disabled.SetActive(!ableTOReceive);
            BtnLabel_Receive.SetActive(!rewardGot);
            BtnLabel_Received.SetActive(rewardGot);

            // Repositions the grid after icons were activated or hidden.
            ItemGrid.Reposition();
        }
        catch
        {
            SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null);
        }
    }

    public void OnClickClose()
    {
        base.gameObject.SetActive(false);
    }

    public void OnClickReceive()
    {
        // Recomputes the threshold and its rewards from the state Init stored. It sends the
        // request only if the player can receive every item; otherwise it reports the item that
        // cannot be received.
        int StarCount = AreaTable.rewardStars[RewardIndex];
        List<CommonItemObject> RewardItems = (GameData.PVEAreaRewardRepository.Instance.Find(AreaTable.AreaId, StarCount) ?? new PVEAreaRewardTable()).Rewards;

        CommonItemObject notReceivableItem;
        if (GamePlayer.Instance.CanReceiveItemList(RewardItems, false, out notReceivableItem))
        {
            SceneManager.Instance.ShowNetLoading(true);
            SendManager.SendPVEAreaReward(AreaTable.AreaId, StarCount);
        }
        else
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(notReceivableItem);
        }
    }
}
