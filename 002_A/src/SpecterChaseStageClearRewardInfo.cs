/*
 * Shows the detail panel for the selected chase stage: its enemy thumbnails, hero rules, open
 * days, clear rewards and the action button that applies. Init stores the stage id for the button
 * handlers and fills the three sections, or hides the panel when it gets no table. Enemy
 * thumbnails and reward icons are pooled. Both lists grow by instantiating prefabs under their
 * grids and never shrink, so surplus entries are hidden and each grid is repositioned afterwards.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

using UnityEngine;

using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using Assets.GameClient.Script.Base;

public class SpecterChaseStageClearRewardInfo : MonoBehaviour
{
	/// <summary>
	/// Inspector pairing of a hero class with the icon that is shown when the stage allows that
	/// class.
	/// </summary>
	[Serializable]
	public class HeroClassIcon
	{
		public HeroTypes HeroClass;
		public GameObject Icon;
	}

	[SerializeField] private UIGrid MonsterGrid;

	[SerializeField] private UILabel HeroCount;
	[SerializeField] private UILabel MinHeroGrade;
	[SerializeField] private UIGrid HeroClassIconGrid;
	[SerializeField] private List<HeroClassIcon> HeroClassIcons;

	[SerializeField] private GameObject OpenDayTitle;
	[SerializeField] private UILabel OpenDay;

	[SerializeField] private UIGrid RewardItemGrid;

	[SerializeField] private GameObject ButtonSetup;
	[SerializeField] private GameObject ButtonDisabled;
	[SerializeField] private GameObject ButtonDetailInfo;
	[SerializeField] private GameObject ButtonReward;

	[SerializeField] private GameObject MonsterThumbPrefab;
	[SerializeField] private GameObject ItemIconPref;

	/// <summary>
	/// Stage id last passed to Init. The setup, detail and reward buttons use it.
	/// </summary>
	private int CurrentSelectedStageId;

	private List<HeroThumb> MonsterList = new List<HeroThumb>();
	private List<ItemIconUI> RewardList = new List<ItemIconUI>();

	public void Init(SpecterChaseTable table, bool isLocked, bool isCompleted, bool isRewardAvailable)
	{
		if (table == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			CurrentSelectedStageId = table.StageId;
			gameObject.SetActive(true);

			SetOpponentInfo(table.StageId);
			SetInfo(table, isLocked, isCompleted, isRewardAvailable);
			SetItemList(table);
		}
	}

	private void SetOpponentInfo(int stageId)
	{
		var heroSettingList = GamePlayer.Instance.SpecterChaseComponent.GetStageEnemyList(stageId);
		// Null settings are filtered out here, so each entry below gets a thumbnail and index ends
		// up equal to the number shown.
		var list = new List<HeroSetting>(heroSettingList.Where(setting => { return setting != null; }));

		// Only the shortfall is instantiated. For example, 3 pooled thumbnails and 5 enemies add
		// 2.
		if (MonsterList.Count < list.Count)
		{
			var infoCount = list.Count - MonsterList.Count;

			for (var i = 0; i < infoCount; i++)
			{
				var monsterThumb = NGUITools.AddChild(MonsterGrid.gameObject, MonsterThumbPrefab);
				var comp = monsterThumb.GetComponent<HeroThumb>();

				MonsterList.Add(comp);
			}
		}

		var index = 0;

		foreach (var setting in list)
		{
			if (setting == null)
			{
				index++;
				continue;
			}

			var item = MonsterList[index];

			item.gameObject.SetActive(true);
			item.SetHero(setting, HeroThumb.HeroThumbType.ExploreBrief, TeamSide.None, false);
			index++;
		}

		for (var i = index; i < MonsterList.Count; i++)
		{
			MonsterList[i].gameObject.SetActive(false);
		}

		MonsterGrid.Reposition();
	}

	private void SetInfo(SpecterChaseTable table, bool isLocked, bool isCompleted, bool isRewardAvailable)
	{
		HeroCount.text = GameData.UITextRepository.Instance.GetText(104014, table.UsableHeroCount.ToString());
		
		// MinimumUsableHeroGrade is used as a 1-based index into GradeColorInString, so grade 1
		// takes the first color. The result is wrapped in NGUI color tags.
		var hgrade = string.Format("[{0}]{1}{2}[-]", GlobalConstants.GradeColorInString[table.MinimumUsableHeroGrade - 1], table.MinimumUsableHeroGrade, GameData.UITextRepository.Instance.GetText(10212));
		MinHeroGrade.text = GameData.UITextRepository.Instance.GetText(104009, hgrade);
		
		foreach (var iter in HeroClassIcons)
		{
			iter.Icon.SetActive(table.IsHeroClassAllowed(iter.HeroClass));
		}

		HeroClassIconGrid.Reposition();

		var days = string.Empty;

		// Day names appear only when today's day of week, taken from server time, is not a run
		// day. For example, run days Monday and Thursday on a Friday show both names joined by a
		// comma along with the title, while on a Monday the label is emptied. Names come from a
		// fixed ko-KR culture.
		if (!table.RunDayList.Contains(GamePlayer.Instance.serverTime.DayOfWeek))
		{
			for (var i = 0; i < table.RunDayList.Count; i++)
			{
				var cultureInfo = new CultureInfo("ko-KR");
				days += cultureInfo.DateTimeFormat.GetDayName(table.RunDayList[i]);

				if (i != table.RunDayList.Count - 1)
				{
					days += ", ";
				}
			}

			OpenDayTitle.SetActive(true);
		}
		else
		{
			OpenDayTitle.SetActive(false);
		}

		OpenDay.text = days;

		// A locked stage shows the disabled button. An uncleared open stage with no reward shows
		// setup, and a cleared stage shows either detail or reward depending on isRewardAvailable.
		ButtonSetup.SetActive(!isLocked && !isCompleted && !isRewardAvailable);
		ButtonDisabled.SetActive(isLocked);
		ButtonDetailInfo.SetActive(isCompleted && !isRewardAvailable);
		ButtonReward.SetActive(isCompleted && isRewardAvailable);
	}

	private void SetItemList(SpecterChaseTable table)
	{
		for (var i = 0; i < table.ClearItem.Count; i++)
		{
			ItemIconUI item = null;

			if (i < RewardList.Count)
			{
				item = RewardList[i];
			}
			else
			{
				item = NGUITools.AddChild(RewardItemGrid.gameObject, ItemIconPref).GetComponent<ItemIconUI>();
				RewardList.Add(item);
			}

			var itemObject = table.ClearItem[i];

			// An entry with a zero Kind or ObjectId keeps its slot but is hidden.
			if (itemObject.Kind != 0 && itemObject.ObjectId != 0)
			{
				item.gameObject.SetActive(true);
				item.AddTooltipHandler(itemObject);
				NGUIService.SetCommonIcon(item.transform, table.ClearItem[i]);
			}
			else
			{
				item.gameObject.SetActive(false);
			}

		}

		for (var i = table.ClearItem.Count; i < RewardList.Count; i++)
		{
			RewardList[i].gameObject.SetActive(false);
		}

		RewardItemGrid.Reposition();
	}

	/// <summary>
	/// The setup and detail buttons both open the same team comparison popup for the stored stage.
	/// </summary>
	public void OnClickCombatSetup()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup");

		SceneManager.Instance.ShowPopup(PopupType.TeamCompareSpecterChase, (CombatSetup_SpecterChase popup) =>
		{
			popup.Init(CurrentSelectedStageId);
		});
	}

	public void OnClickDetailInformation()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup");

		SceneManager.Instance.ShowPopup(PopupType.TeamCompareSpecterChase, (CombatSetup_SpecterChase popup) =>
		{
			popup.Init(CurrentSelectedStageId);
		});
	}

	/// <summary>
	/// Claims the reward for the stage last given to Init.
	/// </summary>
	public void OnClickReceiveReward()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendSpecterChaseReward(CurrentSelectedStageId);
	}
}
