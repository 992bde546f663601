/*
 * Shows one growth-package mission row. Init sets the lock lid, shows the title in the completed
 * or the incomplete label, writes the goal count, and creates the reward icon the first time a
 * reward exists, reusing it afterwards. The reward counts as receivable only when the mission is
 * completed and unlocked. OnClickReceive reloads the mission by its stored id and checks that the
 * player can take the whole reward list. If so, it records the mission id, shows the loading
 * overlay and sends the reward request; otherwise it shows an error or a confirm popup.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// 성장패키지 개별 아이템 항목 유닛 UI
/// </summary>
public class GrowthPackageItemUnit : MonoBehaviour
{
    [SerializeField]
    private GameObject LockedIcon;

    [SerializeField]
    private UILabel GetCondition;

    [SerializeField]
    private UILabel GetConditionInComplete;

	[SerializeField]
	private UILabel ConditionStatus;

	[SerializeField]
	private GameObject ItemIconPos;

    [SerializeField]
    private GameObject Button_Receive;

    [SerializeField]
    private GameObject Button_Disabled;

	[SerializeField]
	private GameObject Received;

	[SerializeField]
	private GameObject ItemIconUIPrefab;

	/// <summary>
	/// Created lazily on the first Init that has a reward, then reused on later Init calls.
	/// </summary>
	private ItemIconUI ItemIcon;

	/// <summary>
	/// Stored so that OnClickReceive can reload the mission row from the repository.
	/// </summary>
	private int MissionId;
	private bool isRewardReceivable = false;

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="data">GrowMissionTable</param>
    /// <param name="isLocked">움직이는 잠금 뚜껑이 달려 있나?</param>
    /// <param name="isCompleted">완료 했나?</param>
    /// <param name="isReceived">받았나?</param>
	public void Init(GrowMissionTable data, bool isLocked, bool isCompleted, bool isReceived)
    {
        // A null row hides the whole unit, and no other state is touched.
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }

        MissionId = data.MissionId;

        LockedIcon.SetActive(isLocked);
        GetCondition.text = data.Title;
        GetConditionInComplete.text = data.Title;
        GetCondition.gameObject.SetActive(isCompleted);
        GetConditionInComplete.gameObject.SetActive(!isCompleted);
		ConditionStatus.text = GameData.UITextRepository.Instance.GetText(100210, data.GoalCount.ToString());

		// Only the first reward is shown; with an empty list, an icon created earlier keeps its
		// old content.
		if (data.RewardList.Count > 0)
		{
			var rewardItem = data.RewardList[0];
			if (ItemIcon == null)
			{
				// The drag component is added so that dragging on the icon still scrolls the
				// parent list.
				ItemIcon = NGUIService.AddChild<ItemIconUI>(ItemIconPos, ItemIconUIPrefab);
				if (ItemIcon.GetComponent<UIDragScrollView>() == null)
				{
					ItemIcon.gameObject.AddComponent<UIDragScrollView>();
				}

			}

			ItemIcon.Init(rewardItem.Kind, rewardItem.ObjectId, rewardItem.Amount);
			ItemIcon.AddTooltipHandler(rewardItem.Kind, rewardItem.ObjectId, rewardItem.Amount);
		}

        // The receive button follows completion alone, so a completed but locked row shows it, and
        // clicking it leads to the confirm popup.
        Button_Receive.SetActive(isCompleted);
        Button_Disabled.SetActive(!isCompleted);

		isRewardReceivable = (isCompleted == true && isLocked == false);
        Received.SetActive(isReceived);
    }

	/// <summary>
	/// 받기 버튼 클릭
	/// </summary>
	public void OnClickReceive()
	{
		if (isRewardReceivable)
		{
			GrowMissionTable growMissionData = GrowMissionSQLiteRepository.Instance.Find(MissionId);
			if (growMissionData != null)
			{
				CommonItemObject notReceivableItem;
				// The whole reward list is checked, not just the first reward shown on the icon.
				bool receivable = GamePlayer.Instance.CanReceiveItemList(growMissionData.RewardList, false, out notReceivableItem);

				if (receivable)
				{
					// The mission id is stored on the mission component before the request is
					// sent.
					GamePlayer.Instance.MissionComponent.idProcessingMissionReward = MissionId;
					SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
					SendManager.SendMissionGrowPackageReward(MissionId);
				}
				else
				{
					SceneManager.Instance.ShowCommonItemReceiveErrorMessage(notReceivableItem);
				}
			}
		}
		else
		{
			// 조건을 충족하지 못한 성장 미션입니다.
			SceneManager.Instance.ShowConfirmPopup(10912);
		}
	}
}
