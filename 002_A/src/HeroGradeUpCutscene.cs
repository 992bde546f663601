/*
 * Shows a hero's grade increase as thumbnails before and after, plus a reward line. Awake builds
 * both thumbnails from the same prefab, so Init only fills them in. Init looks up the player's
 * hero and its skin, and throws ArgumentException if either is missing. Otherwise it sets the
 * animator grade, fills the thumbnails with the old and new grade, plays the sound and formats the
 * reward text. OnClickClose resets the animator, advances the tutorial and destroys the cutscene.
 */
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class HeroGradeUpCutscene : CutsceneBase
{
	[SerializeField]
	private Animator GradeAnimator = null;

	[SerializeField]
	private GameObject BeforeParent = null;
	[SerializeField]
	private GameObject AfterParent = null;

	private string HeroThumbPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbLarge";
	private HeroThumbLarge HeroThumbBefore = null;
	private HeroThumbLarge HeroThumbAfter = null;

	[SerializeField]
	private UILabel GradeUpRewardLabel = null;

	[SerializeField]
	private string SoundName = string.Empty;

	private void Awake()
	{
		SetUIResolution();
		HandleCameraViewport();

		CreateThumbs();
	}

	/// <summary>
	/// Both thumbnails are instances of the one loaded prefab, under separate parents.
	/// </summary>
	private void CreateThumbs()
	{
		GameObject original = ResourceWrapper.Load<GameObject>(HeroThumbPath);

		GameObject heroBeforeObj = NGUITools.AddChild(BeforeParent, original);
		HeroThumbBefore = heroBeforeObj.GetComponent<HeroThumbLarge>();

		GameObject heroAfterObj = NGUITools.AddChild(AfterParent, original);
		HeroThumbAfter = heroAfterObj.GetComponent<HeroThumbLarge>();
	}

	public void Init(int heroIndex)
	{
		InitHeroThumb(heroIndex);
	}

	private void InitHeroThumb(int heroIndex)
	{
		// Cleared first so that the label stays empty if a lookup fails and throws.
		GradeUpRewardLabel.text = string.Empty;

		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
		if (playerHero == null)
		{
			throw new System.ArgumentException();
		}

		SkinClientCSV skinCsv = SkinClientRepository.Instance.Find(playerHero.SkinId);
		if (skinCsv != null)
		{
			// 애니메이션 XML에서 처리중이다.
			GradeAnimator.SetInteger(@"grade", playerHero.Grade);

			if (HeroThumbBefore != null)
			{
				// Grade 4 shows 3 on the before thumbnail and 4 on the after one.
				HeroThumbBefore.Init(playerHero.Grade - 1, skinCsv.textureDir, playerHero.ConditionStep, playerHero.HeroType, skinCsv.localname, string.Empty);
			}

			if (HeroThumbAfter != null)
			{
				HeroThumbAfter.Init(playerHero.Grade, skinCsv.textureDir, playerHero.ConditionStep, playerHero.HeroType, skinCsv.localname, string.Empty);
			}

			SoundEffectManager.Instance.PlayClip(SoundName, true);
			int runeSlot = HeroGradeUpCsvRepository.Instance.FindHeroRuneSlotCount(playerHero.Grade);
			int maxSkillLevel = HeroGradeUpCsvRepository.Instance.FindHeroSkillLevelLimit(playerHero.Grade);
			// Text 24001 receives the skill level limit first and the rune slot count second, both
			// for the new grade.
			GradeUpRewardLabel.text = GameData.UITextRepository.Instance.GetText(24001, new string[] { maxSkillLevel.ToString(), runeSlot.ToString() });
		}
		else
		{
			// Feel free to throw.
			throw new System.ArgumentException();
		}
	}

	public void OnClickClose()
	{
		GradeAnimator.ResetTrigger(@"grade");

		// Advances the tutorial on every close, without checking the type of the current step.
		TutorialManager.Instance.AdvanceStep(false);

		Destroy(gameObject);
	}
}
