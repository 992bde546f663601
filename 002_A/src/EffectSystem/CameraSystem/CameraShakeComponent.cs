/*
 * Jitters a shake layer to a random point inside the box between leftTop and rightBottom on each
 * keep step, for the keepFrame given to StartShake. With keepCameraLookAt set and a holder look-at
 * component present, that component is refreshed after each jitter. OnStop ends the work and puts
 * the layer back at zero.
 */
using System;

namespace EffectSystem.CameraSystem
{
	
	using UnityEngine;

	public class CameraShakeComponent : CameraEffectComponent
	{
		public Transform	shakeLayer;
		public CameraHolder	holder;
		public Camera		mainCamera;
		public bool			orthogonalToCamera;
		public Vector3		leftTop;
		public Vector3		rightBottom;
		public bool			keepCameraLookAt = true;
		
	//──────────────────────────────

		protected override void OnKeep( float t )
		{
			if( shakeLayer == null ) {
				return;
			}

			float rand1 = UnityEngine.Random.Range( 0.0f, 1.0f );
			float rand2 = UnityEngine.Random.Range( 0.0f, 1.0f );
			float rand3 = UnityEngine.Random.Range( 0.0f, 1.0f );
			// Each axis is picked on its own. For example, rand1=0.5 with leftTop.x=-1 and
			// rightBottom.x=1 gives x=0.
			shakeLayer.localPosition = new Vector3(	(1f-rand1) * leftTop.x + rand1 * rightBottom.x,
													(1f-rand2) * leftTop.y + rand2 * rightBottom.y,
													(1f-rand3) * leftTop.z + rand3 * rightBottom.z );
			
			if( keepCameraLookAt && holder != null && holder.lookAtComponent != null )
				holder.lookAtComponent.UpdateAfterShaking();
		}
		
		protected override void OnStop()
		{
			if( shakeLayer != null ) {
				StopWorking();
				// The layer is reset only when shakeLayer exists.
				shakeLayer.localPosition = Vector3.zero;
			}
		}

		public void StartShake( int entryId, int keepFrame, Vector3 lt, Vector3 rb, bool keepFocus )
		{
			if( shakeLayer == null ) {
				return;
			}
			
			this.leftTop			= lt;
			this.rightBottom		= rb;
			this.keepCameraLookAt	= keepFocus;
			
			if( keepCameraLookAt ) {
				// The range doubles when focus is kept. For example, a corner of (-1,0,0) becomes
				// (-2,0,0).
				leftTop		*= 2f;
				rightBottom	*= 2f;
			}
			StartWorking( entryId, 0, 0, keepFrame, 0, false );
		}
	}
}
