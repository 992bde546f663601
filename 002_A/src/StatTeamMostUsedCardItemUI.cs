/*
 * Shows one most-used strategy card row. The card widget is instantiated under CardPosition on the
 * first Init and reused on later calls. The count and percent labels are then filled, and the unit
 * label is aligned beside the count.
 */
using UnityEngine;


public class StatTeamMostUsedCardItemUI : MonoBehaviour
{
    [SerializeField] GameObject CardPosition;
    [SerializeField] GameObject CardPrefab;

    [SerializeField] UILabel Count;
    [SerializeField] UILabel UnitText;

    [SerializeField] UILabel Rate;

    private TeamCompareCardListUnit cardUI;


    public void Init(int cardId, int count, int ratio)
    {
        if (cardUI == null)
        {
            GameObject newObj = NGUITools.AddChild(CardPosition, CardPrefab);
            cardUI = newObj.GetComponent<TeamCompareCardListUnit>();
        }

        cardUI.Init(cardId, null);

        Count.text = count.ToString();
        NGUIService.AlignObjectsPositionWidth(0f, 0f, Count, UnitText);

        Rate.text = string.Format("{0}%", ratio);
    }
}
