/*
 * One side of a team comparison screen. It has five hero positions, each holding at most one
 * lazily created thumb, plus a team name, a power or damage label and an analysis button. The
 * player's own side is set up by InitMyTeam, which adds drag-and-drop handlers and then calls
 * RefreshMyTeam. Opponents come from InitLeagueTeam, InitTournamentTeam or InitPveTeam, each
 * filling slots from its own data source and marking an ace. teamId records whose team is shown:
 * the account, the league opponent, the stage, or 0 for a tournament. HeroPositions and
 * HeroPositionBGs are indexed together, so a filled slot hides its background and an empty one
 * shows it.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using System.Linq;

public class TeamComparePanel_TeamUnit : MonoBehaviour
{
    [SerializeField]
    private TeamComparePanel mainHandler;

    [SerializeField]
    private GameObject DragPanel;

    [SerializeField]
    private UILabel teamName;

    [SerializeField]
    private UILabel TeamPower;

    [SerializeField]
    private UILabel Info;

    [SerializeField]
    private GameObject ButtonTeamAnalysis;

    private int teamId;

    /// <summary>
    /// Index i is team slot i. Most loops run to a fixed count of 5 rather than the array length.
    /// </summary>
    [SerializeField]
    private GameObject[] HeroPositions = new GameObject[5];

    [SerializeField]
    private GameObject[] HeroPositionBGs = new GameObject[5];

    /// <summary>
    /// Redraws the player's own team for matchType from TeamComponent. A slot with an owned hero
    /// shows its thumb, disables the slot collider and sets the ban marker. A slot without one
    /// hides the thumb and shows the background. If no team is stored for that match type, it
    /// returns early and leaves everything, including the power label, as it was.
    /// </summary>
    public void RefreshMyTeam(MatchTypes matchType)
    {
        int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);

        if (heroIndexes == null)
        {
            return;
        }

        // heroIndexes is read at positions 0 to 4, so a stored team needs five entries. An index
        // that matches no owned hero counts as an empty slot.
        for (int i = 0; i < 5; i++)
        {
            PlayerHero playerHero;
            var thumb = CreateOrGetHeroThumb(i);

            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndexes[i], out playerHero))
            {
                if (thumb != null)
                {
                    // Only a hidden thumb is switched on here and its background hidden. A thumb
                    // that is already visible keeps its state and is re-bound to the hero below.
                    if (!thumb.activeSelf)
                    {
                        thumb.SetActive(true);
                        HeroPositionBGs[i].SetActive(false);
                    }

                    HeroThumb copyThumb = thumb.GetComponent<HeroThumb>();
                    SetHeroSlot(HeroPositions[i], true);
                    copyThumb.SetHeroEnableInteraction(playerHero, HeroThumb.HeroThumbType.TeamManage, TeamSide.Left, false, true);
                    // Ban markers appear only in Tournament matches while the tournament says bans
                    // must be shown. In every other case the marker is cleared, so a reused thumb
                    // does not keep an old ban.
                    if (matchType == MatchTypes.Tournament &&
                        GamePlayer.Instance.TournamentComponent.NeedToShowBan)
                    {
                        List<int> bannedList = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();
                        copyThumb.SetVisibleHeroBan(bannedList.Contains(playerHero.HeroId));
                    }
                    else
                    {
                        copyThumb.SetVisibleHeroBan(false);
                    }
                }
            }
            else
            {
                thumb.SetActive(false);
                HeroPositionBGs[i].SetActive(true);

                SetHeroSlot(HeroPositions[i], false);
            }
        }

        // Apply Ace
        int aceIndex = GamePlayer.Instance.TeamComponent.GetAceIndex(matchType);
        // GetComponentInChildren without includeInactive only finds components on active objects,
        // so thumbs hidden in empty slots get no ace marker. The marker shows on the slot whose
        // index equals aceIndex.
        for (int i = 0; i < 5; i++)
        {
            HeroThumb thumb = HeroPositions[i].GetComponentInChildren<HeroThumb>();
            if (thumb != null)
            {
                thumb.SetVisibleAceMarker(i == aceIndex);
            }
        }

        // Asign team power
        TeamPower.text = GameDataUtility.GetNumberString(GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(matchType));
    }

    /// <summary>
    /// Chooses which labels and buttons the match type shows, prepares the five thumbs for drag and
    /// drop, then fills them with RefreshMyTeam and places them with SetFormation. etcInfo is read
    /// only for raid types, as the raid number whose recorded damage replaces the team power label.
    /// </summary>
    public void InitMyTeam(MatchTypes matchType, int etcInfo = 0)
    {
        teamId = GamePlayer.Instance.AccountId;

        this.gameObject.SetActive(true);
        teamName.text = GamePlayer.Instance.PlayerName;

        if (matchType == MatchTypes.League)
        {
            TeamPower.gameObject.SetActive(true);
            Info.gameObject.SetActive(false);
            ButtonTeamAnalysis.SetActive(true);
        }
        else if (matchType == MatchTypes.PvE)
        {
            TeamPower.gameObject.SetActive(true);
            Info.gameObject.SetActive(false);
            ButtonTeamAnalysis.SetActive(true);
        }
        else if ((matchType & MatchTypes.Raid) == matchType)
        {
            TeamPower.gameObject.SetActive(false);
            Info.gameObject.SetActive(true);
            ButtonTeamAnalysis.SetActive(false);

            var raidinfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(etcInfo);

            if (raidinfo != null)
            {
                // "N0" formats with group separators and no decimals, so 1234567 becomes
                // "1,234,567" under an English culture.
                Info.text = raidinfo.MyDamage.ToString("N0");
            }
        }
        else if ((matchType & MatchTypes.Tournament) == matchType)
        {
            TeamPower.gameObject.SetActive(true);
            Info.gameObject.SetActive(false);
            ButtonTeamAnalysis.SetActive(true);
        }

        // Every thumb starts hidden with its background shown, named by slot ("Index0" to
        // "Index4"). The drag-drop component is attached before RefreshMyTeam shows the thumbs for
        // the current team.
        for (int i = 0; i < 5; i++)
        {
            var thumb = CreateOrGetHeroThumb(i);
            thumb.name = string.Format("Index{0}", i);
            HeroThumbListUtility.AddHeroDragDropItemComponent(thumb.GetComponent<HeroThumb>(), mainHandler.DragHandler, DragPanel, matchType);
            thumb.SetActive(false);
            HeroPositionBGs[i].SetActive(true);
        }

        RefreshMyTeam(matchType);
        SetFormation(GamePlayer.Instance.TeamComponent.GetFormationType(matchType), true);
    }
    /// <summary>
    /// Shows a league opponent taken from LeagueComponent.cLeagueTeams. Slots below the team's hero
    /// count are filled in order, so a three-hero team fills slots 0 to 2 and shows backgrounds in
    /// 3 and 4. An unknown opponentId only logs an error, and the name, power and thumbs from the
    /// previous display stay as they were.
    /// </summary>
    public void InitLeagueTeam(int opponentId)
    {
        teamId = opponentId;

        this.gameObject.SetActive(true);
        TeamPower.gameObject.SetActive(true);
        Info.gameObject.SetActive(false);

        if (GamePlayer.Instance.LeagueComponent.cLeagueTeams.ContainsKey(opponentId))
        {
            LeagueTeamInfo info = GamePlayer.Instance.LeagueComponent.cLeagueTeams[opponentId];

            teamName.text = info.strName;
            TeamPower.text = info.GetTeamBattlepower().ToString("N0");

            List<HeroSetting> heroSettings = info.GetHeroSettings();

            int heroCount = heroSettings.Count;
            // The ace comes from the league team data here rather than from comparing hero power
            // as the other opponent paths do.
            int aceIndex = info.GetMaxPowerHeroPositionIndex();

            for (int slotIndex = 0; slotIndex < 5; ++slotIndex)
            {
                HeroPositions[slotIndex].SetActive(slotIndex < heroCount);
                HeroPositionBGs[slotIndex].SetActive(slotIndex >= heroCount);

                if (slotIndex < heroCount)
                {
                    HeroClientCSV cHeroCsv = null;
                    // A hero with no client CSV entry leaves its position active but does not
                    // create or update its thumb.
                    if (HeroClientCSVRepository.Instance.TryGetValue(heroSettings[slotIndex].HeroId, out cHeroCsv))
                    {
                        var thumb = CreateOrGetHeroThumb(slotIndex);

                        thumb.name = cHeroCsv.name;
                        // The slot number is written into the setting's HeroIndex before the
                        // setting is handed to the thumb.
                        heroSettings[slotIndex].HeroIndex = slotIndex;

                        var script = thumb.GetComponent<HeroThumb>();

                        if (script != null)
                        {
                            script.SetHero(heroSettings[slotIndex], HeroThumb.HeroThumbType.TeamManage, TeamSide.Right, false);
                        }
                    }
                }
            }

            // Apply Ace
            for (int i = 0; i < 5; i++)
            {
                HeroThumb thumb = HeroPositions[i].GetComponentInChildren<HeroThumb>();
                if (thumb != null)
                {
                    thumb.SetVisibleAceMarker(i == aceIndex);
                }
            }

            SetFormation((FormationTypes)info.idFormation, false);
        }
        else
        {
            Debug.LogError("Invalid Team Id!!!");
        }
    }
    /// <summary>
    /// Shows the current tournament opponent from TournamentComponent. With no opponent heroes it
    /// shows confirm popup 10004 and returns before touching any label or slot. Otherwise it clears
    /// all positions first, then each opponent hero turns its own slot on, and the hero with the
    /// highest computed power becomes ace.
    /// </summary>
    public void InitTournamentTeam()
    {
        teamId = 0;

        this.gameObject.SetActive(true);
        TeamPower.gameObject.SetActive(true);
        Info.gameObject.SetActive(false);

        var opponetHeroInfo = GamePlayer.Instance.TournamentComponent.OpponentTeamHeroInfo;
        if (opponetHeroInfo == null || opponetHeroInfo.Count <= 0)
        {
            SceneManager.Instance.ShowConfirmPopup(10004, string.Empty);
            return;
        }
        var bannedHeros = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();

        TeamPower.text = GameDataUtility.GetNumberString(GameDataUtility.GetEnemyTeamBattlePower(GamePlayer.Instance.TournamentComponent.GetOpponentTeamSetting()));
        teamName.text = GamePlayer.Instance.TournamentComponent.GetCurrentOpponentName();

        int maxPower = 0;
        int aceIndex = -1;
        int index = 0;

        for (int i = 0; i < 5; i++)
        {
            HeroPositions[i].SetActive(false);
            HeroPositionBGs[i].SetActive(true);
        }

        foreach (var heroInfo in opponetHeroInfo)
        {
            // Slot numbers in the opponent data start at 1, so Slot 1 goes to index 0 and Slot 5
            // to index 4.
            index = heroInfo.Slot - 1;
            HeroPositions[index].SetActive(true);
            HeroPositionBGs[index].SetActive(false);

            HeroSetting heroSetting = HeroSettingFactory.ToHeroSetting(heroInfo.HeroData, heroInfo.RuneData);
            heroSetting.HeroIndex = index;

            var thumb = CreateOrGetHeroThumb(index);

            HeroClientCSV cHeroCsv;
            if (HeroClientCSVRepository.Instance.TryGetValue(heroSetting.HeroId, out cHeroCsv))
            {
                thumb.name = cHeroCsv.name;
                var script = thumb.GetComponent<HeroThumb>();

                if (script != null)
                {
                    script.heroId = heroSetting.HeroId;
                    script.SetHero(heroSetting, HeroThumb.HeroThumbType.TeamManage, TeamSide.Right, false);
                    script.SetVisibleHeroBan(bannedHeros.Contains(heroSetting.HeroId));
                }

                // Power is measured on the hero the setting makes, so the shown setting is not
                // changed.
                var copyHeroData = Battle.Hero2.FromSetting(heroSetting);
                int powerSum = copyHeroData.TotalPower;
                // The comparison is strict and starts from 0, so on a tie the earlier hero stays
                // ace. If no hero has positive power, aceIndex stays -1 and no marker is shown.
                // For example, powers 900, 1200 and 1200 make the second hero ace.
                if (powerSum > maxPower)
                {
                    maxPower = powerSum;
                    aceIndex = index;
                }
            }
        }

        // Apply Ace
        for (int i = 0; i < 5; i++)
        {
            HeroThumb thumb = HeroPositions[i].GetComponentInChildren<HeroThumb>();
            if (thumb != null)
            {
                thumb.SetVisibleAceMarker(i == aceIndex);
            }
        }

        SetFormation(GamePlayer.Instance.TournamentComponent.GetOpponentFormation(), false);
    }
    /// <summary>
    /// Shows the enemy team of one wave of a PvE stage. The wave's enemy set is looked up through
    /// the stage table, and power is computed with the stage's first formation. Slots with a hero
    /// setting are filled and scored for ace as in the tournament path. When the stage or enemy set
    /// is missing, every slot shows its background. SetFormation is not called here, so positions
    /// keep their previous layout.
    /// </summary>
    public void InitPveTeam(int stageId, int waveNum)
    {
        teamId = stageId;

        this.gameObject.SetActive(true);
        TeamPower.gameObject.SetActive(true);
        Info.gameObject.SetActive(false);

        PVEStageTable stageData =  PVEStageCSVRepository.Instance.Find(stageId);
        PVEEnemySetTable targetCSV = null;
        if (stageData != null)
        {
            PVEEnemySetTable temp = GameData.PVEEnemySetRepository.Instance.Find(stageData.teamId[waveNum]);
            // targetCSV stays null unless the enemy set exists and waveNum lies within the stage's
            // team list.
            if (temp != null && waveNum < stageData.teamId.Count)
                targetCSV = temp;
        }

        TeamPower.text = GameDataUtility.GetNumberString(GameDataUtility.GetEnemyTeamBattlePower(targetCSV, stageData.formations[0]));
        teamName.text = GameData.UITextRepository.Instance.GetText(stageData.team_name_id);

        if (stageData != null && targetCSV != null)
        {
            int maxPower = 0;
            int aceIndex = -1;

            for (int slot = 0; slot < 5; slot++)
            {
                // A slot is filled only when the enemy set has a non-null entry at that index, so
                // a set with three heroes leaves slots 3 and 4 empty.
                if (slot < targetCSV.Heroes.Count && targetCSV.Heroes[slot] != null)
                {
                    HeroPositions[slot].SetActive(true);
                    HeroPositionBGs[slot].SetActive(false);

                    var heroSetting = targetCSV.Heroes[slot];
                    heroSetting.HeroIndex = slot;

                    var thumb = CreateOrGetHeroThumb(slot);

                    HeroClientCSV cHeroCsv;
                    if (HeroClientCSVRepository.Instance.TryGetValue(heroSetting.HeroId, out cHeroCsv))
                    {
                        thumb.name = cHeroCsv.name;

                        var script = thumb.GetComponent<HeroThumb>();

                        if (script != null)
                        {
                            script.SetHero(heroSetting, HeroThumb.HeroThumbType.TeamManage, TeamSide.Right, false);
                        }

                        // Check Ace
                        var copyHeroData = Battle.Hero2.FromSetting(heroSetting);
                        int powerSum = copyHeroData.TotalPower;
                        if (powerSum > maxPower)
                        {
                            maxPower = powerSum;
                            aceIndex = slot;
                        }
                    }
                }
                else
                {
                    HeroPositions[slot].SetActive(false);
                    HeroPositionBGs[slot].SetActive(true);
                }
            }

            // Apply Ace
            for (int i = 0; i < 5; i++)
            {
                HeroThumb thumb = HeroPositions[i].GetComponentInChildren<HeroThumb>();
                if (thumb != null)
                {
                    thumb.SetVisibleAceMarker(i == aceIndex);
                }
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                HeroPositions[i].SetActive(false);
                HeroPositionBGs[i].SetActive(true);
            }
        }
    }

    #region UI처리
    /// <summary>
    /// Returns the thumb under position index. The first time, it loads the small hero thumb prefab
    /// and adds it as a child; afterwards child 0 is reused, so each position keeps one thumb
    /// across refreshes.
    /// </summary>
    private GameObject CreateOrGetHeroThumb(int index)
    {
        if (HeroPositions[index].transform.childCount <= 0)
        {
            //create hero under position
            GameObject go = ResourceWrapper.Load("Prefab/UI/Scene/SceneCommonUnit/HeroThumbNewSmall") as GameObject;
            return NGUITools.AddChild(HeroPositions[index], go);
        }
        else
        {
            return HeroPositions[index].transform.GetChild(0).gameObject;
        }
    }

    /// <summary>
    /// Scans the positions in order and returns the first thumb whose HeroThumb.heroId equals
    /// heroId, or null when none match.
    /// </summary>
    public GameObject GetHeroThumbFromHeroId(int heroId)
    {
        if (HeroPositions == null)
        {
            return null;
        }

        for (int i = 0; i < HeroPositions.Length; ++i)
        {
            GameObject thumb = HeroPositions[i].transform.GetChild(0).gameObject;

            if (thumb != null && thumb.GetComponent<HeroThumb>().heroId == heroId)
            {
                return thumb;
            }
        }

        return null;
    }
    #endregion

    #region 보조 함수들
    /// <summary>
    /// The position's BoxCollider is enabled only while the slot is empty and is switched off once
    /// a hero occupies it. Objects without a collider are left alone.
    /// </summary>
    public static void SetHeroSlot(GameObject obj, bool heroExist)
    {
        BoxCollider collider = obj.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = !heroExist;
        }
    }
    #endregion
    #region 버튼

    /// <summary>
    /// Plays the popup sound and passes this unit to the parent panel, which then knows which side
    /// was clicked.
    /// </summary>
    public void OnClickTeamAnalysis()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        mainHandler.OnClickTeamAnaylsis(this);
    }
    #endregion

    /// <summary>
    /// Places the five positions for a formation. The own team uses posX -71 and gapX 62. The
    /// opponent uses 43 and -82 and mirrors slot order, so slot i takes the row of slot 4 - i. For
    /// example, Two_Three on the own team puts slots 0, 2 and 4 at x -71 (y 145, -25, -195) and
    /// slots 1 and 3 at x 62 (y 60, -110). An unlisted formation leaves positions unchanged.
    /// </summary>
    public void SetFormation(FormationTypes formation, bool bMyTeam)
    {
        int gapX = bMyTeam ? 62 : -82;
        int posX = bMyTeam ? -71 : 43;

        switch (formation)
        {
            case FormationTypes.Two_Three:
                {
                    HeroPositions[bMyTeam ? 0 : 4].transform.localPosition = new Vector3(posX, 145, 0);
                    HeroPositions[bMyTeam ? 1 : 3].transform.localPosition = new Vector3(gapX, 60, 0);
                    HeroPositions[bMyTeam ? 2 : 2].transform.localPosition = new Vector3(posX, -25, 0);
                    HeroPositions[bMyTeam ? 3 : 1].transform.localPosition = new Vector3(gapX, -110, 0);
                    HeroPositions[bMyTeam ? 4 : 0].transform.localPosition = new Vector3(posX, -195, 0);
                }
                break;

            case FormationTypes.Three_Two:
                {
                    HeroPositions[bMyTeam ? 0 : 4].transform.localPosition = new Vector3(gapX, 145, 0);
                    HeroPositions[bMyTeam ? 1 : 3].transform.localPosition = new Vector3(posX, 60, 0);
                    HeroPositions[bMyTeam ? 2 : 2].transform.localPosition = new Vector3(gapX, -25, 0);
                    HeroPositions[bMyTeam ? 3 : 1].transform.localPosition = new Vector3(posX, -110, 0);
                    HeroPositions[bMyTeam ? 4 : 0].transform.localPosition = new Vector3(gapX, -195, 0);
                }
                break;

            // One_Four and Four_One put only the middle row (index 2) in one column and the other
            // four in the other, spread further apart vertically, from 171 down to -217.
            case FormationTypes.One_Four:
                {
                    HeroPositions[bMyTeam ? 0 : 4].transform.localPosition = new Vector3(posX, 171, 0);
                    HeroPositions[bMyTeam ? 1 : 3].transform.localPosition = new Vector3(posX, 41, 0);
                    HeroPositions[bMyTeam ? 2 : 2].transform.localPosition = new Vector3(gapX, -25, 0);
                    HeroPositions[bMyTeam ? 3 : 1].transform.localPosition = new Vector3(posX, -88, 0);
                    HeroPositions[bMyTeam ? 4 : 0].transform.localPosition = new Vector3(posX, -217, 0);
                }
                break;

            case FormationTypes.Four_One:
                {
                    HeroPositions[bMyTeam ? 0 : 4].transform.localPosition = new Vector3(gapX, 171, 0);
                    HeroPositions[bMyTeam ? 1 : 3].transform.localPosition = new Vector3(gapX, 41, 0);
                    HeroPositions[bMyTeam ? 2 : 2].transform.localPosition = new Vector3(posX, -25, 0);
                    HeroPositions[bMyTeam ? 3 : 1].transform.localPosition = new Vector3(gapX, -88, 0);
                    HeroPositions[bMyTeam ? 4 : 0].transform.localPosition = new Vector3(gapX, -217, 0);
                }
                break;
        }
    }
}
