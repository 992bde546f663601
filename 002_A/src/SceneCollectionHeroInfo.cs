/*
 * Shows one hero's collection page: a large thumbnail plus four tabs (basic info, stats,
 * biography, skins), with the skin tab gated by the "skin" feature flag. Init is the entry point.
 * It chooses the skin, stores the hero order for the previous and next buttons, closes the
 * bulletin board and opens a tab through OnTab. Stat, biography and skin contents are built from
 * prefabs when first opened and then reused. Skill preview hands the hero and skin to the battle
 * skill scene through GamePlayer fields, which Init reads and then clears.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SceneCollectionHeroInfo : PanelBase
{
	public enum CollectionHeroInfoTabType
	{
		BasicInfo,
		StatInfo,
		BioInfo,
		Skin
	}

	/// <summary>
	/// Inspector entry that links one tab type to its highlighted button, its normal button and its
	/// content object. Contents may start empty and is filled by OnTab for lazily built tabs.
	/// </summary>
	[Serializable]
	public class CollectionHeroInfoTab
	{
		public SceneCollectionHeroInfo.CollectionHeroInfoTabType Type;

		public GameObject ActiveTab;

		public GameObject InactiveTab;

		public GameObject Contents;
	}

	[SerializeField]
	private UIGrid TabButtonGrid;

	[SerializeField]
	private List<SceneCollectionHeroInfo.CollectionHeroInfoTab> TabButtons;

	[SerializeField]
	private SceneCollectionHeroInfoBaseTab BaseInfoTab;

	[SerializeField]
	private SceneCollectionHeroInfoBulletinBoard BoardPopup;

	[SerializeField]
	private GameObject HeroThumbPos;

	[SerializeField]
	private GameObject HeroThumbPrefab;

	[SerializeField]
	private GameObject HeroStatTabPrefab;

	[SerializeField]
	private GameObject HeroBiographyTabPrefab;

	[SerializeField]
	private GameObject HeroSkinTabPrefab;

	/// <summary>
	/// Hero and skin currently shown. mSkinId follows every SetThumb call, so the skin tab and the
	/// skill preview both use the skin on the thumbnail.
	/// </summary>
	private int mHeroId;

	private int mSkinId;

	/// <summary>
	/// Hero ids that the previous and next buttons cycle through. The list is replaced only when
	/// Init receives a non-null list.
	/// </summary>
	private List<int> HeroesOrder = new List<int>();

	private SceneCollectionHeroInfo.CollectionHeroInfoTabType CurrentTab;

	private bool isStarted;

	private HeroThumbLarge HeroThumb;

	private SceneCollectionHeroInfoStatTab HeroStatTab;

	private HeroInfoPopupBiographyUI BiographyTab;

	private SceneCollectionHeroInfoSkinTab SkinTab;

	private void Start()
	{
		this.isStarted = true;
		this.TabButtonGrid.Reposition();
	}

	private void Awake()
	{
		// Skin picks raised as TouchSkinThumbMessage redraw the thumbnail. The listener is removed
		// in OnDestroy.
		MessagingSystem.Instance.AttachListener(typeof(TouchSkinThumbMessage), new MessageHandlerDelegate(this.HandleTouchSkinThumbMessage));
		// The large thumbnail is instantiated once under HeroThumbPos and reused for every hero.
		if (this.HeroThumb == null)
		{
			this.HeroThumb = NGUIService.AddChild<HeroThumbLarge>(this.HeroThumbPos, this.HeroThumbPrefab);
		}
		this.SetFeatureTab();
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			// Skipped when the messaging singleton is no longer alive, so Instance is not used
			// after it is gone.
			MessagingSystem.Instance.DetachListener(typeof(TouchSkinThumbMessage), new MessageHandlerDelegate(this.HandleTouchSkinThumbMessage));
		}
	}

	private bool HandleTouchSkinThumbMessage(BaseMessage msg)
	{
		TouchSkinThumbMessage touchSkinThumbMessage = msg as TouchSkinThumbMessage;
		if (touchSkinThumbMessage != null)
		{
			this.SetThumb(touchSkinThumbMessage.SelectedSkinId);
		}
		// Returns true even when the message is not a TouchSkinThumbMessage.
		return true;
	}

	private void SetFeatureTab()
	{
		SceneCollectionHeroInfo.CollectionHeroInfoTab collectionHeroInfoTab = this.TabButtons.Find((SceneCollectionHeroInfo.CollectionHeroInfoTab t) => t.Type == SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin);
		if (collectionHeroInfoTab != null)
		{
			// The skin tab never starts highlighted. Its normal button is shown only when the
			// "skin" feature is enabled; otherwise the tab is hidden entirely.
			this.TabButtons[3].ActiveTab.SetActive(false);
			this.TabButtons[3].InactiveTab.SetActive(FeatureManager.Instance.CheckFeature("skin"));
		}
	}

	public void Init(int heroId, SceneCollectionHeroInfo.CollectionHeroInfoTabType currentTabType, List<int> heroesList = null)
	{
		// The skin saved by OnClickSkillPreview is restored only when Init is called for that same
		// hero on the Skin tab. Any other case starts from skin 0 and falls back to the hero's
		// default skin below.
		if (heroId != GamePlayer.Instance.SkillPresetCasterHeroId || currentTabType != SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin)
		{
			this.mSkinId = 0;
		}
		else
		{
			this.mSkinId = GamePlayer.Instance.SkillPresetCasterSkinId;
		}
		// Both preset fields are cleared on every call, so a saved skin is used at most once.
		// Later Init calls, such as those from the previous and next buttons, start fresh.
		GamePlayer.Instance.SkillPresetCasterHeroId = 0;
		GamePlayer.Instance.SkillPresetCasterSkinId = 0;
		this.mHeroId = heroId;
		if (heroesList != null)
		{
			this.HeroesOrder.Clear();
			this.HeroesOrder.AddRange(heroesList);
		}
		this.BoardPopup.gameObject.SetActive(false);
		// Example: Init(7, Skin) after a preview of hero 7 with skin 3 shows skin 3, while Init(7,
		// BasicInfo) shows hero 7's default skin.
		if (this.mSkinId == 0 || currentTabType != SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin)
		{
			this.SetDefaultThumb();
		}
		else
		{
			this.SetThumb(this.mSkinId);
		}
		// False marks this as a switch made in code, so no click sound plays.
		this.OnTab(false, currentTabType);
	}

	private void SetDefaultThumb()
	{
		this.SetThumb(HeroSetting.GetDefaultSkinId(this.mHeroId));
	}

	private void SetThumb(int skinId)
	{
		this.mSkinId = skinId;
		this.HeroThumb.InitWithSkin(this.mHeroId, skinId, true);
		// The thumbnail is greyed out when the player does not own this hero.
		this.HeroThumb.SetDisabled(GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(this.mHeroId) == null);
	}

	private void OnTab(bool isClicked, SceneCollectionHeroInfo.CollectionHeroInfoTabType type)
	{
		// Leaving the Skin tab undoes any skin preview by returning the thumbnail to the default
		// skin.
		if (this.CurrentTab == SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin && type != SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin)
		{
			this.SetDefaultThumb();
		}
		this.CurrentTab = type;
		// Only the tab matching CurrentTab shows its highlight and content. Tabs without Contents
		// only change their button state.
		this.TabButtons.ForEach(delegate(SceneCollectionHeroInfo.CollectionHeroInfoTab t)
		{
			t.ActiveTab.SetActive(t.Type == this.CurrentTab);
			if (t.Contents != null)
			{
				t.Contents.SetActive(t.Type == this.CurrentTab);
			}
		});
		switch (type)
		{
		case SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo:
			this.BaseInfoTab.Init(true, this.mHeroId);
			break;
		case SceneCollectionHeroInfo.CollectionHeroInfoTabType.StatInfo:
			// Built once on first open and registered as this tab's Contents, so later ForEach
			// passes can show and hide it.
			if (this.HeroStatTab == null)
			{
				this.HeroStatTab = NGUIService.AddChild<SceneCollectionHeroInfoStatTab>(base.gameObject, this.HeroStatTabPrefab);
				SceneCollectionHeroInfo.CollectionHeroInfoTab collectionHeroInfoTab = this.TabButtons.Find((SceneCollectionHeroInfo.CollectionHeroInfoTab t) => t.Type == SceneCollectionHeroInfo.CollectionHeroInfoTabType.StatInfo);
				if (collectionHeroInfoTab != null)
				{
					collectionHeroInfoTab.Contents = this.HeroStatTab.gameObject;
				}
			}
			this.HeroStatTab.Init(true, this.mHeroId);
			break;
		case SceneCollectionHeroInfo.CollectionHeroInfoTabType.BioInfo:
			if (this.BiographyTab == null)
			{
				this.BiographyTab = NGUIService.AddChild<HeroInfoPopupBiographyUI>(base.gameObject, this.HeroBiographyTabPrefab);
				SceneCollectionHeroInfo.CollectionHeroInfoTab collectionHeroInfoTab2 = this.TabButtons.Find((SceneCollectionHeroInfo.CollectionHeroInfoTab t) => t.Type == SceneCollectionHeroInfo.CollectionHeroInfoTabType.BioInfo);
				if (collectionHeroInfoTab2 != null)
				{
					collectionHeroInfoTab2.Contents = this.BiographyTab.gameObject;
				}
			}
			this.BiographyTab.Init(this.mHeroId);
			break;
		case SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin:
			if (this.SkinTab == null)
			{
				this.SkinTab = NGUIService.AddChild<SceneCollectionHeroInfoSkinTab>(base.gameObject, this.HeroSkinTabPrefab);
				SceneCollectionHeroInfo.CollectionHeroInfoTab collectionHeroInfoTab3 = this.TabButtons.Find((SceneCollectionHeroInfo.CollectionHeroInfoTab t) => t.Type == SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin);
				if (collectionHeroInfoTab3 != null)
				{
					collectionHeroInfoTab3.Contents = this.SkinTab.gameObject;
				}
			}
			// The skin tab opens on the skin currently shown, which can be the one restored by
			// Init.
			this.SkinTab.Init(this.mHeroId, this.mSkinId);
			break;
		}
		if (isClicked)
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
		}
	}

	public void OnTabBaseInfo()
	{
		this.OnTab(true, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo);
	}

	public void OnTabHeroStat()
	{
		this.OnTab(true, SceneCollectionHeroInfo.CollectionHeroInfoTabType.StatInfo);
	}

	public void OnTabBio()
	{
		this.OnTab(true, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BioInfo);
	}

	public void OnTabSkin()
	{
		// Clicks are ignored while the "skin" feature is disabled.
		if (FeatureManager.Instance.CheckFeature("skin"))
		{
			this.OnTab(true, SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin);
		}
	}

	public void OnClickBulletinBoard()
	{
		this.BoardPopup.Init(this.mHeroId);
	}

	public void OnClickSkillPreview()
	{
		// Picks the first slot that has active spawn data, in the order SummoningEntry, Skill1, Skill2,
		// Ultimate. If none has data, a notice is shown instead of changing scene.
		if (this.mHeroId > 0)
		{
			SkillSlots skillSlots = SkillSlots.None;
			if (HeroDataRepository.Instance.GetActiveSkillSpawnData(this.mHeroId, SkillSlots.SummoningEntry) != null)
			{
				skillSlots = SkillSlots.SummoningEntry;
			}
			else if (HeroDataRepository.Instance.GetActiveSkillSpawnData(this.mHeroId, SkillSlots.Active01) != null)
			{
				skillSlots = SkillSlots.Active01;
			}
			else if (HeroDataRepository.Instance.GetActiveSkillSpawnData(this.mHeroId, SkillSlots.Active02) != null)
			{
				skillSlots = SkillSlots.Active02;
			}
			else if (HeroDataRepository.Instance.GetActiveSkillSpawnData(this.mHeroId, SkillSlots.Ultimate) != null)
			{
				skillSlots = SkillSlots.Ultimate;
			}
			if (skillSlots != SkillSlots.None)
			{
				// These GamePlayer fields carry the hero, skin and chosen slot into the
				// SceneBattleSkill scene. Init reads and clears the hero and skin fields.
				GamePlayer.Instance.SkillPresetCasterHeroId = this.mHeroId;
				GamePlayer.Instance.SkillPresetCasterSkinId = this.mSkinId;
				GamePlayer.Instance.SkillPresetCastingSkill = skillSlots;
				GamePlayer.Instance.SkillPresetIsCollectionPopupOpen = false;
				// The flag records whether a SceneCollection component is among the direct
				// children of the current UI root when the preview starts.
				Transform currentSceneUIRoot = SceneManager.Instance.GetCurrentSceneUIRoot();
				for (int i = 0; i < currentSceneUIRoot.childCount; i++)
				{
					Transform child = currentSceneUIRoot.GetChild(i);
					if (child.GetComponent<SceneCollection>())
					{
						GamePlayer.Instance.SkillPresetIsCollectionPopupOpen = true;
					}
				}
				SceneManager.Instance.ChangeScene("SceneBattleSkill", false);
			}
			else
			{
				SceneManager.Instance.ShowConfirmPopup("스킬 보기", "해당 영웅의 스킬 보기는 현재 구현 중입니다.", null, string.Empty, null, CurrencyType.CURRENCY_NONE, 0, null, false, false);
			}
		}
	}

	public void OnClickPreviousHero()
	{
		// Cycles backward with wrap-around: with HeroesOrder [5, 8, 12], hero 8 goes to 5 and hero
		// 5 goes to 12. The current tab is kept. Nothing happens if the current hero is not in the
		// list or the list is empty.
		for (int i = 0; i < this.HeroesOrder.Count; i++)
		{
			if (this.mHeroId == this.HeroesOrder[i])
			{
				if (i == 0)
				{
					this.Init(this.HeroesOrder[this.HeroesOrder.Count - 1], this.CurrentTab, null);
				}
				else
				{
					this.Init(this.HeroesOrder[i - 1], this.CurrentTab, null);
				}
				return;
			}
		}
	}

	public void OnClickNextHero()
	{
		// Forward counterpart of OnClickPreviousHero: with [5, 8, 12], hero 12 wraps to 5.
		for (int i = 0; i < this.HeroesOrder.Count; i++)
		{
			if (this.mHeroId == this.HeroesOrder[i])
			{
				if (i == this.HeroesOrder.Count - 1)
				{
					this.Init(this.HeroesOrder[0], this.CurrentTab, null);
				}
				else
				{
					this.Init(this.HeroesOrder[i + 1], this.CurrentTab, null);
				}
				return;
			}
		}
	}
}
