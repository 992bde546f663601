/*
 * Handles a hero thumb dropped on a team surface in team management. The surface's name, or its
 * parent's name, must start with "PVE" or "League" and match the current mode; otherwise nothing
 * changes. Dropping a team hero on another team hero swaps their positions. Dropping it on an
 * empty slot moves it there, using the last character of the slot name as a one-based position.
 * After either change it plays a sound, sends the full line-up and shows the loading overlay.
 */
using VALMEBEX.GameLogic.Data;
using System;
using UnityEngine;

public class TeamManageDragDropHandler : HeroThumbDragDropHandler
{
	public override bool ChangeTeamhero(GameObject surface)
	{
		if (surface == null)
		{
			return false;
		}
		MatchTypes matchTypes = MatchTypes.None;
		if (surface.name.StartsWith("PVE") || surface.transform.parent.gameObject.name.StartsWith("PVE"))
		{
			matchTypes = MatchTypes.PvE;
		}
		else if (surface.name.StartsWith("League") || surface.transform.parent.gameObject.name.StartsWith("League"))
		{
			matchTypes = MatchTypes.League;
		}
		else
		{
			return false;
		}
		if (matchTypes != currentMode.Value)
		{
			return false;
		}
		int draggingHeroIndex = -1;
		if (HeroThumb.DraggingHero != null)
		{
			draggingHeroIndex = HeroThumb.DraggingHero.heroIndex;
		}
		int surfaceHeroIndex = -1;
		HeroThumb component = surface.GetComponent<HeroThumb>();
		if (component != null)
		{
			surfaceHeroIndex = component.heroIndex;
		}
		// A hero dropped on itself changes nothing, and neither does a drop where neither side has
		// a hero (both -1).
		if (draggingHeroIndex == surfaceHeroIndex)
		{
			return false;
		}
		// Both heroes must already be in the team; if either position is -1, control falls through
		// to the final return true with no change.
		if (draggingHeroIndex != -1 && surfaceHeroIndex != -1)
		{
			int playerTeamHeroPosition = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, draggingHeroIndex);
			int playerTeamHeroPosition2 = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, surfaceHeroIndex);
			if (playerTeamHeroPosition != -1 && playerTeamHeroPosition2 != -1)
			{
				GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMode.Value, playerTeamHeroPosition, playerTeamHeroPosition2);
				SoundEffectManager.Instance.PlayClip("sfx_equip");
				SendManager.SendTeamUpdate(currentMode.Value, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMode.Value));
				SceneManager.Instance.ShowNetLoading(true, true);
				return true;
			}
		}
		else if (draggingHeroIndex != -1 && surfaceHeroIndex == -1)
		{
			int playerTeamHeroPosition3 = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, draggingHeroIndex);
			// The slot's name must end in a digit counted from 1: a name ending in "3" gives
			// position 2. A non-digit ending is logged and leaves -1.
			string text = surface.name.Substring(surface.name.Length - 1);
			int slotPosition = -1;
			try
			{
				slotPosition = Convert.ToInt32(text) - 1;
			}
			catch
			{
				DebugTools.Log(surface.name);
			}
			GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMode.Value, playerTeamHeroPosition3, slotPosition);
			SoundEffectManager.Instance.PlayClip("sfx_equip");
			SendManager.SendTeamUpdate(currentMode.Value, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMode.Value));
			SceneManager.Instance.ShowNetLoading(true, true);
			return true;
		}
		// Also reached when the dragged side has no hero but the surface does: it reports true
		// without changing the team.
		return true;
	}

	public void CloseHeroList()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup");
		((Component)this).gameObject.SetActive(value: false);
	}
}
