/*
 * Popup that lists gacha ratio rows and chooses between a normal header and a today-legend header.
 * Show first checks whether any gacha of the given kind is on today-legend. It then fills one
 * UnitGachaRatio row per record in the ratio repository, passing that flag to every row. Last, it
 * toggles the two header blocks and sets their texts. CreateList rebuilds all rows from scratch
 * whenever the row count no longer matches the record count.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Data;
using UnityEngine;

public class GachaRatioPopup : PanelBase
{
    [SerializeField]
    private string RatioUnitPrefabPath = "Prefab/UI/Scene/SceneShop/Gacha/UnitGachaRatio";

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private GameObject NormalDisplay;
    [SerializeField]
    private UILabel NormalInfo;
    [SerializeField]
    private GameObject TodayLegendDispay;
    [SerializeField]
    private UILabel TodayLegendInfoUp;
    [SerializeField]
    private UILabel TodayLegendInfoDown;

    private List<UnitGachaRatio> RatioList = new List<UnitGachaRatio>();

    private bool IsOnTodayLegend = false;

    public void Show(string kind)
    {
        Show();

        // CheckTodayLegend must run before RefreshList, because each row is initialised with
        // IsOnTodayLegend.
        CheckTodayLegend(kind);
        RefreshList();

        NormalDisplay.SetActive(false == IsOnTodayLegend);
        NormalInfo.text = GameData.UITextRepository.Instance.GetText(22210);
        TodayLegendDispay.SetActive(IsOnTodayLegend);
        TodayLegendInfoUp.text = GameData.UITextRepository.Instance.GetText(22211);
        TodayLegendInfoDown.text = GameData.UITextRepository.Instance.GetText(22212);
    }

    private void CheckTodayLegend(string kind)
    {
        var gachaList = GachaPriceSQLiteRepository.Instance.GetSelectedKind(kind);
        // Stops at the first gacha of the kind that is on today-legend; a kind with no entries
        // leaves the flag false.
        foreach (var element in gachaList)
        {
            if (GamePlayer.Instance.EventComponent.IsGachaOnTodayLegendary(element.GachaId))
            {
                IsOnTodayLegend = true;
                return;
            }
        }
        IsOnTodayLegend = false;
    }

    private void RefreshList()
    {
        // Lists every record in the ratio repository, whatever kind was passed to Show.
        var ratioList = Assets.GameClient.Script.Data.GachaRatioSQLiteRepository.Instance.Ids.Select(Assets.GameClient.Script.Data.GachaRatioSQLiteRepository.Instance.Find);

        int count = ratioList.Count();
        // Rebuild when either the grid children or the pooled rows differ from the record count.
        if (count != Grid.transform.childCount || count != RatioList.Count)
        {
            CreateList(count);
        }

        // If CreateList could not load the prefab, the pool stays short and the rows are left
        // unfilled.
        if (count != RatioList.Count)
        {
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            RatioList[i].Init(ratioList.ElementAt(i), IsOnTodayLegend);
        }
        Grid.Reposition();
    }

    private void CreateList(int count)
    {
        NGUIService.DestroyAllChildUI(Grid.transform);
        RatioList.Clear();

        GameObject prefab = ResourceWrapper.Load<GameObject>(RatioUnitPrefabPath);
        if(prefab == null)
        {
            return;
        }

        for(int i = 0; i < count; ++i)
        {
            GameObject childUI = NGUITools.AddChild(Grid.gameObject, prefab);
            RatioList.Add(childUI.GetComponent<UnitGachaRatio>());
        }
    }
}
