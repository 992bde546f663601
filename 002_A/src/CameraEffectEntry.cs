/*
 * Abstract base for camera effects: the constructor finds the scene's CameraController, Init
 * caches its main camera holder and direction data, and OnStart acquires the holder's camera
 * priority under CameraId. Finish releases priority only if this entry acquired it and its id
 * still owns it. Subclasses check the same ownership before stopping their components.
 */
using UnityEngine;
using EffectSystem.CameraSystem;

public abstract class CameraEffectEntry : EffectEntry
{
	protected CameraEffectData camED;
	protected CameraHolder camHolder;
	protected CameraController cameraController;
	protected BattleDirectionData direction;
	
	protected CameraEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		camED = ed as CameraEffectData;
		cameraController = Object.FindObjectOfType<CameraController>();
	}
	
	protected override EffectData data { get { return camED; } }

	protected int CameraId
	{
		get
		{
			// Fallback order is the data CameraId if nonzero, then the source skill id, then
			// entryId. E.g. CameraId 0 with skillId 1201 gives 1201, while a source with skillId 0
			// gives 0, which CanStart rejects.
			if (camED != null && camED.CameraId != 0) {
				return camED.CameraId;
			}
			if (source != null) {
				return source.skillId;
			}
			return entryId;
		}
	}

	public override void Init() {
		if (cameraController != null) {
			direction = cameraController.DirectionData;
			camHolder = cameraController.MainCameraHolder;
		}
	}

	public override bool CanStart() {
		if (!base.CanStart() || camED == null || cameraController == null || camHolder == null) {
			return false;
		}
		
		if (CameraId == 0) {
			DebugTools.Log("Invalid cameraId");
			return false;
		}
		
		return true;
	}

	private bool hasAcquiredCamera;
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		if (!camHolder.priority.Acquire(CameraId, camED.CameraPriority)) {
			string str = "CameraPriority:" + CameraId + ":" + camED.CameraPriority +
								":" + camHolder.priority.CurrentPriority +
								":" + camHolder.priority.CurrentOwner +
								":";
			DebugTools.Log(str);
			return false;
		}

		if (camED.LowerPriority > 0 || camED.LowerPriorityInit > 0) {
			// Both amounts are summed, e.g. 3 and 2 lower priority by 5.
			camHolder.priority.LowerPriority(CameraId, camED.LowerPriority + camED.LowerPriorityInit);
		}
		
		hasAcquiredCamera = true;
		return true;
	}
	
	public override void Finish() {
		if (hasAcquiredCamera && camHolder.priority.CurrentOwner == CameraId) {
			camHolder.priority.Release(CameraId);
		}
		
		base.Finish();
	}
}
