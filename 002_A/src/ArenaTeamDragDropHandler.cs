/*
 * Handles dropping a hero thumbnail in the arena team editor. It swaps or replaces heroes
 * depending on whether each index is in the arena team.
 */
using UnityEngine;

public class ArenaTeamDragDropHandler : HeroThumbDragDropHandler
{
	public override bool ChangeTeamhero(GameObject surface)
	{
		if(surface == null)
			return false;

		int dragIndex = HeroThumb.DraggingHero != null ? HeroThumb.DraggingHero.heroIndex : -1;
		int dropIndex = -1;

		HeroThumb dropHero = surface.GetComponent<HeroThumb>();
		if(dropHero != null)
		{
			dropIndex = dropHero.heroIndex;
		}

		// Fails when nothing would change or when the drop surface has no HeroThumb. If no hero is
		// being dragged, the drag index is -1.
		if(dragIndex == dropIndex)
		{
			return false;
		}

		if(dropIndex == -1)
		{
			return false;
		}

		var arenaComponent = GamePlayer.Instance.ArenaComponent;

		// 팀에 있는 영웅들간 이동
		if(arenaComponent.IsInArenaTeam(dragIndex) && arenaComponent.IsInArenaTeam(dropIndex))
		{
			if(arenaComponent.TrySwapArenaHero(dragIndex, dropIndex))
			{
				SoundEffectManager.Instance.PlayClip("sfx_equip");
				return true;
			}
		}
		// 팀외 > 팀 이동
		else if(!arenaComponent.IsInArenaTeam(dragIndex) && arenaComponent.IsInArenaTeam(dropIndex))
		{
			// ChangeArenaHero takes the team member's index first in both directions, so the
			// arguments are drop then drag here and drag then drop below. Two heroes that are both
			// outside the team fall through to false.
			if(arenaComponent.ChangeArenaHero(dropIndex, dragIndex))
			{
				SoundEffectManager.Instance.PlayClip("sfx_equip");
				return true;
			}
		}
		// 팀 > 팀외 이동
		else if(arenaComponent.IsInArenaTeam(dragIndex) && !arenaComponent.IsInArenaTeam(dropIndex))
		{
			if(arenaComponent.ChangeArenaHero(dragIndex, dropIndex))
			{
				SoundEffectManager.Instance.PlayClip("sfx_equip");
				return true;
			}
		}

		return false;
	}
}
