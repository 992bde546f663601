/*
 * Popup that shows itself and passes either an opponent's team data or the player's own arena info
 * to its team display.
 */
using UnityEngine;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaOpponentInfo : PanelBase
{
	[SerializeField]	private ArenaTeamInfoUI		TeamUI = null;

	public void Init(A.ArenaOpponentInfo teamInfo)
	{
		Show();

		TeamUI.Init(teamInfo);
	}

	public void InitMine()
	{
		Show();
		TeamUI.RefreshMyArenaInfo();
	}
}
