/*
 * Runs a tournament battle scene. Initialize asserts that the match type is Tournament and sets up
 * logic, background, actors, camera and UI, in that order. It then registers sub-scenes for
 * Preparing, InBattle, ShowCard, ShowEnding and None. Any exception during setup is shown through
 * ShowErrorHandlingPopup instead of being rethrown.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneBattleTournament : SceneBattle
{
    public BattleTournamentUIComponent uiComponent;
    public override BattleUIComponent UIComponent { get { return uiComponent; } }

    protected override void Awake()
    {
        base.Awake();
        // Overwrites any inspector value in the public field with the first child component of
        // that type.
        uiComponent = this.gameObject.GetComponentInChildren<BattleTournamentUIComponent>();
    }

    protected override void Initialize(MatchSetting matchSetting)
    {
        try
        {
            DebugTools.Assert(matchSetting.MatchType == MatchTypes.Tournament, "Assert!");

            LogicComponent.InitializeLeague(this, matchSetting);

            BackgroundComponent.Initialize(this, matchSetting, false);

            ActorComponent.Initialize(this, matchSetting);

            // The camera must come after logic because it reads BattleGroundData from the battle
            // built by InitializeLeague.
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);

            uiComponent.Initialize(this, matchSetting);

            subScenes = new Dictionary<BattleState, SubScene>();
            subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
            subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
            subScenes.Add(BattleState.ShowCard, new ShowCardSubScene(this));
            subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
            subScenes.Add(BattleState.None, new NullSubScene());
        }
        catch (System.Exception e)
        {
            // An exception here leaves later steps undone, including possibly the sub-scene table.
            ShowErrorHandlingPopup(e);
        }
    }
    
    public void ReturnToMain()
    {
        // Leaving the battle asks the scene manager for the tournament scene rather than the
        // previous scene.
        SceneManager.Instance.RequestChangeSceneTournament();
    }

    public override string GetBackgroundId()
    {
        return GetDefaultBackgroundId(MatchTypes.Tournament);
    }

    public override string GetDirectionId()
    {
        return GetDefaultDirectionId(MatchTypes.Tournament);
    }
}
