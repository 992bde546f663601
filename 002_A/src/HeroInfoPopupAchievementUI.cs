/*
 * Lists a hero's missions whose table rows are flagged IsHero, in a pooled NGUI grid. Init stores
 * the hero and builds the list. A HeroInfoAchievementRefreshMessage, listened for from Awake until
 * OnDestroy, rebuilds the list for the same stored hero. Each rebuild filters the player's
 * per-hero mission dictionary, sorts the result, grows the grid's children to fit, binds each
 * visible child through UnitMissionNew.Init and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries no data; its type alone triggers RefreshGrid in each listening achievement panel.
/// </summary>
internal class HeroInfoAchievementRefreshMessage : BaseMessage
{
    public HeroInfoAchievementRefreshMessage()
    {
    }
}

public class HeroInfopopupAchievementUI : MonoBehaviour
{
    [SerializeField]
    private UIScrollView missionScrollView;
    [SerializeField]
    private UIGrid missionGrid;
    [SerializeField]
    private GameObject missionUnit;

    private PlayerHero currentHero;

    private void Awake()
    {
        MessagingSystem instance = MessagingSystem.Instance;
        instance.AttachListener(typeof(HeroInfoAchievementRefreshMessage), HandleHeroInfoAchievementRefreshMessage);
    }

    private void OnDestroy()
    {
        // The messaging singleton may already be gone during teardown, so detaching is skipped in
        // that case.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem instance = MessagingSystem.Instance;
            instance.DetachListener(typeof(HeroInfoAchievementRefreshMessage), HandleHeroInfoAchievementRefreshMessage);
        }
    }

    private bool HandleHeroInfoAchievementRefreshMessage(BaseMessage msg)
    {
        RefreshGrid();
        return true;
    }

    /// <summary>
    /// Re-lays the grid and snaps the scroll view back to its start each time the panel becomes
    /// active.
    /// </summary>
    private void OnEnable()
    {
        missionGrid.Reposition();
        missionScrollView.ResetPosition();
    }

    public void Init(PlayerHero playerHero)
    {
        currentHero = playerHero;
        RefreshGrid();
    }

    /// <summary>
    /// Requires Init to have set currentHero. A hero with no entry in HeroMissionDic yields an
    /// empty list, which hides every existing row.
    /// </summary>
    public void RefreshGrid()
    {
        List<MissionInfo> missionInfos = new List<MissionInfo>();
        if (GamePlayer.Instance.MissionComponent.HeroMissionDic.ContainsKey(currentHero.HeroIndex))
        {
            using (Dictionary<int, MissionInfo>.Enumerator enumerator = GamePlayer.Instance.MissionComponent.HeroMissionDic[currentHero.HeroIndex].GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<int, MissionInfo> current = enumerator.Current;
                    MissionTable record = MissionCSVRepository.Instance.Find(current.Key);
                    if (record == null)
                        continue;
                    if (!record.IsHero)
                        continue;
                    missionInfos.Add(current.Value);
                }
            }
        }

        // Missions with a table row come before those without, and rows without one are ordered by
        // id. The rest sort by ascending IsReward, then descending IsCompleted, then ascending
        // SortingOrder, with ties broken by MissionId. Example: two unrewarded rows where A is
        // completed and B is not put A first.
        missionInfos.Sort((a, b) =>{
            var missionTableA = MissionCSVRepository.Instance.Find(a.MissionId);
            var missionTableB = MissionCSVRepository.Instance.Find(b.MissionId);

            if (missionTableA != null && missionTableB == null)
                return -1;
            else if (missionTableA == null && missionTableB != null)
                return 1;
            else if (missionTableA == null && missionTableB == null)
                return a.MissionId.CompareTo(b.MissionId);
            else if (a.IsReward != b.IsReward)
                return a.IsReward.CompareTo(b.IsReward);
            else if (a.IsCompleted != b.IsCompleted)
                return b.IsCompleted.CompareTo(a.IsCompleted);
            else if (missionTableA.SortingOrder.CompareTo(missionTableB.SortingOrder) == 0)
                return a.MissionId.CompareTo(b.MissionId);
            else
                return missionTableA.SortingOrder.CompareTo(missionTableB.SortingOrder);
        });

        int num1 = missionGrid.transform.childCount;
        int count = missionInfos.Count;
        // Rows are pooled, so children are only added and never destroyed. With 3 children and 5
        // missions, 2 are added; a later refresh with 2 missions keeps all 5 children and hides 3.
        if (num1 < count)
        {
            int num2 = count - num1;
            for (int index = 0; index < num2; ++index)
                NGUITools.AddChild(missionGrid.gameObject, missionUnit);
        }
        int childCount = missionGrid.transform.childCount;
        for (int index = 0; index < childCount; ++index)
        {
            Transform child = missionGrid.transform.GetChild(index);
            if (index < count)
            {
                MissionInfo info = missionInfos[index];
                child.gameObject.SetActive(true);
                MissionTable record = MissionCSVRepository.Instance.Find(info.MissionId);
                UnitMissionNew.Init(child.gameObject, missionScrollView, record, info, currentHero.HeroIndex);
            }
            else
                child.gameObject.SetActive(false);
        }
        missionGrid.Reposition();
        missionScrollView.ResetPosition();
    }
}
