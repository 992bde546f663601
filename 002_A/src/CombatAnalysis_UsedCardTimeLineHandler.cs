/*
 * Places used-card markers along the time/HP graph for both teams. Old markers are cleared, each
 * team's used cards are grouped into time buckets with one timeline object spawned per bucket, and
 * a coroutine later moves each object to the x position of the graph node whose index equals that
 * bucket. The player's team always gets the left-side styling and the "mine" series, and the
 * opponent gets the right side and the "enemy" series, whichever side isLeftMine names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatAnalysis_UsedCardTimeLineHandler : MonoBehaviour {

    [SerializeField]
    WMG_Axis_Graph TimeHPGraph;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void SetUsedCardTimeLines(Battle.MatchResult summary, int frameModifyingConstant, bool isLeftMine)
    {
        // Each call adds new children under this object, so earlier ones are removed first.
        NGUIService.DestroyAllChildUI(this.transform);
        var myTeamSummary = isLeftMine ? summary.LeftTeam : summary.RightTeam;
        CreateTeamLines(myTeamSummary, summary.FramePerSecond * frameModifyingConstant, true);
        var oppTeamSummary = !isLeftMine ? summary.LeftTeam : summary.RightTeam;
        CreateTeamLines(oppTeamSummary, summary.FramePerSecond * frameModifyingConstant, false);
    }
    private void CreateTeamLines(Battle.TeamBattleStats teamSummary, int modifiedFramePerSecond, bool isLeftTeam)
    {
        var cardTimePrefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCombatAnalysis/CombatAnalysis_UsedCardTimeLine");
        //we need to organize the cards to be contained in all the frames starting from each second up to modified frame per second
        var mapSecsToFrame = new Dictionary<int, List<int>>();
        foreach (var kvPair in teamSummary.StrategyCardUsed)
        {
            // Rounds the frame up to the next whole bucket: with 30 frames per second and a
            // constant of 2 (60), frame 130 maps to 3, frame 120 to 2 and frame 0 to 0. The
            // divisor must not be zero.
            var mappedSec = kvPair.Key / modifiedFramePerSecond;
            if (kvPair.Key % modifiedFramePerSecond != 0)
                mappedSec += 1;
            if (mapSecsToFrame.ContainsKey(mappedSec))
            {
                mapSecsToFrame[mappedSec].Add(kvPair.Value);
            }
            else
            {
                mapSecsToFrame.Add(mappedSec, new List<int>());
                mapSecsToFrame[mappedSec].Add(kvPair.Value) ;
            }
        }


        foreach(var kvPair in mapSecsToFrame)
        {
            //initialize the cards

            var timeLineTr = CombatAnalysis_UsedCardTimeLine.InitUsedCardTimeLine(NGUITools.AddChild(this.gameObject, cardTimePrefab), kvPair.Value, isLeftTeam);
            StartCoroutine(TranslateCardLine(timeLineTr, isLeftTeam, kvPair.Key));
        }
    }


    IEnumerator TranslateCardLine(Transform trCardLine, bool isLeftTeam, int usedFrame)
    {
        // The move is deferred until after the current frame ends and the next fixed-update step
        // has run.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        //lets move the cards to their appropriate time frame
        if (TimeHPGraph != null && trCardLine!=null)
        {
            var seriesParent = TimeHPGraph.seriesParent.transform.FindChild(isLeftTeam ? "mine/nodeParent" : "enemy/nodeParent");
            if(seriesParent != null && seriesParent.childCount > usedFrame)
            {
                var endFrame = seriesParent.GetChild(usedFrame);
                // Only x is taken from the node, and y and z are reset to zero; when the series
                // has no node at that index, the line stays where it was spawned.
                trCardLine.localPosition = new Vector3(endFrame.localPosition.x, 0, 0);
            }
        }
        yield return null;
    }

}
