using VALMEBEX.GameLogic.Data;
using UnityEngine;

/// <summary>
/// 대회 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundTournament : TeamAnalysisBattleGroundBase
{
}
