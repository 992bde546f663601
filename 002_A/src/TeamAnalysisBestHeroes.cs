/*
 * Fills a team-analysis panel that picks out one team's standout heroes: strongest by total power,
 * most hit points, most attack and most defence, with every other hero shown in a round slot with
 * its share of team power. Awake builds all thumbs once. Init then runs both the own-team and the
 * opponent path, and only the path whose isCurrent flag is true draws. Both paths first call
 * SetBestHeroIndex, which writes the shared max*Index fields and heroesPowerRatio. The drawing
 * loop then reads those, so each ranking must come before its loop, and the next call overwrites
 * it.
 */
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamAnalysisBestHeroes : MonoBehaviour
{
    /// <summary>
    /// Init sets this and EnemyTeamAceBG to opposite states, so one shows and the other hides.
    /// </summary>
    [SerializeField]
    private GameObject MyTeamAceBG;

    [SerializeField]
    private GameObject EnemyTeamAceBG;

    [SerializeField]
    private GameObject StrongestHeroThumbPosition;

    [SerializeField]
    private UILabel StrongestHeroPowerRatio;

    [SerializeField]
    private GameObject MostHitPointHeroThumbPosition;

    [SerializeField]
    private GameObject MostAttackHeroThumbPosition;

    [SerializeField]
    private GameObject MostDefenceHeroThumbPosition;

    /// <summary>
    /// Round slots for heroes other than the strongest. NotBestHeroPowerPortions is indexed in
    /// parallel and must be at least as long, because the hide loops index both arrays up to this
    /// array's length.
    /// </summary>
    [SerializeField]
    private GameObject[] NotBestHeroPositions = null;

    [SerializeField]
    private UILabel[] NotBestHeroPowerPortions = null;

    [SerializeField]
    private GameObject PreferableHeroThumbPrefab;

    [SerializeField]
    private GameObject BestHeroThumbPrefab;

    /// <summary>
    /// These four are created in Awake and reused by every Init. makeHeroThumb leaves one null when
    /// its position is unassigned.
    /// </summary>
    private HeroThumb StrongestHeroThumb;

    private HeroThumb MostHitPointHeroThumb;

    private HeroThumb MostAttackHeroThumb;

    private HeroThumb MostDefenceHeroThumb;

    private List<HeroThumbRound> NotBestHeroThumbs = new List<HeroThumbRound>();

    /// <summary>
    /// Keys into the dictionary last passed to SetBestHeroIndex. Each stays -1 until a value above
    /// zero is found, and SetBestHeroIndex does not reset them between calls.
    /// </summary>
    private int maxHeroPowerIndex = -1;

    private int maxAttackIndex = -1;

    private int maxDefenceIndex = -1;

    private int maxHitPointIndex = -1;

    /// <summary>
    /// Each hero's fraction of team total power, stored in the order the dictionary was enumerated.
    /// SetBestHeroIndex rebuilds it on every call.
    /// </summary>
    private List<float> heroesPowerRatio = new List<float>();

    /// <summary>
    /// Gives every NotBestHeroPositions entry one round thumb, so NotBestHeroThumbs[i] sits under
    /// NotBestHeroPositions[i].
    /// </summary>
    private void Awake()
    {
        this.StrongestHeroThumb = this.makeHeroThumb(this.StrongestHeroThumbPosition, this.BestHeroThumbPrefab);
        this.MostHitPointHeroThumb = this.makeHeroThumb(this.MostHitPointHeroThumbPosition, this.BestHeroThumbPrefab);
        this.MostAttackHeroThumb = this.makeHeroThumb(this.MostAttackHeroThumbPosition, this.BestHeroThumbPrefab);
        this.MostDefenceHeroThumb = this.makeHeroThumb(this.MostDefenceHeroThumbPosition, this.BestHeroThumbPrefab);
        for (int index = 0; index < this.NotBestHeroPositions.Length; index++)
        {
            GameObject go = NGUITools.AddChild(this.NotBestHeroPositions[index], this.PreferableHeroThumbPrefab);
            HeroThumbRound component = go.GetComponent<HeroThumbRound>();
            this.NotBestHeroThumbs.Add(component);
        }
    }

    /// <summary>
    /// Instantiates prefab under parent and returns its HeroThumb, or null when parent is null.
    /// </summary>
    private HeroThumb makeHeroThumb(GameObject parent, GameObject prefab)
    {
        if (parent != null)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);
            HeroThumb component = go.GetComponent<HeroThumb>();
            return component;
        }
        return null;
    }

    /// <summary>
    /// SetMyTeam gets isCurrent = showMyTeamTarget and SetOtherTeam gets its negation, so only one
    /// of them draws while both still rank their heroes. SetOtherTeam runs second, so when it finds
    /// a team, the shared ranking fields describe the opponent afterwards.
    /// </summary>
    public void Init(MatchTypes matchType, int opponentId, bool showMyTeamTarget)
    {
        // PvE and Raid matches leave the ace backgrounds untouched.
        if (!matchType.HasType(MatchTypes.PvE) && !MatchTypes.Raid.HasType(matchType))
        {
            this.MyTeamAceBG.SetActive(showMyTeamTarget);
            this.EnemyTeamAceBG.SetActive(!showMyTeamTarget);
        }
        Dictionary<int, Battle.Hero2> heroesPower = this.SetMyTeam(matchType, showMyTeamTarget);
        Dictionary<int, Battle.Hero2> dictionary2 = this.SetOtherTeam(matchType, opponentId, !showMyTeamTarget);
    }

    /// <summary>
    /// Ranks the player's heroes by team slot, then walks the battle team's five positions and
    /// draws each resolved hero on the left side.
    /// </summary>
    private Dictionary<int, Battle.Hero2> SetMyTeam(MatchTypes matchType, bool isCurrent)
    {
        Battle.Team myBattleTeam = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(matchType);
        int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);
        Dictionary<int, Battle.Hero2> dictionary = new Dictionary<int, Battle.Hero2>();
        // Keys are slots 0-4, and slots that don't resolve to an owned hero are skipped, so keys
        // can have gaps. playerTeamHeroIndexes needs at least five entries. The keys are later
        // compared with MemberMap positions, so both sources must use the same slot numbering.
        for (int key = 0; key < 5; key++)
        {
            int num2 = playerTeamHeroIndexes[key];
            PlayerHero hero;
            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(num2, out hero))
            {
                dictionary.Add(key, hero.BattleHero);
            }
        }
        // Must run before the loop below, which reads the max*Index fields and heroesPowerRatio
        // that this sets.
        float maxPowerRatio = this.SetBestHeroIndex(dictionary);
        // num4 is the next free round slot. num5 walks heroesPowerRatio once per drawn hero, so
        // the drawn heroes must come in the same order as the ratios were stored.
        int num4 = 0;
        int num5 = 0;
        for (int positionIndex = 0; positionIndex < 5; positionIndex++)
        {
            int heroIndex;
            if (myBattleTeam.MemberMap.ContainsKey(positionIndex))
            {
                heroIndex = myBattleTeam.MemberMap[positionIndex].HeroIndex;
            }
            else
            {
                heroIndex = -1;
            }
            int num3 = heroIndex;
            PlayerHero playerHero;
            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(num3, out playerHero))
            {
                // Drawing happens only for the shown team and never in PvE or Raid. In those modes
                // num4 stays 0 and the hide loop below empties every round slot.
                if (isCurrent && !matchType.HasType(MatchTypes.PvE) && !MatchTypes.Raid.HasType(matchType))
                {
                    if (this.maxHeroPowerIndex == positionIndex)
                    {
                        this.StrongestHeroThumb.SetHeroDisableInteraction(playerHero, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
                        // P2 renders the fraction as a percentage with two decimals, e.g. 0.3125
                        // becomes 31.25 with the current culture's percent sign.
                        this.StrongestHeroPowerRatio.text = maxPowerRatio.ToString("P2");
                    }
                    else
                    {
                        // Each non-strongest hero takes the next round slot, so slots fill from 0
                        // whatever its position index.
                        this.NotBestHeroThumbs[num4].gameObject.SetActive(true);
                        this.NotBestHeroThumbs[num4].Init(playerHero.HeroId, playerHero.SkinId, 1, false, MatchTypes.None, false);
                        this.NotBestHeroPowerPortions[num4].gameObject.SetActive(true);
                        this.NotBestHeroPowerPortions[num4].text = this.heroesPowerRatio[num5].ToString("P2");
                        // Own-team colours run from cyan to blue; SetOtherHeroes uses an
                        // orange-to-red set for the opponent.
                        this.NotBestHeroPowerPortions[num4].gradientTop = new Color32(0, 0xff, 0xf6, 0xff);
                        this.NotBestHeroPowerPortions[num4].gradientBottom = new Color32(14, 0x7d, 0xb6, 0xff);
                        this.NotBestHeroPowerPortions[num4].effectColor = new Color32(0x11, 0x3b, 0x4a, 0xff);
                        num4++;
                    }
                    // Hit points, attack and defence are checked separately, so one hero can fill
                    // several of these slots and also be the strongest.
                    if (this.maxHitPointIndex == positionIndex)
                    {
                        this.MostHitPointHeroThumb.SetHeroDisableInteraction(playerHero, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
                    }
                    if (this.maxAttackIndex == positionIndex)
                    {
                        this.MostAttackHeroThumb.SetHeroDisableInteraction(playerHero, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
                    }
                    if (this.maxDefenceIndex == positionIndex)
                    {
                        this.MostDefenceHeroThumb.SetHeroDisableInteraction(playerHero, HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
                    }
                    num5++;
                }
            }
        }
        // Only the shown team hides the unused slots. If the other call hid them too, it would
        // start at its own num4 of 0 and clear what the shown team drew.
        if (isCurrent)
        {
            for (int j = num4; j < this.NotBestHeroPositions.Length; j++)
            {
                this.NotBestHeroThumbs[j].gameObject.SetActive(false);
                this.NotBestHeroPowerPortions[j].gameObject.SetActive(false);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds the opponent's TeamSetting and battle team by match type and passes both to
    /// SetOtherHeroes. League reads the cached team for teamId, Tournament ignores teamId, PvE
    /// builds a default setting from it, and Raid looks it up as a raid number. Returns null for an
    /// unknown league team, a missing raid or any other type. In that case nothing is drawn or
    /// hidden, and the ranking state is left from SetMyTeam.
    /// </summary>
    private Dictionary<int, Battle.Hero2> SetOtherTeam(MatchTypes matchType, int teamId, bool isCurrent)
    {
        Dictionary<int, Battle.Hero2> dictionary2;
        if (matchType == MatchTypes.League)
        {
            if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(teamId))
            {
                LeagueTeamInfo info = GamePlayer.Instance.LeagueComponent.cLeagueTeams[teamId];
                return this.SetOtherHeroes(info.EnemyTeamSetting, info.GetBattleTeam(), isCurrent, true);
            }
        }
        else if (matchType == MatchTypes.Tournament)
        {
            TeamSetting opponentTeamSetting = GamePlayer.Instance.TournamentComponent.GetOpponentTeamSetting();
            Battle.Team team2 = Battle.Team.FromSetting(opponentTeamSetting);
            return this.SetOtherHeroes(opponentTeamSetting, team2, isCurrent, true);
        }
        else if (matchType == MatchTypes.PvE)
        {
            TeamSetting setting2 = GameUtility.MakeDefaultTeamSetting(teamId, 0);
            Battle.Team team3 = Battle.Team.FromSetting(setting2);
            // PvE and Raid opponents pass showBest false, so their heroes are never drawn.
            return this.SetOtherHeroes(setting2, team3, isCurrent, false);
        }
        else if (matchType == MatchTypes.Raid)
        {
            RaidBattleInfo raidBattleByRaidNo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(teamId);
            if (raidBattleByRaidNo != null)
            {
                TeamSetting setting3 = GameUtility.MakeEnemyTeamSetting(raidBattleByRaidNo);
                Battle.Team team4 = Battle.Team.FromSetting(setting3);
                return this.SetOtherHeroes(setting3, team4, isCurrent, false);
            }
        }
        dictionary2 = null;
        return dictionary2;
    }

    /// <summary>
    /// Same ranking, slot filling and hide rule as SetMyTeam, but it draws from each squad
    /// HeroSetting on the right side, with thumb argument 2 and the opponent colour set.
    /// </summary>
    private Dictionary<int, Battle.Hero2> SetOtherHeroes(TeamSetting teamSetting, Battle.Team team, bool isCurrent, bool showBest)
    {
        Dictionary<int, Battle.Hero2> dictionary = new Dictionary<int, Battle.Hero2>();
        // Keys are 0..n-1 in team.MemberMap enumeration order. They are compared with Squad
        // index i, so both collections must list heroes in the same order.
        int num = 0;
        foreach (Battle.Hero2 hero in team.MemberMap.Values)
        {
            dictionary.Add(num, hero);
            num++;
        }
        float maxPowerRatio = this.SetBestHeroIndex(dictionary);
        int num3 = 0;
        int num4 = 0;
        for (int i = 0; i < 5; i++)
        {
            // When the squad has fewer than five heroes, the remaining positions are skipped.
            if (i < teamSetting.Squad.Count<HeroSetting>())
            {
                HeroSetting setting = teamSetting.Squad.ElementAt<HeroSetting>(i);
                if (isCurrent && showBest)
                {
                    List<int> source = setting.ItemTable.Select<KeyValuePair<ItemSlot, ItemSetting>, int>(delegate (KeyValuePair<ItemSlot, ItemSetting> item) {
                        return item.Value.ItemId;
                    }).ToList<int>();
                    if (this.maxHeroPowerIndex == i)
                    {
                        this.StrongestHeroThumb.SetHero(setting, HeroThumb.HeroThumbType.Brief, TeamSide.Right, false);
                        this.StrongestHeroPowerRatio.text = maxPowerRatio.ToString("P2");
                    }
                    else
                    {
                        this.NotBestHeroThumbs[num3].gameObject.SetActive(true);
                        this.NotBestHeroThumbs[num3].Init(setting.HeroId, setting.SkinId, 2, false, MatchTypes.None, false);
                        this.NotBestHeroPowerPortions[num3].gameObject.SetActive(true);
                        this.NotBestHeroPowerPortions[num3].text = this.heroesPowerRatio[num4].ToString("P2");
                        // Opponent colours, orange to red.
                        this.NotBestHeroPowerPortions[num3].gradientTop = new Color32(0xff, 90, 0, 0xff);
                        this.NotBestHeroPowerPortions[num3].gradientBottom = new Color32(0xc3, 0x11, 0x11, 0xff);
                        this.NotBestHeroPowerPortions[num3].effectColor = new Color32(0x5c, 20, 20, 0xff);
                        num3++;
                    }
                    if (this.maxHitPointIndex == i)
                    {
                        this.MostHitPointHeroThumb.SetHero(setting, HeroThumb.HeroThumbType.Brief, TeamSide.Right, false);
                    }
                    if (this.maxAttackIndex == i)
                    {
                        this.MostAttackHeroThumb.SetHero(setting, HeroThumb.HeroThumbType.Brief, TeamSide.Right, false);
                    }
                    if (this.maxDefenceIndex == i)
                    {
                        this.MostDefenceHeroThumb.SetHero(setting, HeroThumb.HeroThumbType.Brief, TeamSide.Right, false);
                    }
                    // Advances for every drawn hero, the strongest included, because
                    // heroesPowerRatio holds an entry for every hero.
                    num4++;
                }
            }
        }
        if (isCurrent)
        {
            for (int j = num3; j < this.NotBestHeroPositions.Length; j++)
            {
                this.NotBestHeroThumbs[j].gameObject.SetActive(false);
                this.NotBestHeroPowerPortions[j].gameObject.SetActive(false);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// One pass records, for each stat, the key of the hero with the largest value and collects
    /// each TotalPower; the second loop turns powers into fractions of the team total. Comparisons
    /// are strict, so on a tie the earlier key wins. Example: powers 500, 300, 200 give a total of
    /// 1000 and ratios 0.5, 0.3, 0.2, and the method returns 0.5 with maxHeroPowerIndex on the
    /// first key.
    /// </summary>
    private float SetBestHeroIndex(Dictionary<int, Battle.Hero2> heroes)
    {
        int num = 0;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        int num5 = 0;
        // Cleared on each call, so the ratios always describe the dictionary just passed.
        this.heroesPowerRatio.Clear();
        using (Dictionary<int, Battle.Hero2>.Enumerator enumerator = heroes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int key = enumerator.Current.Key;
                Battle.Hero2 power1 = heroes[key];
                // Raw power is stored first and becomes a fraction below once the total is known.
                this.heroesPowerRatio.Add((float) power1.TotalPower);
                if (power1.TotalPower > num)
                {
                    num = power1.TotalPower;
                    this.maxHeroPowerIndex = key;
                }
                if (heroes[key].HitPoint > num4)
                {
                    num4 = heroes[key].HitPoint;
                    this.maxHitPointIndex = key;
                }
                if ((heroes[key].CurrentStat.PhysicalAttack + heroes[key].CurrentStat.MagicAttack) > num2)
                {
                    num2 = heroes[key].CurrentStat.PhysicalAttack + heroes[key].CurrentStat.MagicAttack;
                    this.maxAttackIndex = key;
                }
                if ((heroes[key].CurrentStat.Armor + heroes[key].CurrentStat.MagicResist) > num3)
                {
                    num3 = heroes[key].CurrentStat.Armor + heroes[key].CurrentStat.MagicResist;
                    this.maxDefenceIndex = key;
                }
                // Integer sum of all TotalPower values. With no heroes the return value is 0f /
                // 0f, which is NaN.
                num5 += power1.TotalPower;
            }
        }
        // heroesPowerRatio holds exactly heroes.Count entries, so indexes 0..Count-1 cover it.
        for (int i = 0; i < heroes.Count; i++)
        {
            float num7 = this.heroesPowerRatio[i] / ((float) num5);
            this.heroesPowerRatio[i] = num7;
        }
        return (((float) num) / ((float) num5));
    }
}
