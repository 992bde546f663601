/*
 * Shows the cards used within one time bucket for a single side: that side's grid is activated and
 * filled child by child, the other grid is hidden, and the matching timeline marker is turned on
 * while the other is turned off. The static InitUsedCardTimeLine finds this component on a spawned
 * object, applies it and hands back the transform for positioning.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CombatAnalysis_UsedCardTimeLine : MonoBehaviour {

    [SerializeField]
    private UIGrid LeftTeamGrid;
    [SerializeField]
    private UIGrid RightTeamGrid;
    [SerializeField]
    private GameObject LeftTeamCardTimeLine;
    [SerializeField]
    private GameObject RightTeamCardTimeLine;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public static Transform InitUsedCardTimeLine(GameObject go, List<int> usedCards, bool isLeft)
    {
        if(go == null)
        {
            return null;
        }
        var tl = go.GetComponent<CombatAnalysis_UsedCardTimeLine>();
        if(tl)
        {
            tl.SetUsedCardTimeLine(usedCards,isLeft);
            return go.transform;
        }
        // A null return means the object had no such component, so callers must handle it.
        return null;
    }
    public void SetUsedCardTimeLine(List<int> usedCards, bool isLeft)
    {
        SetGrids(usedCards, isLeft);
        SetTimeLine(isLeft);
    }
    private void SetGrids(List<int> usedCards, bool isLeft)
    {

        var mineGrid = isLeft ? LeftTeamGrid : RightTeamGrid;
        if(mineGrid)
        {
            mineGrid.gameObject.SetActive(true);
            //set the grid elements
            for(int count =0; count< mineGrid.transform.childCount; count++)
            {
                var child = mineGrid.transform.GetChild(count);
                // Children are matched to cards by index: with 5 children and 2 cards, children 0
                // and 1 show cards and 2 to 4 are hidden; cards past the child count are not
                // shown.
                if(count < usedCards.Count)
                {
                    child.gameObject.SetActive(true);
                    CombatAnalysis_UsedCard.InitUsedCard(child.gameObject, usedCards[count], isLeft);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            // Re-lays out the grid after children were switched on or off.
            mineGrid.Reposition();
        }

        var opponentGrid = !isLeft ? LeftTeamGrid : RightTeamGrid;
        if(opponentGrid)
        {
            opponentGrid.gameObject.SetActive(false);
        }
    }

    private void SetTimeLine(bool isLeft)
    {
        if(LeftTeamCardTimeLine)
        {
            LeftTeamCardTimeLine.SetActive(isLeft);
        }
        if(RightTeamCardTimeLine)
        {
            RightTeamCardTimeLine.SetActive(!isLeft);
        }
    }
}
