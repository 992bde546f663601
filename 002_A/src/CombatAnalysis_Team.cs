/*
 * Shows one team's result: the win or lose sprite, summed attack and defense as gauges and
 * numbers, and one hero card per hero. SetCombatAnalysisTeam stores the per-hero score and title
 * dictionaries first, because SetHeroes and the best and worst lookups read them by hero
 * InstanceUniqueId. Hero cards are pooled in HeroThumbList, and surplus cards are cleared with a
 * null summary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using A;
using System.Linq;

public class CombatAnalysis_Team : MonoBehaviour {
	[SerializeField] GameObject WinSprite;
	[SerializeField] GameObject LoseSprite;
	[SerializeField] UISprite TeamAttackGauge;
	[SerializeField] UISprite TeamDefenseGauge;
	[SerializeField] UILabel TeamAttackValue;
	[SerializeField] UILabel TeamDefenseValue;
	[SerializeField] UIGrid HeroThumbGrid;
	[SerializeField] GameObject CombatAnalysisHeroPrefab;

	List<CombatAnalysis_Hero> HeroThumbList = new List<CombatAnalysis_Hero>();
	/// <summary>
	/// Score per hero InstanceUniqueId, used to pick the team's best and worst hero.
	/// </summary>
	Dictionary<int, int> TeamRecordScore;
	Dictionary<int, List<BattleSummaryScoreCategory>> TeamPositiveNormalTitleList;
	Dictionary<int, List<BattleSummaryScoreCategory>> TeamNegativeNormalTitleList;
    Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> TeamTotalTitleList;

	public void SetCombatAnalysisTeam(Battle.TeamBattleStats thisTeamSummary, float ADMax, bool win, Dictionary<int, int> teamRecordScore, Dictionary<int, List<BattleSummaryScoreCategory>> teamPositiveNormalTitleList, Dictionary<int, List<BattleSummaryScoreCategory>> teamNegativeNormalTitleList, Dictionary<int, Dictionary<BattleSummaryScoreCategory, string>> teamTotalTitleList) {
		TeamRecordScore = teamRecordScore;
		TeamPositiveNormalTitleList = teamPositiveNormalTitleList;
		TeamNegativeNormalTitleList = teamNegativeNormalTitleList;
		TeamTotalTitleList = teamTotalTitleList;

		float teamAttack = GetTeamAttack(thisTeamSummary);
		float teamDefense = GetTeamDamageReduced(thisTeamSummary);

		SetWinLoseSprites(win);

		SetGauges(teamAttack, teamDefense, ADMax);
		SetValues(teamAttack, teamDefense);

		SetHeroes(thisTeamSummary, ADMax);
	}

	void SetWinLoseSprites(bool win) {
		if(WinSprite) {
			WinSprite.SetActive(win);
		}

		if(LoseSprite) {
			LoseSprite.SetActive(!win);
		}
	}

	void SetGauge(UISprite sprite, float ratio) {
		if(sprite == null)
			return;

		sprite.fillAmount = ratio;
	}

	void SetGauges(float attack, float defense, float ADMax) {
        // The larger of the value and ADMax is the divisor, so the fill stays at most 1 for
        // non-negative values: attack 500 at an ADMax of 1000 fills 0.5, and attack 1200 fills 1.
        SetGauge(TeamAttackGauge, attack / Mathf.Max(attack, ADMax));
        SetGauge(TeamDefenseGauge, defense / Mathf.Max(defense, ADMax));
	}

    float GetTeamAttack(Battle.TeamBattleStats teamSummary) {
		// Stat sums are added as ints and returned as float.
		int result = 0;

		foreach(Battle.HeroBattleStats hero in teamSummary.Heroes) {
			result += hero.PhysicalAttack + hero.MagicAttack;
		}

		return result;
	}

    float GetTeamDamageReduced(Battle.TeamBattleStats teamSummary) {
		int result = 0;

		foreach(Battle.HeroBattleStats hero in teamSummary.Heroes) {
			result += hero.PhysicalDamageReduced + hero.MagicDamageReduced;
		}

		return result;
	}

	void SetHeroes(Battle.TeamBattleStats thisTeamSummary, float ADMax) {
		int bestUniqueId = GetTeamBestHeroUniqueId();
		int worstUniqueId = GetTeamWorstHeroUniqueId();

		// The pool only grows to the team size; it never shrinks.
		if(HeroThumbList.Count < thisTeamSummary.Heroes.Count) {
			int CreateCount = thisTeamSummary.Heroes.Count - HeroThumbList.Count;
			for(int i = 0; i < CreateCount; i++) {
				GameObject hero = NGUITools.AddChild(HeroThumbGrid.gameObject, CombatAnalysisHeroPrefab);
				CombatAnalysis_Hero heroScript = hero.GetComponent<CombatAnalysis_Hero>();
				// Prefab instances without the card component stay in the grid but are kept out of
				// the pool.
				if(heroScript != null) {
					HeroThumbList.Add(heroScript);
				}
			}
		}

		for(int i = 0; i < HeroThumbList.Count; ++i) {
			if(HeroThumbList[i] == null)
				continue;

			// Cards past the team size are reset with a null summary, which empties them.
			if(i < thisTeamSummary.Heroes.Count) {
				Battle.HeroBattleStats selectedHeroSummary = thisTeamSummary.Heroes.ElementAt(i);

				IEnumerable<BattleSummaryScoreCategory> normalTitle = GetHeroNormalTitle(selectedHeroSummary.InstanceUniqueId);

                HeroThumbList[i].SetCombatAnalysisHero(selectedHeroSummary, bestUniqueId == selectedHeroSummary.InstanceUniqueId, worstUniqueId == selectedHeroSummary.InstanceUniqueId, normalTitle, GetHeroTotalTitle(selectedHeroSummary.InstanceUniqueId), ADMax);
			} else {
				HeroThumbList[i].SetCombatAnalysisHero(null, false, false, null, null, 0);
			}
		}

		HeroThumbGrid.Reposition();
	}

	void SetValues(float attack, float defense) {
		SetValue(TeamAttackValue, attack);
		SetValue(TeamDefenseValue, defense);
	}

    void SetValue(UILabel label, float value) {
		if(label == null)
			return;

		// N0 rounds to a whole number with group separators; e.g. 12345.6 shows as 12,346 under a
		// culture that uses commas.
		label.text = value.ToString("N0");
	}

	public int GetTeamBestHeroUniqueId() {
		int score = int.MinValue;
		int uniqueTid = int.MinValue;

		// Scans from the last entry down and keeps the last match of the running maximum, so on
		// ties the entry earliest in enumeration order wins. An empty dictionary returns
		// int.MinValue.
		for(int i = TeamRecordScore.Count - 1; i >= 0; i--)
		{
			score = Mathf.Max(score, TeamRecordScore.Values.ElementAt(i));
			if(score == TeamRecordScore.Values.ElementAt(i))
				uniqueTid = TeamRecordScore.Keys.ElementAt(i);
		}
        return uniqueTid;
	}

	public int GetTeamWorstHeroUniqueId() {
		int score = int.MaxValue;
        int uniqueTid = int.MaxValue;

		// Scans forward, so on ties the entry latest in enumeration order wins. An empty
		// dictionary returns int.MaxValue.
		foreach(KeyValuePair<int, int> pair in TeamRecordScore)
		{
			score = Mathf.Min(score, pair.Value);
			if(score == pair.Value)
				uniqueTid = pair.Key;
		}
        return uniqueTid;
	}

    IEnumerable<BattleSummaryScoreCategory> GetHeroNormalTitle(int uniqueId) {
		// uniqueId must be a key in both normal-title dictionaries, or the indexer throws
		// KeyNotFoundException.
		return TeamPositiveNormalTitleList[uniqueId].Concat(TeamNegativeNormalTitleList[uniqueId]);
    }

	Dictionary<BattleSummaryScoreCategory, string> GetHeroTotalTitle(int uniqueId) {
		// A hero without total titles gets null, which the card treats as having no total titles.
		if(TeamTotalTitleList.ContainsKey(uniqueId))
			return TeamTotalTitleList[uniqueId];
		else
			return null;
	}

	//-- Helper

	public Transform GetTeamNameTransform() {
		// Looks only among direct children for one named TeamName and returns null if there is
		// none.
		return this.transform.FindChild("TeamName");
	}
}
