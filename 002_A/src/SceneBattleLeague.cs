/*
 * Runs a league battle. Initialize builds logic, background, actors, camera and UI in order and
 * maps battle states to sub-scenes, including the card display state. The scene start is a
 * coroutine: it readies the heroes, plays a start sound, restores their default appearance, then
 * hands over to the camera-driven battle start. Background and direction ids come from the league
 * grade table for the player's current grade.
 */
using System;
using System.Collections;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SceneBattleLeague : SceneBattle
{
    private BattleLeagueUIComponent uiComponent;

    public override BattleUIComponent UIComponent
    {
        get { return uiComponent; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiComponent = gameObject.GetComponentInChildren<BattleLeagueUIComponent>();
    }

    protected override void Initialize(MatchSetting matchSetting)
    {
        try
        {
            DebugTools.Assert(matchSetting.MatchType == MatchTypes.League, "Assert!");

            LogicComponent.InitializeLeague(this, matchSetting);
            BackgroundComponent.Initialize(this, matchSetting, false);
            ActorComponent.Initialize(this, matchSetting);
            // Needs the battle ground data created by InitializeLeague above.
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiComponent.Initialize(this, matchSetting);

            subScenes = new System.Collections.Generic.Dictionary<BattleState, SubScene>();
                subScenes.Add(BattleState.Preparing      , new PrepareSubScene(this));
                subScenes.Add(BattleState.InBattle       , new InBattleSubScene(this));
                subScenes.Add(BattleState.ShowCard       , new ShowCardSubScene(this));
                subScenes.Add(BattleState.ShowEnding     , new ShowEndingSubScene(this));
                subScenes.Add(BattleState.None           , new NullSubScene());
        }
        catch (Exception e)
        {
            ShowErrorHandlingPopup(e);
        }
    }

    internal override void ProcessSceneStarting()
    {
        // Replaces the base scene start with the ShowBattleStart coroutine.
        StartCoroutine(ShowBattleStart());
    }

    IEnumerator ShowBattleStart()
    {
        var heroActors = ActorComponent.Actors;
        foreach (var hero in heroActors)
        {
            hero.CachingAbilitySlot();
            hero.Reset(); // Reset Character Count.
        }

        // Each of these yields waits one frame, so hero setup, the sound and the appearance reset
        // happen on successive frames.
        yield return null;

        SoundEffectManager.Instance.PlaySfx(1);

        yield return null;

        foreach (var heroActor in heroActors)
        {
            heroActor.Appearance.PlayDefault();
            heroActor.SetAllAnimationSpeed(1f);
        }

        // This coroutine ends only after StartBattleAfterCamera has finished.
        yield return StartCoroutine(StartBattleAfterCamera());
    }

    public override string GetBackgroundId()
    {
        // A league battle without a LeagueComponent throws here instead of choosing a map.
        if (GamePlayer.Instance.LeagueComponent == null)
        {
            throw new System.InvalidOperationException("LeagueComponent 가 없는 상태에서 리그전 진입");
        }

        LeagueGradeCSV row;
        // A grade with no LeagueGradeCSV row is logged and falls back to the League default
        // background.
        if (A.LeagueGradeRepository.Instance.TryGetValue(GamePlayer.Instance.LeagueComponent.currentGrade, out row))
        {
            return row.map_id;
        }

        Debug.LogError("GamePlayer.Instance.LeagueComponent.currentGrade [" + GamePlayer.Instance.LeagueComponent.currentGrade + "]의 LeagueGradeCSV 정보가 없습니다.");

        return GetDefaultBackgroundId(MatchTypes.League);
    }

    public override string GetDirectionId()
    {
        if (GamePlayer.Instance.LeagueComponent == null)
        {
            throw new System.InvalidOperationException("LeagueComponent 가 없는 상태에서 리그전 진입");
        }

        LeagueGradeCSV row;
        // Same grade lookup as GetBackgroundId; returns DirectionId, or the League default when
        // the row is missing.
        if (A.LeagueGradeRepository.Instance.TryGetValue(GamePlayer.Instance.LeagueComponent.currentGrade, out row))
        {
            return row.DirectionId;
        }

        Debug.LogError("GamePlayer.Instance.LeagueComponent.currentGrade [" + GamePlayer.Instance.LeagueComponent.currentGrade + "]의 LeagueGradeCSV 정보가 없습니다.");

        return GetDefaultDirectionId(MatchTypes.League);
    }
}
