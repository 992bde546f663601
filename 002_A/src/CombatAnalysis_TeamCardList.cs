/*
 * Fills a fixed row of card slots from a team's battle stats: used cards take the first slots in
 * enumeration order, unused cards follow, and leftover slots are hidden. SetCard reuses a slot's
 * existing first child or instantiates the card prefab under it, then initializes its
 * StrategyCardUI.
 */
using UnityEngine;

public class CombatAnalysis_TeamCardList : MonoBehaviour
{
    [SerializeField]
    private GameObject[] CardListParent;
    public void SetTeamCardList(Battle.TeamBattleStats teamSummary)
    {
        if (CardListParent == null)
            return;
        if (CardListParent.Length < 1)
            return;
        var cardPrefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommon/StrategyCardBigNew");
        if (cardPrefab == null)
            return;
        //order the cards according to usage
        for (int count = 0; count < CardListParent.Length; count++)
        {
            if (CardListParent[count] != null)
                CardListParent[count].SetActive(false);
        }
        // One index is shared across both loops, so unused cards start right after the last used
        // one; for example 3 used and 2 unused cards fill slots 0 to 4.
        var slotCounter = 0;
        // Only the dictionary values (card ids) are used here; the keys play no part.
        foreach (var usedKv in teamSummary.StrategyCardUsed)
        {
            SetCard(slotCounter, usedKv.Value, true, cardPrefab);
            slotCounter++;
        }
        foreach (var notUsedCard in teamSummary.StrategyCardNotUsed)
        {
            SetCard(slotCounter, notUsedCard, false, cardPrefab);
            slotCounter++;
        }
        for (int count = slotCounter; count < CardListParent.Length; count++)
        {
            if (CardListParent[count] != null)
                CardListParent[count].SetActive(false);
        }

    }

    private void SetCard(int counter, int cardId, bool isUsed, GameObject strategyCardPrefab)
    {
        // Cards beyond the slot count are dropped without error.
        if (counter >= CardListParent.Length)
            return;
        if (CardListParent[counter] == null)
            return;
        CardListParent[counter].SetActive(true);
        var child = CardListParent[counter].transform.childCount > 0 ? CardListParent[counter].transform.GetChild(0) : null;
        GameObject cardGo = null;
        if (child != null)
            cardGo = child.gameObject;
        else
            cardGo = NGUITools.AddChild(CardListParent[counter], strategyCardPrefab);
        var card = cardGo.GetComponent<StrategyCardUI>();
        if (card != null)
        {
            card.Init(cardId, false, false, !isUsed, int.MinValue);
        }
    }
}
