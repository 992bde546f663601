/*
 * Drives a raid battle scene. Initialize sets up the raid logic, records whether a right-team
 * member has the Rage status, initializes the background, actors, camera and UI, and registers the
 * raid subscenes, with RaidInBattleSubScene for InBattle. Preparation ends by pausing game time,
 * hiding the UI and resetting actors, then a coroutine waits for the camera animation to stop
 * before switching to ShowEnding. Background and direction ids come from the raid enemy table
 * through the selected raid number, with defaults when no row matches.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using A;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Character;
using Assets.GameClient.Script.Data;
using System.Collections;

public class SceneBattleRaid : SceneBattle
{
    #region Fields
    protected BattleRaidUIComponent uiComponent;
    #endregion

    #region Public properties
    public override BattleUIComponent UIComponent
    {
        get { return uiComponent; }
    }
    #endregion

    #region Public methods
    protected override void Awake()
    {
        base.Awake();

        // uiComponent 초기화
        uiComponent = gameObject.GetComponentInChildren<BattleRaidUIComponent>();
    }

    protected override void Initialize(MatchSetting setting)
    {
        try
        {
            // Logic must be initialized first, since the rage check and the camera read
            // LogicComponent.Battle.
            LogicComponent.InitializeRaid(this, setting);
            // IsRageMode ends true if any non-null right-team member has Rage, stopping at the
            // first one; with no non-null members it keeps its previous value, false on a fresh
            // scene.
            foreach (var hero in LogicComponent.Battle.RightTeam.Members)
            {
                if (hero == null)
                    continue;

                IsRageMode = (hero.HasStatus(HeroStatus.Rage));
                if (IsRageMode)
                    break;
            }
            BackgroundComponent.Initialize(this, setting, true);
            ActorComponent.Initialize(this, setting);
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiComponent.Initialize(this, setting);
            // Unlike the PvE scene, the pause button is always shown.
            uiComponent.Button_Pause.SetActive(true);
			InitCardSelectButton(setting.LeftTeam.StrategyCards);

			// There is no ShowTargetPopup entry here, and ShowCard uses ShowCardSubScene.
			subScenes = new Dictionary<BattleState, SubScene>();
			subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
			subScenes.Add(BattleState.InBattle, new RaidInBattleSubScene(this));
			subScenes.Add(BattleState.CardTargetSelect, new PVECardTargetSelectSubscene(this));
			subScenes.Add(BattleState.ShowCard, new ShowCardSubScene(this));
			subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
			subScenes.Add(BattleState.None, new NullSubScene());
		}
		catch (Exception e)
        {
            // A failure skips the remaining setup, including the subscene map, and shows the error
            // popup.
            ShowErrorHandlingPopup(e);
        }
    }

    public void InitCardSelectButton(IList<int> availableCardIds)
    {
        // A null card list leaves the card buttons uninitialized.
        if (availableCardIds == null) return;

        uiComponent.InitCards(availableCardIds, TeamSide.Left, false);
    }

    /// <summary>
    /// Set only during Initialize.
    /// </summary>
    bool IsRageMode { get; set; }

    public void ReturnToMain()
    {
        SceneManager.Instance.GoPrevScene();
    }

    internal override void ProcessSceneStarting()
    {
        StartCoroutine(ShowBattleStart());
    }

    IEnumerator ShowBattleStart()
    {
        yield return StartCoroutine(StartBattleAfterCamera());
    }

    public override void ProcessPrepareEnding()
    {
        // PrepareEnding is set and game time paused before the coroutine starts, so nothing
        // advances while the camera animation plays.
        BattleState = BattleState.PrepareEnding;
        SceneGameTime.Pause();
        UIComponent.HideAll();
        ActorComponent.ResetActors();

        // 연출이 끝난 다음 프레임은 움직임이 없도록 처리
        // 연출이 끝나는 프레임에서 현재 동작 중인 팀에대한 턴 처리를 함.
        StartCoroutine(WaitForAnimationEnd());
    }

    /// <summary>
    /// Each frame this checks whether the camera animation is still playing, and it moves to
    /// the ending once it stops. The break in the inner loop only leaves the hero loop, so the
    /// heroes' start motions never hold up the transition.
    /// </summary>
    IEnumerator WaitForAnimationEnd()
    {
        float time = 0.0f;
        while (true)
        {
            var heroes = LogicComponent.Battle.RightTeam.Members;
            foreach (var hero in heroes)
            {
                var actor = ActorComponent.GetActor(hero.EntityId);
                if (actor == null)
                    continue;
                if (actor.IsAnimationPlaying && !actor.IsIdleAnimationPlaying)
                    break;
            }

            // Polls once per frame until the main camera holder's animation stops; if it has
            // already stopped, ShowEnding is set on the first pass without yielding.
            if (!CameraComponent.CameraController.MainCameraHolder.cameraAnimation.isPlaying)
                break;

            time += Time.fixedDeltaTime;
            yield return null;
        }
        BattleState = BattleState.ShowEnding;
    }

    public override string GetBackgroundId()
    {
        // Raid scenes require RaidComponent; without it this throws rather than falling back.
        if (GamePlayer.Instance.RaidComponent == null)
            throw new InvalidOperationException("RaidComponent 가 없는 상태에서 레이드 진입");

        // PVEStage 에서 정보 찾고
        RaidEnemyTable raidEnemyData;
        // If a raid battle exists for selectedRaidNo, its RaidId keys the enemy table; otherwise
        // selectedRaidNo itself is the key. A missing row logs an error and falls back to the
        // default raid background.
        var raidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(GamePlayer.Instance.selectedRaidNo);
        if (raidInfo != null)
        {
            if (RaidEnemyCSVRepository.Instance.TryGetValue(raidInfo.RaidId, out raidEnemyData))
            {
                return raidEnemyData.MapId;
            }

            Debug.LogError("GamePlayer.Instance.selectedRaidNo [" + GamePlayer.Instance.selectedRaidNo + "]의 RaidCSV 정보가 없습니다.");
        }
        else
        {

            if (RaidEnemyCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedRaidNo, out raidEnemyData))
            {
                return raidEnemyData.MapId;
            }

            Debug.LogError("GamePlayer.Instance.selectedRaidNo [" + GamePlayer.Instance.selectedRaidNo + "]의 RaidCSV 정보가 없습니다.");
        }

        return GetDefaultBackgroundId(MatchTypes.Raid);
    }

    public override string GetDirectionId()
    {
        if (GamePlayer.Instance.RaidComponent == null)
            throw new InvalidOperationException("RaidComponent 가 없는 상태에서 레이드 진입");

        RaidEnemyTable raidEnemyData;

        // Same two-way lookup as GetBackgroundId, returning DirectionId or the default raid
        // direction.
        var raidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(GamePlayer.Instance.selectedRaidNo);
        if (raidInfo != null)
        {
            if (RaidEnemyCSVRepository.Instance.TryGetValue(raidInfo.RaidId, out raidEnemyData))
            {
                return raidEnemyData.DirectionId;
            }

            Debug.LogError("GamePlayer.Instance.selectedRaidNo [" + GamePlayer.Instance.selectedRaidNo + "]의 RaidCSV 정보가 없습니다.");
        }
        else
        {
            if (RaidEnemyCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedRaidNo, out raidEnemyData))
            {
                return raidEnemyData.DirectionId;
            }

            Debug.LogError("GamePlayer.Instance.selectedRaidNo [" + GamePlayer.Instance.selectedRaidNo + "]의 RaidCSV 정보가 없습니다.");
        }

        return GetDefaultDirectionId(MatchTypes.Raid);
	}

    public void CardAction1()
    {
        CardAction(0);
    }

    public void CardAction2()
    {
        CardAction(1);
    }

    /// <summary>
    /// Restores the time scale to 1 and resumes the logic battle; RaidInBattleSubScene.Enter calls
    /// this on entry.
    /// </summary>
    public void Resume()
    {
        TimeManager.Instance.TimeScale = 1f;
        LogicComponent.Battle.Resume();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Returns the pooled background after the base disable has run.
        BackgroundComponent.DespawnPooledBackground();
    }
    #endregion
}
