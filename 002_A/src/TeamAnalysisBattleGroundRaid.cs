using VALMEBEX.GameLogic.Data;
using UnityEngine;

/// <summary>
/// 레이드 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundRaid : TeamAnalysisBattleGroundBase
{
}
