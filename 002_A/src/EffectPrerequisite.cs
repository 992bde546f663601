/*
 * Holds a list of prerequisite items that must all pass for an effect to apply. IsQualified checks
 * each item against the acting hero, the effect data and an optional target object. It returns
 * false on the first failing item and puts that item's text in errMsg. When applied is false,
 * every check is skipped and the result is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using VALMEBEX.GameLogic.Logic;

[Serializable]
public class EffectPrerequisite
{
    [Serializable]
    public class PrerequisiteItem
    {
        /// <summary>
        /// One condition: its type, a negation flag that flips the test, and a string parameter
        /// that the Attrib check uses as an attribute name.
        /// </summary>
        public PrerequisiteTypes prerequisiteType;
        public bool negative;
        public string param = string.Empty;
        public PrerequisiteItem(PrerequisiteTypes t = PrerequisiteTypes.None, bool neg = false, string param = "")
        {
            prerequisiteType = t;
            negative = neg;
            this.param = param;
        }

        public override string ToString()
        {
            return "(" + prerequisiteType.ToString() + ":" + negative + ":" + param + ")";
        }
    }

    [SerializeField]
    public bool applied;
    [SerializeField]
    public PrerequisiteTypes prerequisiteType;
    [SerializeField]
    public List<PrerequisiteItem> prerequisites;    // 이 리스트가 전부 만족되면 됨.

    public EffectPrerequisite()
    {

    }

    public bool IsQualified(HeroActor actor, EffectData ed, GameObject go, out string errMsg)
    {
        errMsg = string.Empty;
        // Unapplied prerequisites pass without touching the prerequisites list.
        if (!applied) return true;

        HeroActor t = null;
        // 조건에 맞지 않으면 각 이펙트 별로 판정이 다를 수 있음.
        foreach (PrerequisiteItem p in prerequisites)
        {
            switch (p.prerequisiteType)
            {
                case PrerequisiteTypes.OurTeam:
                case PrerequisiteTypes.EnemyTeam:
                    // The XOR chain works like this: a Right-team actor with OurTeam and negative
                    // false gives true ^ true ^ false = false, which passes. OurTeam therefore
                    // passes for Right, EnemyTeam passes for the other side, and negative swaps
                    // them. A null actor always fails.
                    if (actor == null || ((actor.Team == TeamSide.Right) ^ (p.prerequisiteType == PrerequisiteTypes.OurTeam) ^ p.negative))
                    {
                        errMsg = p.ToString();
                        return false;
                    }
                    break;

				case PrerequisiteTypes.SameTeam:
					t = (go != null)? go.GetComponent<HeroActor>() : null;
					// A null go, or one without a HeroActor, returns true at once and skips every
					// remaining item.
					if (t == null) return true;
					
					// Applies only to targetCommon effects: without negative it fails when the
					// teams differ, and with negative it fails when they match.
					if (actor != null && t != null && ed.EffectType == EffectTypes.targetCommon && (t.Team == actor.Team) ^ !p.negative)
                    {
                        errMsg = p.ToString();
                        return false;
                    }
                    break;

                case PrerequisiteTypes.Attrib:

                    if (actor == null)
                    {
                        errMsg = "Attrib:null actor";
                        return false;
                    }

                    // Looks up a setting keyed by object name and param in brackets, defaulting to
                    // 0; actor "Hero" with param "Fire" gives "Hero[Fire]". Without negative a
                    // value of zero or less fails; with negative a positive value fails.
                    if ((EffectSetting.Instance.Get(actor.gameObject.name + "[" + p.param + "]", EffectSettingTypes.attirbute, 0) <= 0) ^ p.negative)
                    {
                        errMsg = p.ToString();
                        return false;
                    }
                    break;

                case PrerequisiteTypes.Berserk:
                    if(actor == null)
                    {
                        errMsg = "Berserk:null actor";
                        return false;
                    }

					// Without negative the check fails when the actor is not raging; with negative
					// it fails when the actor is raging.
					if ((actor.IsRage)^ !p.negative)
					{
						errMsg = p.ToString();
                        return false;
                    }
                    break;

				case PrerequisiteTypes.RaidTarget:
					t = (go != null)? go.GetComponent<HeroActor>() : null;
					if (t == null) return true;

					// Without negative the target must be a raid hero; with negative it must not
					// be. A missing target returned true just above.
					if (HeroVisualDataCategory.IsRaid(t.HeroId) ^ !p.negative)
					{
						errMsg = p.ToString();
						return false;
					}
					break;
            }
        }

        return true;
    }
};
