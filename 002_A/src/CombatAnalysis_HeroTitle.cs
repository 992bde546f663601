/*
 * Shows one title badge whose name, text colors and background sprite come from the score table
 * row for TitleCategory. The static SetHeroTitle overloads find this component on a created object
 * and forward to the instance overloads. Those store the category and side and rebuild the badge
 * through ResetUsingExistValue, and the overload that takes text then replaces the name with that
 * text. Tapping the badge shows the row's description as a tooltip.
 */
using UnityEngine;
using A;

public class CombatAnalysis_HeroTitle : MonoBehaviour {
	[SerializeField] UILabel TitleName;
	[SerializeField] UISprite TitleSprite;

	public bool IsLeftTeam = true;

	public BattleSummaryScoreCategory TitleCategory;

	public static void SetHeroTitle(GameObject go, BattleSummaryScoreCategory titleCategory, bool isLeftTeam) {
		if(go == null)
			return;

		CombatAnalysis_HeroTitle script = go.GetComponent<CombatAnalysis_HeroTitle>();
		if(script) {
			script.SetHeroTitle(titleCategory, isLeftTeam);
		}
	}

	public static void SetHeroTitle(GameObject go, BattleSummaryScoreCategory titleCategory, string titleText, bool isLeftTeam) {
		if(go == null)
			return;

		CombatAnalysis_HeroTitle script = go.GetComponent<CombatAnalysis_HeroTitle>();
		if(script) {
			script.SetHeroTitle(titleCategory, titleText, isLeftTeam);
		}
	}

	public void SetHeroTitle(BattleSummaryScoreCategory titleCategory, bool isLeftTeam) {
		TitleCategory = titleCategory;

		IsLeftTeam = isLeftTeam;

		ResetUsingExistValue();
	}

	public void SetHeroTitle(BattleSummaryScoreCategory titleCategory, string titleText, bool isLeftTeam) {
		TitleCategory = titleCategory;
		IsLeftTeam = isLeftTeam;
		ResetUsingExistValue();

		// Runs after ResetUsingExistValue so the given text replaces the table's first name, while
		// the table's colors and sprite stay.
		SetTotalTitleName(titleText);
	}

	void SetTitleName(BattleSummaryScoreTable table, BattleSummaryScoreCategory titleCategory) {
		if(TitleName == null)
			return;

		// A missing row or category 0 blanks the name and leaves the colors as they were.
		if (table != null && titleCategory != 0)
		{
			TitleName.text = table.TitleName[0];
			SetTitleColor(table.background);
		}
		else
			TitleName.text = string.Empty;
	}

    void SetTitleColor(string background) {
		if(TitleName == null)
			return;

		// Only backgrounds "1", "2" and "3" change the colors; any other value keeps the current
		// ones.
		switch (background)
		{
		case "1":
			TitleName.gradientTop	 = new Color32(255,255,255,255);
			TitleName.gradientBottom = new Color32(170,170,170,255);
			TitleName.effectColor	 = new Color32(0,0,0,255);
			break;
		case "2":
			TitleName.gradientTop	 = new Color32(0,213,245,255);
			TitleName.gradientBottom = new Color32(1,126,254,255);
			TitleName.effectColor	 = new Color32(13,7,33,255);
			break;
		case "3":
			TitleName.gradientTop	 = new Color32(245,115,1,255);
			TitleName.gradientBottom = new Color32(254,55,0,255);
			TitleName.effectColor	 = new Color32(13,7,33,255);
			break;
		}
	}

	public void SetTotalTitleName(string titleText) {
		if(TitleName)
			TitleName.text = titleText;
	}

	void SetTitleSprite(BattleSummaryScoreTable table, bool isLeftTeam) {
		// E.g. background "2" gives "CBT_Base/Result_Heroinfo_Position02"; when there is no row
		// the name is empty.
		string spriteName = table != null ? "CBT_Base/Result_Heroinfo_Position" + "0" + table.background : string.Empty;
		NGUIService.SetUISprite("NewGameUI", spriteName, TitleSprite, false);
		if(TitleSprite)
			TitleSprite.flip = isLeftTeam ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
	}

	public void OnTouchTitle()
	{
		BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)TitleCategory);
		// A category with no row closes any open tooltip instead.
		if(table != null)
			CommonUIManager.Instance.ShowTooltip(table.description);
		else
			CommonUIManager.Instance.CloseTooltip();
	}

	public void ResetUsingExistValue() {
		BattleSummaryScoreTable table = GameData.BattleSummaryScoreRepository.Instance.Find((int)TitleCategory);

		SetTitleName(table, TitleCategory);
		SetTitleSprite(table, IsLeftTeam);
	}
}
