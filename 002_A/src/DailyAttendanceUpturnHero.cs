/*
 * Fills one upturn hero slot in the attendance popup. SetUpturnHero hides the slot for null;
 * otherwise it shows the slot and sets the season label, the thumbnail and the multiplier label.
 * Each setter returns early when its widget is not assigned.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 출석 팝업 승급 팝업
/// </summary>
public class DailyAttendanceUpturnHero : MonoBehaviour
{
	/// <summary>
	/// 시즌 레이블
	/// </summary>
	[SerializeField]
	private UILabel SeasonLabel;

	/// <summary>
	/// 영웅 이미지 버튼(운영자가 준 이미지에 버튼)
	/// </summary>
	[SerializeField]
	private UITexture HeroThumb;

	/// <summary>
	/// 다수형 레이블
	/// </summary>
	[SerializeField]
	private UILabel MultleLabel;

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// 출석 영웅 입력
	/// </summary>
	/// <param name="upturnHero"></param>
	public void SetUpturnHero(UpturnHero upturnHero)
	{
		if (upturnHero == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			SetSeasonLabel(upturnHero.Season);
			SetHeroThumb(upturnHero.HeroId);
			SetMultipleLabel(upturnHero.Multiple);
		}
	}

	private void SetSeasonLabel(int seasonId)
	{
		if (SeasonLabel == null)
		{
			return;
		}

		// The current league season uses one text; any other season formats its id modulo 100 into
		// another text, so season 2305 shows 5.
		if (seasonId == GamePlayer.Instance.LeagueComponent.idSeason)
		{
			SeasonLabel.text = GameData.UITextRepository.Instance.GetText(18011);
		}
		else
		{
			SeasonLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(18012), seasonId % 100);
		}
	}

	private void SetHeroThumb(int heroId)
	{
		if (HeroThumb == null)
		{
			return;
		}

		// 영웅 이미지
		SkinClientCSV heroClientCSV = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
		if (heroClientCSV != null)
		{
			// Loads from "Textures/HeroUI/<textureDir>/thumb"; when the hero has no default skin,
			// the previous texture stays.
			var strBuilder = new StringBuilder("Textures/HeroUI/");
			strBuilder.Append(heroClientCSV.textureDir);
			strBuilder.AppendFormat("/thumb");
			HeroThumb.mainTexture = ResourceWrapper.Load(strBuilder.ToString(), typeof(Texture)) as Texture;
		}
	}

	private void SetMultipleLabel(float multiple)
	{
		if (MultleLabel == null)
		{
			return;
		}

		// "N0" rounds to a whole number with group separators, so 1500 prints as "1,500" in a
		// culture that uses commas.
		MultleLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(18013), multiple.ToString("N0"));
	}
}
