/*
 * Handles dropping a dragged hero thumb onto a surface in the ban screen. It adds, swaps or
 * removes pending ban picks in TournamentComponent and broadcasts
 * TournamentBanSelectionChangeMessage whenever the picks change. It returns true only when they
 * changed. The ban-count and roster-size limits match the tap path, but they show confirm popups
 * instead of tooltips.
 */
using UnityEngine;
using System.Collections.Generic;
using A;
using VALMEBEX.GameLogic.Character;

public class TournamentBanDragDropHandler : HeroThumbDragDropHandler
{
    public override bool ChangeTeamhero(GameObject surface)
	{
		if (surface == null)
			return false;

        // With no thumb being dragged, or a surface that has no thumb, the id becomes -1.
        int draggingHeroId = HeroThumb.DraggingHero != null ? HeroThumb.DraggingHero.heroId : -1;
        int destSurfaceHeroId = -1;

        HeroThumb destSurfaceThumb = surface.GetComponent< HeroThumb>();
        if (destSurfaceThumb != null)
            destSurfaceHeroId = destSurfaceThumb.heroId;

        // Dropping on the same hero, or with neither side holding a hero, changes nothing.
        if (draggingHeroId == destSurfaceHeroId)
            return false;

        TournamentSchedulePlayerInfoExtended myTeamInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();

        // 밴 숫자 limit 검사
        if (myTeamInfo.BanCount >= 3)
        {
            SceneManager.Instance.ShowConfirmPopup(10570);
            return false;
        }

		List<GameData.HeroData> OpponentHeroList = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;
		int banableHeroCount = OpponentHeroList.Count - 4 - 5;
        if (banableHeroCount < 0)
        {
            SceneManager.Instance.ShowConfirmPopup(10569);
            return false;
        }

        List<int> banSelectedHeroes = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();
        if (!banSelectedHeroes.Contains(draggingHeroId))
        {
            // A hero id of 0 is a thumb with no hero. Dropping an unpicked hero there adds it as a
            // pick.
            if (destSurfaceHeroId == 0)
            {
                // add
                GamePlayer.Instance.TournamentComponent.AddTemporarilyBannedHeroes(draggingHeroId);
                MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
                return true;
            }
            else if (banSelectedHeroes.Contains(destSurfaceHeroId))
            {
                // add
                GamePlayer.Instance.TournamentComponent.AddTemporarilyBannedHeroes(draggingHeroId);
                GamePlayer.Instance.TournamentComponent.RemoveTemporarilyBannedHeroes(destSurfaceHeroId);
                MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
                return true;
            }

            // An unpicked hero dropped on an unpicked hero, or on a surface with no thumb (-1),
            // changes nothing.
            return false;
        }
        else
        {
            // A picked hero dropped on an empty thumb (0) or on a surface with no thumb (-1) is
            // un-picked.
            if (destSurfaceHeroId <= 0 )
            {
                GamePlayer.Instance.TournamentComponent.RemoveTemporarilyBannedHeroes(draggingHeroId);
                MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
                return true;
            }
            else if (!banSelectedHeroes.Contains(destSurfaceHeroId))
            {
                GamePlayer.Instance.TournamentComponent.AddTemporarilyBannedHeroes(destSurfaceHeroId);
                GamePlayer.Instance.TournamentComponent.RemoveTemporarilyBannedHeroes(draggingHeroId);
                MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
                return true;
            }
        }

        return false;
	}
    

    
}
