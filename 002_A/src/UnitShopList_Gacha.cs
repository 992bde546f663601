/*
 * Shows or hides gacha-specific decorations in a shop row, depending on the draw count and the
 * currency.
 */
using UnityEngine;

using Assets.GameClient.Script.Base;





public class UnitShopList_Gacha : MonoBehaviour
{
    [SerializeField] private GameObject MultiBalloon = null;
    [SerializeField] private GameObject ResultsGrades = null;

    

    /// <summary>
    /// The multi-draw balloon needs cash and more than one draw; the grade display needs cash only.
    /// For example, a 10-draw gold gacha hides both.
    /// </summary>
    public void Show(GachaPriceTable table)
    {
        gameObject.SetActive(true);

        // 뽑기 횟수
        SetBalloon((table.GachaNumber > 1) && (table.PriceCurrencyType == CurrencyType.CURRENCY_CASH));

        // 레어도 게시
        SetGrades(table.PriceCurrencyType == CurrencyType.CURRENCY_CASH);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SetBalloon(bool show)
    {
        MultiBalloon.SetActive(show);
    }

    private void SetGrades(bool show)
    {
        ResultsGrades.SetActive(show);
    }
}
