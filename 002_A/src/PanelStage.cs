/*
 * Stage selection panel for one PvE area. ShowStagePanel accepts an area only if it is an event
 * dungeon or an opened normal or special area. It then shows the panel, loads the chapter
 * background, points ChallengeInfo at the area and rebuilds the stage list. The selected area and
 * stage live on GamePlayer, so they persist between openings. A SelectPvEStageMessage re-runs the
 * refresh with a new stage. While the panel is enabled the book camera is hidden, and the battle
 * button leads to combat setup, a refill offer or a notice.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class PanelStage : PanelBase
{
    [SerializeField]
    private ChallengeInfo ChallengeInfo;
    [SerializeField]
    private UILabel AreaName;
    [SerializeField]
    private UITexture Background;
    [SerializeField]
    private StageClearRewardInfo StageClearInfo;
    [SerializeField]
    private AreaRewardInfo AreaRewardInfo;
    [SerializeField]
    private UIGrid StageUnitGrid;
    [SerializeField]
    private GameObject StageUnitPrefab;

    /// <summary>
    /// A pool of stage entries reused across refreshes. It only grows; entries beyond the current
    /// area's stage count are deactivated.
    /// </summary>
    List<StageUnit> StageUnitList = new List<StageUnit>();

    /// <summary>
    /// Returns true when the message was a stage selection and has been handled.
    /// </summary>
    private bool HandleSelectPvEStageMessage(BaseMessage msg)
    {
        SelectPvEStageMessage selectStageMessage = msg as SelectPvEStageMessage;

        if (selectStageMessage != null)
        {
            OnSelectStage(selectStageMessage.StageId);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both selection properties read and write GamePlayer state, so other code reading those
    /// fields sees the same values.
    /// </summary>
    public int SelectedArea
    {
        set
        {
            GamePlayer.Instance.selectedArea = value;
        }
        get
        {
            return GamePlayer.Instance.selectedArea;
        }
    }

    public int SelectedStage
    {
        set
        {
            GamePlayer.Instance.selectedStage = value;
        }
        get
        {
            return GamePlayer.Instance.selectedStage;
        }
    }

    protected virtual void Awake()
    {
        Background.mainTexture = null;

        // Attached here and detached in OnDestroy, so stage selections are handled for the panel's
        // whole lifetime, not just while it is shown.
        MessagingSystem.Instance.AttachListener(typeof(SelectPvEStageMessage), HandleSelectPvEStageMessage);
    }

    protected virtual void OnDestroy()
    {
        if (Background.mainTexture != null)
        {
            Background.mainTexture = null;
        }

        MessagingSystem.Instance.DetachListener(typeof(SelectPvEStageMessage), HandleSelectPvEStageMessage);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Keeps the explore book camera off while this panel is enabled; OnDisable turns it back
        // on.
        MessagingSystem.Instance.TriggerMessage(new HideExploreBookMessage(true));
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        MessagingSystem.Instance.TriggerMessage(new HideExploreBookMessage(false));
    }

    public void ShowStagePanel(int idArea)
    {
        PVEAreaTable eventOpenedArea = null;
        // Returns without showing anything unless the area is an event dungeon or an opened normal
        // or special area.
        if (!GamePlayer.Instance.EventComponent.TryGetEventDungeon(idArea, false, out eventOpenedArea)
            && !GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(idArea)
            && !GamePlayer.Instance.PVEComponent.IsSpecialAreaOpened(idArea))
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            Show();
        }

        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

        LoadBackgroundTexture(idArea);
        
        if (ChallengeInfo)
        {
            ChallengeInfo.AreaId = idArea;
        }

        // Passes the previous SelectedStage along. If that stage does not belong to this area,
        // RefreshStagePanelInternal picks another one.
        RefreshStagePanel(idArea, SelectedStage);
    }

    /// <summary>
    /// Tries the regular area table first, then event dungeons. If neither has the id, the panel is
    /// left unchanged.
    /// </summary>
    private void RefreshStagePanel(int idArea, int stageId = -1)
    {
        PVEAreaTable table = null;
        if (GameData.PVEAreaRepository.Instance.TryGetValue(idArea, out table))
        {
            RefreshStagePanelInternal(table, stageId);
        }
        else
        {
            GamePlayer.Instance.EventComponent.TryGetEventDungeon(idArea, false, out table);
            if (table != null)
            {
                RefreshStagePanelInternal(table, stageId);
            }
        }
    }

    protected virtual void LoadBackgroundTexture(int areaId)
    {
        // Example: area 1007 gives 1007 % 100 = 7, then (7 - 1) / 5 + 1 = 2, and so loads
        // "chapter_02".
        int chapId = ((areaId % 100 - 1) / 5 + 1);
        var resPath = "Textures/NewGameUI/" + "chapter_" + chapId.ToString("D2");

        if (Background.mainTexture != null)
        {
            // SelectedArea is updated only later in RefreshStagePanelInternal, so this comparison
            // is with the previously shown area, and the texture is kept when it is unchanged.
            if (SelectedArea == areaId)
            {
                return;
            }
            else
            {
                Background.mainTexture = null;
            }
        }

        SetBackgroundTexture(resPath);
    }

    protected void SetBackgroundTexture(string resPath)
    {
        // A null or empty path clears the texture.
        Background.mainTexture = string.IsNullOrEmpty(resPath) ? null : ResourceWrapper.Load(resPath, typeof(Texture)) as Texture;
    }

    private void RefreshStagePanelInternal(PVEAreaTable areaTable, int stageId = -1)
    {
        if (AreaName)
        {
            AreaName.text = (areaTable == null ? string.Empty : areaTable.AreaName);
        }        

        SelectedArea = areaTable.AreaId;

        var list = PVEStageCSVRepository.Instance.GetStageIds(SelectedArea);

        if (!list.Contains(stageId))
        {
            // Picks the first stage with no entry in cStageRecords. If every stage has one, Find
            // returns 0, which is not in the list, so the last stage is chosen. Example: with
            // [101, 102, 103] and a record only for 101, the choice is 102.
            SelectedStage = list.Find((x) => { return !GamePlayer.Instance.PVEComponent.cStageRecords.ContainsKey(x); });

            if (!list.Contains(SelectedStage))
            {
                SelectedStage = list[list.Count - 1];
            }
        }
        else
        {
            SelectedStage = stageId;
        }
        
        // Creates only the shortfall of entries; existing ones are reused.
        if (StageUnitList.Count < list.Count)
        {
            for (int index = 0, count = list.Count - StageUnitList.Count; index < count; index++)
            {
                var go = NGUITools.AddChild(StageUnitGrid.gameObject, StageUnitPrefab);
                var stageUnit = go.GetComponent<StageUnit>();
                if (stageUnit != null)
                {
                    go.name = "Stage_" + list[index];
                    StageUnitList.Add(stageUnit);
                }
            }
        }

        // stageCnt advances only for stages found in the stage table, so the shown entries stay
        // packed at the front of the pool.
        int stageCnt = 0;
        for (int index = 0; index < list.Count; index++)
        {
            var stageId2 = list[index];
            StageUnit stageUnit = StageUnitList[stageCnt];
            stageUnit.gameObject.SetActive(true);

            PVEStageTable stageTable = null;
            if (!PVEStageCSVRepository.Instance.TryGetValue(stageId2, out stageTable))
            {
                continue;
            }

            // The third argument is true for stage ids divisible by 10, such as 110.
            stageUnit.SetStage(stageId2, (stageId2 == SelectedStage), (stageId2 % 10 == 0));
            stageCnt++;
        }

        // Hides entries left over from an area that had more stages.
        for (int index = stageCnt; index < StageUnitList.Count; index++)
        {
            StageUnitList[index].gameObject.SetActive(false);
        }

        if (StageUnitGrid)
        {
            StageUnitGrid.Reposition();
        }

        PVEStageTable pveStageTable = PVEStageCSVRepository.Instance.Find(SelectedStage);
        if (pveStageTable != null)
        {
            if (StageClearInfo != null)
            {
                // Drop mode is on when any special-reward event for this area is currently
                // running.
                bool bSetDropMode = false;
                List<int> specialEvents;
                if (GamePlayer.Instance.EventComponent.IsSpecialRewardsDrops(SelectedArea, out specialEvents))
                {
                    for (int idx = 0; idx < specialEvents.Count; ++idx)
                    {
                        if (GamePlayer.Instance.EventComponent.IsEventOnNow(specialEvents[idx]))
                        {
                            bSetDropMode = true;
                            break;
                        }
                    }
                }
                StageClearInfo.SetStageClearReward(pveStageTable, bSetDropMode);
            }

        }

        if (AreaRewardInfo)
        {
            AreaRewardInfo.SetAreaRewardInfo(areaTable);
        }
    }

    public void OnSelectStage(int stageId)
    {
        // Keeps the current area and changes only the selected stage.
        RefreshStagePanel(SelectedArea, stageId);
    }

    public void OnPVEAreaReward(NetworkHandlerPVEAreaReward.Data data)
    {
       if(AreaRewardInfo)
       {
           AreaRewardInfo.OnReceiveAreaReward(data);
       }  
    }

    public void OnButtonCompareBattlepower()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

        // An opened stage with plays left opens combat setup; an opened stage with no plays left
        // offers a refill; an unopened stage shows confirm text 10200 with no actions.
        if (GamePlayer.Instance.PVEComponent.IsStageOpened(SelectedStage))
        {
            if (GamePlayer.Instance.PVEComponent.DoesStagePlayCountRemain(SelectedStage))
            {
                Hide();

                SceneManager.Instance.ShowPopup<CombatSetup_Explore>(PopupType.TeamCompareExplore, (popup) =>
                {
                    popup.Init(SelectedStage);
                    popup.Show();

                    // When RepeatCount is above zero, the popup is switched to auto mode right
                    // after it is shown.
                    if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
                    {
                        popup.SetAuto();
                    }
                }, false);
            }
            else
            {
                SceneManager.Instance.ShowRefillExploreCountPopup(SelectedStage);
            }
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10200, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
        }
    }
}
