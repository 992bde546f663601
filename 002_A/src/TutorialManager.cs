/*
 * Runs the game's tutorial sequences: it tracks the last finished mandatory tutorial and the
 * cleared optional ones, picks the next tutorial whose requirements are met, and plays it one step
 * at a time. Load fills the tutorial repositories and resets progress through InitValues before
 * any matching happens. StartTutorial resets the step cursor. Mandatory ids from 10000 up to
 * CompleteTutorialId ask the server first, while other ids run at once through OnStartTutorial and
 * RunTutorial. Each step goes by type to a UI helper, and AdvanceStep then either sends a tutorial
 * update and waits, or calls OnCompletePacketReceived directly. That method moves to the next
 * step, or records completion and chains into the next matched tutorial. The singleton's
 * currentId, currentStep, WaitSceneChange and IsCompletePacketReceived are the shared state these
 * calls read and write in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;
using UnityEngine;

public class TutorialManager
{
    #region Constants And Enums

    /// <summary>
    /// Each member is a distinct bit, so several main-scene popups can be open at once in
    /// CurMainPopupFlag. None (0) means nothing is open, and SetMainPopupFlag waits for that before
    /// starting a tutorial.
    /// </summary>
    [FlagsAttribute]
    public enum MainPopupFlag
    {
        None = 0,
        DailyAttendance = 1,
        Postbox = 2,
        AttendEvent = 4,
        LeagueResult = 8,
        LastLeagueFinish = 16,
        DailyBluestoneShop = 32,
    }
    #endregion

    /// <summary>
    /// Cleared whenever a tutorial starts or InitValues runs. While it is true, AdvanceStep skips
    /// sending an update on a completing step and goes straight to OnCompletePacketReceived.
    /// </summary>
    public bool IsCompletePacketReceived;

    /// <summary>
    /// True while a step, or a finished tutorial with the scene_change_on_finish meta, expects a
    /// scene load. The next OnStartTutorial or OnCompletePacketReceived uses up the flag by
    /// clearing it instead of running a step.
    /// </summary>
    public bool WaitSceneChange;

    public int CurrentLeagueSet;

    /// <summary>
    /// Singleton instance of the manager class
    /// </summary>
    private static class Nested
    {
        /// <summary>
        /// The nested static class delays creating the single shared instance until Instance is
        /// first read.
        /// </summary>
        internal static readonly TutorialManager instance = new TutorialManager();
    }

    /// <summary>
    /// Bitmask of the MainPopupFlag values that are currently open, changed only through
    /// SetMainPopupFlag in this class.
    /// </summary>
    public MainPopupFlag CurMainPopupFlag;

    public DateTime LeagueStartTutorialFinishDateTime;

    /// <summary>
    /// Instance of the manager class
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    /// <summary>
    /// Id of the last tutorial finished
    /// </summary>
    private int finishedId;

    /// <summary>
    /// Optional tutorials already finished
    /// </summary>
    public List<int> ClearedOptionalIdList = new List<int>();

    /// <summary>
    /// Id of the current tutorial
    /// </summary>
    private int currentId = 0;

    /// <summary>
    /// Step of the current tutorial
    /// </summary>
    private int currentStep;

    private static Dictionary<string, int> _mapYValues;
    private static Dictionary<string, int> _mapHValues;
    private static Dictionary<string, int> _mapGValues;

    /// <summary>
    /// Ids at or below this value are mandatory and ids above it are optional. When finishedId
    /// reaches it, all mandatory tutorials count as done. InitValues reloads it from game constants
    /// with the same default.
    /// </summary>
    private int CompleteTutorialId = 10025;

    public TutorialManager()
    {

    }

    public void SyncLeagueStartTutorialFinishTime(long time)
    {
        // Converts a Unix timestamp from the server into a server-time DateTime through
        // TimeService.
        LeagueStartTutorialFinishDateTime = TimeService.UnixTimeStampToServerTime((int)time);
    }

    public void Load(string jsonFilePath, string textCSVFilePath)
    {
        // Text and tutorial tables are loaded from the repositories before the progress reset, so
        // later lookups and matching see data.
        GameData.TutorialTextRepository.Instance.OnTheFly();
        GameData.TutorialRepository.Instance.OnTheFly();

        InitValues();
    }

    /// <summary>
    /// Resets every progress field and reloads CompleteTutorialId from the "CompleteTutorialId"
    /// constant, falling back to 10025. WaitSceneChange and CurMainPopupFlag are not touched here.
    /// </summary>
    public void InitValues()
    {
        finishedId = 0;
        ClearedOptionalIdList.Clear();
        currentId = 0;
        currentStep = 0;
        IsCompletePacketReceived = false;
        CurrentLeagueSet = 0;

        CompleteTutorialId = GameConstantSQLiteRepository.Instance.GetInt("CompleteTutorialId", 10025);
    }

    /// <summary>
    /// Returns whether player has finished all tutorials
    /// </summary>
    /// <returns></returns>
    public bool IsTutorialCompleted()
    {
        // With CompleteTutorialId 10025, a finishedId of 10024 gives false and a finishedId of
        // 10025 or higher gives true.
        return finishedId >= CompleteTutorialId;
    }

    /// <summary>
    /// Set the last tutorial Id finished
    /// </summary>
    /// <param name="idTutorial"></param>
    public void SetFinishedTutorialId(int idTutorial)
    {
        finishedId = idTutorial;
    }

    /// <summary>
    /// A null list leaves state unchanged. Mandatory ids only raise finishedId to the highest one
    /// seen, so list order does not matter and finishedId never goes down. Ids above the threshold
    /// are appended to the optional list without a duplicate check. For example, [10003, 10001,
    /// 10030] starting from 0 gives finishedId 10003 and adds 10030 to ClearedOptionalIdList.
    /// </summary>
    public void SetFinishedTutorialIdList(List<int> idTutorialList)
    {
        if(idTutorialList == null)
        {
            return;
        }

        foreach (int idTutorial in idTutorialList)
        {
            if(idTutorial <= CompleteTutorialId)
            {
                if (idTutorial > finishedId)
                {
                    SetFinishedTutorialId(idTutorial);
                }
            }
        else
            {
                ClearedOptionalIdList.Add(idTutorial);
            }
        }
    }

    public int GetFinishedTutorialId()
    {
        return finishedId;
    }

    //get current tutorial id that is playing
    public int GetCurrentTutorialId()
    {
        return currentId;
    }

    //set current tutorial id that is playing
    public void SetCurrentTutorialId(int idTutorial)
    {
        // Switching tutorials always restarts at step 0.
        currentId = idTutorial;
        currentStep = 0;
    }

    //get tutorial data with id
    public TutorialTable GetTutorial(int idTutorial)
    {
        // Returns whatever the repository's Find yields. Callers such as GetCurrentStep and
        // IsMetaActive check for null before using it.
        return GameData.TutorialRepository.Instance.Find(idTutorial);
    }

    //get current tutorial data with id
    public TutorialTable GetCurrentTutorial()
    {
        return GetTutorial(currentId);
    }

    /// <summary>
    /// Get the tutorial that have to be played
    /// Conditions are :
    /// 1. retrieve the player's last finished tutorial
    /// 2. retrieve next tutorial with that id
    /// 3. check if player has required rank or data and return it
    /// </summary>
    /// <returns></returns>
    public int GetMatchedTutorialId()
    {
        // Three paths. Before completion, a known last-finished id selects the first later entry
        // that passes all checks. Before completion with no finished id, or an unknown one, the
        // first key above it that passes only the rank and star checks is chosen. After
        // completion, the first uncleared optional tutorial that passes all checks is chosen.
        // Every path returns -1 when nothing matches.
        if (!IsTutorialCompleted())
        {
            int finished = GetFinishedTutorialId();
            // This path depends on the enumeration order of Tables. It finds the finished key and
            // then returns the first entry after it that passes rank, PvE stars, cleared stage and
            // CheckRequirements.
            if (finished > 0 && GameData.TutorialRepository.Instance.Tables.ContainsKey(finished))
            {
                bool bFoundFinished = false; //did we find the id of last finished?

                foreach (KeyValuePair<int, TutorialTable> pair in GameData.TutorialRepository.Instance.Tables)
                {
                    // Ids below 10000 are never returned by this method.
                    if (pair.Key < 10000) continue; //skip prologue tutorials

                    // The finished entry itself only sets the flag, so candidates begin with the
                    // entry after it.
                    if (bFoundFinished)
                    {
                        if (GamePlayer.Instance.PlayerRank >= pair.Value.require_level 
                            && GamePlayer.Instance.PVEComponent.GetAllClearStarCount() >= pair.Value.require_pvestar)
                        {
                            //true this entry matches
                            if (pair.Value.require_clearstage == 0 || GamePlayer.Instance.PVEComponent.IsStageCleared(pair.Value.require_clearstage))
                            {
                                // Scene, UI and feature checks run last, after the cheaper player
                                // checks have passed.
                                if (CheckRequirements(pair.Value))
                                {
                                    return pair.Key;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (pair.Key == finished)
                        {
                            bFoundFinished = true;
                        } // else do nothing
                    }
                }
                return -1;
            }
            else
            {
                // Used when nothing is finished yet (finished is 0) or the finished id is not in
                // Tables. Stage, scene, UI and feature requirements are not checked here.
                foreach (KeyValuePair<int, TutorialTable> pair in GameData.TutorialRepository.Instance.Tables)
                {
                    if (pair.Key < 10000) continue;

                    // For example, with finished 0, an entry 10001 that needs rank 1 and 0 stars
                    // matches at once for a rank-1 player.
                    if (pair.Key > finished && GamePlayer.Instance.PlayerRank >= pair.Value.require_level
                        && GamePlayer.Instance.PVEComponent.GetAllClearStarCount() >= pair.Value.require_pvestar)
                    {
                        // Entries flagged as development match only when
                        // CommunicationManager.Instance.Develop is set.
                        if (!pair.Value.development || CommunicationManager.Instance.Develop)
                        {
                            return pair.Key;
                        }
                    }
                }

                return -1;
            }
        }
        else
        {
            // Mandatory ids and ids already in ClearedOptionalIdList are skipped, and the first
            // remaining entry that passes every check wins.
            foreach (KeyValuePair<int, TutorialTable> pair in GameData.TutorialRepository.Instance.Tables)
            {
                if(pair.Key <= CompleteTutorialId) continue; //do not evaluate mandatory tutorials

                if(ClearedOptionalIdList.Contains(pair.Key)) continue; //have already finished this optional tutorial

                if (GamePlayer.Instance.PlayerRank >= pair.Value.require_level && GamePlayer.Instance.PVEComponent.GetAllClearStarCount() >= pair.Value.require_pvestar)
                {
                    if (pair.Value.require_clearstage == 0 || GamePlayer.Instance.PVEComponent.IsStageCleared(pair.Value.require_clearstage))
                    {
                        if (CheckRequirements(pair.Value))
                        {
                            return pair.Key;
                        }
                    }
                }
            }

            return -1;
        }
    }

    /// <summary>
    /// Check if the tutorial requirements are satisfied
    /// </summary>
    /// <param name="table">tutorial to check</param>
    /// <returns></returns>
    public bool CheckRequirements(TutorialTable table)
    {
        // Each of require_scene, require_ui and require_feature is optional, and a null or empty
        // one is skipped. The first one that fails makes the tutorial ineligible.
        if (string.IsNullOrEmpty(table.require_scene) == false && !CheckTriggerScene(table.require_scene))
        {
            return false;
        }
        if (string.IsNullOrEmpty(table.require_ui) == false && !CheckTriggerUI(table.require_ui))
        {
            return false;
        }
        if (string.IsNullOrEmpty(table.require_feature) == false && !CheckFeature(table.require_feature))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Check if the scene is the same as requirement
    /// </summary>
    /// <param name="requireScene">scene name</param>
    /// <returns></returns>
    public bool CheckTriggerScene(string requireScene)
    {
        // Exact, case-sensitive comparison with the scene name SceneManager reports as current.
        return requireScene.Equals(SceneManager.Instance.CurrentSceneName);
    }
    /// <summary>
    /// Check if the ui root exists as requirement
    /// </summary>
    /// <param name="requireUI">UI name</param>
    /// <returns></returns>
    public bool CheckTriggerUI(string requireUI)
    {
        // GameObject.Find returns only active objects, so the named UI must be active. The name
        // may be a slash-separated hierarchy path.
        return GameObject.Find(requireUI) != null;
    }
    /// <summary>
    /// Check for feature
    /// </summary>
    /// <param name="feature">feature name</param>
    /// <returns></returns>
    public bool CheckFeature(string feature)
    {
        // Feature names not listed here fall to the default and return false, so a tutorial naming
        // one never matches.
        switch (feature)
        {
            case "league":
                {
                    return GamePlayer.Instance.LeagueComponent.eLeagueState != GamePlayerLeague.LeagueState.eLeagueNotJoined;
                }
            case "hero_rankup":
                {
                    // True as soon as any owned hero sits exactly at the max level for its grade.
                    // No heroes gives false.
                    bool bHasHeroToRankup = false;
                    Dictionary<int, PlayerHero > heroes = GamePlayer.Instance.HeroesComponent.GetHeroes();
                    foreach (PlayerHero hero in heroes.Values)
                    {
                        int maxlv = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(hero.Grade);
                        if (hero.Level == maxlv)
                        {
                            bHasHeroToRankup = true;
                            break;
                        }
                    }
                    return bHasHeroToRankup;
                }
            case "conquest":
                {
                    // The rank threshold defaults to 10 and is replaced by the
                    // "Main_Conquest_Button" constant only when that constant is positive. For
                    // example, a constant of 12 requires rank 12, while 0 keeps 10. The cases
                    // below follow the same pattern with their own defaults and constant names.
                    int lockedRank = 10;
                    if (GameConstantSQLiteRepository.Instance.GetInt("Main_Conquest_Button", 0) > 0)
                    {
                        lockedRank = GameConstantSQLiteRepository.Instance.GetInt("Main_Conquest_Button", 0);
                    }

                    return GamePlayer.Instance.PlayerRank >= lockedRank;
                }
            case "research":
                {
                    int lockedRank = 15;
                    if (GameConstantSQLiteRepository.Instance.GetInt("Main_Research_Button", 0) > 0)
                    {
                        lockedRank = GameConstantSQLiteRepository.Instance.GetInt("Main_Research_Button", 0);
                    }

                    return GamePlayer.Instance.PlayerRank >= lockedRank;
                }
            case "arena":
                {
                    int lockedRank = 40;
                    if (GameConstantSQLiteRepository.Instance.GetInt("Main_Arena_Button", 0) > 0)
                    {
                        lockedRank = GameConstantSQLiteRepository.Instance.GetInt("Main_Arena_Button", 0);
                    }

                    return GamePlayer.Instance.PlayerRank >= lockedRank;
                }
            case "special_dungeon":
                {
                    int lockedRank = 13;
                    if (GameConstantSQLiteRepository.Instance.GetInt("Main_Specialdungeon_Button", 0) > 0)
                    {
                        lockedRank = GameConstantSQLiteRepository.Instance.GetInt("Main_Specialdungeon_Button", 0);
                    }

                    return GamePlayer.Instance.PlayerRank >= lockedRank;
                }
            case "raid":
                {
                    // Eligible while any raid has not ended.
                    return GamePlayer.Instance.RaidComponent.AnyRaidNotEnded();
                }
            case "tournament":
                {
                    return GamePlayer.Instance.LeagueComponent.IsTournamentOpened;
                }
            default:
                return false;
        }
    }



    /// <summary>
    /// Check if the tutorial has the meta tag for specified meta
    /// </summary>
    public bool IsMetaActive(string meta)
    {
        // An empty repository means nothing is loaded, so no meta can be active.
        if (GameData.TutorialRepository.Instance.Tables.Count == 0)
            return false;

        TutorialTable tutorial = GetCurrentTutorial();
        // A missing current tutorial (for example currentId -1) or null metadata yields false.
        if (tutorial != null && tutorial.metadata != null)
        {
            return tutorial.metadata.Contains(meta);
        }
        return false;
    }

    public bool IsMainPopupFlagEnabled(MainPopupFlag flag)
    {
        // Reads the shared instance's mask. A nonzero AND means at least one bit of flag is set,
        // so a combined mask tests whether any of its popups is open.
        return ((Instance.CurMainPopupFlag & flag) != 0);
    }

    /// <summary>
    /// Opening sets the bits and closing clears them. Once every popup is closed (mask 0), the next
    /// matched tutorial starts. GetMatchedTutorialId is evaluated twice here.
    /// </summary>
    public void SetMainPopupFlag(MainPopupFlag flag, bool open)
    {
        if (open) CurMainPopupFlag |= flag;
        else CurMainPopupFlag &= ~flag;

        if (CurMainPopupFlag == 0 && GetMatchedTutorialId() > 0)
        {
            StartTutorial(GetMatchedTutorialId());
        }
    }

    /// <summary>
    /// called by SceneMain after OnLoad
    /// </summary>
    public void OnStartTutorial()
    {
        // A pending scene change is only used up here, and the step runs on a later call instead.
        if (WaitSceneChange)
        {
            WaitSceneChange = false;
        }
        else
        {
            RunTutorial(currentId, currentStep);
        }
    }
    /// <summary>
    /// ask the server for completing tutorial packet
    /// </summary>
    /// <param name="idTutorial"></param>
    public void StartTutorial(int idTutorial)
    {
        // Non-positive ids, including the -1 returned when nothing matches, are ignored.
        if (idTutorial > 0)
        {
            currentId = idTutorial;
            currentStep = 0;
            IsCompletePacketReceived = false;
            WaitSceneChange = false;

            // Mandatory ids from 10000 to CompleteTutorialId show the tutorial screen and net
            // loading and send a start request, waiting on the server. Prologue and optional ids
            // run at once.
            if (idTutorial >= 10000 && idTutorial <= CompleteTutorialId)
            {
                CommonUIManager.Instance.SetTutorialScreen(true);
                SceneManager.Instance.ShowNetLoading(true);
                SendManager.SendTutorialStartItem(idTutorial);
            }
            else
            {
                Instance.OnStartTutorial();

            }
        }
    }

    /// <summary>
    /// Executes the tutorial when the complete packet is not needed
    /// </summary>
    public void ProcessTutorial()
    {
        // Blocks UI input for 1 second, then runs the step at the current cursor.
        SceneManager.Instance.BlockUIInteraction(1f);
        RunTutorial(currentId, currentStep);
    }

    /// <summary>
    /// main function to execute each tutorial step
    /// </summary>
    /// <param name="idTutorial">tutorial id</param>
    /// <param name="step">step</param>
    public void RunTutorial(int idTutorial, int step)
    {
        // The cursor is stored before any validation, so it keeps these values even when the
        // method returns early.
        currentId = idTutorial;
        currentStep = step;

        if (!GameData.TutorialRepository.Instance.Tables.ContainsKey(currentId))
            return;

        TutorialTable tutorial = GetCurrentTutorial();

        // A step index past the end is a no-op.
        if (currentStep >= tutorial.step.Count())
            return;

        TutorialStep stepcommand = tutorial.step[currentStep];

        // If any listed object exists and is active in the hierarchy, the step is skipped through
        // AdvanceStep without forcing the complete packet, and none of the step's own work runs.
        // Null or empty names are ignored.
        if(stepcommand.skip_if_active != null)
        {
            for (int i = 0; i < stepcommand.skip_if_active.Length; ++i)
            {
                if (!string.IsNullOrEmpty(stepcommand.skip_if_active[i]))
                {
                    GameObject foundObject = GameObject.Find(stepcommand.skip_if_active[i]);
                    if (foundObject != null && foundObject.activeInHierarchy)
                    {
                        AdvanceStep(false);
                        return;
                    }
                }
            }
        }

        // Set before dispatch, so a step that expects a scene load makes the next OnStartTutorial
        // or OnCompletePacketReceived stop instead of running a step.
        WaitSceneChange = stepcommand.scene_change;

        switch (stepcommand.type)
        {
            case TutorialStepType.npc_talk:
                {
                    int idToUse;
                    // An npc_id of 0 or below falls back to NPC 1. npc_rightside is negated
                    // because ShowNPCTalk takes a left-side flag.
                    if (stepcommand.npc_id > 0)
                    {
                        idToUse = stepcommand.npc_id;
                    }
                    else
                    {
                        idToUse = 1;
                    }
                    ShowNPCTalk(idToUse, !stepcommand.npc_rightside, stepcommand.npc_clear,
                                                stepcommand.content, stepcommand.delay, stepcommand.remove_screen, stepcommand.npc_back_id, 
                                                stepcommand.subtype, stepcommand.sound);
                    break;
                }
            case TutorialStepType.npc_disappear:
                {
                    ProcessNPCDisappear(stepcommand.npc_id, !stepcommand.npc_rightside);
                    break;
                }
            case TutorialStepType.balloon:
                {
                    ShowBalloon(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.balloon_heroselect:
                {
                    ShowBalloonHeroSelect(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.balloon_targeting_window:
                {
                    ShowBalloonTargetingWindow(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.balloon_drag:
                {
                    ShowBalloonDrag(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.balloon_object:
                {
                    ShowBalloonObject(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.show_popup:
                {
                    ShowTutorialPopup(stepcommand.content, stepcommand);
                    break;
                }
            case TutorialStepType.show_title:
                {
                    ShowTutorialTitle(stepcommand.content, stepcommand.sound);
                    break;
                }
            case TutorialStepType.show_heropopup:
                {
                    ShowHeroPopup(stepcommand);
                    break;
                }
            case TutorialStepType.restore_formation:
                {
                    // Copies the backup formation into the League formation and advances at once,
                    // with no UI shown.
                    GamePlayer.Instance.TeamComponent.ChangeFormationType(MatchTypes.League, GamePlayer.Instance.TeamComponent.BackupFormationForTutorial);
                    AdvanceStep();
                    break;
                }
            case TutorialStepType.goto_scene:
                {
                    if(stepcommand.content.Equals("SceneExploreBook"))
                    {
                        // explore town에 들어가기 전에 세팅해준다.
                        GamePlayer.Instance.selectedArea = -1;
                        GamePlayer.Instance.selectedStage = -1;
                    }
                    // The step advances right after the scene change request. WaitSceneChange
                    // decides whether the following step runs now or after the load.
                    SceneManager.Instance.ChangeScene(stepcommand.content);
                    AdvanceStep();
                    break;
                }
            // Other types, such as wait_packet, do nothing here and leave the step pending until
            // AdvanceStep is called.
            default:
                break;
        }
    }

    /// <summary>
    /// Called by Network manager when packet is received from the server
    /// </summary>
    public void OnCompletePacketReceived()
    {
        // An unknown currentId, including -1 after a tutorial finishes, clears the cursor and does
        // nothing else.
        if(!GameData.TutorialRepository.Instance.Tables.ContainsKey(currentId))
        {
            currentId = -1;
            return;
        }

        TutorialTable tutorial = GetCurrentTutorial();
        // For example, with 5 steps and currentStep 4, 4 + 1 >= 5 means this is the last step.
        bool isLastStep = (currentStep + 1 >= tutorial.step.Count());

        if (isLastStep)
        {
            // Read before currentId is cleared, because IsMetaActive looks at the current
            // tutorial.
            bool bSceneChange = IsMetaActive("scene_change_on_finish");

            if(currentId <= CompleteTutorialId) //mandatory tutorial
            {
                SetFinishedTutorialId(currentId);
                currentId = -1;

                // Only reaching exactly CompleteTutorialId triggers the main popup and
                // tutorial-complete messages.
                if(GetFinishedTutorialId() == CompleteTutorialId)
                {
                    MessagingSystem.Instance.TriggerMessage(new SceneMainPopupMessage());
                    MessagingSystem.Instance.TriggerMessage(new CompleteTutorialMessage());
                }
            }
            else //optional tutorial
            {
                // Appended without a duplicate check. Either way currentId becomes -1, so later
                // calls see no active tutorial.
                ClearedOptionalIdList.Add(currentId);
                currentId = -1;
            }

            // When the finished tutorial expects a scene change, chaining into the next tutorial
            // is left for later. Otherwise the next matched tutorial starts at once.
            if (bSceneChange)
            {
				WaitSceneChange = true;
            }
            else
            {
                WaitSceneChange = false;

                if (GetMatchedTutorialId() > 0)
                {
                    StartTutorial(GetMatchedTutorialId());
                }
            }
        }
        else
        {
            // Moves to the next step. A pending scene change is only cleared, and steps with
            // battle_pause_frame above 0 are not run here.
            currentStep++;

            if (WaitSceneChange)
            {
                WaitSceneChange = false;
            }
            else
            {
                TutorialStep stepcommand = GetCurrentStep();

                if( stepcommand != null && stepcommand.battle_pause_frame > 0)
                {
                    return;
                }
                else
                    RunTutorial(currentId, currentStep);
            }

        }
    }

    /// <summary>
    /// ask the server to send complete packet or run directly
    /// </summary>
    public void AdvanceStep(bool forceCompletePacket = false)
    {
        // An unknown currentId clears the cursor. After this, currentStep is used as an index
        // without a range check.
        if(!GameData.TutorialRepository.Instance.Tables.ContainsKey(currentId))
        {
            currentId = -1;
            return;
        }

        SoundEffectManager.Instance.StopVoice();

        TutorialTable tutorial = GetCurrentTutorial();
        // A drag step's balloon is hidden as the step ends. Steps flagged battle_resume also send
        // a resume message and hide the same balloon.
        if(tutorial.step[currentStep].type == TutorialStepType.balloon_drag)
        {
            //hide the gui balloon
            SceneCommonTutorialBalloonDrag dragballoon = GameObject.FindObjectOfType<SceneCommonTutorialBalloonDrag>();
            if (dragballoon != null)
                dragballoon.gameObject.SetActive(false);
        }

        if(tutorial.step[currentStep].battle_resume == true)
        {
            MessagingSystem.Instance.TriggerMessage(new BattleResumeMessage());
            SceneCommonTutorialBalloonDrag dragballoon = GameObject.FindObjectOfType<SceneCommonTutorialBalloonDrag>();
            if (dragballoon != null)
                dragballoon.gameObject.SetActive(false);
            //hide the gui balloon
        }

        // Jumps the cursor to the first wait_packet step at or after the current one, and leaves
        // it unchanged if there is none. For example, with steps [balloon, balloon_heroselect,
        // npc_talk, wait_packet] and currentStep 1, the cursor moves to 3, which then counts as
        // the last step.
        if(forceCompletePacket) //if balloon selected hero is already in the team, cut off the complete packet ask
        {
            DebugTools.Log("===>forceCompletePacket");

            bool bFoundNextComplete = false;

            int i = currentStep;
            for (; i < tutorial.step.Length; ++i )
            {
                if(tutorial.step[i].type == TutorialStepType.wait_packet)
                {
                    bFoundNextComplete = true;
                    break;
                }
            }
            if(bFoundNextComplete)
            {
                currentStep = i;
            }
        }

        // Blocks UI input for half a second during the transition.
        SceneManager.Instance.BlockUIInteraction(0.5f);

        bool isLastStep = (currentStep + 1 >= tutorial.step.Count());

        if (isLastStep)
        {
            // Prologue ids (below 10000) notify both prologue battle scenes and clear the tutorial
            // without contacting the server.
            if(currentId < 10000)
            {
                SceneManager.SendMessage<SceneBattleProloguePvE>("PrologueCompleted");
                SceneManager.SendMessage<SceneBattlePrologueRaid>("PrologueCompleted");
                SetCurrentTutorialId(-1);
                WaitSceneChange = false;
                return;
            }

            // On the last step, an update is sent and the flow waits for the server, unless the
            // complete packet already arrived. In that case it finishes at once.
            if (!IsCompletePacketReceived)
            {
                SendManager.SendTutorialUpdate(currentId);
                SceneManager.Instance.ShowNetLoading(true);
            }
            else
            {
                OnCompletePacketReceived();
            }
        }
        else if (currentId >= 10000 && tutorial.step[currentStep].complete && !IsCompletePacketReceived )
        {
            // Non-last steps flagged complete in non-prologue tutorials also report to the server
            // and wait. Every other step moves straight on.
            SendManager.SendTutorialUpdate(currentId);
            SceneManager.Instance.ShowNetLoading(true);
        }
        else
        {
            OnCompletePacketReceived();
        }
    }
    
    #region tutorial functions

    /// <summary>
    /// show an NPC talk window
    /// </summary>
    /// <param name="idNPC"></param>
    /// <param name="npc_leftside"></param>
    /// <param name="strText"></param>
    /// <param name="delay"></param>
    /// <param name="bRemoveScreen"></param>
    public void ShowNPCTalk(int idNPC, bool npc_leftside, bool npc_clear, string strText, float delay, bool bRemoveScreen, int idNPCBack = 0, int subType = 0, string sound = "")
    {
        // Replaces %name% with the player's name. The text must be non-null here, because Replace
        // is called on it.
        strText = strText.Replace("%name%", GamePlayer.Instance.PlayerName);
        // For ids from 10000 up, a UI text looked up by id is passed to the talk window. Prologue
        // tutorials pass an empty string instead.
        CommonUIManager.Instance.ShowNPCTalk(strText, idNPC, npc_leftside, npc_clear, delay, bRemoveScreen, false, idNPCBack,
                                             (this.currentId >= 10000) ? GameData.UITextRepository.Instance.GetText(100000) : string.Empty, subType, sound);
    }

    /// <summary>
    /// remove NPC talk window
    /// </summary>
    /// <param name="idNPC"></param>
    /// <param name="npc_leftside"></param>
    public void ProcessNPCDisappear(int idNPC, bool npc_leftside)
    {
        CommonUIManager.Instance.ProcessNPCDisappear(idNPC, npc_leftside);
    }

    public void HideStoryTitle()
    {
        CommonUIManager.Instance.HideStoryTitle();
    }

    /// <summary>
    /// balloon object
    /// </summary>
    public void ShowBalloon(string strText, TutorialStep step)
    {
        // Specific tutorial and step pairs fire funnel tracking events before the balloon is
        // shown.
        if (this.currentId == 10011 && currentStep == 9)
        {
            TapjoyManager.TrackFunnelEvent(10);
        }
        else if (this.currentId == 10012 && currentStep == 17)
        {
            TapjoyManager.TrackFunnelEvent(12);
        }
        else if (this.currentId == 10012 && currentStep == 20)
        {
            TapjoyManager.TrackFunnelEvent(13);
        }
        else if (this.currentId == 10013 && currentStep == 12)
        {
            TapjoyManager.TrackFunnelEvent(15);
        }
        else if (this.currentId == 10014 && currentStep == 4)
        {
            TapjoyManager.TrackFunnelEvent(16);
        }

        // Null or empty text skips name substitution and is passed on as it is.
        if (!string.IsNullOrEmpty(strText))
        {
            strText = strText.Replace("%name%", GamePlayer.Instance.PlayerName); 
        }
        CommonUIManager.Instance.ShowTutorialBalloon(strText, step);
    }

    public void ShowBalloonHeroSelect(string strText, TutorialStep step)
    {
        // allow_button_name must read "<MatchTypes name>_<number>". A number from 1 to 5 means a
        // team slot, and any other number is a hero id. For example, "League_2" targets slot index
        // 1 and "League_105" targets the hero whose id is 105. An unknown type name makes
        // Enum.Parse throw.
        string[] parsedStrings = step.allow_button_name.Split('_');

        MatchTypes matchtype = (MatchTypes)Enum.Parse(typeof(MatchTypes), parsedStrings[0]);

        int requirement = int.Parse(parsedStrings[1]);

        int[] slots = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchtype);

        if( slots != null )
        {
            for( int i = 0; i < slots.Length; ++i )
            {
                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(slots[i]);
                if(hero != null)
                {
                    if(requirement >= 1 && requirement <= 5) //slot
                    {
                        if(requirement -1 == i) //found proper slot
                        {

                            // Slot i maps to HeroSlot(i+1), HeroPosition(i+1) and Hero_i. For
                            // example, i = 1 gives
                            // .../TeamManageHeroSlot2/Panel/HeroPosition2/Hero_1.
                            string path = "UI Root/TeamManagePanelPopup(Clone)/TeamManageCurrentTeam/TeamManageHeroSlot" + (i + 1).ToString() +
                                          "/Panel/HeroPosition" + (i+1).ToString() + "/Hero_" + i.ToString();

                            // The balloon target is chosen by writing the computed path into
                            // step.button before ShowBalloon. If no slot matches, no balloon is
                            // shown and the step does not advance.
                            step.button = path;

                            ShowBalloon(strText, step);
                            return;
                        }
                    }
                    else //heroid
                    {
                        if(hero.HeroId == requirement)
                        {
                            string path = "UI Root/TeamManagePanelPopup(Clone)/TeamManageCurrentTeam/TeamManageHeroSlot" + (i + 1).ToString() +
                                          "/Panel/HeroPosition" + (i+1).ToString() + "/Hero_" + i.ToString();

                            step.button = path;

                            ShowBalloon(strText, step);
                            return;
                        }
                    }
                }
            }
        }
    }

    public void ShowBalloonTargetingWindow(string strText, TutorialStep step)
    {
        // allow_button_name is a 1-based index into the round gauges under Thumbs, so "2" targets
        // gauges[1]. If the popup is missing or the index is past the end, nothing is shown.
        int index = int.Parse(step.allow_button_name);

        GameObject heroThumbs = GameObject.Find("UI Root/TargetingSettingPopup/Thumbs");
         
        if (heroThumbs != null)
        {
            HeroThumbRoundGauge[] gauges = heroThumbs.GetComponentsInChildren<HeroThumbRoundGauge>();

            if(index - 1 < gauges.Length)
            {
                string path = "UI Root/TargetingSettingPopup/Thumbs/" + gauges[index -1].name;

                step.button = path;

                ShowBalloon(strText, step);
            }
        }
    }
  
    /// <summary>
    /// drag balloon
    /// </summary>
    public void ShowBalloonDrag(string strText, TutorialStep step)
    {
        CommonUIManager.Instance.ShowTutorialBalloonDrag(strText, step);
    }

    /// <summary>
    /// balloon object
    /// </summary>
    public void ShowBalloonObject(string strText, TutorialStep step)
    {
        CommonUIManager.Instance.ShowTutorialBalloonObject(strText, step);
    }

    /// <summary>
    /// show helpinfo
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="step"></param>
    public void ShowTutorialPopup(string strText, TutorialStep step)
    {
        int titleId;
        // Content must parse to a positive help title id, otherwise nothing is shown. The popup is
        // filled in its callback once it opens.
        if( int.TryParse(strText, out titleId) && titleId > 0 )
        {
            SceneManager.Instance.ShowPopup<HelpInfoPopup>(PopupType.HelpInfoPopup, popup =>
            {
                if (popup != null)
                {
                    popup.ShowHelpInfo(titleId);
                }
            });
        }
    }

    /// <summary>
    /// show story title gui
    /// </summary>
    public void ShowTutorialTitle(string strContent, string sound)
    {
        // Literal "\n" sequences become real line breaks. Exactly two lines become title1 and
        // title2. Content starting with "<" goes whole into title2, and anything else leaves both
        // titles empty. For example, "Chapter\\nStart" gives "Chapter" and "Start".
        string[] strSplit = strContent.Replace("\\n", "\n").Split('\n');

        string title1 = string.Empty;
        string title2 = string.Empty;

        if (strSplit.Length == 2)
        {
            title1 = strSplit[0];
            title2 = strSplit[1];
        }
        else if (strContent.StartsWith("<"))
        {
            title2 = strContent;
        }

        // A funnel event fires only on the first step of tutorial 10010.
        switch (currentId)
        {
            case 10010:
                {
                    if (this.currentStep == 0)
                    { 
                        TapjoyManager.TrackFunnelEvent(8);
                    }
                    break;
                }
        }

		if(!string.IsNullOrEmpty(sound))
        {
            // An optional sound plays before the title appears.
            SoundEffectManager.Instance.PlayClipAtPoint(sound, 0f, 1f, 1f, true, true);
        }

        CommonUIManager.Instance.ShowStoryTitle(title1, title2, true);
    }

    /// <summary>
    /// show hero popup GUI
    /// </summary>
    /// <param name="step"></param>
    public void ShowHeroPopup(TutorialStep step)
    {
        int idxOwnedHero = 0;
        // button must read "hero_gradeup_<min level>" or "hero_levelhighest_<level>". Any other
        // form leaves idxOwnedHero at 0, so no popup is shown.
        string[] parsedStrings = step.button.Split('_');
        switch(parsedStrings[0])
        {
            case "hero":
                {
                    string subCommand = parsedStrings[1];
                    if(subCommand.Equals("gradeup"))
                    {
                        int minlevel = int.Parse(parsedStrings[2]);
                        idxOwnedHero = GamePlayer.Instance.HeroesComponent.FindHeroIdxCanGradeUp(minlevel);
                    }
                    else if(subCommand.Equals("levelhighest"))
                    {
                        int lvlreq = int.Parse(parsedStrings[2]);
                        idxOwnedHero = GamePlayer.Instance.HeroesComponent.FindHeroIdxHighestLevel(lvlreq);
                    }
                    break;
                }
            default:
                break;
        }

        if (idxOwnedHero > 0)
        {
            PlayerHero ownedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(idxOwnedHero);
            if (ownedHero != null)
            {
                CommonUIManager.Instance.ShowHeroInfoPopup(ownedHero.HeroId, MatchTypes.League);
            }
        }

        // The step always advances, whether or not a hero popup opened.
        AdvanceStep();
    }
    #endregion

    #region utility functions

    public TutorialStep GetCurrentStep()
    {
        TutorialTable tutorial = GetCurrentTutorial();

        if (tutorial != null)
        {
            // currentStep is not range-checked here, so callers must keep it inside the step
            // array.
            return tutorial.step[currentStep];
        }

        return null;
    }

    public int GetCurrentStepCount()
    {
        return currentStep;
    }

    public TutorialStep GetNextStep()
    {
        TutorialTable tutorial = GetCurrentTutorial();
        if (tutorial != null)
        {
            int nextstep = currentStep + 1;
            // nextstep + 1 <= Length is the same as nextstep < Length. With 5 steps, currentStep 3
            // returns step 4, and currentStep 4 returns null.
            if (nextstep + 1 <= tutorial.step.Length)
                return tutorial.step[nextstep];
        }

        return null;
    }

    public TutorialStep GetPrevStep()
    {
        TutorialTable tutorial = GetCurrentTutorial();
        if (tutorial != null)
        {
            int prevstep = currentStep - 1;
            // The first step has no previous step, so null is returned.
            if (prevstep >= 0)
                return tutorial.step[prevstep];
        }

        return null;
    }

    public int GetLeagueIndex()
    {
        TutorialTable tutorial = GetCurrentTutorial();
        if (tutorial != null)
        {
            return tutorial.league_index;
        }

        // With no current tutorial the league index defaults to 0, and the strategy-card flag
        // below defaults to false.
        return 0;
    }

    public bool GetLeagueStrategyCard()
    {
        TutorialTable tutorial = GetCurrentTutorial();
        if (tutorial != null)
        {
            return tutorial.league_strategycard;
        }

        return false;
    }

    public bool CheckBalloonDrag()
    {
        TutorialStep step = GetCurrentStep();
        if(step != null && step.type == TutorialStepType.balloon_drag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check for packet data of the current tutorial to see if it is same
    /// </summary>
    /// <param name="strPacketName"></param>
    /// <param name="forceTutorialCheck"></param>
    /// <returns></returns>
    public bool CheckPacket(string strPacketName, out bool forceTutorialCheck)
    {
        // Always assigned first, so every return path leaves it defined.
        forceTutorialCheck = false;
        TutorialTable tutorial = GetCurrentTutorial();

        if (tutorial != null && currentStep < tutorial.step.Length)
        {
            // A wait_packet step whose content equals the packet name matches directly. Failing
            // that, a match with the tutorial's finish_packet also returns true and sets
            // forceTutorialCheck.
            if(tutorial.step[currentStep].type == TutorialStepType.wait_packet && tutorial.step[currentStep].content.Equals(strPacketName))
            {
                return true;
            }
            else
            {
                if(!string.IsNullOrEmpty(tutorial.finish_packet) && tutorial.finish_packet.Equals(strPacketName))
                {
                    forceTutorialCheck = true;
                    return true;
                }
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    public void AdvanceDragStep()
    {
        // Both drag helpers only forward to CommonUIManager's drag balloon.
        CommonUIManager.Instance.AdvanceTutorialBalloonDrag();
    }

    public void InitDragStep()
    {
        CommonUIManager.Instance.InitTutorialBalloonDrag();
    }

    /// <summary>
    /// A tutorial with no custom_requirement, an unknown prefix, an unknown hero subcommand, or no
    /// table entry at all passes. "hero_gradeup_N" and "hero_levelhighest_N" pass only when a
    /// matching owned hero is found. errorMsg is the table's message, or null when the tutorial
    /// does not exist.
    /// </summary>
    public bool CheckCustomRequirements(int idTutorial, out string errorMsg)
    {
        TutorialTable tutorial = GetTutorial(idTutorial);

        errorMsg = (tutorial != null) ? tutorial.custom_requirement_errormsg : null;

        if (tutorial != null)
        {
            if (string.IsNullOrEmpty(tutorial.custom_requirement))
            {
                return true;
            }

            string[] parsedStrings = tutorial.custom_requirement.Split('_');

            switch (parsedStrings[0])
            {
                case "hero":
                    {
                        if (parsedStrings[1].Equals("gradeup"))
                        {
                            int minlevel = int.Parse(parsedStrings[2]);
                            int idxOwnedHero = GamePlayer.Instance.HeroesComponent.FindHeroIdxCanGradeUp(minlevel);
                            return idxOwnedHero > 0;
                        }
                        else if (parsedStrings[1].Equals("levelhighest"))
                        {
                            int lvlreq = int.Parse(parsedStrings[2]);
                            int idxOwnedHero = GamePlayer.Instance.HeroesComponent.FindHeroIdxHighestLevel(lvlreq);
                            return idxOwnedHero > 0;
                        }

                        break;
                    }
                default:
                    return true;
            }
        }

        return true;
    }
    #endregion
}
