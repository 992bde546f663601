/*
 * One row in a mission list, built by MissionTabPanel through Init and ordered by
 * CompareUnitMission. Init keeps the table row and a MissionInfo built from the given state. From
 * them it fills the title, description, category icon, step markers, three reward slots, progress,
 * claim button and claimed mark. GetReward checks that the rewards can be received, records the
 * claim on the player's mission component, sends the request and shows a loading indicator.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class UnitMission : MonoBehaviour
{
    /// <summary>
    /// Three reward slots are always built; slots past the table's reward count are shown empty.
    /// </summary>
    private const int maxRewardItemCount = 3;
    // Label
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel description;
    [SerializeField] private UISprite MissionTypeSprite;
    [SerializeField] private string missionStepUnit = "Prefab/UI/Scene/SceneCommon/Unit_MissionGroupGrid";
    [SerializeField] private string ItemIconPrefName = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";

    // 받기 버튼
    [SerializeField] private GameObject buttonReward;

    // progress icon + text
    [SerializeField] private UISlider progress;
    [SerializeField] private UILabel progressText;

    [SerializeField] private UIGrid missionStepGrid;

    // 보상 아이콘
    [SerializeField] private UIGrid ItemGrid;

    // 보상 완료 표시
    [SerializeField] private GameObject RewardCompleted;

    // table
    private MissionTable missionTable;

    // info
    private MissionInfo currentInfo;

    /// <summary>
    /// Gives 0 before Init has set currentInfo.
    /// </summary>
    private int MissionId
    {
        get
        {
            if (currentInfo != null)
            {
                return currentInfo.MissionId;
            }
            else
            {
                return 0;
            }
        }
    }

    public MissionInfo CurrentInfo
    {
        get { return currentInfo; }
    }

    public void Init(UIScrollView _scrollView, MissionTable table, MissionInfo info)
    {
        missionTable = table;
        // CurrentInfo, which CompareUnitMission reads, returns the MissionInfo built here from
        // info.
        currentInfo = new MissionInfo(info);

        SetTitle(table);
        SetDescription(table);
        SetMissionTypeSpr(table);
        SetMissionGroup(table, info);
        SetRewards(table, _scrollView);
        SetProgress(table, info);
        SetButton(info);
        SetRewardCompleted(info);
    }

    private void SetTitle(MissionTable table)
    {
        if (title == null || table == null)
        {
            return;
        }
        title.text = table.Title;
    }

    private void SetDescription(MissionTable table)
    {
        if (description == null || table == null)
        {
            return;
        }
        description.text = table.Description;
    }

    private void SetMissionTypeSpr(MissionTable table)
    {
        if (MissionTypeSprite == null || table == null)
        {
            return;
        }
        
        string spriteName = string.Empty;
        switch (table.Category)
        {
            case MissionCategory.Daily:
                spriteName = "CBT_Icon/DailyMission_Icon";
                break;
            case MissionCategory.Weekly:
                spriteName = "CBT_Icon/WeeklyMission_Icon";
                break;
            case MissionCategory.Achievement:
                spriteName = "CBT_Icon/Achievement_Icon";
                break;
        }
        NGUIService.SetUISprite("NewGameUI", spriteName, MissionTypeSprite);
    }

    private void SetMissionGroup(MissionTable table, MissionInfo info)
    {
        if (missionStepGrid == null || table == null || info == null)
        {
            return;
        }

        // Step markers appear only when the mission's group has more than one step. For example, a
        // group count of 3 with PrevCompleteCount 1 makes three markers, and only the first is
        // shown as completed. The grid is emptied first because MissionTabPanel reuses pooled
        // rows.
        var missionGroupCount = MissionCSVRepository.Instance.GetGroupCount(table.MissionId);
        if (missionGroupCount > 1)
        {
            NGUIService.DestroyAllChildUI(missionStepGrid.transform);

            GameObject missionStepObj = ResourceWrapper.Load<GameObject>(missionStepUnit);
            if(missionStepObj == null)
            {
                return;
            }

            for (var i = 0; i < missionGroupCount; i++)
            {
                GameObject gameObj = NGUITools.AddChild(missionStepGrid.gameObject, missionStepObj);
                int completeStep = info.PrevCompleteCount;
                gameObj.transform.FindChild("completed").gameObject.SetActive(i < completeStep);
            }

            missionStepGrid.gameObject.SetActive(true);
            missionStepGrid.Reposition();
        }
        else
        {
            missionStepGrid.gameObject.SetActive(false);
        }
    }

    private void SetRewards(MissionTable table, UIScrollView _scrollView)
    {
        if (table == null || ItemGrid == null)
        {
            return;
        }

        GameObject iconObject = ResourceWrapper.Load<GameObject>(ItemIconPrefName);
        if (iconObject == null)
        {
            return;
        }

        // Old icons are destroyed before new ones are added, since a pooled row may still hold
        // icons from the mission it showed before.
        ItemGrid.gameObject.SetActive(false);
        NGUIService.DestroyAllChildUI(ItemGrid.transform);

        for (var i = 0; i < maxRewardItemCount; i++)
        {
            GameObject gameObj = NGUITools.AddChild(ItemGrid.gameObject, iconObject);
            var itemIcon = gameObj.GetComponent<ItemIconUI>();
            if (itemIcon)
            {
                // For example, two rewards give two filled icons and one empty slot; rewards after
                // the third are not shown.
                if (i < table.RewardList.Count)
                {
                    NGUIService.SetCommonIcon(gameObj.transform, table.RewardList[i]);
                    itemIcon.AddTooltipHandler(table.RewardList[i]);
                }
                else
                {
                    itemIcon.InitEmpty();
                }
            }
            // Each icon gets a drag handler tied to the list's scroll view, so dragging over an
            // icon still scrolls the list.
            gameObj.AddComponent<UIDragScrollView>().scrollView = _scrollView;
        }

        ItemGrid.gameObject.SetActive(true);
        ItemGrid.Reposition();
    }

    private void SetProgress(MissionTable table, MissionInfo info)
    {
        if (table == null || info == null)
        {
            return;
        }

        var goalCount = table.GoalCount;
        // For a goal of 1 the count comes from IsCompleted, giving 0 / 1 or 1 / 1. Otherwise the
        // stored Count is used; for example, 3 of 5 sets the slider to 0.6 and the text to "3 /
        // 5".
        int count = table.GoalCount == 1 ? (info.IsCompleted ? 1 : 0) : info.Count;

        if (progress)
        {
            progress.value = (float)count / goalCount;
        }

        if (progressText)
        {
            progressText.text = string.Format("{0} / {1}", count, goalCount);
        }
    }

    private void SetButton(MissionInfo info)
    {
        if (buttonReward)
        {
            // The claim button shows only for a completed mission whose reward is not yet taken;
            // SetRewardCompleted shows the claimed mark once it is taken.
            buttonReward.SetActive(info != null && info.IsCompleted && !info.IsReward);
        }
    }

    private void SetRewardCompleted(MissionInfo info)
    {
        if (RewardCompleted)
        {
            RewardCompleted.SetActive(info != null && info.IsReward);
        }
    }

    public void GetReward()
    {
        // Without a table, during the mission tutorial, the click is passed to the UnitMission on
        // the object named by the current tutorial step's button.
        if (missionTable == null)
        {
            if (TutorialManager.Instance.IsMetaActive("mission_hardcode"))
            {
                var testObject = GameObject.Find(TutorialManager.Instance.GetCurrentStep().button);
                if (testObject != null && testObject.GetComponent<UnitMission>() != null)
                {
                    testObject.GetComponent<UnitMission>().GetReward();
                    return;
                }
            }
        }
        else
        {
            CommonItemObject blockedItem;
            // When the player cannot receive the whole reward list, the claim stops and a message
            // names the blocking item.
            if (!GamePlayer.Instance.CanReceiveItemList(missionTable.RewardList, false, out blockedItem))
            {
                SceneManager.Instance.ShowCommonItemReceiveErrorMessage(blockedItem);
                return;
            }

            GamePlayer.Instance.MissionComponent.idProcessingMissionReward = MissionId;
            // Hero index 0 marks a plain mission claim; UnitMissionNew stores a positive index and
            // sends a hero claim instead.
            GamePlayer.Instance.MissionComponent.idProcessingMissionHero = 0;
            SendManager.SendMissionReward(MissionId);
            SceneManager.Instance.ShowNetLoading();
        }
    }

    /// <summary>
    /// Grid order: claimable rows (completed, reward not taken) first, unfinished rows next and
    /// claimed rows last. Ties go by table SortingOrder, then by mission id. For example, claimable
    /// against claimed reaches the fourth check and returns -1. A missing component or state
    /// returns -1.
    /// </summary>
    public static int CompareUnitMission(Transform t1, Transform t2)
    {
        var unit1 = t1.GetComponent<UnitMission>();
        if (unit1 == null)
        {
            return -1;
        }

        var unit2 = t2.GetComponent<UnitMission>();
        if (unit2 == null)
        {
            return -1;
        }

        var info1 = unit1.CurrentInfo;
        var info2 = unit2.CurrentInfo;
        if (info1 == null)
        {
            return -1;
        }

        if (info2 == null)
        {
            return -1;
        }

        // compare enable
        if (info1.IsCompleted && !info1.IsReward && !info2.IsCompleted)
        {
            return -1;
        }

        if (!info1.IsCompleted && info2.IsCompleted && !info2.IsReward)
        {
            return 1;
        }

        // compare complete
        if (info1.IsReward && !info2.IsReward)
        {
            return 1;
        }

        if (!info1.IsReward && info2.IsReward)
        {
            return -1;
        }

        // compare sort
        var missionTable1 = MissionCSVRepository.Instance.Find(info1.MissionId);
        var missionTable2 = MissionCSVRepository.Instance.Find(info2.MissionId);

        // A row whose mission has no table entry goes after one that has an entry; two such rows
        // are ordered by id.
        if (missionTable1 != null && missionTable2 == null)
        {
            return -1;
        }
        else if (missionTable1 == null && missionTable2 != null)
        {
            return 1;
        }

        if (missionTable1 == null && missionTable2 == null)
        {
            return info1.MissionId.CompareTo(info2.MissionId);
        }

        // An equal SortingOrder falls back to mission id; for example, both at 10 with ids 7 and 3
        // puts id 3 first.
        if (missionTable1.SortingOrder.CompareTo(missionTable2.SortingOrder) == 0)
        {
            return info1.MissionId.CompareTo(info2.MissionId);
        }

        return missionTable1.SortingOrder.CompareTo(missionTable2.SortingOrder);
    }
}
