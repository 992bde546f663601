/*
 * Fills one hero card in the combat analysis: thumbnail, best and worst markers, up to two titles,
 * and attack and defense gauges. SetCombatAnalysisHero runs each setter and only then stores
 * HeroSummary, which OnTouchSelf sends in a selection message when the thumbnail is clicked. The
 * card is reused, so every setter clears or overwrites what the previous call left. Passing a null
 * summary leaves an empty card with hidden gauges and no titles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using A;

public partial class CombatAnalysis_Hero : MonoBehaviour {
	/// <summary>
	/// Null until SetCombatAnalysisHero runs; afterwards it holds whatever summary was last passed
	/// in, null included.
	/// </summary>
	public Battle.HeroBattleStats HeroSummary { get; private set; }
	[SerializeField] UISprite BaseSprite;
	[SerializeField] GameObject HeroThumbParent;
	[SerializeField] GameObject IsBestInTeam;
	[SerializeField] GameObject IsWorstInTeam;
	[SerializeField] UIGrid TitleGrid;
	[SerializeField] UISprite AttackGauge;
	[SerializeField] GameObject AttackGaugeBg;
	[SerializeField] UISprite DefenseGauge;
	[SerializeField] GameObject DefenseGaugeBg;
	[SerializeField] GameObject HeroThumbPrefab;
	[SerializeField] GameObject HeroTitleUnitPrefab;

	/// <summary>
	/// Selects the frame sprite, the title flip and the side reported in the click message.
	/// </summary>
	public bool IsLeftTeam = true;

    public void SetCombatAnalysisHero(Battle.HeroBattleStats heroSummary, bool isBest, bool isWorst, IEnumerable<BattleSummaryScoreCategory> normalTitleList, Dictionary<BattleSummaryScoreCategory, string> totalTitleList, float ADMax) {
		SetHeroThumb(heroSummary);
		SetBest(isBest);
		SetWorst(isWorst);
		SetTitleList(normalTitleList, totalTitleList);
		SetGauges(heroSummary, ADMax);

		HeroSummary = heroSummary;
	}

    void SetHeroThumb(Battle.HeroBattleStats heroSummary) {
		if(HeroThumbParent == null)
			return;

		// The old thumbnail is removed first so a reused card never shows two.
		NGUIService.DestroyAllChildUI(HeroThumbParent.transform);

		if(heroSummary != null) {
			GameObject heroThumb = NGUITools.AddChild(HeroThumbParent, HeroThumbPrefab);
			heroThumb.SetActive(true);

			HeroThumb script = heroThumb.GetComponent<HeroThumb>();
			if(script != null) {
				VALMEBEX.GameLogic.Data.HeroSetting hero = new HeroSetting() { HeroId = heroSummary.HeroId, Grade = heroSummary.Grade, Level = heroSummary.Level, Condition = heroSummary.Condition };
				VALMEBEX.GameLogic.Data.SkinSetting skinSetting = new VALMEBEX.GameLogic.Data.SkinSetting();
				skinSetting.Id = heroSummary.SkinId;
				hero.Skin = skinSetting;

				script.SetHero(hero, HeroThumb.HeroThumbType.LeagueStatistics, TeamSide.Left, true);
                script.SetHeroThumbShader(heroSummary.IsDead);
			}

			// The click handler is bound by method name, so OnTouchSelf must keep its name. It is
			// attached only to thumbnails built for a non-null summary, so a click always has a
			// HeroSummary to read.
			UIEventTrigger Script = heroThumb.GetComponent<UIEventTrigger>();
			if(Script)
			{
				Script.onClick.Clear();
				Script.onClick.Add(new EventDelegate(this, "OnTouchSelf"));
			}
		}
	}

	void SetBest(bool isBest) {
		if(IsBestInTeam) {
			IsBestInTeam.SetActive(isBest);
		}

		string spriteName = string.Empty;

		// Left-team cards get frame 03 and right-team cards frame 05.
		if(BaseSprite && isBest)
			spriteName = IsLeftTeam ? "CBT_Base/ItemGradeFrame_03" : "CBT_Base/ItemGradeFrame_05";
		else
			spriteName = IsLeftTeam ? "CBT_Base/ItemGradeFrame_03" : "CBT_Base/ItemGradeFrame_05";
		NGUIService.SetUISprite("NewGameUI", spriteName, BaseSprite, false);
	}

	void SetWorst(bool isWorst) {
		if(IsWorstInTeam) {
			IsWorstInTeam.SetActive(isWorst);
		}
	}

	void SetTitleList(IEnumerable<BattleSummaryScoreCategory> normalTitleList, Dictionary<BattleSummaryScoreCategory, string> totalTitleList) {
		NGUIService.DestroyAllChildUI(TitleGrid.transform);

		// Groups titles by their table value; the sorted keys let the loop below show the
		// highest-valued titles first.
		SortedDictionary<int, Dictionary<BattleSummaryScoreCategory, string>> mergedTitleList = new SortedDictionary<int, Dictionary<BattleSummaryScoreCategory, string>>();

		if(normalTitleList != null) {
			foreach(BattleSummaryScoreCategory key in normalTitleList) {
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)key);
				if(table == null)
					continue;

				// Normal titles always use the first tier of their table row.
				int titleValue = table.Value[0];
				if(!mergedTitleList.ContainsKey(titleValue))
					mergedTitleList.Add(titleValue, new Dictionary<BattleSummaryScoreCategory, string>());

				mergedTitleList[titleValue].Add(key, table.TitleName[0]);
			}
		}

		if(totalTitleList != null) {
			foreach(KeyValuePair<BattleSummaryScoreCategory, string> pair in totalTitleList) {
				BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)pair.Key);
				if(table == null)
					continue;

				// A total title takes the value of the tier whose name equals the given text; text
				// that matches no tier adds nothing.
				for(int i = 0; i < table.TitleName.Count; i++) {
					if(table.TitleName[i] != pair.Value)
						continue;

					int titleValue = table.Value[i];
					if(!mergedTitleList.ContainsKey(titleValue))
						mergedTitleList.Add(titleValue, new Dictionary<BattleSummaryScoreCategory, string>());

					// Dictionary.Add throws if the same category lands twice in one value bucket,
					// so a category must not appear in both lists with the same value.
					mergedTitleList[titleValue].Add(pair.Key, pair.Value);
				}
			}
		}

		int titleValueIndex = 0;
		int seeMoreIndex = 2;
		// Walks the buckets from the highest value down and stops after seeMoreIndex titles; e.g.
		// buckets 30 and 10 holding one title each show both, the 30 first.
		for(int i = mergedTitleList.Count - 1; i >= 0; i--) {
			foreach(KeyValuePair<BattleSummaryScoreCategory, string> pair in mergedTitleList.Values.ElementAt(i)) {
				GameObject title = NGUITools.AddChild(TitleGrid.gameObject, HeroTitleUnitPrefab);

				CombatAnalysis_HeroTitle.SetHeroTitle(title, pair.Key, pair.Value, IsLeftTeam);
				++titleValueIndex;
				if(titleValueIndex >= seeMoreIndex) {
					TitleGrid.Reposition();
					return;
				}
			}
		}
	}

	void SetGauge(UISprite sprite, float ratio) {
		if(sprite == null)
			return;

		sprite.fillAmount = ratio;
	}

	void SetGauges(Battle.HeroBattleStats heroSummay, float ADMax) {
        if(heroSummay != null) {
            float attack = heroSummay.PhysicalAttack + heroSummay.MagicAttack;
            float defense = heroSummay.PhysicalDamageReduced + heroSummay.MagicDamageReduced;

            // Fill is the raw sum divided by ADMax; e.g. 300 physical plus 200 magic attack at an
            // ADMax of 1000 fills 0.5.
            SetGauge(AttackGauge, attack / ADMax);
            SetGauge(DefenseGauge, defense / ADMax);
		} else {
			AttackGauge.gameObject.SetActive(false);
			AttackGaugeBg.SetActive(false);
			DefenseGauge.gameObject.SetActive(false);
			DefenseGaugeBg.SetActive(false);
		}
	}	
	//-- Message

	public void OnTouchSelf()
	{
		MessagingSystem.Instance.TriggerMessage(new CombatAnalysisHeroSelectMessage(IsLeftTeam, HeroSummary.InstanceUniqueId));
	}
}
