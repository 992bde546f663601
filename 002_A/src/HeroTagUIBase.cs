/*
 * Shows which tags a hero has by filling a pool of HeroTagUnit children, one per tag repository
 * entry except those with Id 0. BuildTagUnitList grows the pool to the needed size and is shared
 * with subclasses, which fill the same units in the same tag order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class HeroTagUIBase : MonoBehaviour
{
    [SerializeField] protected GameObject Frame;

    [SerializeField] protected UIGrid TagUnitGrid;
    [SerializeField] private GameObject TagUnitPrefab;

    /// <summary>
    /// Indexed in tag repository order; units are added but never removed.
    /// </summary>
    protected List<HeroTagUnit> TagUnitList = new List<HeroTagUnit>();

    public void Init(int heroId)
    {
        try
        {
            BuildTagUnitList();
            // The frame stays hidden in the per-hero view.
            Frame.SetActive(false);

            HeroData currentHeroData = HeroDataRepository.Instance.Find(heroId);

            IList<int> currentHeroTagList = currentHeroData.Tags;

            int index = 0;

            foreach(var t in TagRepository.Instance.Ids)
            {
                TagData curTag = TagRepository.Instance.Find(t);

                if(curTag.Id == 0)
                    continue;

                HeroTagUnit tmpTagUnit = TagUnitList[index];
                // Each unit is flagged by whether the hero's own tag list contains this tag id.
                tmpTagUnit.InitHero(t, currentHeroTagList.Contains(t));
                ++index;
            }

            // With Alphabetic sorting, the grid orders the units by object name when it
            // repositions them.
            TagUnitGrid.sorting = UIGrid.Sorting.Alphabetic;
            TagUnitGrid.Reposition();
        }
        catch(Exception e)
        {
            // Errors go to the exception popup, with this component's ToString as the source.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);            
        }
    }

    protected void BuildTagUnitList()
    {
        // One less than the number of tag ids, matching the entry with Id 0 that the fill loops
        // skip.
        int tagCount = TagRepository.Instance.Ids.Count() - 1;

        // Only grows: existing units are reused, and a smaller requirement leaves the extra units
        // in place.
        if(TagUnitList.Count < tagCount)
        {
            int needUnit = tagCount - TagUnitList.Count;

            for(int i = 0; i < needUnit; ++i)
            {
                GameObject go = NGUITools.AddChild(TagUnitGrid.gameObject, TagUnitPrefab);
                HeroTagUnit tempHeroTag = go.GetComponent<HeroTagUnit>();

                TagUnitList.Add(tempHeroTag);
            }
        }
    }
}
