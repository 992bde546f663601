/*
 * Runs live PvE battle playback one logic frame at a time. Enter sets playback speed 1, resumes
 * game time and shows the HUD unless the camera direction data says not to. Each Advance then
 * handles a tutorial pause frame, moves on to the ending once past LogicComponent.LastFrame, or
 * applies the frame's snapshot. A snapshot holding strategy cards is not applied here; it switches
 * to ShowCard, and that scene applies it. The constructor subscribes to the battle's CardAvailable
 * event.
 */
using System;
using Assets.GameClient.Script.Data;
using DG.Tweening;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

internal class PVEInBattleSubScene : SubScene
{
	protected SceneBattlePvE parent;

	public PVEInBattleSubScene(SceneBattlePvE parentScene){
		parent = parentScene;
		MainScene.LogicComponent.Battle.CardAvailable += new EventHandler<Battle.CardEventArgs>(Battle_CardAvailable);
	}

	public override SceneBattle MainScene {
		get {
			return parent;
		}
	}

	public override void Enter ()
	{
		base.Enter ();
		TimeManager.Instance.PlaybackSpeed = 1;
		MainScene.SceneGameTime.Resume();
		parent.Resume();
		// check UI
		if(!MainScene.UIComponent.IsHUDActive){
			BattleDirectionData directionData = MainScene.CameraComponent.CameraController.DirectionData;
			if (directionData != null && !directionData.DontShowHudsWhenStart)
			{
				MainScene.UIComponent.ShowAllHud(BattleUIComponent.HudMode.Default);
			}
		}
	}

	public override void Advance ()
	{
		// Nothing to do when playback has already reached the logic frame.
		if (CurrentFrame == SceneLogicFrame) {
			return;
		}

		base.Advance();
		// tutorial pause check
		TutorialStep currentStep = TutorialManager.Instance.GetCurrentStep();
		if (currentStep != null && currentStep.battle_pause_frame > 0)
		{
			if (CurrentFrame == currentStep.battle_pause_frame)
			{
				// Stores the logic frame on the parent before stopping time for the tutorial
				// prompt.
				parent.TutorialButtonFrame = SceneLogicFrame;
				// pause and prompt
				TimeManager.Instance.TimeScale = 0f;
				TutorialManager.Instance.ProcessTutorial();
				return;
			}				
		}

		if (CurrentFrame > MainScene.LogicComponent.LastFrame)
		{
			MainScene.ProcessPrepareEnding();
			return;
		}

		Battle.FrameChanges snapshotData = MainScene.LogicComponent.GetSnapshot (CurrentFrame);
		if (snapshotData != null) {
			// Actors and UI are not updated for this frame here; PvEShowCardSubScene applies the
			// snapshot in its Leave.
			if (snapshotData.StrategyCardSnapshots.Count > 0) {
				DebugTools.Log ("Card Effect Start: " + CurrentFrame);
				// hero play card, need to show card effect first
				MainScene.BattleState = BattleState.ShowCard;
			}else{
				MainScene.ActorComponent.ApplyLogicUpdate (snapshotData);
				MainScene.UIComponent.ApplyLogicUpdate (snapshotData);
			}
		}
	}

	public override void Leave ()
	{
		DebugTools.Log("Leave Scene battle:"+SceneLogicFrame);
		MainScene.SceneGameTime.Pause();
	}

	protected void Battle_CardAvailable(object sender, Battle.CardEventArgs e)
	{
		int cardId = e.CardId;
		// Cards reported by the battle are always marked for the left team.
		MainScene.UIComponent.SetCardAvailable(cardId, TeamSide.Left);
	}
}
