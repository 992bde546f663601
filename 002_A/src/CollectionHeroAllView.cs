/*
 * Lists all user-visible heroes grouped by default grade, with one CollectionHeroAllPage per grade
 * from 1 to 6 inside a table. Init creates any missing pages, feeds each hero to the page for its
 * grade, and returns the listed hero ids through CurrentHeroes in sortedList order. Empty pages
 * are hidden. The table is repositioned at the end of the frame so the pages' grids have been laid
 * out first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using VALMEBEX.GameLogic.Data;

public class CollectionHeroAllView : MonoBehaviour
{
    #region Component references
    [SerializeField] private UIScrollView ScrollView;
    [SerializeField] private UITable Table;
    [SerializeField] private GameObject HeroAllPrefab;
    #endregion

    private Dictionary<int, CollectionHeroAllPage> HeroByGradeListDic = new Dictionary<int, CollectionHeroAllPage>();

    public void Init(List<HeroClientCSV> sortedList, out List<int> CurrentHeroes)
    {
        CurrentHeroes = new List<int>();

        // The table stays hidden while the pages are filled and is shown again just before the
        // delayed reposition.
        Table.gameObject.SetActive(false);

        if (HeroByGradeListDic.Count < 6)
        {
            // On the first call the dictionary is empty, so pages keyed 1 through 6 are created.
            int iterate = 6 - HeroByGradeListDic.Count;

            for (int i = 1; i <= iterate; ++i)
            {
                CollectionHeroAllPage comp = NGUIService.AddChild<CollectionHeroAllPage>(Table.gameObject, HeroAllPrefab);
                if (comp != null)
                {
                    comp.gameObject.SetActive(false);
                    HeroByGradeListDic.Add(i, comp);
                    comp.Init(i);
                }
            }
        }

        foreach (HeroClientCSV csv in sortedList)
        {
            // Rows with for_user 0 are left out of both the pages and CurrentHeroes.
            if (csv.for_user == 0)
            {
                continue;
            }

            HeroData heroData = HeroDataRepository.Instance.Find(csv.HeroId);

            if (HeroByGradeListDic.ContainsKey(csv.default_grade))
            {
                HeroByGradeListDic[csv.default_grade].AddHero(heroData, csv);
            }
            // The id is added even when no page exists for its grade.
            CurrentHeroes.Add(csv.HeroId);

        }

        foreach (KeyValuePair<int, CollectionHeroAllPage> page in HeroByGradeListDic)
        {
            page.Value.gameObject.SetActive(page.Value.Count > 0 );
            page.Value.Reposition();
        }

        this.Table.gameObject.SetActive(true);
        StartCoroutine(this.RepositionTable());
    }

    private IEnumerator RepositionTable()
    {
        // Waiting for the end of the frame lets the pages' new sizes take effect before the table
        // measures them.
        yield return new WaitForEndOfFrame();
        this.Table.Reposition();
        this.ScrollView.ResetPosition();
    }
}
