/*
 * Draws the pre-battle team analysis board that the mode-specific subclasses build on. Init
 * computes each hero's first target and asks the formation object for the left and right portrait
 * lists. It then fills those lists from each team's MemberMap, keyed by slot, and calls SetArrows
 * last. SetArrows moves arrow anchors onto the portraits and, for each hero of the current team
 * whose target is found in the other team, shows an arrow aimed and sized to reach it. The arrows
 * are timed so that targets hit by more attackers animate first. Subclasses override Init and
 * reuse InitHeroThumb and SetArrows.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using System;

public class TeamAnalysisBattleGroundBase : MonoBehaviour
{
    [SerializeField]
    protected TeamAnalysisFormationBase BattleGroundFormation;


    /// <summary>
    /// These are the anchors placed on the left team's portraits; when the left team is current,
    /// each one is rotated toward its hero's target.
    /// </summary>
    [SerializeField]
    private Transform[] LeftToRightArrowPos;


    [SerializeField]
    private Transform[] RightToLeftArrowPos;


    [SerializeField]
    private GameObject[] LeftArrows;


    [SerializeField]
    private GameObject[] RightArrows;


    [SerializeField]
    protected HeroThumbDragDropHandler DragHandler;


    [SerializeField]
    protected GameObject PreferableHeroThumbPrefab;

    protected List<HeroThumbRound> LeftTeamHeroThumbs;
    protected List<HeroThumbRound> RightTeamHeroThumbs;

    public virtual void Init(MatchSetting setting, bool isMyTeam, List<bool> blindList = null)
    {
        // Must run before SetArrows, which depends on each hero's Target.
        GamePlayer.Instance.AnalyzeFirstTarget(setting);
        
        FormationTypes leftFormationType = GamePlayer.Instance.LeftTeam.Formation.Type;
        // Approval match types lay the left team out with no formation instead of its own.
        if ((MatchTypes.ApprovalLeft | MatchTypes.ApprovalRight).HasType(setting.MatchType))
        {
            leftFormationType = FormationTypes.None;
        }
        
        LeftTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(true, leftFormationType));
        RightTeamHeroThumbs = new List<HeroThumbRound>(BattleGroundFormation.SetHeroThumbs(false, GamePlayer.Instance.RightTeam.Formation.Type));

        var myTeam = GamePlayer.Instance.LeftTeam.MemberMap;
        InitHeroThumb(myTeam, 1, LeftTeamHeroThumbs, setting.MatchType, true);

        var otherTeam = GamePlayer.Instance.RightTeam.MemberMap;
        
        InitHeroThumb(otherTeam, 2, RightTeamHeroThumbs, setting.MatchType, false);

        SetArrows(myTeam, otherTeam, isMyTeam);
    }

    protected virtual void InitHeroThumb(IDictionary<int, Battle.Hero2> heroes, int frameId, IList<HeroThumbRound> thumbs, MatchTypes matchType, bool enableInteraction)
    {
        if (thumbs == null || heroes == null)
        {
            return;
        }

        // The thumbnail count sets the loop and i is used as the member map key, so heroes keyed
        // outside 0..Count-1 never get a portrait.
        for (int i = 0; i < thumbs.Count; ++i)
        {            
            Battle.Hero2 hero = null;
            if (heroes.TryGetValue(i, out hero))
            {
                if (thumbs != null && thumbs[i] != null)
                {
                    thumbs[i].Init(hero.HeroId, hero.Level, frameId, true, matchType, enableInteraction);
                    thumbs[i].gameObject.SetActive(true);
                }
            }
            else
            {
                if (thumbs[i] != null)
                {
                    thumbs[i].gameObject.SetActive(false);
                }
            }
        }
    }


    protected void SetArrows(IDictionary<int, Battle.Hero2> MyTeamHeroes, IDictionary<int, Battle.Hero2> OtherTeamHeroes, bool isMyTeamCurrent)
    {
        // The current team is the attacking side, supplying the "from" heroes, portraits and
        // anchors, and the other team is the target side.
        var fromTeamHeroes = isMyTeamCurrent ? MyTeamHeroes : OtherTeamHeroes;
        var toTeamHeroes = !isMyTeamCurrent ? MyTeamHeroes : OtherTeamHeroes;
        var fromHeroThumbs = isMyTeamCurrent ? LeftTeamHeroThumbs : RightTeamHeroThumbs;
        var toHeroThumbs = !isMyTeamCurrent ? LeftTeamHeroThumbs : RightTeamHeroThumbs;
        var fromArrowObs = isMyTeamCurrent ? LeftToRightArrowPos : RightToLeftArrowPos;
        var toArrowObs = !isMyTeamCurrent ? LeftToRightArrowPos : RightToLeftArrowPos;

        for (int i = 0; i < toHeroThumbs.Count; ++i)
        {
            // Each anchor is placed at the sum of its portrait's parent and grandparent local
            // positions, so parent scale and rotation are not applied. Each anchor array must be
            // at least as long as its thumbnail list.
            toArrowObs[i].localPosition = toHeroThumbs[i].transform.parent.localPosition + toHeroThumbs[i].transform.parent.parent.localPosition;            
        }

        for (int i = 0; i < fromHeroThumbs.Count; ++i)
        {
            fromArrowObs[i].localPosition = fromHeroThumbs[i].transform.parent.localPosition + fromHeroThumbs[i].transform.parent.parent.localPosition;
        }

        // Every arrow on both sides is hidden first, so only arrows for heroes with a resolved
        // target become visible. LeftArrows and RightArrows must each be at least as long as the
        // attacking side's anchor array.
        var arrowObjs = new GameObject[fromArrowObs.Length];
        for (int i = 0; i < fromArrowObs.Length; ++i)
        {
            LeftArrows[i].SetActive(false);
            RightArrows[i].SetActive(false);
            arrowObjs[i] = isMyTeamCurrent ? LeftArrows[i] : RightArrows[i];
        }

        // Groups attackers by the slot they target, matched by reference against the other team's
        // heroes. Example: if attackers 0 and 2 target slot 1 and attacker 3 targets slot 4, the
        // map is {1: [0, 2], 4: [3]}.
        Dictionary<int, List<int>> enemyAttackLinkMap = new Dictionary<int, List<int>>();
        foreach (var entry in fromTeamHeroes)
        {            
            var enemyHeroIndex = entry.Key;
            var enemyHero = entry.Value;
            var enemyHeroFirstTarget = enemyHero.Target;

            var targetIndex = -1;
            foreach (var targetEntry in toTeamHeroes)
            {
                if (enemyHeroFirstTarget == targetEntry.Value)
                {
                    targetIndex = targetEntry.Key;
                    break;
                }
            }
            if (enemyHeroFirstTarget == null || targetIndex < 0)
            {
                continue;
            }

            if (!enemyAttackLinkMap.ContainsKey(targetIndex))
            {
                var newList = new List<int>();
                enemyAttackLinkMap.Add(targetIndex, newList);
            }
            enemyAttackLinkMap[targetIndex].Add(enemyHeroIndex);
        }

        var orderIndex = 0;
        Dictionary<int, int> arrowAnimationOrder = new Dictionary<int, int>();
        // Counting down from the attacking team size, each group of exactly that size takes the
        // next order number for all its attackers. With the map above, group 1 gives attackers 0
        // and 2 order 0 and group 4 gives attacker 3 order 1. Groups of equal size get separate
        // numbers, in dictionary enumeration order.
        for (int count = fromTeamHeroes.Count; count > 0; count--)
        {
            foreach (var entry in enemyAttackLinkMap)
            {
                if (entry.Value.Count == count)
                {
                    foreach (var key in entry.Value)
                    {
                        arrowAnimationOrder.Add(key, orderIndex);
                    }

                    ++orderIndex;
                }
            }
        }

        foreach (var entry in fromTeamHeroes)
        {
            var enemyHeroIndex = entry.Key;
            var enemyHero = entry.Value;
            var enemyHeroFirstTarget = enemyHero.Target;

            var targetIndex = -1;
            foreach (var targetEntry in toTeamHeroes)
            {
                if (enemyHeroFirstTarget == targetEntry.Value)
                {
                    targetIndex = targetEntry.Key;
                    break;
                }
            }
            if (enemyHeroFirstTarget == null || targetIndex == -1)
            {
                continue;
            }

            arrowObjs[enemyHeroIndex].SetActive(true);

            var diff = toArrowObs[targetIndex].transform.localPosition - fromArrowObs[enemyHeroIndex].transform.localPosition;

            var diffVec = new Vector2(diff.x, diff.y);
            // The length is the x-y distance between the two anchors, shortened by half the
            // attacker portrait's collider height and truncated to an int.
            var dist = diffVec.magnitude - fromHeroThumbs[enemyHeroIndex].GetComponent<BoxCollider>().size.y/2;
            arrowObjs[enemyHeroIndex].GetComponent<UISprite>().height = (int)dist;

            // Atan2 measures the direction from the x axis, and subtracting 90 degrees turns the
            // anchor's local +y axis toward the target. For example, a target straight above gives
            // 0.
            var angle = Mathf.Atan2(diffVec.y, diffVec.x) * Mathf.Rad2Deg - 90f;
            fromArrowObs[enemyHeroIndex].transform.localEulerAngles = new Vector3(0, 0, angle);

            // Arrows are staggered by order: order 0 starts after 0.3 s, order 1 after about 0.667
            // s and order 2 after about 1.033 s. Resetting the tween lets a repeated Init replay
            // it from the start.
            arrowObjs[enemyHeroIndex].GetComponent<UITweener>().delay = 0.3666f * arrowAnimationOrder[enemyHeroIndex] + 0.3f;
            arrowObjs[enemyHeroIndex].GetComponent<UITweener>().ResetToBeginning();
            arrowObjs[enemyHeroIndex].GetComponent<UITweener>().PlayForward();
        }
    }
}
