/*
 * A single entry in the area selection grid. Init shows the area's name, thumbnail, first event
 * text and remaining time, then keeps the time label current with a coroutine that ticks once a
 * second while the label is active. Hero areas use a two-part name and a hero thumbnail path;
 * other areas use a single name. A click broadcasts AreaSelectUnitClickedMessage, and the panel
 * calls SetSelected on every unit to move the highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class AreaSelectUnit : MonoBehaviour
{
    [SerializeField]
    private GameObject Selected;

    [SerializeField]
    private UITexture AreaImage;

    [SerializeField]
    private UILabel EventText;

    [SerializeField]
    private UILabel HeroStagePrefix;   // Hero Stage 아니면 사용하지 않음.

    [SerializeField]
    private UILabel HeroStageAreaName; // Hero Stage 아니면 사용하지 않음.

    [SerializeField]
    private UILabel AreaName;

    [SerializeField]
    private UILabel TimeLeft;

    private int areaId = 0;

    PVEAreaTable table;
    public void Init(PVEAreaTable areaTable, bool isSelected)
    {
        areaId = areaTable.AreaId;
        table = areaTable;

        Selected.SetActive(isSelected);

        bool bSPType = areaTable.areaType == AreaType.Hero;
        HeroStagePrefix.gameObject.SetActive(bSPType);
        HeroStageAreaName.gameObject.SetActive(bSPType);

        AreaName.gameObject.SetActive(!bSPType);

        string areaSelectUnitImageName = string.Empty;
        if (bSPType)
        {
            // Splits on the literal two characters backslash and n, not on a line break.
            string[] splitString = {"\\n"};
            string[] stageAreaName = areaTable.AreaName.Split(splitString, System.StringSplitOptions.None);

            // Any part count other than two puts only the first part in the area-name label and
            // blanks the prefix.
            if (stageAreaName.Length != 2)
            {
                HeroStagePrefix.text = string.Empty;
                HeroStageAreaName.text = stageAreaName[0];
                NGUIService.AlignObjectsPositionHeight(8, 0, HeroStageAreaName);
            }
            else
            {
                HeroStagePrefix.text = stageAreaName[0];
                HeroStageAreaName.text = stageAreaName[1];
                NGUIService.AlignObjectsPositionHeight(8, 5, HeroStagePrefix, HeroStageAreaName);
            }
            
            areaSelectUnitImageName = "Textures/HeroUI/" + areaTable.Icon + "/SPEx_thumb";
        }
        else
        {
            AreaName.text = areaTable.AreaName;
            
            areaSelectUnitImageName = "Textures/SceneExploreSpecial/" + areaTable.Icon;
        }
        // Both branches above set a non-empty path, so a texture is always loaded here.
        AreaImage.mainTexture = string.IsNullOrEmpty(areaSelectUnitImageName) ? null : ResourceWrapper.Load(areaSelectUnitImageName) as Texture;

        List<KeyValuePair<int, ExploreAreaEvent>> eventList = new List<KeyValuePair<int, ExploreAreaEvent>>();
        eventList.AddRange(GamePlayer.Instance.EventComponent.GetEventOnArea(areaId));

        // Only the first event on the area supplies the text; with no events, the label is hidden.
        EventText.gameObject.SetActive(eventList.Count > 0);
        if (eventList.Count > 0)
        {
            EventText.text = eventList[0].Value.UIText1;
        }

        string sLeftTime = GamePlayer.Instance.PVEComponent.GetSpecialAreaTimeString(true, areaTable, GamePlayer.Instance.EventComponent.TryGetEventByAreaId(areaId));
        // An empty time string hides the label, which also keeps the coroutine's loop from
        // running.
        TimeLeft.gameObject.SetActive(!string.IsNullOrEmpty(sLeftTime));
        TimeLeft.text = sLeftTime;

        // Each call to Init starts a new instance of this coroutine.
        StartCoroutine("UpdateLeftTime");
    }

    IEnumerator UpdateLeftTime()
    {
        // The active check runs before each one-second wait, so the text is still refreshed once
        // after the label is hidden during a wait.
        while (TimeLeft.gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(1.0f);

            TimeLeft.text = GamePlayer.Instance.PVEComponent.GetSpecialAreaTimeString(true, table, GamePlayer.Instance.EventComponent.TryGetEventByAreaId(areaId));
        }
    }

    public void OnClicked()
    {
        MessagingSystem.Instance.TriggerMessage(new AreaSelectUnitClickedMessage(areaId));
    }

    public bool SetSelected(int selectedAreaId)
    {
        // Returns whether this unit holds the selected area, so the panel can pick its scroll
        // target.
        bool isSelected = areaId == selectedAreaId;
        Selected.SetActive(isSelected);
        return isSelected;
    }
}
