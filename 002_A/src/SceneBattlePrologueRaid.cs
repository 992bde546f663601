/*
 * Runs the prologue raid as a raid scene with a fixed seed and tutorial 9001. When the raid
 * finishes, OnFinish waits three quarters of the given time, freezes time and advances the
 * tutorial. PrologueCompleted clears the tutorial id, restores time and moves to account creation.
 */
using System;
using UnityEngine;
using System.Collections;

public class SceneBattlePrologueRaid : SceneBattleRaid
{
    public SceneBattlePrologueRaid() : base()
    {
    }

    protected override void Initialize(VALMEBEX.GameLogic.Data.MatchSetting setting)
    {
        // Set before base.Initialize so the raid logic is built with seed 0.
        setting.RandomSeed = 0;

        base.Initialize(setting);

        try
        {
            uiComponent.Button_Pause.SetActive(false);

            TutorialManager.Instance.SetCurrentTutorialId(9001);

            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.PrologueRaid);
        }
        catch (Exception e)
        {
            ShowErrorHandlingPopup(e);
        }
    }

	public override string GetBackgroundId()
	{
		return "RM01";
	}

	public override string GetDirectionId()
    {
        return "raid_15201_prologue";
    }
    
    public void ResumeBattle()
    {
        TimeManager.Instance.TimeScale = 1f;
    }
    
    protected override IEnumerator OnFinish(float seconds)
    {
        // Example: a 4-second finish waits 3 seconds here.
        yield return new WaitForSeconds(seconds * 0.75f);

        ProcessPrologueEnding();

        yield return null;
    }

    private void ProcessPrologueEnding()
    {
        TimeManager.Instance.TimeScale = 0f;

        TutorialManager.Instance.AdvanceStep(false);
    }

    public void PrologueCompleted()
    {
        // Ignored outside the ShowEnding state.
        if (BattleState == BattleState.ShowEnding)
        {
            TutorialManager.Instance.SetCurrentTutorialId(0);
            // the ending froze the time scale (ProcessPrologueEnding): the next battles start unfrozen
            ResumeBattle();

            SceneManager.Instance.ChangeScene("SceneAccountCreate", false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // The pooled background is destroyed, not just despawned, when this scene is disabled.
        BackgroundComponent.DestroyPooledBackground();
    }

    public override void GoToSceneMain()
    {
        // 튜토리얼에서는 메인으로 갈 수 없다.
    }
}
