/*
 * Fills the team-tag panel: for each nonzero tag in the repository, it gives the matching
 * HeroTagUnit the count that tag has on the player's battle team for the chosen match type. It
 * also sums the stat bonus of every tag whose count reaches three and shows those sums in three
 * buff rows. Init must run first, because it stores MatchType and builds the unit list that
 * ShowHighlighted reuses to preview how swapping one hero for another changes each count.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroTagUITeamManage : HeroTagUIBase
{
    /// <summary>
    /// Pair of labels for one buff row; both get the same text, and which one is visible depends on
    /// whether that stat has an active bonus.
    /// </summary>
    [Serializable]
    public class TagBuffLabel
    {
        public UILabel ActivatedLabel;
        public UILabel NotActivatedLabel;
    }

    /// <summary>
    /// Indexed in step with the three stat types in InitBuffLabels, so it needs at least three
    /// entries.
    /// </summary>
    [SerializeField]
    private TagBuffLabel[] TagBuffLabels;

    [SerializeField]
    protected GameObject[] TagStatsActivated;

    [SerializeField]
    protected UILabel[] TagStatsLabel;

    [SerializeField]
    protected UILabel[] TagStatsActivatedLabel;

    /// <summary>
    /// Stored by Init and read again by ShowHighlighted to fetch the same battle team.
    /// </summary>
    public MatchTypes MatchType;

    public void Init(MatchTypes matchType)
    {
        try
        {
            MatchType = matchType;
            BuildTagUnitList();
            Frame.SetActive(true);
            // Position in TagUnitList; it advances only on nonzero tag ids, so units are matched
            // to tags purely by order.
            int num = 0;
            // Sum of DefaultStatValue per stat type over the tags whose team count is at least
            // three.
            var dictionary = new Dictionary<ItemStatType, float>();
            foreach (int id in TagRepository.Instance.Ids)
            {
                TagData tagData = TagRepository.Instance.Find(id);
                if (tagData.Id != 0)
                {
                    HeroTagUnit heroTagUnit = TagUnitList[num];
                    int count = 0;
                    Battle.Team myBattleTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(matchType);
                    if (myBattleTeam.TagCounter.ContainsKey(id))
                    {
                        count = myBattleTeam.TagCounter[id];
                        // Three or more activates a tag, the same threshold HeroTagUnit.InitTeam
                        // uses for its Activated marker.
                        if (count >= 3)
                        {
                            if (!dictionary.ContainsKey(tagData.DefaultStatType))
                            {
                                dictionary.Add(tagData.DefaultStatType, 0f);
                            }
                            // Tags with the same stat type add up; two active tags worth 0.05 each
                            // give 0.1.
                            dictionary[tagData.DefaultStatType] += tagData.DefaultStatValue;
                        }
                    }
                    heroTagUnit.InitTeam(id, count);
                    num++;
                }
            }
            // Each unit is renamed to its zero-padded tag id, so alphabetic sorting lays the grid
            // out by tag id.
            TagUnitGrid.sorting = UIGrid.Sorting.Alphabetic;
            TagUnitGrid.Reposition();
            InitBuffLabels(dictionary);
        }
        catch (Exception ex)
        {
            // Any failure while filling the panel is caught and shown in a popup labelled with
            // this component.
            SceneManager.Instance.ShowExceptionPopup(ToString(), ex);
        }
    }

    protected void InitBuffLabels(Dictionary<ItemStatType, float> tagStatDic)
    {
        // Fixed display order of the stats; array2 holds the text id used to format each one,
        // matched by index.
        ItemStatType[] array = new ItemStatType[3]
        {
            ItemStatType.PhysicalAttackProportion,
            ItemStatType.ArmorProportion,
            ItemStatType.MaxHitPointProportion
        };
        int[] array2 = new int[3]
        {
            17204,
            17205,
            17206
        };
        for (int i = 0; i < array.Length; i++)
        {
            bool flag = tagStatDic.ContainsKey(array[i]);
            TagBuffLabels[i].ActivatedLabel.gameObject.SetActive(flag);
            TagBuffLabels[i].NotActivatedLabel.gameObject.SetActive(!flag);
            // Proportions are shown as percentages: a sum of 0.1 becomes 10, and a stat with no
            // active tag shows 0.
            float num = (!tagStatDic.ContainsKey(array[i])) ? 0f : (tagStatDic[array[i]] * 100f);
            // The inner text formats the number for its stat, and text 17207 then wraps that
            // result.
            string label = GameData.UITextRepository.Instance.GetText(17207, GameData.UITextRepository.Instance.GetText(array2[i], num.ToString()));
            TagBuffLabels[i].ActivatedLabel.text = label;
            TagBuffLabels[i].NotActivatedLabel.text = label;
        }
    }

    public void ShowHighlighted(int heroId, int skinId, int targetHeroId, bool bEnable)
    {
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        HeroData heroData = HeroDataRepository.Instance.Find(heroId);
        // list gathers the candidate hero's tags plus its skin's tag, if the skin has one.
        List<int> list = heroData?.Tags.ToList();
        SkinData skinData = SkinDataRepository.Instance.Find(heroId, skinId);
        if (skinData != null && skinData.TagId != 0)
        {
            if (list == null)
            {
                list = new List<int>();
            }
            list.Add(skinData.TagId);
        }
        HeroData heroData2 = HeroDataRepository.Instance.Find(targetHeroId);
        List<int> list2 = heroData2?.Tags.ToList();
        List<int> list3 = new List<int>();
        // Tags both heroes share are removed once each from list, so list ends with the tags
        // gained and list3 with the tags lost. Candidate tags {1,2} with skin tag 3 against target
        // tags {2,4} leave list {1,3} and list3 {4}.
        if (list2 != null)
        {
            foreach (int item in list2)
            {
                if (list != null && list.Contains(item))
                {
                    list.Remove(item);
                }
                else
                {
                    list3.Add(item);
                }
            }
        }
        int num = 0;
        foreach (int id in TagRepository.Instance.Ids)
        {
            TagData tagData = TagRepository.Instance.Find(id);
            if (tagData.Id != 0)
            {
                bool flag = list != null && list.Contains(id);
                bool flag2 = list3.Contains(id);
                HeroTagUnit heroTagUnit = TagUnitList[num];
                heroTagUnit.ShowHighlighted(id, flag, flag2);
                int count = 0;
                Battle.Team myBattleTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchType);
                if (myBattleTeam.TagCounter.ContainsKey(id))
                {
                    count = myBattleTeam.TagCounter[id];
                }
                // Counts change only when a target hero was found: a gained tag adds one and a
                // lost tag removes one, so tag 1 at 2 previews as 3 and shows activated.
                if (list2 != null)
                {
                    if (flag)
                    {
                        count++;
                    }
                    else if (flag2)
                    {
                        count--;
                    }
                }
                heroTagUnit.InitTeam(id, count);
                num++;
            }
        }
    }
}
