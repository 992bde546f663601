/*
 * Passes one match setting to the best-heroes and battleground panels, using the left team's id
 * when showing my team and the right team's otherwise; either panel may be left unassigned and is
 * then skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

// 비교 팝업 그래프 패널, 헤로스 레이더 + 스테이지별 3개 전장
public class TeamAnalysisBasePanel : MonoBehaviour
{
    [SerializeField]
    private TeamAnalysisBestHeroes AnalysisHeroes; 

    [SerializeField]
    private TeamAnalysisBattleGroundBase AnalysisBattleGround;

    public void Init(MatchSetting setting, bool isMyTeam, List<bool> blindList = null)
    {   
        if (null != AnalysisHeroes)
        {
            AnalysisHeroes.Init(setting.MatchType, isMyTeam ? setting.LeftTeam.TeamId : setting.RightTeam.TeamId, isMyTeam);
        }
        
        if (null != AnalysisBattleGround)
        {
            AnalysisBattleGround.Init(setting, isMyTeam, blindList);
        }
    }
}
