/*
 * Plays a named camera animation clip once on the main camera holder. On start it saves and
 * disables the camera offset, zeroes the offset layer, and resets or stops the slider, move,
 * look-at, zoom and FoV components so they do not act against the clip. At ease-out, if this
 * entry's CameraId still owns camera priority, it restores the offset and, when requested, resets
 * the local position and turns look-at back on over the ease-out frames.
 */
using UnityEngine;
using VALMEBEX.Core.Diagnostics;

public class CameraAnimationEffectEntry : CameraEffectEntry
{
	/// <summary>
	/// Offset state saved in OnStart, so EaseOutBegin re-enables the offset only if it was on.
	/// </summary>
	private bool originCameraOffsetEnabled;
	
	public CameraAnimationEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		// 오직 Unity Editor의 자체 Animation에만 의존한다.
	}

	public override bool CanStart() {
		if (!base.CanStart() || camHolder == null || camHolder.cameraAnimation == null) {
			return false;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		if (camHolder.offsetComponent != null) {
			originCameraOffsetEnabled = camHolder.offsetComponent.offsetEnabled;
			camHolder.offsetComponent.offsetEnabled = false;
			camHolder.positionOffsetLayer.localPosition = Vector3.zero;
		}
		
		if (camHolder.sliderComponent != null) {
			camHolder.sliderComponent.SetSlider(0f);
		}
		
		if (camHolder.moveComponent != null) {
			camHolder.moveComponent.ForceStopAndSet(Vector3.zero);
		}
		
		if (camHolder.lookAtComponent != null) {
			camHolder.lookAtComponent.TurnTargetingOff();
		}
		
		if (camHolder.zoomComponent != null) {
			camHolder.zoomComponent.StopZoom();
		}
		
		if (camHolder.fovComponent != null) {
			camHolder.fovComponent.Stop();
		}
		
		PlayAnimation();
		
		return true;
	}

	public override void EaseOutBegin() {
		// Does nothing if another camera id has taken priority since this entry started.
		if (camHolder.priority.CurrentOwner == CameraId) {
			if (camHolder.offsetComponent != null && originCameraOffsetEnabled) {
				camHolder.offsetComponent.offsetEnabled = true;
			}
			
			if (camED.RestoreCameraLocalTransform) {
				if (camHolder.localPosComponent != null) {
					camHolder.localPosComponent.Reset(entryId, camED.EaseOutFrame);
				}
				
				if (camHolder.lookAtComponent != null) {
					if (!camHolder.lookAtComponent.IsTargeting) {
						camHolder.lookAtComponent.TurnTargetingOn(entryId, camED.EaseOutFrame); 
					}
				}
			}
		}
	}

	public override void Finish() {
		base.Finish();
	}
	
	private void PlayAnimation() {
		AnimationClip clip = camHolder.cameraAnimation.GetClip(camED.AnimationName);
		if (clip != null) {
			SetComponentSpeed();
			
			clip.wrapMode = WrapMode.Once;
			
			Animation anim = camHolder.cameraAnimation.GetComponent<Animation>();
			// Stopping a clip that is already playing makes Play start it over from the beginning.
			if (anim.IsPlaying(camED.AnimationName)) {
				anim.Stop();
			}
			anim.Play(camED.AnimationName);
		} else {
			Debug.LogWarning("Can't find animation name '" + camED.AnimationName + "'");
		}
	}

	protected override void SetComponentSpeed() {
		if (camED == null) return;
		if (string.IsNullOrEmpty(camED.AnimationName)) return;
		if (camHolder == null || camHolder.cameraAnimation == null) return;
		
		AnimationState state = camHolder.cameraAnimation[camED.AnimationName];
		if (state != null) {
			// Clip speed follows LocalTimeScale, e.g. 0.5 plays it at half speed; the speed is
			// written only when it differs.
			float speed = LocalTimeScale;
			if (speed != state.speed) {
				state.speed = speed;
			}
		}
	}
}
