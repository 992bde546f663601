/*
 * Fills a hero skin tab in the collection scene for a hero id, looking that hero up among the
 * player's heroes. Init must run first, because it sets the hero and skin ids that the thumb list
 * and skin info refreshes read.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Data;

public class SceneCollectionHeroInfoSkinTab : HeroInfoSkinTabBase
{
    int SelectedHeroId;

    public void Init(int heroId, int skinId)
    {
	    SelectedHeroId = heroId;
		// A skin id of 0 means no skin was picked, so the hero's default skin is shown instead.
		if (skinId == 0)
		{
		    SelectedSkinId = HeroSetting.GetDefaultSkinId(heroId);
		}
		else
		{
			SelectedSkinId = skinId;
		}
	    RefreshSkinThumbList (GetPlayerHero(), SelectedHeroId, false);
	    RefreshSkinInfo ();
    }

	protected override PlayerHero GetPlayerHero()
	{
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(SelectedHeroId);

		return playerHero;
	}

    protected override void RefreshSkinThumbList()
    {
        RefreshSkinThumbList(GetPlayerHero(), SelectedHeroId, false);
    }

    protected override void RefreshSkinInfo()
    {
        SkinData skin = SkinDataRepository.Instance.Find(SelectedHeroId, SelectedSkinId);

        RefreshSkinStatList(skin);
        RefreshTag(skin);
        
    }

    void RefreshSkinStatList(SkinData data)
    {
        // With no skin data the method returns without touching the grid or the no-stat notice, so
        // both keep their last state on screen.
        if (data == null)
            return;

        int validCount = data.GetValidOptionCount();
        NoStatAnounce.SetActive(validCount == 0);
        SkinStatGrid.gameObject.SetActive(validCount > 0);
        // Each slot maps to one option id. An option equal to SkinOptionData.Invalid hides its
        // slot, and the grid is repositioned once after all slots are set.
        for (int i = 0; i < SkinStatList.Count; ++i)
        {
            int optionId = i + 1; // start from 1
            SkinOptionData option = data.GetSkinOption(optionId);
            if (SkinOptionData.Invalid.Equals(option))
            {
                SkinStatList[i].gameObject.SetActive(false);
                continue;
            }
            int maxEnchantCount = SkinEnchantCostTypeRepository.Instance.GetMaxEnchantCountByCostType(option.OptionEnchantCostTypeId);

            SkinStatList[i].Init (option, maxEnchantCount);
        }
        SkinStatGrid.Reposition();
    }
}
