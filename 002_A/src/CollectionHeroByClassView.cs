/*
 * Lists the heroes of one class as large thumbnails in a grid, reusing a pool that grows to the
 * length of sortedList. Thumbs are filled in order for each user-visible hero that passes the
 * class filter, and any thumbs left over are hidden. The ids of the heroes shown are returned
 * through CurrentHeroes.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class CollectionHeroByClassView : MonoBehaviour
{
    #region Component references
    [SerializeField] private UIScrollView ScrollView;
    [SerializeField] private UIGrid Grid;
    [SerializeField] private GameObject HeroPrefab;
    #endregion

    private List<CollectionHeroLargeThumb> HeroList = new List<CollectionHeroLargeThumb>();

    public void Init(List<HeroClientCSV> sortedList, HeroTypes heroType, out List<int> CurrentHeroes)
    {
        CurrentHeroes = new List<int>();

        // The pool is sized to the whole list, which covers every hero the filter could pass.
        if (HeroList.Count < sortedList.Count)
        {
            int iterate = sortedList.Count - HeroList.Count;

            for (int i = 0; i < iterate; ++i)
            {
                CollectionHeroLargeThumb comp = NGUIService.AddChild<CollectionHeroLargeThumb>(Grid.gameObject, HeroPrefab);
                if (comp != null)
                {
                    HeroList.Add(comp);
                }
            }
        }

        int j = 0;
        foreach (HeroClientCSV heroCSV in sortedList)
        {
            if (heroCSV.for_user == 0)
            {
                continue;
            }

            HeroData heroData = HeroDataRepository.Instance.Find(heroCSV.HeroId);

            // Keeps a hero when its type already contains every bit of heroType, or when All is
            // requested. For illustration, with heroType 0b0010, a hero of type 0b0110 passes
            // because the OR gives 0b0110 again, while a hero of type 0b0100 fails.
            if ((heroData.HeroType | heroType) != heroData.HeroType && heroType != HeroTypes.All)
            {
                continue;
            }

            CollectionHeroLargeThumb thumb = HeroList[j++];
            thumb.gameObject.SetActive(true);
            thumb.Init(heroData, heroCSV);

            CurrentHeroes.Add(heroCSV.HeroId);
        }

        // j is the number of thumbs used, so every later thumb is hidden.
        for (int i = j; i < HeroList.Count; ++i)
        {
            HeroList[i].gameObject.SetActive(false);
        }

        Grid.Reposition();
        ScrollView.ResetPosition();
    }
}
