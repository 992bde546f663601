/*
 * Shows one hero's stats for a grade-up comparison: a portrait with class icon and a frame chosen
 * by grade, one star per grade, a level label and seven stat rows. Both public Init overloads turn
 * a Battle.HeroStats into the same seven rows in the same order. The second overload also adds a
 * max value string to each row, taken from a second stats object. Both overloads then hand off to
 * the private Init. That method keeps one row component per ItemStatType in DetailStatUIs, so
 * calling Init again on the same instance updates the existing rows instead of adding children,
 * while the grade stars are destroyed and recreated on every call.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoPopupGradeUpStatUI : MonoBehaviour
{
    [SerializeField]
    private GameObject gradeSpritePrefab;

    [SerializeField]
    private UIGrid gradeGrid;

    [SerializeField]
    private GameObject statPrefab;

    [SerializeField]
    private UIGrid statGrid;

    [SerializeField]
    private int statFieldWidth;

    [SerializeField]
    private UISprite heroFrame;

    [SerializeField]
    private UITexture heroTexture;

    [SerializeField]
    private UISprite heroClass;

    [SerializeField]
    private UILabel heroLevel;

    /// <summary>
    /// Row cache keyed by stat type, filled lazily by the private Init the first time a stat type
    /// is seen and never cleared.
    /// </summary>
    private Dictionary<ItemStatType, HeroInfoPopupDetailStatUnitUI> DetailStatUIs = new Dictionary<ItemStatType, HeroInfoPopupDetailStatUnitUI>();

    public void Init(int heroId, Battle.HeroStats heroStat)
    {
        // Every row built here gets an empty max value string; only the three-argument overload
        // fills it.
        List<HeroInfoPopupDetailStatInfo> detailStatItemList = new List<HeroInfoPopupDetailStatInfo>();
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MaxHitPointAbsolute, heroStat.MaxHitPoint.ToString(), true, string.Empty));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.PhysicalAttackAbsolute, heroStat.PhysicalAttack.ToString(), true, string.Empty));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.ArmorAbsolute, heroStat.Armor.ToString(), true, string.Empty));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicAttackAbsolute, heroStat.MagicAttack.ToString(), true, string.Empty));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicResistAbsolute, heroStat.MagicResist.ToString(), true, string.Empty));
        // The P2 percent specifier multiplies by 100 and keeps two decimals, so 0.125 becomes
        // 12.50 followed by a percent sign, with spacing set by the current culture.
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.CriticalChanceAbsolute, heroStat.CriticalChance.ToString("P2"), true, string.Empty));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.EvadeChanceAbsolute, heroStat.EvadeChance.ToString("P2"), true, string.Empty));

        // The level label is set here rather than in the private Init, because that method
        // receives only the grade and the row list.
        heroLevel.text = "Lv." + heroStat.Level.ToString();

        Init(heroId, heroStat.Grade, detailStatItemList);
    }

    public void Init(int heroId, Battle.HeroStats heroStat, Battle.HeroStats maxStat)
    {
        List<HeroInfoPopupDetailStatInfo> detailStatItemList = new List<HeroInfoPopupDetailStatInfo>();
        // Same seven rows as the other overload, but each row also carries the matching field of
        // maxStat, formatted the same way as the current value.
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MaxHitPointAbsolute, heroStat.MaxHitPoint.ToString(), true, maxStat.MaxHitPoint.ToString()));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.PhysicalAttackAbsolute, heroStat.PhysicalAttack.ToString(), true, maxStat.PhysicalAttack.ToString()));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.ArmorAbsolute, heroStat.Armor.ToString(), true, maxStat.Armor.ToString()));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicAttackAbsolute, heroStat.MagicAttack.ToString(), true, maxStat.MagicAttack.ToString()));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicResistAbsolute, heroStat.MagicResist.ToString(), true, maxStat.MagicResist.ToString()));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.CriticalChanceAbsolute, heroStat.CriticalChance.ToString("P2"), true, maxStat.CriticalChance.ToString("P2")));
        detailStatItemList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.EvadeChanceAbsolute, heroStat.EvadeChance.ToString("P2"), true, maxStat.EvadeChance.ToString("P2")));

        heroLevel.text = "Lv." + heroStat.Level.ToString();

        Init(heroId, heroStat.Grade, detailStatItemList);
    }

    private void Init(int heroId, int grade, List<HeroInfoPopupDetailStatInfo> statListToDisplay)
    {
        // Portrait and stars depend only on heroId and grade; the rows are then applied in list
        // order.
        InitPortrait(heroId, grade);
        InitGrade(grade);

        foreach (HeroInfoPopupDetailStatInfo detailStatItem in statListToDisplay)
        {
            HeroInfoPopupDetailStatUnitUI currentDetailStatItemUnit = null;
            // An existing row for this stat type is reused; both branches pass the same arguments,
            // including the constant 360, to the row's Init.
            if (DetailStatUIs.TryGetValue(detailStatItem.statType, out currentDetailStatItemUnit) != false)
            {
                currentDetailStatItemUnit.Init(detailStatItem.statType, detailStatItem.statValue, detailStatItem.maxValue, detailStatItem.isDefaultStat, 360);
            }
            else
            {
                // First time this stat type appears: statPrefab is instantiated under statGrid and
                // its row component is cached so later calls reuse it.
                GameObject statPrefab = NGUITools.AddChild(statGrid.gameObject, this.statPrefab);

                HeroInfoPopupDetailStatUnitUI statUnit = statPrefab.GetComponent<HeroInfoPopupDetailStatUnitUI>();
                if (statUnit != null)
                {
                    DetailStatUIs.Add(detailStatItem.statType, statUnit);
                    currentDetailStatItemUnit = statUnit;
                }
                else
                {
                    // A prefab without the row component ends the whole Init with an exception, so
                    // later rows are not built and statGrid is not repositioned.
                    throw new System.NullReferenceException();
                }

                currentDetailStatItemUnit.Init(detailStatItem.statType, detailStatItem.statValue, detailStatItem.maxValue, detailStatItem.isDefaultStat, 360);
            }
        }
        // Reposition runs once, after all rows exist, so the grid lays out any newly added
        // children.
        statGrid.Reposition();
    }

    private void InitGrade(int grade)
    {
        // Old stars are removed first so the count matches the current grade instead of
        // accumulating across calls.
        NGUIService.DestroyAllChildUI(this.gradeGrid.transform);

        // One star per grade point: grade 3 adds three children, and zero or a negative grade
        // leaves the grid empty.
        for (int i = 0; i < grade; ++i)
        {
            GameObject gradeSprite = NGUITools.AddChild(this.gradeGrid.gameObject, this.gradeSpritePrefab);
            UISprite gradeStar = gradeSprite.GetComponent<UISprite>();
            if (gradeStar)
            {
                // Each star's UISprite gets depth 7 when the prefab has one; a star without it is
                // still added.
                gradeStar.depth = 7;
            }
        }
        gradeGrid.Reposition();
    }

    private void InitPortrait(int heroId, int grade)
    {
        NGUIService.SetHeroPortraitByHeroId(heroTexture, heroId, false);

        // The class icon is set only when the hero is found in HeroDataRepository; otherwise
        // heroClass keeps what it showed before.
        HeroData heroData = HeroDataRepository.Instance.Find(heroId);
        if (heroData != null)
        {
            NGUIService.SetHeroClassUISprite(heroClass, heroData.HeroType, false);
        }

        // D2 pads the grade to two digits, so grade 3 selects CBT_Base/HeroFaceFrame_03 in the
        // NewGameUI atlas.
        string frameAtlasName = "CBT_Base/HeroFaceFrame_" + grade.ToString("D2");
        NGUIService.SetUISprite("NewGameUI", frameAtlasName, this.heroFrame, false);
    }
}
