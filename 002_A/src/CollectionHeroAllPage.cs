/*
 * Groups hero thumbnails of one default grade in a titled grid inside the all-heroes view. The
 * grade is fixed by the first hero added. Later heroes with another grade, or with an id already
 * present, are skipped. Init only retitles the page and hides existing thumbs, so Count still
 * includes them.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class CollectionHeroAllPage : MonoBehaviour
{
    #region Component references
    [SerializeField] private UILabel Title;
    [SerializeField] private UIGrid Grid;
    [SerializeField] private GameObject HeroThumbPrefab;
    #endregion

    /// <summary>
    /// Zero until AddHero takes the default_grade of the first hero it is given.
    /// </summary>
    private int HeroGrade;
    private Dictionary<int, CollectionHeroAllThumb> HeroList = new Dictionary<int, CollectionHeroAllThumb>();

    /// <summary>
    /// Counts every created thumb, hidden ones included.
    /// </summary>
    public int Count
    {
        get
        {
            return HeroList.Count;
        }
    }

    public void Init(int grade)
    {
        Title.text = GameData.UITextRepository.Instance.GetText(31027, grade.ToString());
        foreach (CollectionHeroAllThumb thumb in HeroList.Values)
        {
            thumb.gameObject.SetActive(false);
        }
    }

    public void AddHero(HeroData heroData, HeroClientCSV csv)
    {
        if (HeroGrade == 0)
        {
            HeroGrade = csv.default_grade;
        }

        if (HeroGrade != csv.default_grade)
        {
            return;
        }

        if (HeroList.ContainsKey(heroData.HeroId))
        {
            return;
        }

        CollectionHeroAllThumb thumb = null;

        CollectionHeroAllThumb comp = NGUIService.AddChild<CollectionHeroAllThumb>(Grid.gameObject, HeroThumbPrefab);
        HeroList.Add(heroData.HeroId, comp);
        thumb = comp;

        thumb.Init(heroData, csv);
    }

    public void Reposition()
    {
        // Skipped while inactive; CollectionHeroAllView activates pages before it calls this.
        if (gameObject.activeInHierarchy)
        {
            Grid.Reposition();
        }
    }
}
