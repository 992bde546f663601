/*
 * Static helpers that build hero thumbs. CreateTeamManage loads the small thumb prefab under a
 * parent, names it by hero index, sets it up for team management with interaction off, shows its
 * conquest state and attaches drag-and-drop. The two AddHeroDragDropItemComponent overloads do the
 * same attach for HeroThumb and HeroThumbRound. The other Create methods return null.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using Assets.GameClient.Script.Data;

public class HeroThumbListUtility
{
	public static HeroThumb CreateArenaMyTeam()
	{
		return null;
	}

	public static HeroThumb CreateArenaEnemy()
	{
		return null;
	}

	public static HeroThumb CreateTeamManage(GameObject parent, PlayerHero hero, MatchTypes matchType, HeroThumbDragDropHandler mainHandler, GameObject dragPanel)
	{
		string resourcePath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbNewSmall";
		GameObject child = NGUITools.AddChild(parent,ResourceWrapper.Load(resourcePath) as GameObject);
		// The new object's name is the hero index as text.
		child.name = hero.HeroIndex.ToString();
		HeroThumb heroThumb = child.GetComponent<HeroThumb>();
		bool enable_interaction = false;
		heroThumb.SetHeroEnableInteraction(hero, HeroThumb.HeroThumbType.TeamManage, TeamSide.Left, enable_interaction);
		heroThumb.SetVisibleOnConquest(GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(hero.HeroIndex));
		AddHeroDragDropItemComponent(heroThumb, mainHandler, dragPanel, matchType);
		return heroThumb;
	}

	public static HeroThumb CreateTeamCompareMyTeam()
	{
		return null;
	}
	
	public static HeroThumb CreateTeamCompareEnemy()
	{
		return null;
	}

	public static void AddHeroDragDropItemComponent(HeroThumb thumb, HeroThumbDragDropHandler mainHandler, GameObject dragPanel, [Optional][DefaultParameterValue(MatchTypes.None)] MatchTypes _matchType)
	{
		// MatchType is written even when the thumb already has a drag item, so a repeat call still
		// updates the mode.
		if (thumb != null)
			thumb.MatchType = _matchType;
		else
			return;

		// An existing drag item ends the call, so calling this again never adds a second
		// component.
		if (thumb.GetComponent<HeroThumbDragDropItem>() != null)
			return;

		// During the team-manage tutorial, only the tutorial's source hero is made draggable; if
		// no current tutorial entry exists, every thumb is.
		if(TutorialManager.Instance.IsMetaActive("teammanage_hardcode"))
		{
			TutorialTable tutorialInfo = TutorialManager.Instance.GetCurrentTutorial();
			if(tutorialInfo != null && thumb.heroId != tutorialInfo.src_hero_id)
				return;
		}
		thumb.EnableDragDrop(mainHandler, dragPanel, _matchType);
	}

	public static void AddHeroDragDropItemComponent(HeroThumbRound thumb, HeroThumbDragDropHandler mainHandler, GameObject dragPanel, [Optional][DefaultParameterValue(MatchTypes.None)] MatchTypes _matchType)
	{
		if (thumb != null)
			thumb.MatchType = _matchType;
		else
			return;
		
		// Same guard as the HeroThumb overload: a thumb that already has a drag item is left
		// unchanged.
		if (thumb.GetComponent<HeroThumbDragDropItem>() != null)
			return;

		if(TutorialManager.Instance.IsMetaActive("teammanage_hardcode"))
		{
			TutorialTable tutorialInfo = TutorialManager.Instance.GetCurrentTutorial();
			// Matches the tutorial's source hero against HeroId, which for a round thumb is the
			// hero last passed to Init.
			if(tutorialInfo != null && thumb.HeroId != tutorialInfo.src_hero_id)
				return;
		}
		thumb.EnableDragDrop(mainHandler, dragPanel, _matchType);
	}


}
