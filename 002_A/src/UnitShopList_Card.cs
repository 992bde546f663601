/*
 * Shows a strategy card preview and its description inside a shop row. The card widget is created
 * from a prefab on first use, if none is assigned, and reused after that.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class UnitShopList_Card : MonoBehaviour
{
    [SerializeField] private GameObject PrefabParent = null;

    [SerializeField] private TeamCompareCardListUnit CardUI = null;
    [SerializeField] private UILabel Desc = null;

    [SerializeField] private string CardPrefPath = "Prefab/UI/Scene/SceneCommon/StrategyCardForSettingNew";



    public void Show(CardData cardData, StrategyCardInfoCSV csv)
    {
        if (CardUI == null)
        {
            // The instantiated card has its event trigger and collider disabled so it does not
            // react to taps inside the row.
            GameObject prefab = ResourceWrapper.Load<GameObject>(CardPrefPath);
            GameObject targetObj = NGUITools.AddChild(PrefabParent, prefab);
            CardUI = targetObj.GetComponent<TeamCompareCardListUnit>();


            // 클릭 방지
            CardUI.GetComponent<UIEventTrigger>().enabled = false;
            CardUI.GetComponent<Collider>().enabled = false;
        }

        // A null select list is cast to choose the Init overload, and the card is always drawn
        // unlocked.
        CardUI.Init(cardData, csv, (StrategyCardSelectList)null);
        CardUI.SetLocked(false);

        Desc.text = csv.Desc;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
