/*
 * Popup for this season's upturn hero that shows its large thumbnail, name, class icon, collection
 * text and multiplier, opened and closed by toggling its own GameObject.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class RaidUpturnPopup : MonoBehaviour 
{
	[SerializeField]
	UITexture Thumb;

	[SerializeField]
	UISprite ClassIcon;

	[SerializeField]
	UILabel HeroName;

	[SerializeField]
	UILabel UpturnRatio;

	[SerializeField]
	UILabel CollectionText;

	public void ToggleUpturn()
	{
		if(gameObject.activeInHierarchy)
		{
			CloseUpturn();
			return;
		}

		ShowUpturn();
	}

	public void ShowUpturn()
	{
		UpturnHero upturnHero = GamePlayer.Instance.UpturnHeroComponent.GetThisSeasonUpturnHero();

		// With no upturn hero nothing is filled and the popup is not activated.
		if (upturnHero != null)
		{
			SkinClientCSV table = SkinClientRepository.Instance.FindDefaultByHeroId(upturnHero.HeroId);
			if (table != null)
			{
				Thumb.mainTexture = ResourceWrapper.Load<Texture>("Textures/HeroUI/" + table.textureDir + "/" + "large_thumb");
				HeroName.text = table.localname;

				HeroClientCSV heroClient = HeroClientCSVRepository.Instance.Find(upturnHero.HeroId);
				CollectionText.text = heroClient != null ? heroClient.CollectionHeroGet : string.Empty;

				HeroData heroData = HeroDataRepository.Instance.Find(upturnHero.HeroId);
				NGUIService.SetHeroClassUISprite(ClassIcon, heroData.HeroType, true);
			}

			// Set even when the skin entry is missing; the pattern drops insignificant zeros, so 2
			// shows "2", 1.5 shows "1.5" and 0.5 shows ".5".
			UpturnRatio.text = upturnHero.Multiple.ToString("##.##");

			gameObject.SetActive(true);
		}
	}

	public void CloseUpturn()
	{
		gameObject.SetActive(false);
	}
}
