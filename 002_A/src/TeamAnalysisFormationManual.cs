/*
 * Shows hand-placed thumb positions for a formation. Among the side's ManualFormation entries,
 * those whose type matches are activated and all others hidden. Every slot of a matching entry
 * yields one round thumb, reused if the slot already has a child and otherwise created from the
 * base prefab. Thumbs come back in array order for both sides, with no reversal for the enemy.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamAnalysisFormationManual : TeamAnalysisFormationBase
{
    [SerializeField]
    private ManualFormation[] HeroPositions;

    [SerializeField]
    private ManualFormation[] HeroPositionsEnemy;

    public override IList<HeroThumbRound> SetHeroThumbs(bool isMyTeam, FormationTypes formationType)
    {
        List<HeroThumbRound> list = new List<HeroThumbRound>();
        ManualFormation[] formationArray = !isMyTeam ? this.HeroPositionsEnemy : this.HeroPositions;
        foreach (ManualFormation formation in formationArray)
        {
            // Runs for every entry, so a formation shown earlier is switched off. If several
            // entries share the type, the thumbs of all of them are appended.
            formation.PositionRoot.SetActive(formation.FormationType == formationType);
            if (formation.FormationType == formationType)
            {
                foreach (GameObject obj2 in formation.Position)
                {
                    HeroThumbRound item = null;
                    // A slot that already holds a child is reused, so repeated calls don't stack
                    // new thumbs; if that child lacks HeroThumbRound, the slot is left out.
                    if (obj2.transform.childCount > 0)
                    {
                        Transform child = obj2.transform.GetChild(0);
                        if (child != null)
                        {
                            item = child.GetComponent<HeroThumbRound>();
                        }
                    }
                    else
                    {
                        GameObject obj4 = NGUITools.AddChild(obj2, this.HeroThumbRoundPrefab);
                        item = obj4.GetComponent<HeroThumbRound>();
                    }
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Inspector entry pairing a formation type with its root object and its slot objects.
    /// </summary>
    [Serializable]
    public class ManualFormation
    {
        public FormationTypes FormationType;
        public GameObject PositionRoot;
        public GameObject[] Position;
    }
}
