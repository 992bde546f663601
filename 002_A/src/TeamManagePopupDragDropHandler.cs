/*
 * Applies drag-and-drop of hero thumbnails to the team of currentMatchType, which must be set
 * before any drop. ChangeTeamhero finds the dragged hero index and the drop target's hero index,
 * or an empty slot named by its GameObject. It then swaps, replaces or adds heroes in the shared
 * team component, refusing heroes that are tournament-banned or on conquest. Every accepted change
 * plays a sound, sends the new hero index list to the server and shows the loading overlay. The
 * drag callbacks forward highlight requests to the parent popup's tag UI.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Data;
using UnityEngine;
using Assets.GameClient.Script.Base;

public class TeamManagePopupDragDropHandler : HeroThumbDragDropHandler
{
	[SerializeField]
	TeamManagePanelPopup parent = null;

	public MatchTypes currentMatchType;

	public override bool ChangeTeamhero(GameObject surface)
	{
		if (surface == null)
			return false;

		// -1 stands for no hero on that side; equal indices, including both -1, are rejected just
		// below.
		int originTeamHeroIndex = (HeroThumb.DraggingHero != null) ? HeroThumb.DraggingHero.heroIndex : -1;

		int newTeamHeroIndex = -1;

		HeroThumb newTeamHeroIndexComp = surface.GetComponent<HeroThumb>();
		if (newTeamHeroIndexComp != null)
		{
			newTeamHeroIndex = newTeamHeroIndexComp.heroIndex;
		}

		if ((originTeamHeroIndex == newTeamHeroIndex))
			return false;

		if (originTeamHeroIndex != -1 && newTeamHeroIndex != -1)
		{
			// A position of -1 means the hero is in reserve rather than in the team.
			int originTeamPosition = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMatchType, originTeamHeroIndex);
			int newTeamPosition = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMatchType, newTeamHeroIndex);

			// 소스 & 타겟 모두 팀에 있는 경우
			if (originTeamPosition != -1 && newTeamPosition != -1)
			{
				// The update is sent only when the swap succeeds; a failed swap falls through to
				// return false.
				if (GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMatchType, originTeamPosition, newTeamPosition))
				{
					SoundEffectManager.Instance.PlayClip("sfx_equip");

					SendManager.SendTeamUpdate(currentMatchType, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMatchType));

					SceneManager.Instance.ShowNetLoading(true, true);

					return true;
				}
			}
			// 소스는 팀에 있고, 타겟은 없는 경우
			else if (originTeamPosition != -1 && newTeamPosition == -1)
			{
				// 如果定位英雄被禁止，则不能替换。
				if (CheckIfHeroIsBanned(newTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10566);
					return false;
				}

				// 如果定位英雄在阶级设定的天数后行动，则不能替换。
				if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(newTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10320);
					return false;
				}

				// The reserve hero dropped onto must pass the ban and conquest checks, then takes
				// over the dragged hero's team slot.
				GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(currentMatchType, originTeamPosition, newTeamHeroIndex);

				SoundEffectManager.Instance.PlayClip("sfx_equip");

				SendManager.SendTeamUpdate(currentMatchType, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMatchType));

				SceneManager.Instance.ShowNetLoading(true, true);

				return true;				
			}
			// 소스는 팀에 없고, 타겟은 있는 경우
			else if (originTeamPosition == -1 && newTeamPosition != -1)
			{
				bool bTutorialCheckPass = false;

				// If you click on the banned hero, you should not be able to change.
				if (CheckIfHeroIsBanned(originTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10566);
					return false;
				}

				// 如果定位英雄在阶级设定的天数后行动，则不能替换。
				if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(originTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10320);
					return false;
				}

				// During a tutorial balloon drag, a drop onto a thumbnail is accepted only if that
				// thumbnail's hero table id equals the tutorial's target_hero_id; after the update
				// is sent, the tutorial advances.
				if (TutorialManager.Instance.CheckBalloonDrag() == true)
				{
					var curTutorial = TutorialManager.Instance.GetCurrentTutorial();
					if (curTutorial != null && newTeamHeroIndexComp != null)
					{
						int HeroTableID = newTeamHeroIndexComp.heroId;
						if (curTutorial.target_hero_id != HeroTableID)
							return false;
					}

					bTutorialCheckPass = true;
				}

				GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(currentMatchType, newTeamPosition, originTeamHeroIndex);

				SoundEffectManager.Instance.PlayClip("sfx_equip");

				SendManager.SendTeamUpdate(currentMatchType, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMatchType));

				SceneManager.Instance.ShowNetLoading(true, true);

				if (bTutorialCheckPass)
					TutorialManager.Instance.AdvanceStep();

				return true;					
			}

			// Reached when neither hero is in the team or when a swap fails.
			return false;
		}
		// 바꾸려는 대상이 없는 경우 (팀에 자리가 남아 있는 경우)
		else if (originTeamHeroIndex != -1 && newTeamHeroIndex == -1)
		{
			// Empty slots are recognised by name: it must start with Hero_ and end in the slot
			// digit.
			if (surface.name.StartsWith("Hero_") == false)
				return false;

			int originTeamPosition = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroPosition(currentMatchType, originTeamHeroIndex);

			// 원본이 팀에 있는 경우
			if (originTeamPosition != -1)
			{
				// Only the last character is read, so Hero_3 gives slot 2; a non-digit throws
				// FormatException, which is logged and returns false.
				string markNewTeamPosition = surface.name.Substring(surface.name.Length - 1);
				int newTeamPosition = -1;
				try
				{
					// 인덱스로 변환 (0, 1, 2...)
					newTeamPosition = Convert.ToInt32(markNewTeamPosition) - 1;
				}
				catch
				{
					DebugTools.Log(surface.name);
					return false;
				}

				// The return value is not checked, so the update below is sent whether or not the
				// swap succeeded.
				GamePlayer.Instance.TeamComponent.SwapHeroesInTeam(currentMatchType, originTeamPosition, newTeamPosition);
			}					
			// 원본이 팀에 없는 경우
			else
			{
				// 如果定位英雄被禁止，则不能替换。
				if (CheckIfHeroIsBanned(originTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10566);
					return false;
				}

				// 如果定位英雄在阶级设定的天数后行动，则不能替换。
				if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(originTeamHeroIndex))
				{
					SceneManager.Instance.ShowConfirmPopup(10320);
					return false;
				}

				string markNewTeamPosition = surface.name.Substring(surface.name.Length - 1);
				int newTeamPosition = -1;
				try
				{
					// 인덱스로 변환 (0, 1, 2...)
					newTeamPosition = Convert.ToInt32(markNewTeamPosition) - 1;
				}
				catch(Exception)
				{
					DebugTools.Log(surface.name);
					return false;
				}

				Debug.Log(string.Format("ChangeTeamHero => ({0}, {1}, {2})", currentMatchType, newTeamPosition, originTeamHeroIndex));
				// A reserve hero that passed both checks goes into the empty slot.
				GamePlayer.Instance.TeamComponent.AddPlayerTeamHero(currentMatchType, newTeamPosition, originTeamHeroIndex);
			}

			SoundEffectManager.Instance.PlayClip("sfx_equip");

			SendManager.SendTeamUpdate(currentMatchType, GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(currentMatchType));

			SceneManager.Instance.ShowNetLoading(true, true);

			return true;
		}

		// Reached when no hero is being dragged but the target has one: the team is unchanged and
		// true is returned.
		return true;
	}

	public void CloseHeroList()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup");

		// Deactivates this handler's own GameObject rather than destroying it.
		gameObject.SetActive(false);
	}

	// 判断英雄是否遭遇禁止英雄令。 
	private bool CheckIfHeroIsBanned(int heroIndex)
	{
		// 如果是PVE
		if (currentMatchType == MatchTypes.PvE)
		{
			// PvE teams are never subject to bans.
			return false;
		}

		// Bans are matched by hero table id, not player hero index; an index that does not resolve
		// to a player hero counts as not banned.
		if (GamePlayer.Instance.TournamentComponent.NeedToShowBan)
		{
			List<int> bannedHeroes = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();
			PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
			if (playerHero != null && bannedHeroes.Contains(playerHero.HeroId))
			{
				return true;
			}
		}
		
		return false;
	}

	public void OnThumbDragStart(int heroId, int skinId)
	{
		// Drag start highlights the dragged hero and skin with target -1 and the last flag true.
		if (parent != null)
			parent.TagUI.ShowHighlighted(heroId, skinId, -1, true);
	}

	public void OnThumbDragEnd()
	{
		// Drag end clears the highlight with hero -1, skin 0, target -1 and flag false.
		if (parent != null)
			parent.TagUI.ShowHighlighted(-1, 0, -1, false);
	}

	public void OnThumbDragHoveredStart(int heroId, int skinId, int targetHeroId)
	{
		// Hover passes the hovered thumbnail's hero id as the target, with the flag false.
		if (parent != null)
			parent.TagUI.ShowHighlighted(heroId, skinId, targetHeroId, false);
	}
}
