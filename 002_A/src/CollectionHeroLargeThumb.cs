/*
 * Large variant of the hero thumbnail that adds the collection acquisition text and loads the
 * portrait through the overload that takes an extra true argument.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class CollectionHeroLargeThumb : CollectionHeroAllThumb
{
    #region Component references
    [SerializeField] private UILabel HeroGetCondition;
    #endregion

    public override void Init(HeroData heroData, HeroClientCSV clientCsv)
    {
        base.Init(heroData, clientCsv);
        this.HeroGetCondition.text = clientCsv.CollectionHeroGet;
    }

    protected override void SetPortrait(int heroId)
    {
        NGUIService.SetHeroPortraitByHeroId(this.HeroPortrait, heroId, true);
    }
}
