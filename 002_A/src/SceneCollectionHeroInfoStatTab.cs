/*
 * Previews a hero's base stats, per-level growth and grade-up cost in the collection scene,
 * letting the player step the grade up and down without changing the hero. Init reads the hero's
 * starting grade and must run before the grade buttons are used. Every grade change re-runs
 * RefreshStat and RefreshGradeUpCost, so the stars, stat rows and costs match currentGrade.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class SceneCollectionHeroInfoStatTab : MonoBehaviour
{
    /// <summary>
    /// Chooses how a stat value is formatted; GetNumericFormatString turns each value into a .NET
    /// numeric format string.
    /// </summary>
    public enum CollectionHeroStatUnitMeasureType
    {
        Integer,
        RealUpTo2ndPoint,
        PercentUpTo2ndPoint,
    }

    /// <summary>
    /// One inspector-configured stat row holding which stat to show, how to format it and where to
    /// place it. StatUnit is created at runtime on the first refresh and is reused afterwards.
    /// </summary>
    [System.Serializable]
    public class CollectionHeroStatUnitSlot
    {
        public HeroStatTypes StatType;
        public CollectionHeroStatUnitMeasureType MeasureFormat;
        public GameObject StatUnitPos;
        [HideInInspector]
        public SceneCollectionHeroInfoStatUnit StatUnit;
    }

    [SerializeField]
    UIGrid GridGradeStar;
    [SerializeField]
    List<CollectionHeroStatUnitSlot> StatUnits;
    [SerializeField]
    UISprite GradeUpTicketIcon;
    [SerializeField]
    UISprite CurrencyIcon;
    [SerializeField]
    UILabel TicketCost;
    [SerializeField]
    UILabel CurrencyCost;
    [SerializeField]
    GameObject CollectionHeroStatUnitPrefab;

    int currentGrade;
    int defaultGrade;
    int currentGradeMaxLevel;
    int mHeroId;

    /// <summary>
    /// When show is false, or the hero id has no client data, the tab is hidden and the stored hero
    /// and grade stay unchanged.
    /// </summary>
    public void Init(bool show, int heroId)
    {
        gameObject.SetActive(show);

        if (!show)
        {
            return;
        }

        HeroClientCSV hero = HeroClientCSVRepository.Instance.Find(heroId);
        if (hero == null)
        {
            gameObject.SetActive(false);
            return;
        }

        mHeroId = heroId;
        defaultGrade = hero.GradeUpType;
        currentGrade = defaultGrade;

        RefreshStat();
        RefreshGradeUpCost();        
    }

    void RefreshStat()
    {
        // Base stats are read at level 1 for the previewed grade, and the level stat feeds the
        // step column.
        Battle.HeroStats stat = HeroStatRepository.Instance.Find(mHeroId, currentGrade, 1);

        // Level Stat 을 가져온다.
        Battle.HeroStats levelStat = HeroStatRepository.Instance.FindLevelStat(mHeroId, currentGrade);

        // Star i is active when i < currentGrade, so grade 3 shows the first three stars and hides
        // the rest.
        for (int i = 0; i < GridGradeStar.transform.childCount; ++i)
        {
            Transform child = GridGradeStar.transform.GetChild(i);
            if (child != null)
            {
                child.gameObject.SetActive(i < currentGrade);
            }
        }

        foreach (var grid in StatUnits)
        {
            if (grid.StatUnit == null)
            {
                grid.StatUnit = NGUIService.AddChild<SceneCollectionHeroInfoStatUnit>(grid.StatUnitPos, CollectionHeroStatUnitPrefab);
            }

            grid.StatUnit.Init(GameDataUtility.GetStatString(grid.StatType),
                               stat[grid.StatType],
                               levelStat[grid.StatType],
                               GetNumericFormatString(grid.MeasureFormat));
        }
    }

    /// <summary>
    /// N0 gives a whole number with group separators, F2 gives two decimals (3.14159 shows 3.14),
    /// and P2 gives a percent scaled by 100 (0.1234 shows about 12.34%). An unknown type yields an
    /// empty string.
    /// </summary>
    string GetNumericFormatString(CollectionHeroStatUnitMeasureType type)
    {
        string result = string.Empty;

        switch (type)
        {
            case CollectionHeroStatUnitMeasureType.Integer: result = "N0"; break;
            case CollectionHeroStatUnitMeasureType.RealUpTo2ndPoint: result = "F2"; break;
            case CollectionHeroStatUnitMeasureType.PercentUpTo2ndPoint: result = "P2"; break;
            default: break;
        }

        return result;
    }

    void RefreshGradeUpCost()
    {
        // The cost is looked up with the default grade and currentGrade - 1; a hero starting at
        // grade 3 and previewing grade 3 gives Find(3, 2).
        HeroGradeUpCostCsv gradeUpCost = A.HeroGradeUpCostRepository.Instance.Find(defaultGrade, currentGrade - 1);
        if (gradeUpCost != null)
        {
            TicketCost.text = gradeUpCost.MaterialAmount.ToString("N0");
            CurrencyCost.text = gradeUpCost.CurrencyAmount.ToString("N0");

            CommonObjectTableCSV materialDesc = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(gradeUpCost.MaterialKind, gradeUpCost.MaterialObjectId);
            if (materialDesc != null)
            {
                // Icons are replaced only when a descriptor is found; otherwise the previous
                // sprite stays.
                NGUIService.SetUISprite("ItemUI", materialDesc.IconName, GradeUpTicketIcon);
            }

            CommonObjectTableCSV currencyDesc = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(2, gradeUpCost.CurrencyObjectId);
            if (currencyDesc != null)
            {
                NGUIService.SetUISprite("ItemUI", currencyDesc.IconName, CurrencyIcon);
            }
        }
        else // 최대 등급
        {
            TicketCost.text = "-";
            CurrencyCost.text = "-";
        }
    }

    public void OnClickGradeUp()
    {
        ++currentGrade;

        // The upper bound is 6, so from grade 5 two clicks give 6 and then 6 again.
        if (currentGrade > 6)
        {
            currentGrade = 6;
        }

        RefreshStat();
        RefreshGradeUpCost();
    }

    public void OnClickGradeDown()
    {
        --currentGrade;

        // The grade can't fall below the hero's starting grade, so only that grade and grades
        // above it can be previewed.
        if (currentGrade < defaultGrade)
        {
            currentGrade = defaultGrade;
        }

        RefreshStat();
        RefreshGradeUpCost();
    }
}
