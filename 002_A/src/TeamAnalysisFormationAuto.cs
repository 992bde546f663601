/*
 * Places round hero thumbs for a formation taken from FormationRepository, splitting its
 * placements into a front row and a rear row of pre-built UIGrid children. Each placement takes
 * the next child of its row, reusing a thumb already under it or instantiating the base class
 * prefab. Children left unused are hidden and the grids repositioned. The returned list follows
 * placement order for the own team and is reversed for the enemy.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamAnalysisFormationAuto : TeamAnalysisFormationBase
{
    [SerializeField]
    private UIGrid[] LeftTeamFormationGrid;

    [SerializeField]
    private UIGrid[] RightTeamFormationGrid;

    /// <summary>
    /// Returns null for an unknown formation type before touching any grid.
    /// </summary>
    public override IList<HeroThumbRound> SetHeroThumbs(bool isMyTeam, FormationTypes formationType)
    {
        List<HeroThumbRound> list = new List<HeroThumbRound>();
        UIGrid[] girdArray = !isMyTeam ? this.RightTeamFormationGrid : this.LeftTeamFormationGrid;
        Formation formation;
        if (!FormationRepository.Instance.TryGetValue(formationType, out formation))
        {
            return null;
        }
        // Children used so far per row: index 0 is Front, 1 is Rear. It also decides which
        // children stay visible afterwards, so each grid array may hold at most two grids.
        int[] numArray = new int[2];
        using (IEnumerator<Placement> enumerator = formation.Placements.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Placement placement = enumerator.Current;
                Transform transform = null;
                int index = this.PositionTypeToIndex(placement.PositionType);
                if (index >= 0)
                {
                    // GetChild throws when a row has fewer children than placements of that type,
                    // so each grid needs enough pre-made children.
                    transform = girdArray[index].transform.GetChild(numArray[index]);
                    numArray[index] += 1;
                    if (transform != null)
                    {
                        HeroThumbRound item = null;
                        if (transform.childCount > 0)
                        {
                            Transform child = transform.GetChild(0);
                            if (child != null)
                            {
                                item = child.GetComponent<HeroThumbRound>();
                            }
                        }
                        else
                        {
                            GameObject go = NGUITools.AddChild(transform.gameObject, this.HeroThumbRoundPrefab);
                            item = go.GetComponent<HeroThumbRound>();
                        }
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
            }
        }
        if (!isMyTeam)
        {
            // The reversal covers the whole list across both rows.
            list.Reverse();
        }
        for (int i = 0; i < girdArray.Length; i++)
        {
            for (int j = 0; j < girdArray[i].transform.childCount; j++)
            {
                Transform transform3 = girdArray[i].transform.GetChild(j);
                // Keeps the first numArray[i] children visible. For example, two Front placements
                // keep children 0 and 1 of grid 0 and hide the rest.
                transform3.gameObject.SetActive(j < numArray[i]);
            }
            girdArray[i].Reposition();
        }
        return list;
    }

    private int PositionTypeToIndex(FormationBuffPositionType type)
    {
        switch (type)
        {
            case FormationBuffPositionType.Front:
                return 0;

            case FormationBuffPositionType.Rear:
                return 1;
        }
        // Any other position type has no row.
        return -1;
    }
}
