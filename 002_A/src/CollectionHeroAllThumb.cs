/*
 * Shows one hero in the collection: a portrait, a class icon, a row of stars sized to the default
 * grade, and the name. Subclasses can change how the portrait is loaded by overriding SetPortrait.
 * A click sends CollectionHeroSelectedMessage with the stored hero id.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class CollectionHeroAllThumb : MonoBehaviour
{
    #region Component references
    [SerializeField] protected UITexture HeroPortrait;
    [SerializeField] private UISprite HeroClass;
    [SerializeField] private UIGrid GradeStars;
    [SerializeField] private UILabel HeroName;
    #endregion

    protected int HeroId;

    public virtual void Init(HeroData heroData, HeroClientCSV clientCsv)
    {
        this.HeroId = heroData.HeroId;

        this.SetPortrait(heroData.HeroId);

        NGUIService.SetHeroClassUISprite(this.HeroClass, heroData.HeroType, true);

        // Stars are prebuilt children; with default_grade 3, the first three stay active and the
        // rest are hidden.
        for (int i = 0; i < this.GradeStars.transform.childCount; ++i)
        {
            Transform child = this.GradeStars.transform.GetChild(i);
            child.gameObject.SetActive((i < clientCsv.default_grade));
        }

        // Repositioning packs the active stars together after some were hidden.
        this.GradeStars.Reposition();

        this.HeroName.text = clientCsv.localname;
    }

    protected virtual void SetPortrait(int heroId)
    {
        NGUIService.SetHeroPortraitByHeroId(this.HeroPortrait, heroId);
    }

    public void OnClicked()
    {
        MessagingSystem.Instance.TriggerMessage(new CollectionHeroSelectedMessage(this.HeroId));
    }
}
