/*
 * Makes the camera move component follow a position chosen by FollowType: the source or target
 * actor, a weighted point between them, the target's position, a fixed position, or one of three
 * team center objects. CanStart checks that the needed actor or center object exists. OnStart
 * wraps the choice in a RealtimePosition and starts the move. Ease and Keep stop the entry once
 * the move ends or its target becomes invalid.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using EffectSystem.Core;

public class CameraFollowEffectEntry : CameraEffectEntry
{
	private RealtimePosition targetPos;
	
	public CameraFollowEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}
	
	public override bool CanStart() {
		if (!base.CanStart() || camHolder.moveComponent == null) {
			return false;
		}
		
		// TargetPosition and StaticPosition have no check here and pass.
		switch (camED.FollowType) {
		case CameraEffectData.FollowTypes.Source:
			if (IsSourceActorNull()) {
				return false;
			}
			break;
		case CameraEffectData.FollowTypes.Target:
			if (IsTargetActorNull()) {
				return false;
			}
			break;
		case CameraEffectData.FollowTypes.SourceToTarget:
			// 사용하지 않음.
			return false;
		case CameraEffectData.FollowTypes.Between:
			if (IsSourceActorNull() || IsTargetActorNull()) {
				return false;
			}
			break;
		case CameraEffectData.FollowTypes.LeftTeamCenter:
			if (cameraController.CombatHandler.ActorComponent.LeftTeamCenter == null) {
				DebugTools.Log("Failed found 'LeftTeamCenter' object");
				return false;
			}
			break;
		case CameraEffectData.FollowTypes.RightTeamCenter:
			if (cameraController.CombatHandler.ActorComponent.RightTeamCenter == null) {
				DebugTools.Log("Failed found 'RightTeamCenter' object");
				return false;
			}
			break;
		case CameraEffectData.FollowTypes.AliveHeroesCenter:
			if (cameraController.CombatHandler.ActorComponent.AliveHeroesCenter == null) {
				DebugTools.Log("Failed found 'AliveHeroesCenter' object");
				return false;
			}
			break;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}

		targetPos = null;
		switch (camED.FollowType) {
		case CameraEffectData.FollowTypes.Source:
			targetPos = new TransformPosition(source.actor.transform);
			break;
		case CameraEffectData.FollowTypes.Target:
			targetPos = new TransformPosition(target.actor.transform);
			break;
		case CameraEffectData.FollowTypes.Between:
			// Point between the two actor transforms, using camED.MiddleWeight as the weight.
			targetPos = new TransformsInternalPosition(source.actor.transform, target.actor.transform, camED.MiddleWeight);
			break;
		case CameraEffectData.FollowTypes.TargetPosition:
			targetPos = new StaticPosition(target.pos);
			break;
		case CameraEffectData.FollowTypes.LeftTeamCenter:
			var leftTeam = cameraController.CombatHandler.ActorComponent.LeftTeamCenter;
			targetPos = new TransformPosition(leftTeam.transform);
			break;
		case CameraEffectData.FollowTypes.RightTeamCenter:
			var rightTeam = cameraController.CombatHandler.ActorComponent.RightTeamCenter;
			targetPos = new TransformPosition(rightTeam.transform);
			break;
		case CameraEffectData.FollowTypes.AliveHeroesCenter:
			var aliveHeroesCenter = cameraController.CombatHandler.ActorComponent.AliveHeroesCenter;
			targetPos = new TransformPosition(aliveHeroesCenter.transform);
			break;
        case CameraEffectData.FollowTypes.StaticPosition:
            targetPos = new StaticPosition(camED.StaticPosition);
            break;
		}
		
		// Any follow type not handled above leaves targetPos null and fails the start.
		if (targetPos == null) {
			return false;
		}
		
		// A zero HoldFrame defaults to 10 frames.
		if (HoldFrame == 0) {
			HoldFrame = 10;
		}
		
		camHolder.moveComponent.StartMove(entryId, targetPos, camED);
		return true;
	}
	
	/// <summary>
	/// Ease and Keep share one check. They stop when the move component is idle, or when this entry
	/// owns both priority and the move component while its target is missing or no longer valid.
	/// </summary>
	public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor) {
		// 동작을 하고 있지 않거나, target 객체가 파괴된 경우.
		if (!camHolder.moveComponent.IsWorking
			|| (camHolder.priority.CurrentOwner == CameraId && camHolder.moveComponent.entryId == entryId && (targetPos == null || !targetPos.IsValidTarget()))) {
			Stop();
		}
	}
	
	/// <summary>
	/// Same stop check as Ease, applied during the keep phase.
	/// </summary>
	public override void Keep(int frames, int totalFrames, float interpolationFactor) {
		// 동작을 하고 있지 않거나, target 객체가 파괴된 경우.
		if (!camHolder.moveComponent.IsWorking
			|| (camHolder.priority.CurrentOwner == CameraId && camHolder.moveComponent.entryId == entryId && (targetPos == null || !targetPos.IsValidTarget()))) {
			Stop();
		}
	}

	public override void Finish() {
		// Only stops movement it still owns, so a later camera effect that took priority keeps
		// moving.
		if (camHolder.priority.CurrentOwner == CameraId && camHolder.moveComponent.entryId == entryId) {
			Debug.Log("Finish !");
			camHolder.moveComponent.Stop();
		}
		
		base.Finish();
	}
}
