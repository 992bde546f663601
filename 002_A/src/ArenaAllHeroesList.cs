/*
 * Arena variant of the hero list. After the base class rebuilds the grid, it hides each hero
 * thumbnail whose hero is already in an arena team, then repositions the grid so the remaining
 * thumbnails close up.
 */
using UnityEngine;

public class ArenaAllHeroesList : AllHeroesList
{
	private void OnEnable()
	{
		RefreshHeroGrid();
	}

	protected override void RefreshHeroGrid()
	{
		base.RefreshHeroGrid();

		for (int i = 0; i < HeroListGrid.transform.childCount; ++i)
		{
			GameObject element = HeroListGrid.transform.GetChild(i).gameObject;
			HeroThumb thumb = element.GetComponent<HeroThumb>();

			if (thumb != null)
			{
				int arenaTeamSlot;
				// Only the yes/no answer is used; the slot number is ignored.
				bool isInArenaTeam = GamePlayer.Instance.ArenaComponent.IsInArenaTeam(thumb.heroIndex, out arenaTeamSlot);

				thumb.gameObject.SetActive(!isInArenaTeam);
			}
		}
		HeroListGrid.Reposition();
	}
}
