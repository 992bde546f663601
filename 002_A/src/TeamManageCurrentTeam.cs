/*
 * Shows the five slots of one match type's team: a hero thumb per slot, each hero's battle power,
 * and team totals for HP, attack, defence and skill level. Awake creates and caches one thumb per
 * position. It also subscribes to the team component's change event, so every team change redraws
 * all three parts; OnDestroy removes that subscription. Init stores the match type and draws once.
 * The drawing code reads slots 0 to 4 directly, so the position, power and team index arrays need
 * at least five entries.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamManageCurrentTeam : MonoBehaviour
{
	[SerializeField]
	private GameObject[] HeroPositions = new GameObject[5];

	[SerializeField]
	private UILabel[] HeroPowers = new UILabel[5];

	[SerializeField]
	private HeroThumbDragDropHandler mainHandler;

	[SerializeField]
	private GameObject DragPanel;

	[SerializeField]
	private GameObject[] HeroPowerObjs;

	[SerializeField]
	private UILabel TeamStatHPLabel;

	[SerializeField]
	private UILabel TeamAttackLabel;

	[SerializeField]
	private UILabel TeamDefenseLabel;

	[SerializeField]
	private UILabel TeamSkillLevelLabel;

	/// <summary>
	/// Thumbs are reused across redraws; a slot is shown or hidden rather than rebuilt.
	/// </summary>
	private List<GameObject> heroThumbsCache;

	private MatchTypes MatchType
	{
		get;
		set;
	}

	private void Awake()
	{
		heroThumbsCache = new List<GameObject>();
		for (int i = 0; i < HeroPositions.Length; i++)
		{
			GameObject gameObject = NGUITools.AddChild(HeroPositions[i], ResourceWrapper.Load("Prefab/UI/Scene/SceneCommonUnit/HeroThumbNew") as GameObject);
			gameObject.name = $"Hero_{i}";
			heroThumbsCache.Add(gameObject);
		}
		// Paired with the removal in OnDestroy, so the handler only runs while this component
		// exists.
		GamePlayer.Instance.TeamComponent.PropertyChanged += TeamComponent_PropertyChanged;
	}

	public void Init(MatchTypes matchType)
	{
		MatchType = matchType;
		Refresh();
	}

	private void OnDestroy()
	{
		GamePlayer.Instance.TeamComponent.PropertyChanged -= TeamComponent_PropertyChanged;
	}

	private void TeamComponent_PropertyChanged(object sender, EventArgs e)
	{
		Refresh();
		DebugTools.Log($"TeamManageCurrentTeam2: {MatchType.ToString()}");
	}

	private void Refresh()
	{
		DrawTeam();
		DrawHeroPowers();
		DrawTeamStats();
	}

	private void DrawTeam()
	{
		int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchType);
		List<int> bannedHeroes = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = heroThumbsCache[i];
			// A cached thumb that was destroyed compares equal to null under Unity's equality, and
			// its slot is skipped.
			if (gameObject == null)
			{
				continue;
			}
			// Any index that does not resolve to a player hero hides the thumb and marks the slot
			// empty.
			if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(playerTeamHeroIndexes[i], out PlayerHero outHero))
			{
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(value: true);
				}
				TeamComparePanel_TeamUnit.SetHeroSlot(HeroPositions[i], true);
				HeroThumb component = gameObject.GetComponent<HeroThumb>();
				if (component == null)
				{
					// A thumb without HeroThumb shows an error popup and stops the loop, so later
					// slots keep their previous state.
					SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null);
					break;
				}
				component.SetHeroEnableInteraction(outHero, HeroThumb.HeroThumbType.TeamManage, VALMEBEX.GameLogic.Logic.TeamSide.Left, false);
				component.SetVisibleLeagueTeamMarker(show: false);
				component.SetVisiblePVETeamMarker(show: false);
				// Ban markers show only for tournament and league teams while bans are shown.
				// Every other case clears the marker, so a reused thumb keeps no old state.
				if ((MatchType == MatchTypes.Tournament || MatchType == MatchTypes.League) && GamePlayer.Instance.TournamentComponent.NeedToShowBan)
				{
					component.SetVisibleHeroBan(bannedHeroes.Contains(outHero.HeroId));
				}
				else
				{
					component.SetVisibleHeroBan(banned: false);
				}
				// While the tutorial meta "teammanage_hardcode" is active, thumbs get no drag
				// item, so the team can't be rearranged by dragging.
				if (!TutorialManager.Instance.IsMetaActive("teammanage_hardcode"))
				{
					HeroThumbListUtility.AddHeroDragDropItemComponent(component, mainHandler, DragPanel, MatchType);
					((Component)component).GetComponent<HeroThumbDragDropItem>().HeroId = outHero.HeroId;
				}
			}
			else
			{
				gameObject.SetActive(value: false);
				TeamComparePanel_TeamUnit.SetHeroSlot(HeroPositions[i], false);
			}
		}
	}

	private void DrawHeroPowers()
	{
		int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchType);
		for (int i = 0; i < 5; i++)
		{
			// Here an index of 0 counts as an empty slot, while DrawTeam decides by looking up the
			// hero.
			if (playerTeamHeroIndexes[i] != 0)
			{
				HeroPowerObjs[i].SetActive(value: true);
				// "N0" adds group separators and no decimals; for example, 12345 becomes "12,345"
				// under an English culture.
				HeroPowers[i].text = GamePlayer.Instance.GetBattlePower(MatchType, playerTeamHeroIndexes[i]).ToString("N0");
			}
			else
			{
				HeroPowerObjs[i].SetActive(value: false);
			}
		}
	}

	private void DrawTeamStats()
	{
		Battle.Team myBattleTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchType);
		float totalHitPoint = 0f;
		float physicalAttack = 0f;
		float magicAttack = 0f;
		float armor = 0f;
		float magicResist = 0f;
		int totalSkillLevel = 0;
		// Null members are skipped, so empty slots add nothing to the totals.
		foreach (Battle.Hero2 item in myBattleTeam.Members)
		{
			if (item == null)
			{
				continue;
			}
			totalHitPoint += (float)item.MaxHitPoint;
			physicalAttack += item.CurrentStat.PhysicalAttack;
			magicAttack += item.CurrentStat.MagicAttack;
			armor += item.CurrentStat.Armor;
			magicResist += item.CurrentStat.MagicResist;
			int heroSkillLevel = 0;
			// Only skills that are not the normal attack count: a normal attack at level 1 plus
			// skills at levels 3 and 4 add 7.
			for (int i = 0; i < item.SkillSlots.Values.Count; i++)
			{
				if (!item.SkillSlots.Values.ElementAt(i).IsNormalAttackSkill)
				{
					heroSkillLevel += item.SkillSlots.Values.ElementAt(i).Level;
				}
			}
			totalSkillLevel += heroSkillLevel;
		}
		// Attack and defence each add the physical and magical sums. Each total is cast to int for
		// display, so 1234.9 shows as 1234.
		float totalAttack = physicalAttack + magicAttack;
		float totalDefense = armor + magicResist;
		// Each label is optional and is skipped when unassigned.
		if ((bool)TeamStatHPLabel)
		{
			TeamStatHPLabel.text = GameDataUtility.GetNumberString((int)totalHitPoint);
		}
		if ((bool)TeamAttackLabel)
		{
			TeamAttackLabel.text = GameDataUtility.GetNumberString((int)totalAttack);
		}
		if ((bool)TeamDefenseLabel)
		{
			TeamDefenseLabel.text = GameDataUtility.GetNumberString((int)totalDefense);
		}
		if ((bool)TeamSkillLevelLabel)
		{
			TeamSkillLevelLabel.text = $"Lv.{totalSkillLevel}";
		}
	}
}
