/*
 * Shows one scrolling list of mission rows for a single category, which Init sets. Reposition
 * returns every row it spawned earlier to the pool and spawns one pooled row per mission that the
 * player's mission component reports for that category. It then lets the grid order the rows with
 * UnitMission.CompareUnitMission, which Awake installs, and resets the scroll. Init must run
 * before Reposition, or the category stays at its default value.
 */
using System.Collections.Generic;
using UnityEngine;

internal partial class MissionTabPanel : PanelBase
{
    // UIScrollView
    [SerializeField] private UIScrollView scrollView;
    public UIScrollView ScrollView { get { return scrollView; } }
    // UIGrid
    [SerializeField] private UIGrid grid;
    // UnitMission Prefab
    [SerializeField] private GameObject Prefab_Unit;

    // MissionCategory
    private MissionCategory category;

    // UnitMissionList
    private List<UnitMission> unitMissionList = new List<UnitMission>();

    private void Awake()
    {
        // With Custom sorting, grid.Reposition orders the children through onCustomSort rather
        // than by name.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = UnitMission.CompareUnitMission;
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    public void Init(MissionCategory category)
    {
        this.category = category;
    }

    public void Reposition()
    {
        // One row for each mission of the category, made anew from the player's missions.
        foreach (UnitMission unit in unitMissionList)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(unit.gameObject);
        }
        unitMissionList.Clear();
        foreach (MissionInfo info in GamePlayer.Instance.MissionComponent.GetMissionList(category))
        {
            UnitMission unit = AddUnitMission(info);
            if (unit != null)
            {
                unitMissionList.Add(unit);
            }
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private UnitMission AddUnitMission(MissionInfo missionInfo)
    {
        // A failed spawn adds nothing. A spawned object without a UnitMission is still parented to
        // the grid, but it returns null here, so unitMissionList does not hold it.
        GameObject unitObj = PrefabPoolingSingletonComponent.Instance.Spawn(Prefab_Unit, GameObjectLifecycle.Scene);
        if (unitObj != null)
        {
            var missionTable = MissionCSVRepository.Instance.Find(missionInfo.MissionId);
            // The row name is the prefix plus the table's mission id, e.g. Unit_Mission_42 for id
            // 42.
            unitObj.name = "Unit_Mission_" + missionTable.MissionId;
            UnitMission unit = unitObj.GetComponent<UnitMission>();
            if (unit != null)
            {
                unit.Init(scrollView, missionTable, missionInfo);
            }
            GameObjectService.AddChildInstance(grid.gameObject, unitObj);
            return unit;
        }
        return null;
    }
}
