/*
 * Turns a hero-thumb drop onto a surface into a swap of two team slots for the mode held in
 * currentMode. HeroThumbDragDropItem sets that mode when a drag starts and calls ChangeTeamhero
 * when it is released. On a valid swap the method plays a sound, sends the new hero index list,
 * shows a network loading indicator and returns true. Otherwise it shows a confirm popup and
 * returns false.
 */
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroThumbDragDropHandler : MonoBehaviour
{
	/// <summary>
	/// Shared by every handler and item, and read with .Value below, so a drag must have set it
	/// before any drop reaches a swap.
	/// </summary>
	public  static MatchTypes?	 currentMode;
	public GameObject	 DragPanel;


	public virtual bool ChangeTeamhero(GameObject surface)
	{
		if(surface == null)
		{
			SceneManager.Instance.ShowConfirmPopup(10312, string.Empty, string.Empty,null,null,Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE);
			return false;
		}

		int src = HeroThumb.DraggingHero != null ? HeroThumb.DraggingHero.heroIndex : -1;
		int dst = -1;
		HeroThumbDragDropItem comp = surface.GetComponent<HeroThumbDragDropItem>();
		if(comp != null)
			dst = comp.HeroIndex;

		// Equal indices return false without the popup; this includes dropping a thumb on itself
		// and the case where both are -1.
		if(src == dst)
			return false;
		if (src != -1 && dst != -1)
		{
			int src_position = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, src);
			int dst_position = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, dst);
			if (src_position != -1 && dst_position != -1)
			{
				GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMode.Value, src_position, dst_position);
				SoundEffectManager.Instance.PlayClip("sfx_equip");
				SendManager.SendTeamUpdate(currentMode.Value, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMode.Value));
				SceneManager.Instance.ShowNetLoading ();
				return true;
			}
		}
		else if (surface.name.StartsWith("HeroPosition") && src != -1 && dst == -1)
		{
			int src_position = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMode.Value, src);
			string pos = surface.name.Substring("HeroPosition".Length);
			int dst_position = Convert.ToInt32(pos) - 1;
			GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMode.Value, src_position, dst_position);
			SoundEffectManager.Instance.PlayClip("sfx_equip");
			SendManager.SendTeamUpdate(currentMode.Value, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMode.Value));
			SceneManager.Instance.ShowNetLoading ();
			return true;
		}


		// Reached when either position lookup returns -1 or the surface is neither a thumb nor a
		// slot.
		SceneManager.Instance.ShowConfirmPopup(10312, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE);
		return false;
	}
}
