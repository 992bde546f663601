/*
 * Shows a hero thumbnail in a shop row and marks it when the hero is this season's upturn hero.
 */
using UnityEngine;

public class UnitShopList_Hero : HeroThumbLarge
{
    [SerializeField] private GameObject UpturnDisplay = null;



    public void Show(int heroId)
    {
        HeroClientCSV csv = HeroClientCSVRepository.Instance.Find(heroId);
        if (csv == null)
        {
            // With no client data row, a fallback Init passes hero id 0 and the requested id as
            // text.
            Init(0, string.Empty, 0, VALMEBEX.GameLogic.Character.HeroTypes.None, heroId.ToString(), string.Empty);
            SetUpturn(0);
        }
        else
        {
            Init(csv.HeroId, csv.default_grade, 0);

            // 상승 이벤트로 온 영웅 처리
            SetUpturn(csv.HeroId);
        }

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SetUpturn(int heroId)
    {
        // The upturn display shows only when the season's upturn hero id equals heroId. The
        // fallback path passes 0.
        bool isUpturnHero = (GamePlayer.Instance.UpturnHeroComponent.GetThisSeasonUpturnHeroId() == heroId);
        UpturnDisplay.SetActive(isUpturnHero);
    }
}
