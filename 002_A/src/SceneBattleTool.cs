/*
 * Runs a battle scene for a combat tool that is set up by hand instead of on load. InitScene
 * leaves the state at None and sets Time.timeScale to a large fixed value. The Initialize override
 * only clears Initialized, so nothing is built until StartCombat runs. StartCombat builds every
 * component from GamePlayer's current match setting through the league path and registers the
 * Preparing, InBattle and None sub-scenes. It then points the combat tool at the first right-team
 * actor. When the scene starts, hero AI stays off until the game-start animation time has passed.
 */
using System.Linq;
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class SceneBattleTool : SceneBattle
{
    public CombatTool combatTool;
    public bool toolMode = false;
    public bool lolMode = false;

    private BattleUIComponent uiComponent;

    public override BattleUIComponent UIComponent { get { return this.uiComponent; } }

    protected override void Awake()
    {
        base.Awake();
        this.uiComponent = this.gameObject.GetComponentInChildren<BattleUIComponent>();
    }

    protected override void InitScene()
    {
        base.InitScene();
        this.BattleState = BattleState.None;

        Time.timeScale = 36000000;
    }

    protected override void Initialize(MatchSetting setting)
    {
        // Replaces the base setup so the scene stays uninitialized until StartCombat is called.
        this.Initialized = false;
    }

    public void StartCombat()
    {
        var mat = GamePlayer.Instance.CurrentMatchSetting;

        // With no current match setting, StartCombat does nothing and Initialized stays false.
        if (mat != null)
        {
            MatchSetting matchSetting = mat;

            this.LogicComponent.InitializeLeague(this, matchSetting);
            this.BackgroundComponent.Initialize(this, matchSetting, false);
            this.ActorComponent.Initialize(this, matchSetting);
            this.CameraComponent.Initialize(this, this.LogicComponent.Battle.BattleGroundData);
            this.uiComponent.Initialize(this, matchSetting);

            this.subScenes = new Dictionary<BattleState, SubScene>();
            this.subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
            this.subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
            this.subScenes.Add(BattleState.None, new NullSubScene());

            this.BattleState = BattleState.Preparing;
            this.Initialized = true;

            // A target is set only when the right team has at least one actor.
            if (this.ActorComponent.RightTeamActors.Count() > 0)
            {
                this.combatTool.SetTarget(this.ActorComponent.RightTeamActors.First());
            }

        }
    }

    public void ResetCombat()
    {

    }

    internal override void ProcessSceneStarting()
    {
        this.actorComponent.ShowActors();

        this.StartCoroutine(this.ShowGameStartUI ());
    }

    IEnumerator ShowGameStartUI ()
    {
        float timer = 0.0f;
        
        bool gameIsSlow = false;

        // Turns AI off for every hero while waiting. The timer adds Time.deltaTime after each
        // frame, and AI is switched back on once the timer reaches BATTLE_GAME_START_ANIM_TIME.
        foreach (var actor in this.LogicComponent.AllHeroes) {
            actor.EnableAI = false;
        }
        
        // ゲームスタートの演出待ち
        while (true)
        {
            yield return 0;
            if ( timer >= 0.7f ) gameIsSlow = false;
            
            if ( timer >= SceneGlobalValueDic.BATTLE_GAME_START_ANIM_TIME )
            {
                break;
            }
            timer += Time.deltaTime;
        }

        foreach (var actor in this.LogicComponent.AllHeroes) {
            actor.EnableAI = true;
        }
    }

    public override string GetBackgroundId()
    {
        return GetDefaultBackgroundId(MatchTypes.League);
    }

    public override string GetDirectionId()
    {
        // Returns a fixed direction id instead of the match-type default used by the other battle
        // scenes.
        return "pve_tool";
    }
}
