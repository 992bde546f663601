/*
 * Runs a Unity/NGUI test scene that edits a two-team match setup and launches a battle from it.
 * Awake loads the gameplay tables and reads battle_simulator.txt into the shared matchSetting. It
 * then pads each team to two strategy cards and five heroes, and builds the hero slots, labels and
 * the hidden hero picker. Input callbacks find their team from an object's grandparent name, write
 * an id into matchSetting only when a repository lookup accepts it, and refresh the labels. The
 * Play methods set bShortSnapshot and call StartBattle, which saves, derives the match type and
 * battleground, publishes a new MatchSetting on GamePlayer and changes scene; OnDestroy saves
 * again.
 */
using VALMEBEX.Core;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SceneBattleSimulator : SceneBase
{
    /// <summary>
    /// Read by DecideMatchTypes (passed as an argument) and by FindBattleGround (read directly), so
    /// every Play method sets it before calling StartBattle.
    /// </summary>
    private bool bShortSnapshot = false;
    /// <summary>
    /// Shared model that every handler edits. LoadTextFromFile replaces it wholesale, or sets it to
    /// null on a parse error, and ValidateMatchSetting then rebuilds any missing parts.
    /// </summary>
    VALMEBEX.GameLogic.Data.MatchSetting matchSetting = null;
    public GameObject heroSelectPopup;
    public GameObject unit_HeroPrefab;
    public GameObject gradeSpritePref;
    /// <summary>
    /// Filled once by CachePvEStageId; StartBattle picks a random entry from it for PvE matches.
    /// </summary>
    List<int> pveStageIdCache;
    /// <summary>
    /// 0 for the left team and 1 for the right team, set by ShowHeroSelectPopup together with
    /// idSelectedIndex (slot 0 to 4). Both fields default to 0, which is the first left slot.
    /// </summary>
    int idSelectedTeam;
    int idSelectedIndex;
    public Transform[] trTeamPanel;
    [SerializeField]
    private UIGrid[] teams;
    [SerializeField]
    private GameObject heroParametersPrefab;
    [SerializeField]
    private UILabel[] LeftTeamCardIds;
    [SerializeField]
    private UILabel[] RightTeamCardIds;
    [SerializeField]
    private UILabel[] LeftTeamCardNames;
    [SerializeField]
    private UILabel[] RightTeamCardNames;
    [SerializeField]
    private UILabel LeftTeamFormationId;
    [SerializeField]
    private UILabel RightTeamFormationId;
    [SerializeField]
    private UILabel LeftTeamFormationName;
    [SerializeField]
    private UILabel RightTeamFormationName;
    [SerializeField]
    private UILabel[] LeftTeamFormationBuffList;
    [SerializeField]
    private UILabel[] RightTeamFormationBuffList;
    /// <summary>
    /// Indexed as [team, slot] and filled by InitHeroUI. An entry stays null if the cloned prefab
    /// has no BattleSimulatorHeroUnit component.
    /// </summary>
    private BattleSimulatorHeroUnit[,] unit = new BattleSimulatorHeroUnit[2, 5];


    /// <summary>
    /// Any value other than 0 or 1 yields null, which makes SelectHero return without changing
    /// anything.
    /// </summary>
    private VALMEBEX.GameLogic.Data.TeamSetting CurrentSelectedTeam
    {
        get
        {
            if (idSelectedTeam == 0)
                return this.matchSetting.LeftTeam;
            else if (idSelectedTeam == 1)
                return this.matchSetting.RightTeam;
            return null;
        }
    }
    /// <summary>
    /// Goes through the team's GetHeroSetting, so it relies on ValidateTeamSetting having filled
    /// slots 0 to 4.
    /// </summary>
    private VALMEBEX.GameLogic.Data.HeroSetting CurrentSelectedHero
    {
        get
        {
            if (this.CurrentSelectedTeam != null)
                return this.CurrentSelectedTeam.GetHeroSetting(idSelectedIndex);
            return null;
        }
    }



    /// <summary>
    /// The order matters. The gameplay tables must be loaded before LoadSettings resolves card and
    /// formation names, before the hero list is read and before the PvE stages are cached.
    /// LoadSettings must run before InitHeroUI, which reads five hero settings per team.
    /// </summary>
    void Awake()
    {
        using (new SectionProfiler(@"SceneBattleSimulator.LoadJsonAndCsv"))
        {
            string path = Application.persistentDataPath;
            DataFileManager.Instance.LoadGameplayData(path);
        }

        using (new SectionProfiler(@"SceneBattleSimulator.LoadSettings"))
        {
            LoadSettings();
        }

        InitHeroUI();
        InitStrategyCardUI();
        InitHeroSelectPopup();

        CachePvEStageId();

        SceneManager.Instance.CurrentSceneName = "SceneBattleSimulator";
        NetworkSynchronization.SetTimeCorrection(60 * 600000);
    }

    /// <summary>
    /// The popup is activated only while the list is filled, because GameObject.Find inside
    /// FillWaitHeroList finds active objects only; it is then hidden until ShowHeroSelectPopup
    /// opens it.
    /// </summary>
    private bool InitHeroSelectPopup()
    {
        using (new SectionProfiler(@"SceneBattleSimulator.InitHeroSelectPopup"))
        {
            this.heroSelectPopup.SetActive(true);
            FillWaitHeroList();
            this.heroSelectPopup.SetActive(false);
        }
        return true;
    }


    /// <summary>
    /// Persists the edits whenever the scene is left, including the scene change that StartBattle
    /// triggers.
    /// </summary>
    void OnDestroy()
    {
        SaveSettings();
    }

    /// <summary>
    /// Adds one thumbnail per hero row to the popup grid and routes its clicks to MsgClicked. It
    /// returns early if the prefab or either scene path is missing.
    /// </summary>
    void FillWaitHeroList()
    {
        if (this.unit_HeroPrefab == null)
            return;
        GameObject goHeroListSpanel = GameObject.Find("UI Root/Popup_HeroSelect/Scroll View");
        GameObject goHeroListGrid = GameObject.Find("UI Root/Popup_HeroSelect/Scroll View/Grid");
        if (goHeroListSpanel == null || goHeroListGrid == null)
            return;
        // Ids with no matching row are skipped, so no child is created for them.
        foreach (int heroId in HeroClientCSVRepository.Instance.HeroIds)
        {
            HeroClientCSV hero = HeroClientCSVRepository.Instance.Find(heroId);
            if (hero == null)
                continue;
            GameObject go = NGUITools.AddChild(goHeroListGrid, this.unit_HeroPrefab);
            // MsgClicked parses the hero id back out of this name, so the prefix must stay in step
            // with the one used there.
            go.name = "Unit_HeroList_" + heroId;
            HeroThumb ht = go.gameObject.GetComponent<HeroThumb>();
            if (ht != null)
            {
                // The thumbnail shows the hero at level 1 with its default grade; this setting is
                // used for display only and is not stored in matchSetting.
                VALMEBEX.GameLogic.Data.HeroSetting hs = new HeroSetting()
                {
                    HeroId = hero.HeroId,
                    Level = 1,
                    Grade = hero.default_grade
                };
                ht.SetHero(hs, HeroThumb.HeroThumbType.Normal, VALMEBEX.GameLogic.Logic.TeamSide.Right, true);
                ht.SetSpecialText(hero.localname);
            }

            // Clearing first leaves MsgClicked as the only click handler, even if the prefab
            // brings its own delegates.
            go.GetComponent<UIEventTrigger>().onClick.Clear(); 
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this,"MsgClicked"));
        }

        goHeroListSpanel.GetComponent<UIScrollView>().ResetPosition();
        goHeroListGrid.GetComponent<UIGrid>().Reposition();
    }


    /// <summary>
    /// Validation runs right after loading, so the label helpers below can index two strategy cards
    /// and read a formation without null checks on the teams.
    /// </summary>
    void LoadSettings()
    {
        LoadTextFromFile("battle_simulator.txt");
        ValidateMatchSetting();
        ShowTeamPower();
        this.SetCardIdsForInit();
        this.SetCardNameByTeamSetting();
        this.SetFormationByTeamSetting();
    }


    void InitTeamCardInputs(UIInput[] inputList, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        if (inputList == null || inputList.Length < 1 || teamSetting == null)
            return;

        foreach (UIInput ui in inputList)
        {
            SetCardId(teamSetting, ui);
        }
    }


    /// <summary>
    /// Makes sure the match and both teams exist, whether the file was missing, unreadable or
    /// partly filled, before each team is padded.
    /// </summary>
    private void ValidateMatchSetting()
    {
        if (matchSetting == null)
        {
            matchSetting = new VALMEBEX.GameLogic.Data.MatchSetting();
        }
        if (matchSetting.LeftTeam == null)
        {
            matchSetting.LeftTeam = new VALMEBEX.GameLogic.Data.TeamSetting();
        }

        if (matchSetting.RightTeam == null)
        {
            matchSetting.RightTeam = new VALMEBEX.GameLogic.Data.TeamSetting();
        }

        ValidateTeamSetting(this.matchSetting.LeftTeam);
        ValidateTeamSetting(this.matchSetting.RightTeam);
    }

    /// <summary>
    /// Pads the team to two strategy cards and five hero slots. For example, a team loaded with 0
    /// cards and 3 heroes gains two -1 cards, and slots 3 and 4 are appended as new HeroSetting
    /// objects.
    /// </summary>
    void ValidateTeamSetting(TeamSetting teamSetting)
    {
        if (teamSetting.StrategyCards.Count < 2)
        {
            // i holds the number of missing cards: 2 - 1 = 1 when one card is present, so a single
            // -1 is appended.
            for (int i = 2 - teamSetting.StrategyCards.Count, j = 0; j < i; ++j)
            {
                teamSetting.StrategyCards.Add(-1);
            }
        }
        for (int i = 0; i < 5; ++i)
        {
            // Existing slots that deserialized as null are replaced in place; indexes past the
            // squad's length are appended in order.
            if (i < teamSetting.Squad.Count())
            {
                if (teamSetting.GetHeroSetting(i) == null)
                    teamSetting.DeployHeroSetting(i, new HeroSetting());
            }
            else
            {
                teamSetting.AddHeroSetting(new HeroSetting());
            }
            VALMEBEX.GameLogic.Data.HeroSetting hs = teamSetting.GetHeroSetting(i);
            // A hero whose Condition is None is given Average.
            if (hs.Condition == HeroCondition.None)
            {
                hs.Condition = HeroCondition.Average;
            }
            // Reset on every load. Because AdjustMatchSetting doubles the modifier for rage raids
            // and the doubled value can be written on save, the reset keeps the value from
            // compounding across sessions.
            hs.AttackModifier = 1.0f;
        }
    }

    private void RemoveInvalid()
    {
        matchSetting.LeftTeam.RemoveInvalid();
        matchSetting.RightTeam.RemoveInvalid();
    }

    /// <summary>
    /// A missing file returns false and leaves matchSetting as it was. A parse error sets it to
    /// null, shows an exception popup and logs the message.
    /// </summary>
    private bool LoadTextFromFile(string filename)
    {
        string filePath = Path.Combine(Application.persistentDataPath, filename);
        if (File.Exists(filePath))
        {
            string json = File.ReadAllText(filePath);
            try
            {
                matchSetting = JsonConvert.DeserializeObject<VALMEBEX.GameLogic.Data.MatchSetting>(json);
                return true;
            }
            catch (Exception e)
            {
                matchSetting = null;
                SceneManager.Instance.ShowExceptionPopup("BattleSimulater.LoadText", e);
                DebugTools.Log("Parse Error = " + e.Message);
            }
        }
        return false;
    }

    void ShowTeamPower()
    {
        // Looks the labels up by scene path on every call, so both TeamPower objects must exist
        // and be active, or GetComponent is called on a null object.
        UILabel leftText = GameObject.Find("Panel_LeftTeam/TeamPower").GetComponent<UILabel>();
        UILabel rightText = GameObject.Find("Panel_RightTeam/TeamPower").GetComponent<UILabel>();
        leftText.text = "Power: ";
        rightText.text = "Power: ";
    }

    /// <summary>
    /// RemoveInvalid runs on the live teams before they are serialized, so the in-memory settings
    /// change too, not just the saved file.
    /// </summary>
    void SaveSettings()
    {
        RemoveInvalid();
        string json = JsonConvert.SerializeObject(matchSetting, Formatting.Indented);
        File.WriteAllText(Application.persistentDataPath + "/battle_simulator.txt", json);
    }

    // 검증된 MatchSetting 하에서...
    void InitHeroUI()
    {
        // Creates five parameter panels under the left grid, each bound to the matching left hero
        // setting; ValidateTeamSetting guarantees all five exist.
        for (int i = 0; i < 5; ++i)
        {
            // cloning...
            GameObject go = NGUITools.AddChild(teams[0].gameObject, this.heroParametersPrefab as GameObject);
            BattleSimulatorHeroUnit bhu = go.GetComponent<BattleSimulatorHeroUnit>();

            if (bhu != null)
            {
                VALMEBEX.GameLogic.Data.HeroSetting hs = matchSetting.LeftTeam.GetHeroSetting(i);
                this.unit[0, i] = bhu;
                this.unit[0, i].Init(0, i, hs, this);
            }
        }

        // Same as above for the right team, under teams[1] and unit[1, i].
        for (int i = 0; i < 5; ++i)
        {
            // cloning...
            GameObject go = NGUITools.AddChild(teams[1].gameObject, this.heroParametersPrefab as GameObject);
            BattleSimulatorHeroUnit bhu = go.GetComponent<BattleSimulatorHeroUnit>();

            if (bhu != null)
            {
                VALMEBEX.GameLogic.Data.HeroSetting hs = matchSetting.RightTeam.GetHeroSetting(i);
                this.unit[1, i] = bhu;
                this.unit[1, i].Init(1, i, hs, this);
            }
        }
    }

    void InitStrategyCardUI()
    {
        GamePlayer.Instance.SetStrategyCardForPve(new List<int>());
    }

    /// <summary>
    /// Empty values are ignored, so clearing the box leaves the stored card unchanged. The team
    /// comes from the input's grandparent name: any name containing "Left" means team 0, and every
    /// other name means team 1.
    /// </summary>
    public void OnChangeCardTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetCardId(GetTeamSetting(team), UIInput.current);
        }
    }

    /// <summary>
    /// Same handling as OnChangeCardTempInputBox, run when input is committed rather than on each
    /// change.
    /// </summary>
    public void OnCompleteCardTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetCardId(GetTeamSetting(team), UIInput.current);
        }
    }

    /// <summary>
    /// Maps the input's name to a card slot: "card1" gives 0 and "card2" gives 1. An input matching
    /// neither is ignored. Slots 0 and 1 exist because ValidateTeamSetting pads every team to two
    /// cards.
    /// </summary>
    private void SetCardId(VALMEBEX.GameLogic.Data.TeamSetting teamSetting, UIInput currentInput)
    {
        int index = -1;
        if (currentInput.name.Contains("card1"))
        {
            index = 0;
        }
        // Checked after card1, so a name containing both substrings ends up at index 1.
        if (currentInput.name.Contains("card2"))
        {
            index = 1;
        }

        if (index == -1)
        {
            return;
        }

        int cardId;
        // Unparseable text becomes -1, which is also the value stored for an id the repository
        // does not know.
        if (!int.TryParse(currentInput.value, out cardId))
        {
            cardId = -1;
        }

        VALMEBEX.GameLogic.Data.CardData result = VALMEBEX.GameLogic.Data.CardDataRepository.Instance.Find(cardId);
        if (result != null)
        {
            teamSetting.StrategyCards[index] = cardId;
        }
        else
        {
            teamSetting.StrategyCards[index] = -1;
        }
        // Refreshes both teams' card names, not only the team that was edited.
        SetCardNameByTeamSetting();
    }



    void SetCardNameByTeamSetting()
    {
        SetCardNames(LeftTeamCardNames, matchSetting.LeftTeam);
        SetCardNames(RightTeamCardNames, matchSetting.RightTeam);
    }

    void SetCardIdsForInit()
    {
        SetCardIds(LeftTeamCardIds, matchSetting.LeftTeam);
        SetCardIds(RightTeamCardIds, matchSetting.RightTeam);
    }

    /// <summary>
    /// Shows the stored ids as they are, including -1 for an empty slot; a label beyond the stored
    /// cards shows 0.
    /// </summary>
    void SetCardIds(UILabel[] labelList, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        if (labelList == null || labelList.Length < 1 || teamSetting == null)
            return;

        for (int i = 0; i < labelList.Length; i++)
        {
            if (labelList[i] == null)
                continue;
            int cardId = (teamSetting.StrategyCards.Count > i) ? teamSetting.StrategyCards[i] : 0;
            labelList[i].text = cardId.ToString();
        }
    }

    void SetCardNames(UILabel[] labelList, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        if (labelList == null || labelList.Length < 1 || teamSetting == null)
            return;

        for (int i = 0; i < labelList.Length; i++)
        {
            if (labelList[i] == null)
                continue;
            int cardId = (teamSetting.StrategyCards.Count > i) ? teamSetting.StrategyCards[i] : 0;
            // Names come from a different repository than the one SetCardId uses to validate ids;
            // any id it cannot find shows the fixed unknown-card text.
            StrategyCardInfoCSV card = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
            labelList[i].text = (card != null) ? card.Name : "알 수 없는 카드";
        }
    }

    /// <summary>
    /// Same team detection and empty-value guard as the card inputs, forwarding to
    /// SetFormationIdByInput.
    /// </summary>
    public void OnChangeFormationTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetFormationIdByInput(GetTeamSetting(team), UIInput.current);
        }
    }

    /// <summary>
    /// Same as OnChangeFormationTempInputBox, run when input is committed.
    /// </summary>
    public void OnCompleteFormationTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetFormationIdByInput(GetTeamSetting(team), UIInput.current);
        }
    }

    /// <summary>
    /// The text is read as a FormationTypes value, and unparseable text is treated as 0. Only a
    /// value the FormationRepository knows updates the team and refreshes the labels; anything else
    /// is silently ignored.
    /// </summary>
    private void SetFormationIdByInput(VALMEBEX.GameLogic.Data.TeamSetting teamSetting, UIInput currentInput)
    {
        int formationId;
        if (!int.TryParse(currentInput.value, out formationId))
        {
            formationId = 0;
        }

        VALMEBEX.GameLogic.Data.Formation result;
        if (VALMEBEX.GameLogic.Data.FormationRepository.Instance.TryGetValue((VALMEBEX.GameLogic.Data.FormationTypes)formationId, out result))
        {
            teamSetting.Formation = result.Type;
            SetFormationByTeamSetting();
        }
    }

    /// <summary>
    /// Same pattern as the formation handlers, for the three buff inputs.
    /// </summary>
    public void OnChangeFormationBuffTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetFormationBuffIdByInput(GetTeamSetting(team), UIInput.current);
        }
    }

    public void OnCompleteFormationBuffTempInputBox()
    {
        if (UIInput.current == null)
        {
            return;
        }

        if (UIInput.current.value.Length > 0)
        {
            string name = UIInput.current.transform.parent.parent.name;
            int team = name.Contains("Left") ? 0 : 1;
            SetFormationBuffIdByInput(GetTeamSetting(team), UIInput.current);
        }
    }

    /// <summary>
    /// The input holds a buff level, not an id. The level is paired with the position taken from
    /// the input name (buff1 Front, buff2 Rear, buff3 Common), and the resulting FormationBuffId is
    /// what gets stored. A level with no matching buff leaves the stored id unchanged.
    /// </summary>
    private void SetFormationBuffIdByInput(VALMEBEX.GameLogic.Data.TeamSetting teamSetting, UIInput currentInput)
    {
        int buffLevel;
        if (!int.TryParse(currentInput.value, out buffLevel))
        {
            buffLevel = 0;
        }

        if (currentInput.name.Contains("buff1"))
        {
            VALMEBEX.GameLogic.Data.FormationBuff buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.FindByPositionAndLevel(VALMEBEX.GameLogic.Data.FormationBuffPositionType.Front, buffLevel);
            if (buff != null)
                teamSetting.FormationBuffFront = buff.FormationBuffId;
        }
        if (currentInput.name.Contains("buff2"))
        {
            VALMEBEX.GameLogic.Data.FormationBuff buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.FindByPositionAndLevel(VALMEBEX.GameLogic.Data.FormationBuffPositionType.Rear, buffLevel);
            if (buff != null)
                teamSetting.FormationBuffRear = buff.FormationBuffId;
        }
        if (currentInput.name.Contains("buff3"))
        {
            VALMEBEX.GameLogic.Data.FormationBuff buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.FindByPositionAndLevel(VALMEBEX.GameLogic.Data.FormationBuffPositionType.Common, buffLevel);
            if (buff != null)
                teamSetting.FormationBuffCommon = buff.FormationBuffId;
        }
        // Runs even when no buff matched, so the labels are redrawn from the stored ids and a
        // rejected value is replaced by the previous level.
        SetFormationByTeamSetting();
    }

    /// <summary>
    /// Redraws the id, name and buff labels for both teams from matchSetting.
    /// </summary>
    void SetFormationByTeamSetting()
    {
        InitFormationId(LeftTeamFormationId, matchSetting.LeftTeam);
        InitFormationId(RightTeamFormationId, matchSetting.RightTeam);

        SetFormationNames(LeftTeamFormationName, matchSetting.LeftTeam);
        SetFormationNames(RightTeamFormationName, matchSetting.RightTeam);

        SetFormationBuffList(LeftTeamFormationBuffList, matchSetting.LeftTeam);
        SetFormationBuffList(RightTeamFormationBuffList, matchSetting.RightTeam);
    }

    /// <summary>
    /// Shows the numeric enum value. Unlike the other label helpers it has no null check, so both
    /// formation id labels must be assigned.
    /// </summary>
    void InitFormationId(UILabel labelFormationId, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        int temp = (int)teamSetting.Formation;
        labelFormationId.text = temp.ToString();
    }

    void SetFormationNames(UILabel label, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        if (label == null || teamSetting == null)
            return;

        VALMEBEX.GameLogic.Data.Formation result;
        if (VALMEBEX.GameLogic.Data.FormationRepository.Instance.TryGetValue(teamSetting.Formation, out result))
        {
            // The name shown is the enum member name of the repository entry. An unknown formation
            // leaves the label's old text in place.
            label.text = result.Type.ToString();
        }
    }

    /// <summary>
    /// Needs at least three labels, in the order Front, Rear, Common. It converts each stored buff
    /// id back to its level, and leaves a label untouched when the id is not found.
    /// </summary>
    void SetFormationBuffList(UILabel[] labelList, VALMEBEX.GameLogic.Data.TeamSetting teamSetting)
    {
        if (labelList == null || labelList.Length < 3 || teamSetting == null)
            return;

        VALMEBEX.GameLogic.Data.FormationBuff buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.Find(teamSetting.FormationBuffFront);
        if (buff != null)
            labelList[0].text = buff.FormationBuffLevel.ToString();

        buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.Find(teamSetting.FormationBuffRear);
        if (buff != null)
            labelList[1].text = buff.FormationBuffLevel.ToString();

        buff = VALMEBEX.GameLogic.Data.FormationBuffRepository.Instance.Find(teamSetting.FormationBuffCommon);
        if (buff != null)
            labelList[2].text = buff.FormationBuffLevel.ToString();
    }

    public void OnCompleteGameSpeed()
    {
        if (UIInput.current != null)
        {
            float speed = float.Parse(UIInput.current.GetComponent<UIInput>().value);
            OnChangeParameters();
        }
    }

    public void OnCompleteAniSpeed()
    {
        if (UIInput.current != null)
        {
            float speed = float.Parse(UIInput.current.GetComponent<UIInput>().value);
            OnChangeParameters();
        }
    }

    public void OnChangeParameters()
    {
        return;
    }

    /// <summary>
    /// Only 0 and 1 map to a team. The input handlers compute only 0 or 1, so they never receive
    /// null from here.
    /// </summary>
    VALMEBEX.GameLogic.Data.TeamSetting GetTeamSetting(int index)
    {
        if (index == 0)
        {
            return matchSetting.LeftTeam;
        }
        if (index == 1)
        {
            return matchSetting.RightTeam;
        }
        return null;
    }

    /// <summary>
    /// The team is read from the touched object's great-grandparent, and the combo from a sibling
    /// named ComboButton under its grandparent. The chosen value is copied into the card input
    /// boxes.
    /// </summary>
    public void OnSelectStrategyCard()
    {
        if (UICamera.currentTouch != null)
        {
            string name = UICamera.currentTouch.current.transform.parent.transform.parent.transform.parent.name;
            UIPopupList comboButton = UICamera.currentTouch.current.transform.parent.transform.parent.transform.FindChild("ComboButton").GetComponent<UIPopupList>();

            int team = name.Contains("Left") ? 0 : 1;
            // The no-card entry maps to "0"; any other entry must begin with a five-digit id. For
            // example, an entry starting "10023 " yields "10023", and int.Parse throws if those
            // five characters are not digits.
            string value = comboButton.value.Equals("작전카드 없음") ? "0" : comboButton.value.Substring(0, 5);
            int cardId = int.Parse(value);

            Transform t = comboButton.transform.parent.parent;
            // Choosing no card writes "0" into both inputs; any other choice writes only the first
            // input.
            if (cardId == 0)
            {
                string inputBox1Name = "ComboBox_TacticsCard/InputBox_card1";
                UIInput temp1 = t.FindChild(inputBox1Name).gameObject.GetComponent<UIInput>();
                temp1.value = value;

                string inputBox2Name = "ComboBox_TacticsCard/InputBox_card2";
                UIInput temp2 = t.FindChild(inputBox2Name).gameObject.GetComponent<UIInput>();
                temp2.value = value;
            }
            else
            {
                string inputBox1Name = "ComboBox_TacticsCard/InputBox_card1";
                UIInput temp1 = t.FindChild(inputBox1Name).gameObject.GetComponent<UIInput>();
                temp1.value = value;
            }

            OnChangeParameters();
        }
    }

    /// <summary>
    /// A full-length PvE run: bShortSnapshot false, no raid. PlayShortSimulation below differs only
    /// in setting bShortSnapshot, which selects the League type and the "league" ground.
    /// </summary>
    public void PlaySimulation()
    {
        bShortSnapshot = false;
        StartBattle(false, false);
    }

    public void PlayShortSimulation()
    {
        bShortSnapshot = true;
        StartBattle(false, false);
    }

    /// <summary>
    /// A raid run. The match type and ground come from the raid hero found in the right team;
    /// PlayRaidRageSimulation also doubles the left team's attack modifiers.
    /// </summary>
    public void PlayRaidSimulation()
    {
        bShortSnapshot = false;
        StartBattle(true, false);
    }

    public void PlayRaidRageSimulation()
    {
        bShortSnapshot = false;
        StartBattle(true, true);
    }


    /// <summary>
    /// 시뮬레이스 복기
    /// </summary>
    public void SimulateShortFile()
    {
        // Replaces matchSetting with the contents of mst.json before handing it over. If the file
        // is missing, the current setting is sent; if it fails to parse, null is sent.
        LoadMatchSetting();

        GamePlayer.Instance.OnReceiveMatchSetting(matchSetting);
    }


    public void GoMain()
    {
        // Leaves only when an account id has been set; with int.MinValue the button does nothing.
        if (GamePlayer.Instance.AccountId != int.MinValue)
        {
            SceneManager.Instance.ChangeScene("SceneMain");
        }
    }


    /// <summary>
    /// Remembers the slot that SelectHero will write to; the popup's title shows the side and the
    /// 1-based slot, such as Left - 3 for team 0, index 2.
    /// </summary>
    public void ShowHeroSelectPopup(int team, int index)
    {
        heroSelectPopup.SetActive(true);

        UILabel lb = GameObject.Find("UI Root/Popup_HeroSelect/title").GetComponent<UILabel>();
        lb.text = "영웅 선택 : ";
        lb.text += ((team + 1) == 1) ? "Left" : "Right";
        lb.text += " - " + (index + 1).ToString();

        this.idSelectedTeam = team;
        this.idSelectedIndex = index;
    }


    public void MsgClicked()
    {
        string objName = UICamera.currentTouch.current.name;
        if (objName.StartsWith("Unit_HeroList_"))
        {
            // The prefix "Unit_HeroList_" is 14 characters long, so "Unit_HeroList_2031" yields
            // 2031.
            int heroId = int.Parse(objName.Substring(14));
            this.SelectHero(heroId);
        }
        if (objName == "HeroSelect_Cancel")
        {
            this.heroSelectPopup.SetActive(false);
        }
        if (objName == "HeroSelect_None")
        {
            this.SelectHero(-1);
        }
    }

    /// <summary>
    /// Writes the chosen id into the remembered slot; -1 comes from the None button. The grade is
    /// reset to the hero's default only when the id is found.
    /// </summary>
    void SelectHero(int idHero)
    {
        if (this.CurrentSelectedTeam == null)
            return;

        this.CurrentSelectedHero.HeroId = idHero;
        HeroClientCSV heroClient = HeroClientCSVRepository.Instance.Find(idHero);
        if (heroClient != null)
            this.CurrentSelectedHero.Grade = heroClient.default_grade;

        // Re-initializes the slot's panel with the updated setting so it redraws, then closes the
        // popup.
        this.unit[this.idSelectedTeam, this.idSelectedIndex].Init(this.idSelectedTeam, this.idSelectedIndex, this.CurrentSelectedHero, this);
        this.heroSelectPopup.SetActive(false);
    }


    /// <summary>
    /// Keeps only stages whose first enemy team id resolves in the PvE enemy set table, so a random
    /// pick always has enemies.
    /// </summary>
    void CachePvEStageId()
    {
        this.pveStageIdCache = new List<int>();
        foreach (int id in PVEStageCSVRepository.Instance.Keys)
        {
            PVEStageTable behaviour = PVEStageCSVRepository.Instance.Find(id);
            if (behaviour.teamId.Count > 0)
            {
                PVEEnemySetTable enemySet = GameData.PVEEnemySetRepository.Instance.Find(behaviour.teamId.FirstOrDefault());
                if (enemySet != null)
                {
                    this.pveStageIdCache.Add(id);
                }
            }
        }
    }


    /// <summary>
    /// Saves first (which also runs RemoveInvalid), then builds the published MatchSetting from the
    /// current teams. The match type decides the next scene. Both raid helpers also set
    /// GamePlayer.selectedRaidNo, which the raid branch reads.
    /// </summary>
    public void StartBattle(bool IsRaid, bool IsRage)
    {
        SaveSettings();

        VALMEBEX.GameLogic.Data.MatchMetadata metadata = this.BuildMetadata();
        VALMEBEX.GameLogic.Data.MatchTypes matchType = this.DecideMatchTypes(bShortSnapshot, IsRaid);
        string battleGroundFilename = this.FindBattleGround(IsRaid);

        VALMEBEX.GameLogic.Data.MatchSetting ms = new VALMEBEX.GameLogic.Data.MatchSetting(metadata, matchType, battleGroundFilename, matchSetting.LeftTeam, matchSetting.RightTeam);
        this.AdjustMatchSetting(ms, IsRaid, IsRage);
        GamePlayer.Instance.CurrentMatchSetting = ms;

        switch (matchType)
        {
            case MatchTypes.League:
                // League matches always start at grade 1.
                GamePlayer.Instance.LeagueComponent.currentGrade = 1;
                SceneManager.Instance.ChangeScene("SceneBattleLeague");
                return;
            case MatchTypes.PvE:
                System.Random random = new System.Random();
                // Expects at least one cached stage. With an empty cache, Next(0) returns 0 and
                // indexing the empty list throws.
                GamePlayer.Instance.selectedStage = this.pveStageIdCache[random.Next(this.pveStageIdCache.Count)];
                SceneManager.Instance.ChangeScene("SceneBattlePVE");
                return;
            case MatchTypes.RaidDragon:
            case MatchTypes.RaidEfreet:
            case MatchTypes.Raid:
                // Formations from the raid table replace those in this.matchSetting after the
                // published setting has been built.
                RaidEnemyTable raidEnemy = RaidEnemyCSVRepository.Instance.Find(GamePlayer.Instance.selectedRaidNo);
                if (raidEnemy != null)
                {
                    this.matchSetting.LeftTeam.Formation = raidEnemy.PlayerFormation;
                    this.matchSetting.RightTeam.Formation = raidEnemy.BossFormation;
                }
                SceneManager.Instance.ChangeScene("SceneBattleRaid");
                return;
        }
    }

    private VALMEBEX.GameLogic.Data.MatchMetadata BuildMetadata()
    {
        VALMEBEX.GameLogic.Data.MatchMetadata metadata = new MatchMetadata();
        return metadata;
    }


    /// <summary>
    /// Starts from PvE, and a short snapshot gives League. For raids, the first right-team hero
    /// whose id divided by 1000 is 15 (for example 15003) is looked up. A match takes the raid
    /// table's MatchType, or Raid if the row is missing.
    /// </summary>
    private VALMEBEX.GameLogic.Data.MatchTypes DecideMatchTypes(bool shortSnapshot, bool isRaid)
    {
        VALMEBEX.GameLogic.Data.MatchTypes matchType = VALMEBEX.GameLogic.Data.MatchTypes.PvE;
        if (shortSnapshot == true)
        {
            matchType = MatchTypes.League;
        }

        if (isRaid == true)
        {
            int heroId = 0;
            foreach (VALMEBEX.GameLogic.Data.HeroSetting hs in this.matchSetting.RightTeam.Squad)
            {
                if (hs == null)
                    continue;

                if ((hs.HeroId / 1000) == 15) // 레이드 영웅...
                {
                    heroId = hs.HeroId;
                    break;
                }
            }

            // FirstOrDefault returns 0 when no raid row has this hero, so the type keeps its
            // earlier value. Find(id) must succeed for every listed id, or the lambda dereferences
            // null.
            int raidId = RaidEnemyCSVRepository.Instance.Ids.FirstOrDefault(id => RaidEnemyCSVRepository.Instance.Find(id).EnemySetting.HeroId == heroId);
            if (raidId != 0)
            {
                GamePlayer.Instance.selectedRaidNo = raidId;
                RaidEnemyTable raidEnemyTable = RaidEnemyCSVRepository.Instance.Find(raidId);
                if (raidEnemyTable == null)
                {
                    string e = string.Format("{0} 의 RaidEnemy 정보는 있지만 해당하는 raidId {1} 의 Raid.CSV 값이 없습니다. ", heroId, raidId);
                    Debug.LogError(e);
                    matchType = MatchTypes.Raid;

                }
                else
                {
                    matchType = raidEnemyTable.MatchType;
                }
            }
        }

        return matchType;
    }


    /// <summary>
    /// Uses the same raid-hero search as DecideMatchTypes. The default ground is "league" or
    /// "default" depending on bShortSnapshot. A matched raid uses the table's groundid, or "raid02"
    /// when the row is missing.
    /// </summary>
    private string FindBattleGround(bool isRaid)
    {
        string filename = this.bShortSnapshot ? "league" : "default";

        if (isRaid == true)
        {
            int heroId = 0;
            foreach (VALMEBEX.GameLogic.Data.HeroSetting hs in this.matchSetting.RightTeam.Squad)
            {
                if (hs == null)
                    continue;

                if ((hs.HeroId / 1000) == 15) // 레이드 영웅...
                {
                    heroId = hs.HeroId;
                    break;
                }
            }

            int raidId = RaidEnemyCSVRepository.Instance.Ids.FirstOrDefault(id => RaidEnemyCSVRepository.Instance.Find(id).EnemySetting.HeroId == heroId);
            if (raidId != 0)
            {
                GamePlayer.Instance.selectedRaidNo = raidId;
                RaidEnemyTable raidEnemyTable = RaidEnemyCSVRepository.Instance.Find(raidId);
                if (raidEnemyTable == null)
                {
                    string e = string.Format("{0} 의 RaidEnemy 정보는 있지만 해당하는 raidId {1} 의 Raid.CSV 값이 없습니다. ", heroId, raidId);
                    Debug.LogError(e);
                    filename = "raid02";
                }
                else
                {
                    filename = raidEnemyTable.groundid;
                }
            }
        }

        return filename;
    }


    /// <summary>
    /// Works on this.matchSetting's squads, not on the setting passed in. For raids, a rage run
    /// doubles every left hero's AttackModifier, and the first right hero whose id divided by 1000
    /// is 15 is flagged as boss.
    /// </summary>
    private void AdjustMatchSetting(VALMEBEX.GameLogic.Data.MatchSetting setting, bool isRaid, bool isRage)
    {
        if (isRaid == true)
        {
            foreach (VALMEBEX.GameLogic.Data.HeroSetting hs in this.matchSetting.LeftTeam.Squad)
            {
                if (hs == null)
                    continue;

                if (isRage == true)
                    hs.AttackModifier *= 2.0f;
            }

            foreach (VALMEBEX.GameLogic.Data.HeroSetting hs in this.matchSetting.RightTeam.Squad)
            {
                if (hs == null)
                    continue;
                if ((hs.HeroId / 1000) == 15) // 레이드 영웅...
                {
                    hs.IsBoss = true;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Shares LoadTextFromFile, so on a parse error matchSetting becomes null and is not validated
    /// again here.
    /// </summary>
    public void LoadMatchSetting()
    {
        LoadTextFromFile("mst.json");
    }
    /// <summary>
    /// Writes matchSetting as it is, without the RemoveInvalid step that SaveSettings applies.
    /// </summary>
    public void SaveMatchSetting()
    {
        string JSONfilePath = Path.Combine(Application.persistentDataPath, "mst.json");
        string json = JsonConvert.SerializeObject(matchSetting, Formatting.Indented);
        File.WriteAllText(JSONfilePath, json);
    }
}
