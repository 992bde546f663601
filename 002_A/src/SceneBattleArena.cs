/*
 * Runs an arena battle on top of SceneBattle. Awake finds the arena UI component among the
 * children. Initialize sets up logic, background, actors, camera and UI in that order, then maps
 * each BattleState to its sub-scene. The back button does nothing unless the arena component
 * reports a replay. The background and direction ids are fixed values.
 */
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class SceneBattleArena : SceneBattle
{
    private BattleArenaUIComponent uiComponent;

    public override BattleUIComponent UIComponent
    {
        get { return uiComponent; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiComponent = gameObject.GetComponentInChildren<BattleArenaUIComponent>();
    }

    protected override void Initialize(MatchSetting matchSetting)
    {
        try
        {
            DebugTools.Assert(matchSetting.MatchType == MatchTypes.Arena, "Assert!");

            LogicComponent.InitializeLeague(this, matchSetting);
            BackgroundComponent.Initialize(this, matchSetting, false);
            ActorComponent.Initialize(this, matchSetting);
            // Runs after InitializeLeague because the camera reads the battle ground data that the
            // logic step creates.
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiComponent.Initialize(this, matchSetting);

            subScenes = new System.Collections.Generic.Dictionary<BattleState, SubScene>();
                subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
                subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
                subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
                subScenes.Add(BattleState.None, new NullSubScene());
        }
        catch (Exception e)
        {
            // Any exception thrown during setup lands here and is shown as an error popup instead
            // of being rethrown.
            ShowErrorHandlingPopup(e);
        }
    }

    // 리플레이 할때 아니면 안뜨도록 보수
    protected override void OnBackButtonPressed()
    {
        if (GamePlayer.Instance.ArenaComponent.IsReplay == false)
            return;

        base.OnBackButtonPressed();
    }

    public void ReturnToMain()
    {
        SceneManager.Instance.ChangeScene("SceneArena", false);
    }

    public override string GetBackgroundId()
    {
        return "AR01";
    }

    public override string GetDirectionId()
    {
        return CombatTypes.arena.ToString();
    }
}
