/*
 * Another mission row, using a fixed set of reward icon objects and separate claim, link and
 * already-claimed buttons. The static Init finds the component on a GameObject and shows an error
 * popup when it is missing. The instance Init fills text, rewards, step markers, buttons and
 * progress from the table row and state. GetReward works like UnitMission's but also carries a
 * hero index: a positive index sends a hero reward request, otherwise a plain mission reward
 * request.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class UnitMissionNew : MonoBehaviour
{
    private const int maxRewardItemCount = 3;
    // Label
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private ItemIconUI[] rewardItem;

    // 받기 버튼
    [SerializeField]
    private GameObject buttonReward;
    // 받기 버튼 - 링크
    [SerializeField]
    private GameObject buttonLink;
    // 받기 완료 버튼
    [SerializeField]
    private GameObject buttonRewardReceived;
    // 받기 완료 표시
    [SerializeField]
    private GameObject RewardComplete;

    // progress icon + text
    [SerializeField]
    private UISlider progress;
    [SerializeField]
    private UILabel progressText;

    [SerializeField]
    private UIGrid missionStepGrid;
    [SerializeField]
    private GameObject missionStepUnit;

    // mission id
    private int missionId;
    private int heroIndex;
    private MissionTable missionTable;

    /// <summary>
    /// heroIndex defaults to 0, which GetReward treats as an ordinary mission claim.
    /// </summary>
    public static void Init(GameObject gameObj, UIScrollView scrollView, MissionTable table, MissionInfo info, int heroIndex = 0)
    {
        if (gameObj != null)
        {
            UnitMissionNew unit = gameObj.GetComponent<UnitMissionNew>();
            if (unit != null)
            {
                unit.Init(table, scrollView, info, heroIndex);
                return;
            }
        }

        SceneManager.Instance.ShowConfirmPopup(10001, "Error while initializing UnitMissionNew Component");
    }

    public void Init(MissionTable table, UIScrollView _scrollView, MissionInfo info, int _heroIndex)
    {
        missionId = info.MissionId;
        heroIndex = _heroIndex;
        missionTable = table;

        // title
        string missionTitle = table.Title;
        // Daily and Weekly titles get a Korean daily or weekly prefix; other categories show the
        // title as it is.
        if (table.Category == MissionCategory.Daily)
        {
            missionTitle = "일간] " + missionTitle;
        }
        else if (table.Category == MissionCategory.Weekly)
        {
            missionTitle = "주간] " + missionTitle;
        }
        title.text = missionTitle;

        // description
        description.text = table.Description;

        // rewards
        for (int i = 0; i < maxRewardItemCount; i++)
        {
            // The loop stops at the smaller of three and the number of icon objects. For example,
            // four icons and two rewards fill icons 0 and 1, hide icon 2 and leave icon 3
            // unchanged.
            if (rewardItem.Length <= i)
            {
                break;
            }

            if (i < table.RewardList.Count)
            {
                rewardItem[i].gameObject.SetActive(true);
                NGUIService.SetCommonIcon(rewardItem[i].transform, table.RewardList[i]);

                CommonItemObject item = table.RewardList[i];
                rewardItem[i].AddTooltipHandler(item.Kind, item.ObjectId, item.Amount);
            }
            else
            {
                if (rewardItem[i] != null)
                {
                    rewardItem[i].gameObject.SetActive(false);
                }
            }
        }

        // mission group
        int groupCount = MissionCSVRepository.Instance.GetGroupCount(table.MissionId);
        if (groupCount > 1 && missionStepGrid != null && missionStepUnit != null)
        {
            // For example, groupCount 3 with PrevCompleteCount 1 shows step 0 as completed and
            // step 1 as in progress. Step 2 shows neither, and lines are drawn after steps 0 and 1
            // only.
            int level = info.PrevCompleteCount;
            for (int i = 0; i < groupCount; i++)
            {
                GameObject gameObj = NGUITools.AddChild(missionStepGrid.gameObject, missionStepUnit);
                gameObj.transform.FindChild("completed").gameObject.SetActive(i < level);
                gameObj.transform.FindChild("progress").gameObject.SetActive(i == level);
                gameObj.transform.FindChild("line").gameObject.SetActive(i < groupCount - 1);
            }

            missionStepGrid.Reposition();
        }

        // button
        if (info.IsReward)
        {
            buttonReward.SetActive(false);
            buttonRewardReceived.SetActive(true);

            if (buttonLink != null)
            {
                buttonLink.SetActive(false);
            }

            RewardComplete.SetActive(true);
        }
        else if (info.IsCompleted)
        {
            buttonReward.SetActive(true);
            buttonRewardReceived.SetActive(false);
            if (buttonLink != null)
            {
                buttonLink.SetActive(false);
            }
            RewardComplete.SetActive(false);
        }
        else
        {
            buttonReward.SetActive(false);
            if (buttonLink != null)
            {
                buttonRewardReceived.SetActive(false);
                buttonLink.SetActive(true);
            }
            else
            {
                buttonRewardReceived.SetActive(true);
            }
            RewardComplete.SetActive(false);
        }

        // mission progress
        progress.gameObject.SetActive(true);
        int goalCount = table.GoalCount;
        int count = info.Count;
        // The count always comes from info.Count; for example, 2 of 4 sets the slider to 0.5 and
        // the text to "2 / 4".
        progress.value = (float)count / goalCount;
        progressText.text = count.ToString() + " / " + goalCount.ToString();
    }

    public void GetReward()
    {
        // Uses the same tutorial redirect as UnitMission. If no target is found, execution goes on
        // to the claim below, and without a table the receive check is skipped.
        if (missionTable == null && TutorialManager.Instance.IsMetaActive("mission_hardcode"))
        {
            var testObject = GameObject.Find(TutorialManager.Instance.GetCurrentStep().button);
            if (testObject != null && testObject.GetComponent<UnitMission>() != null)
            {
                testObject.GetComponent<UnitMission>().GetReward();
                return;
            }
        }

        CommonItemObject blockedItem;
        if (missionTable != null && !GamePlayer.Instance.CanReceiveItemList(missionTable.RewardList, false, out blockedItem))
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(blockedItem);
            return;
        }

        GamePlayer.Instance.MissionComponent.idProcessingMissionReward = missionId;
        GamePlayer.Instance.MissionComponent.idProcessingMissionHero = heroIndex;
        // heroIndex decides which request is sent; both paths then show the loading indicator.
        if (heroIndex > 0)
        {
            SendManager.SendMissionHeroReward(missionId, heroIndex);
        }
        else
        {
            SendManager.SendMissionReward(missionId);
        }
        SceneManager.Instance.ShowNetLoading();
    }
}
