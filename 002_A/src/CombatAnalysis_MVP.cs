/*
 * Shows the match MVP: a hero thumbnail built from the hero's id, grade, level and skin, with its
 * shader set from whether the hero died, plus whichever of the left or right markers matches the
 * hero's team.
 */
using UnityEngine;
using A;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class CombatAnalysis_MVP : MonoBehaviour {
	[SerializeField] HeroThumb Thumb = null;
	[SerializeField] GameObject IsLeft = null;
	[SerializeField] GameObject IsRight = null;

	void Start () {
	
	}

	void Update () {
	
	}

	public void SetMVP(Battle.HeroBattleStats heroSummary, bool isLeftTeam) {
		SetHeroThumb(heroSummary);
		SetLeftOrRight(isLeftTeam);
	}

	void SetHeroThumb(Battle.HeroBattleStats heroSummary) {
		if(Thumb == null)
			return;

		VALMEBEX.GameLogic.Data.HeroSetting hero = new HeroSetting() { HeroId = heroSummary.HeroId, Grade = heroSummary.Grade, Level = heroSummary.Level };
		VALMEBEX.GameLogic.Data.SkinSetting skinSetting = new VALMEBEX.GameLogic.Data.SkinSetting(0, heroSummary.SkinId, 0, 0 , 0);
		hero.Skin = skinSetting;
		Thumb.SetHero(hero, HeroThumb.HeroThumbType.LeagueStatistics, TeamSide.Left, false);
        Thumb.SetHeroThumbShader(heroSummary.IsDead);
	}

	void SetLeftOrRight(bool isLeftTeam) {
		// When both markers are assigned, exactly one of them is active.
		if(IsLeft) {
			IsLeft.SetActive(isLeftTeam);
		}
		if(IsRight) {
			IsRight.SetActive(!isLeftTeam);
		}
	}
}
