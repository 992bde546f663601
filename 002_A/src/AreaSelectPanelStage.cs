/*
 * Explore area selection panel: it fills a scrolling grid with one AreaSelectUnit per area,
 * remembers the last area picked and opens the stage panel for the chosen area. Unit clicks arrive
 * as AreaSelectUnitClickedMessage through the messaging system; the panel subscribes in Awake and
 * unsubscribes in OnDestroy. InitAreaList selects the stored last area, or the first area when the
 * stored one is absent, and scrolls it into view. A click selects an area without scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

/// <summary>
/// Carries the id of the clicked area from AreaSelectUnit to the panel.
/// </summary>
public class AreaSelectUnitClickedMessage : BaseMessage
{
    public int AreaId;

    public AreaSelectUnitClickedMessage(int areaId)
    {
        AreaId = areaId;
    }
}

public class AreaSelectPanelStage : PanelStage
{
    [SerializeField]
    private UIScrollView AreaSelectScrollView;

    [SerializeField]
    private UIGrid AreaSelectGrid;

    [SerializeField]
    private GameObject AreaSelectUnitPrefab;

    private List<AreaSelectUnit> AreaSelectUnits = new List<AreaSelectUnit>();

    #region Initialize & Destroy

    protected override void Awake()
    {
        base.Awake();

        MessagingSystem.Instance.AttachListener(typeof(AreaSelectUnitClickedMessage), HandleAreaSelectUnitClickedMessage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(AreaSelectUnitClickedMessage), HandleAreaSelectUnitClickedMessage);
        }
    }

    bool HandleAreaSelectUnitClickedMessage(BaseMessage msg)
    {
        var areaSelected = msg as AreaSelectUnitClickedMessage;
        if (areaSelected != null)
        {
            SelectArea(areaSelected.AreaId, false);
            return true;
        }

        return false;
    }

    #endregion

    public void InitAreaList(List<PVEAreaTable> areaList)
    {
        // Units are pooled: only the shortfall is created, and surplus units are hidden after the
        // loop.
        if (AreaSelectUnits.Count < areaList.Count)
        {
            int i = areaList.Count - AreaSelectUnits.Count;
            for (int a = 0; a < i; a++)
            {
                GameObject obj = NGUITools.AddChild(AreaSelectGrid.gameObject, AreaSelectUnitPrefab);
                AreaSelectUnit areaSelectedUnit = obj.GetComponent<AreaSelectUnit>();
                AreaSelectUnits.Add(areaSelectedUnit);
            }
        }

        int lastExploreAreaId = 0;

        int index = 0;
        foreach (PVEAreaTable pveAreaTable in areaList)
        {
            // Only the unit matching the stored last area id is marked selected while the list is
            // filled.
            if (pveAreaTable.AreaId == GameDataUtility.GetLastExploreStageAreaId())
            {
                lastExploreAreaId = pveAreaTable.AreaId;
            }

            AreaSelectUnit areaSelectedUnit = AreaSelectUnits[index];

            areaSelectedUnit.gameObject.SetActive(true);
            areaSelectedUnit.Init(pveAreaTable, lastExploreAreaId == pveAreaTable.AreaId);

            index++;
        }

        // With no stored match the first area is selected; an empty list selects nothing.
        if (lastExploreAreaId == 0 && areaList.Count > 0)
        {
            lastExploreAreaId = areaList[0].AreaId;
        }

        for (int i = index; i < AreaSelectUnits.Count; i++)
        {
            AreaSelectUnits[i].gameObject.SetActive(false);
        }

        if (lastExploreAreaId > 0)
        {
            SelectArea(lastExploreAreaId, true);
        }
    }

    private void SelectArea(int areaId, bool moveScrollView)
    {
        ShowStagePanel(areaId);
        GameDataUtility.StoreLastExploreStageAreaId(areaId);

        // Falls back to the first unit when no active unit matches; if several match, the last
        // active one becomes the scroll target.
        Transform scrollViewTopItem = AreaSelectUnits[0].transform;
        foreach (AreaSelectUnit areaUnit in AreaSelectUnits)
        {
            if (areaUnit.gameObject.activeInHierarchy && areaUnit.SetSelected(areaId))
                scrollViewTopItem = areaUnit.transform;
        }

        if (moveScrollView)
        {
            // Reposition and ResetPosition run first so item positions and the clip offset are
            // current before anything is measured.
            AreaSelectGrid.Reposition();
            AreaSelectScrollView.ResetPosition();

            // The visible band is the view height centred on the scroll view's y plus the clip
            // offset: a view 600 high centred at 0 covers -300 to 300.
            float viewFieldHalfHeight = AreaSelectScrollView.panel.GetViewSize().y / 2f;
            float viewFieldCenterY = AreaSelectScrollView.transform.localPosition.y + AreaSelectScrollView.panel.clipOffset.y;

            // Adds the item's local position to its parent's and grandparent's to get its y in the
            // scroll view's space, which relies on the grid sitting two levels below that space.
            Vector3 itemPosScrolled = scrollViewTopItem.localPosition + scrollViewTopItem.parent.localPosition + scrollViewTopItem.parent.parent.localPosition;

            // Scrolls only when the item lies outside the band; a visible item leaves the panel
            // where it is.
            if (itemPosScrolled.y < viewFieldCenterY - viewFieldHalfHeight
             || itemPosScrolled.y > viewFieldCenterY + viewFieldHalfHeight)
            {
                float moveMarginY = 0f;

                // The margin sets where the item lands after the spring: with a half height of
                // 300, an item below the band gets +300 and one above gets -(300 - 120) = -180.
                if (itemPosScrolled.y < viewFieldCenterY - viewFieldHalfHeight)
                {
                    moveMarginY = viewFieldHalfHeight;
                }
                else if (itemPosScrolled.y > viewFieldCenterY + viewFieldHalfHeight)
                {
                    moveMarginY = -(viewFieldHalfHeight - 120);
                }

                UIPanel panel = AreaSelectScrollView.panel;
                Transform cachedTransform = panel.cachedTransform;


                // The offset is the item's position relative to the world origin, both taken in
                // panel space, with x and z zeroed so the panel scrolls only vertically.
                Vector3 transitionP1 = cachedTransform.InverseTransformPoint(scrollViewTopItem.position);
                Vector3 c = cachedTransform.InverseTransformPoint(Vector3.zero);
                Vector3 transition = transitionP1 - c;
                transition.x = 0;
                transition.y += moveMarginY;
                transition.z = 0;


                // SpringPanel animates the panel toward the shifted local position with strength
                // 10.
                SpringPanel.Begin(panel.cachedGameObject, cachedTransform.localPosition - transition, 10.0f);
            }
        }
    }

    protected override void LoadBackgroundTexture(int areaId)
    {
        // Integer Random.Range excludes the upper bound, so the chapter number is 1 to 5, and D2
        // pads it to 01 through 05.
        int randNum = Random.Range(1, 6);
        string sceneBgPath = ("Textures/NewGameUI/chapter_" + randNum.ToString("D2"));

        // Selecting the area that is already selected keeps the current background, though the
        // random draw has already happened.
        if (SelectedArea == areaId)
            return;

        SetBackgroundTexture(string.Empty);
        SetBackgroundTexture(sceneBgPath);
    }
}
