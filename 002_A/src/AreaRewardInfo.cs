/*
 * Builds the star-reward track for one explore area and refreshes it when a reward claim comes
 * back. Awake creates one reward unit under each configured position, hides the detail popup and
 * subscribes to ReceivePvERewardMessage. OnDestroy removes that subscription while the messaging
 * system is still alive. SetAreaRewardInfo stores the area table and calls RefreshAreaRewardInfo,
 * which fills one unit per reward threshold with a gauge fraction. ShowRewardInfoPopup, named in
 * AreaRewardUnit's click handler, opens the popup for one threshold.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Base;


public class AreaRewardInfo : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private UILabel StarCount;
    [SerializeField] private Transform[] StarRewardUnitPosition;
    [SerializeField] private AreaRewardPopup RewardInfoPopup;
    [SerializeField] private GameObject AreaRewardUnitPrefab;

    #endregion
    
    private PVEAreaTable AreaTable;
    private List<AreaRewardUnit> AreaRewardUnits = new List<AreaRewardUnit>();
    

    void Awake()
    {
        for (int i = 0; i < StarRewardUnitPosition.Length; i++)
        {
            GameObject obj = NGUITools.AddChild(StarRewardUnitPosition[i].gameObject, AreaRewardUnitPrefab);
            AreaRewardUnit ReawardUnit = obj.GetComponent<AreaRewardUnit>();
            AreaRewardUnits.Add(ReawardUnit);
        }

        RewardInfoPopup.gameObject.SetActive(false);

        MessagingSystem.Instance.AttachListener(typeof(ReceivePvERewardMessage), HandleReceivePvERewardMessage);
    }

    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ReceivePvERewardMessage), HandleReceivePvERewardMessage);
        }
    }


    public void SetAreaRewardInfo(PVEAreaTable areaTable)
    {
        if (areaTable == null)
        {
            // A null table hides the whole panel and leaves the previously stored AreaTable in
            // place.
            base.gameObject.SetActive(false);
            return;
        }

        base.gameObject.SetActive(true);
        AreaTable = areaTable;

        RefreshAreaRewardInfo();
    }

    private void RefreshAreaRewardInfo()
    {
        try
        {
            int totalStars;
            int restStars;
            GamePlayer.Instance.PVEComponent.GetAreaStars(AreaTable.AreaId, out totalStars, out restStars);

            int rewardUnitIndex = 0;
            int rewardStarMax = 0;
            int prevRewardStar = 0;
            int gaugeAmount = 0;
            // rewardUnitIndex counts thresholds, so the unit list must hold at least as many
            // entries as rewardStars.
            foreach (int star in AreaTable.rewardStars)
            {
                bool rewardGot = GamePlayer.Instance.PVEComponent.GotAreaReward(AreaTable, star);

                // Each gauge spans the gap from the previous threshold to this one: with
                // thresholds 5, 10 and 15 and 8 stars, the fractions are 8/5, 3/5 and -2/5, and
                // Init receives them unclamped.
                int totalValue = star - prevRewardStar;
                gaugeAmount = totalStars - prevRewardStar;
                prevRewardStar = star;

                float gaugeAmountInFloat = (float)gaugeAmount / (float)totalValue;

                if (AreaRewardUnits[rewardUnitIndex] != null)
                {
                    AreaRewardUnits[rewardUnitIndex].gameObject.SetActive(true);
                    AreaRewardUnits[rewardUnitIndex].Init(rewardUnitIndex, totalStars >= star, rewardGot, star, gaugeAmountInFloat);
                }

                rewardStarMax = star;

                rewardUnitIndex++;
            }

            // Units left over from an area with more thresholds are hidden.
            for (int i = rewardUnitIndex; i < AreaRewardUnits.Count; i++)
            {
                AreaRewardUnits[i].gameObject.SetActive(false);
            }

            // Shows current stars against the last threshold, for example 8 / 15.
            StarCount.text = (totalStars.ToString() + " / " + rewardStarMax.ToString());
        }
        catch
        {
            SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null);
        }
    }

    bool HandleReceivePvERewardMessage(BaseMessage msg)
    {
        var pvEReward = msg as ReceivePvERewardMessage;
        // Only ReceivePvERewardMessage instances are acted on; any other message returns false.
        if (pvEReward != null)
        {
            OnReceiveAreaReward(pvEReward.Received);
            return true;
        }
        return false;
    }

    public void OnReceiveAreaReward(NetworkHandlerPVEAreaReward.Data data)
    {
        int starCount = 0;
        if (data.PVEAreaReward.Count > 0)
        {
            // The star count passed to the cutscene comes from the first reward entry, or is 0
            // when the list is empty.
            starCount = data.PVEAreaReward[0].Star;
        }

        SceneManager.Instance.ShowReceivedObjectsCutscenes(data.NewObjectList, 10201, starCount.ToString(), false);

        // Refreshes the track so the claimed unit shows as received, then closes the detail popup.
        RefreshAreaRewardInfo();

        RewardInfoPopup.gameObject.SetActive(false);
    }

    void ShowRewardInfoPopup(int rewardIndex)
    {
        RewardInfoPopup.Init(AreaTable, rewardIndex);
    }
}
