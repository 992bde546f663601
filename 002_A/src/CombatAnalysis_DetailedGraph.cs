/*
 * Shows and hides a detailed combat-analysis popup by handing one match result to up to four child
 * widgets: an HP-over-time graph, a used-card timeline and two team card lists. Each serialized
 * child is optional, and any left unassigned is skipped, so the popup still opens with partial
 * content.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatAnalysis_DetailedGraph : MonoBehaviour {

    [SerializeField] CombatAnalysis_Graph	TimeHPGraph_Big = null;
    [SerializeField] CombatAnalysis_TeamCardList LeftTeamCardList = null;
    [SerializeField] CombatAnalysis_TeamCardList RightTeamCardList = null;
    [SerializeField] CombatAnalysis_UsedCardTimeLineHandler CardTimeLineHandler = null;

    void Start () {
		
	}
	
	void Update () {
	
	}
	
	void OnEnable ()
	{
	}
	
    // Call When PopUp Appears
    public void ShowDetailedGraph( Battle.MatchResult summary, List<Vector2> leftTeamHP, List<Vector2> rightTeamHP, int frameModifyingConstant, int totalModifiedFrameToDisplay, bool IsLeftMine ) 
	{
		base.gameObject.SetActive(true);
		if (TimeHPGraph_Big) 
		{
			TimeHPGraph_Big.SetTimeHPGraph( summary, leftTeamHP, rightTeamHP, frameModifyingConstant, totalModifiedFrameToDisplay, IsLeftMine);
		}
        if (CardTimeLineHandler)
        {
            CardTimeLineHandler.SetUsedCardTimeLines ( summary, frameModifyingConstant, IsLeftMine );
        }

        if (LeftTeamCardList)
        {
            // The left list always shows the player's own team: when IsLeftMine is false, the
            // summary's right team goes here and its left team goes to the right list.
            LeftTeamCardList.SetTeamCardList(IsLeftMine ? summary.LeftTeam : summary.RightTeam);
        }
        if (RightTeamCardList)
        {
            RightTeamCardList.SetTeamCardList(!IsLeftMine ? summary.LeftTeam : summary.RightTeam);
        }
	}

    public void HideDetailedGraph()
	{
        SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);
        base.gameObject.SetActive(false);
    }
}
