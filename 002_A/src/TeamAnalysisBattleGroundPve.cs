using VALMEBEX.GameLogic.Data;
using UnityEngine;

/// <summary>
/// pve 배틀그라운드
/// </summary>
public class TeamAnalysisBattleGroundPve : TeamAnalysisBattleGroundBase
{
}
