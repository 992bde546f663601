/*
 * Fills a stage-clear reward panel from a PVEStageTable. It shows the first enemy team's hero
 * thumbnails, the gold, rank experience and hero experience labels with any bonus in color, and a
 * grid of reward item icons. SetStageClearReward is the entry point. A null table hides the panel;
 * otherwise the opponent, label and item setters run in turn. Monster thumbnails are pooled in
 * MonsterList and reused across calls, while item icons are destroyed and recreated on every call.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageClearRewardInfo : MonoBehaviour
{
	[SerializeField]
	private UIGrid MonsterGrid;
	[SerializeField]
	private UILabel Gold;
	[SerializeField]
	private UILabel RankExp;
	[SerializeField]
	private UILabel HeroExp;
	[SerializeField]
	private UIGrid RewardItemGrid;
	[SerializeField]
	private GameObject MonsterThumbPrefab;
	[SerializeField]
	private GameObject ItemIconPref;
	private List<HeroThumb> MonsterList = new List<HeroThumb>();

	public void SetStageClearReward(PVEStageTable table, bool NeedToShowSpecialReward)
	{
		if (table == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		// Only the first team id is shown, so teamId needs at least one entry.
		this.SetOpponentInfo(table.teamId[0]);
		this.SetLabels(table);
		this.SetItemList(table, NeedToShowSpecialReward);
	}

	private void SetOpponentInfo(int teamId)
	{
		PVEEnemySetTable pVEEnemySetTable = GameData.PVEEnemySetRepository.Instance.Find(teamId);
		// Null hero slots are dropped here, so thumbnails fill in order without gaps.
		List<HeroSetting> list = new List<HeroSetting>(from setting in pVEEnemySetTable.Heroes
		where setting != null
		select setting);
		// The pool only grows. With 3 thumbs and 5 heroes, 2 more are instantiated. With 5 thumbs
		// and 3 heroes, none are added and the extra 2 are hidden below.
		if (this.MonsterList.Count < list.Count)
		{
			int num = list.Count - this.MonsterList.Count;
			for (int i = 0; i < num; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.MonsterGrid.gameObject, this.MonsterThumbPrefab);
				HeroThumb component = gameObject.GetComponent<HeroThumb>();
				this.MonsterList.Add(component);
			}
		}
		int num2 = 0;
		using (List<HeroSetting>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				HeroSetting current = enumerator.Current;
				if (current == null)
				{
					num2++;
				}
				else
				{
					HeroThumb heroThumb = this.MonsterList[num2];
					heroThumb.gameObject.SetActive(true);
					heroThumb.SetHero(current, HeroThumb.HeroThumbType.ExploreBrief, TeamSide.Left, false);
					num2++;
				}
			}
		}
		// Thumbs past the last used index are hidden rather than destroyed, so later calls can
		// reuse them.
		for(Int32 i = num2; i < this.MonsterList.Count; i++) {
			this.MonsterList[i].gameObject.SetActive(false);
		}
		this.MonsterGrid.Reposition();
	}

	private void SetLabels(PVEStageTable table)
	{
		// PVEComponent returns the actual reward, and the part above the table's base is shown as
		// a bonus. For example, 1200 with clear_gold 1000 gives "1,200[FFC800](+200)" under a
		// culture using comma separators. A difference of zero or less adds no suffix. N0 means
		// group separators and no decimals.
		int stageClearRewardGold = GamePlayer.Instance.PVEComponent.GetStageClearRewardGold(table);
		int num;
		if (table != null)
		{
			num = stageClearRewardGold - table.clear_gold;
		}
		else
		{
			num = 0;
		}
		int bonus = num;
		this.Gold.text = string.Format("{0}{1}", stageClearRewardGold.ToString("N0"), (bonus <= 0) ? string.Empty : string.Format("[FFC800](+{0})", bonus.ToString("N0")));
		// Same base-plus-bonus display as gold, measured against clear_exp.
		int stageClearRewardTownExp = GamePlayer.Instance.PVEComponent.GetStageClearRewardTownExp(table);
		int num2;
		if (table != null)
		{
			num2 = stageClearRewardTownExp - table.clear_exp;
		}
		else
		{
			num2 = 0;
		}
		int bonus2 = num2;
		this.RankExp.text = string.Format("{0}{1}", stageClearRewardTownExp.ToString("N0"), (bonus2 <= 0) ? string.Empty : string.Format("[FFC800](+{0})", bonus2.ToString("N0")));
		// Same base-plus-bonus display, measured against clear_hero_exp.
		int stageClearRewardHeroExp = GamePlayer.Instance.PVEComponent.GetStageClearRewardHeroExp(table);
		int num3;
		if (table != null)
		{
			num3 = stageClearRewardHeroExp - table.clear_hero_exp;
		}
		else
		{
			num3 = 0;
		}
		int bonus3 = num3;
		this.HeroExp.text = string.Format("{0}{1}", stageClearRewardHeroExp.ToString("N0"), (bonus3 <= 0) ? string.Empty : string.Format("[FFC800](+{0})", bonus3.ToString("N0")));
	}

	private void SetItemList(PVEStageTable stageTable, bool needToShowSpecialReward)
	{
		// Reward icons are rebuilt from scratch on each call.
		NGUIService.DestroyAllChildUI(this.RewardItemGrid.transform);
		// The flag picks one list for both the loop count and the entries: SpecialItem when true,
		// ClearItem otherwise.
		for (int i = 0; i < ((!needToShowSpecialReward) ? stageTable.ClearItem.Count : stageTable.SpecialItem.Count); i++)
		{
			// Entries with zero probability get no icon.
			if ((!needToShowSpecialReward) ? (stageTable.ClearItem[i].Probability != 0f) : (stageTable.SpecialItem[i].Probability != 0f))
			{
				CommonItemObject CommonItem = (!needToShowSpecialReward) ? stageTable.ClearItem[i].Item : stageTable.SpecialItem[i].Item;
				// Each icon gets a tooltip handler and its sprite from the same CommonItemObject.
				ItemIconUI itemIconUI = NGUIService.AddChild<ItemIconUI>(this.RewardItemGrid.gameObject, this.ItemIconPref);
				itemIconUI.AddTooltipHandler(CommonItem);
				NGUIService.SetCommonIcon(itemIconUI.transform, CommonItem);
			}
		}
		// Repositioned after all icons are added so the layout covers them.
		this.RewardItemGrid.Reposition();
	}
}
