/*
 * Shows a popup for picking heroes for a conquest that has not started. ShowHeroesSelector shows
 * the panel and builds one ConquestHero card per joinable hero. It then adopts the given pick list
 * or clears its own, and refreshes each card's visibility, mark and name. Each pick or unpick is
 * pushed to ConquestDetailNew through SetSelectedHeroes, which receives this selector's list
 * itself. Closing passes null to end the pick session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;

public class ConquestHeroesSelector : PanelBase
{
    #region UI_VARIABLES

    [SerializeField]
    private UIGrid HeroListGrid;
    [SerializeField]
    private UIScrollView HeroListScrollView;
    [SerializeField]
    private GameObject HeroPrefab;

    [SerializeField]
    private ConquestDetailNew ConquestDetail;

    #endregion


    /// <summary>
    /// May be replaced by the list passed to ShowHeroesSelector; the detail panel holds the same
    /// list object.
    /// </summary>
    private List<int> SelectedHeroes = new List<int>();
    public List<int> GetSelectedHeroes()
    {
        return SelectedHeroes;
    }
    /// <summary>
    /// Cards keyed by hero index; used to decide whether a rebuild is needed and to refresh each
    /// card.
    /// </summary>
    private Dictionary<int, ConquestHero> ConquestHeroDic = new Dictionary<int, ConquestHero>();

    private ConquestTable ConquestTable { get; set; }

    protected override void OnEnable()
    {
        base.OnEnable();

        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
    }

    private void CreateAllHeroes()
    {
        List<int> conquestJoinableHeroIndexList = GamePlayer.Instance.ConquestComponent.GetConquestJoinableHeroIndexList();

        if (HeroListGrid && HeroPrefab)
        {
            // Cards are rebuilt only when the joinable set changes.
            if (conquestJoinableHeroIndexList.Count == HeroListGrid.transform.childCount
                && conquestJoinableHeroIndexList.All(index => ConquestHeroDic.ContainsKey(index)))
                return;

            ConquestHeroDic.Clear();

            NGUIService.DestroyAllChildUI(HeroListGrid.transform);
            for (int i = 0; i < conquestJoinableHeroIndexList.Count; ++i)
            {
                GameObject go = NGUITools.AddChild(HeroListGrid.gameObject, HeroPrefab);

                ConquestHero hero = go.GetComponent<ConquestHero>();
                if (hero)
                {
                    hero.SetHero(conquestJoinableHeroIndexList[i], this, SelectedHeroes.Contains(conquestJoinableHeroIndexList[i]));
                    ConquestHeroDic.Add(conquestJoinableHeroIndexList[i], hero);
                }
                // Cards start inactive; RefreshHeroList activates only heroes that can currently
                // join.
                go.SetActive(false);
            }
        }
    }

    public void RefreshHeroList()
    {
        List<int> keys = ConquestHeroDic.Keys.ToList();

        for (int i = 0; i < keys.Count; i++)
        {
            int heroIndex = ConquestHeroDic[keys[i]].HeroIndex;
            ConquestHeroDic[keys[i]].gameObject.SetActive(GamePlayer.Instance.ConquestComponent.CanHeroJoinConquest(heroIndex));
            ConquestHeroDic[keys[i]].SetHero(heroIndex, this, SelectedHeroes.Contains(heroIndex));

            // Eight-digit zero padding makes the alphabetical order of names follow power order;
            // for example, power 12345 gives "Hero_00012345".
            ConquestHeroDic[keys[i]].name = string.Format("Hero_{0}", GetHeroPower(heroIndex).ToString("D8"));
        }

        if (HeroListGrid)
        {
            HeroListGrid.Reposition();
        }

        if (HeroListScrollView)
        {
            HeroListScrollView.ResetPosition();
        }
    }

    public void ShowHeroesSelector(ConquestTable conquestTable, List<int> heroIndex = null)
    {
        Show();
        CreateAllHeroes();

        if(heroIndex != null)
        {
            SelectedHeroes = heroIndex;
        }
        else
        {
            SelectedHeroes.Clear();
        }
        
        // The table must be set before RefreshHeroList, because GetHeroPower reads its WeakHeroes.
        ConquestTable = conquestTable;
        RefreshHeroList();
    }

    public void OnTouchHero(int heroIndex, bool isSelected)
    {
        if (isSelected)
        {
            SoundEffectManager.Instance.PlayClip("sfx_equip", true);
            SelectedHeroes.Add(heroIndex);
        }
        else
        {
            SoundEffectManager.Instance.PlayClip("sfx_unequip", true);
            SelectedHeroes.Remove(heroIndex);
        }

        ConquestDetail.SetSelectedHeroes(SelectedHeroes);
    }

    private int GetHeroPower(int heroIndex)
    {
        float power = 0;

        Battle.Hero2 userHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);

        if (userHero != null)
        {
            Battle.Hero2 userHeroPower = userHero;

            if (userHeroPower != null)
            {
                // Power is TotalPower times the grade ratio, times the weakness ratio when the
                // hero type is in the table's WeakHeroes, and then truncated to int. For example,
                // 1000 × 1.2 gives 1200, and a weakness ratio of 1.5 makes it 1800.
                power = userHeroPower.TotalPower * HeroGradeTable.Instance.GetConquestPowerRatio(userHero.Grade);

                if (ConquestTable != null && ConquestTable.WeakHeroes.Contains(userHero.HeroType))
                    power *= GamePlayerConquest.WeaknessAdvantageRatio;
            }
        }

        return (int)power;
    }

    public bool CanAddAHero()
    {
        // With no table loaded, no hero can be added.
        return (ConquestTable != null ? ConquestTable.MaxHeroCount > SelectedHeroes.Count : false);
    }

    public void OnAutoSelect()
    {
        SoundEffectManager.Instance.PlayClip("sfx_equip", true);

        // Replaces the picks with the automatic list and rebuilds the marks before pushing them to
        // the detail panel.
        ShowHeroesSelector(ConquestTable, GamePlayer.Instance.ConquestComponent.GetAutoConquestHeroList(ConquestTable));

        ConquestDetail.SetSelectedHeroes(SelectedHeroes);
    }

    protected override void OnBackButtonPressed()
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        Hide();
        // Null ends the pick session, so the detail panel can show its select-hero button again.
        ConquestDetail.SetSelectedHeroes(null);
    }
}
