using VALMEBEX.GameLogic.Data;
using UnityEngine;

/// <summary>
/// 리그 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundLeague : TeamAnalysisBattleGroundBase
{
}
