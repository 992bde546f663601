/*
 * Rebuilds the hero thumbnail grid from scratch on each call. It clears the old thumbs and the
 * dirty-hero marks. It takes all owned heroes for MatchTypes.None, otherwise only heroes not in
 * that match type's team. It sorts and filters them by priority, order and type, and adds one
 * thumb per hero with its ban marker set. Reposition lays out the grid once all thumbs exist.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class TeamManageHeroListGrid : HeroThumbListGrid
{
	public void DrawHeroList(MatchTypes matchType, TargetPriority priority, PriorityOrder order, HeroTypes heroType)
	{
		ClearGrid();
		GamePlayer.Instance.HeroesComponent.ClearDirtyHeroes();
		Dictionary<int, PlayerHero> heroes = (matchType == MatchTypes.None) ? GamePlayer.Instance.HeroesComponent.GetHeroes() : GamePlayer.Instance.GetHeroesNotInTeam(matchType);
		foreach (PlayerHero item in HeroSortUtility.SortHeroes(heroes.Values, priority, order, heroType))
		{
			HeroThumb heroThumb = HeroThumbListUtility.CreateTeamManage(((Component)this).gameObject, item, matchType, mainHandler, DragPanel);
			// The hero id is set only on thumbs that actually received a drag item.
			if ((Object)((Component)heroThumb).GetComponent<HeroThumbDragDropItem>() != (Object)null)
			{
				((Component)heroThumb).GetComponent<HeroThumbDragDropItem>().HeroId = item.HeroId;
			}
			if ((matchType == MatchTypes.League || matchType == MatchTypes.Tournament) && GamePlayer.Instance.TournamentComponent.NeedToShowBan)
			{
				heroThumb.SetVisibleHeroBan(GamePlayer.Instance.TournamentComponent.GetBannedHeroes().Contains(item.HeroId));
			}
			else
			{
				heroThumb.SetVisibleHeroBan(banned: false);
			}
		}
		Reposition();
	}
}
