/*
 * Popup panel deriving from PanelBase that adds no members.
 */
using VALMEBEX.GameLogic.Character;
using UnityEngine;

public class SceneTournamentTimeTablePopup : PanelBase
{
}
