
/*
 * Moves an offset layer between zero and positionOffset, either eased over frames or at once.
 * offsetEnabled is the requested state and offsetApplied the state reached. While idle, OnUpdate
 * starts an eased switch over switchFrame whenever the two differ, and OnEaseInEnd marks the
 * target as applied. SetCenterFix skips easing and sets both flags together.
 */
using UnityEngine;

namespace EffectSystem.CameraSystem
{
	public class CameraOffsetComponent : CameraEffectComponent
	{
		public Vector3 positionOffset = Vector3.zero;

		public Transform positionOffsetLayer;
		
		public bool offsetEnabled;
		public bool offsetApplied;

		public int switchFrame;

		private Vector3	sourcePos;
		private Vector3 targetPos;
		private bool targetEnabled;

	//──────────────────────────────

		protected override void OnEaseIn( float t )
		{
			if( positionOffsetLayer != null ) {
				positionOffsetLayer.localPosition = sourcePos * (1.0F - t) + targetPos * t;
			}
		}

		protected override void OnEaseInEnd()
		{
			// Until this runs the flags differ, but OnUpdate returns early while work is running.
			offsetApplied = targetEnabled;
		}
				
		protected override void OnUpdate()
		{
			// Keeps the switch from restarting on every update while one is easing.
			if( IsWorking ) {
				return;
			}
			if( offsetEnabled != offsetApplied ) {
				StartCenterFix( 0, offsetEnabled, switchFrame );
			}
		}

//──────────────────────────────

		public void StartCenterFix( int entryId, bool enabled, int frame )
		{
			if( positionOffsetLayer != null )
			{
				offsetEnabled	= enabled;
				sourcePos		= positionOffsetLayer.localPosition;
				// The target is fixed when the switch starts, so later edits to positionOffset
				// don't change a running switch.
				this.targetPos	= offsetEnabled ? this.positionOffset : Vector3.zero;
				targetEnabled	= offsetEnabled;

				StartWorking( entryId, 0, frame, 0, 0, false );
			}
		}
		
		public void SetCenterFix( bool enabled )
		{
			if( positionOffsetLayer == null ) {
				return;
			}

			if( IsWorking ) {
				StopWorking();
			}
			
			offsetEnabled	= enabled;
			offsetApplied	= enabled;
			positionOffsetLayer.localPosition = offsetEnabled ? positionOffset : Vector3.zero;
		}
		
		public void InitializePositionOffset( Vector3 camLocalPos, Vector3 camAngle )
		{
			Vector3 axis = Quaternion.Euler( camAngle ) * Vector3.forward;
			// The result is the negation of the point where the forward ray from camLocalPos meets
			// y=0. For example, (0,10,-5) at 45° pitch hits (0,0,5), giving (0,0,-5). axis.y must
			// be nonzero.
			positionOffset = - camLocalPos + axis * camLocalPos.y / axis.y;
		}
	}
}
