/*
 * Base for formation views: subclasses return a team's round thumbs for a formation type, built
 * from HeroThumbRoundPrefab.
 */
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

public abstract class TeamAnalysisFormationBase : MonoBehaviour
{
    [SerializeField]
    protected GameObject HeroThumbRoundPrefab;

    public abstract IList<HeroThumbRound> SetHeroThumbs(bool isMyTeam, FormationTypes formationType);
}
