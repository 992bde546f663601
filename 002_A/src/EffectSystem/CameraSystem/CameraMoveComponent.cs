
/*
 * Moves a camera position layer from where it is now toward a RealtimePosition target, then keeps
 * it there, with x and z held inside a rectangle after every write. StartMove records the start
 * point and begins work. The ease-in hook blends start and target by t, and the keep hook follows
 * the target. The two ForceStop methods end any move and then either set the layer directly or
 * shift it.
 */
using EffectSystem.Core;

namespace EffectSystem.CameraSystem
{

	using UnityEngine;

//──────────────────────────────────────────

	public class CameraMoveComponent : CameraEffectComponent
	{
		/// <summary>
		/// The Rect's x range limits world x and its y range limits world z in Clamp. The default
		/// spans -20 to 20 on both.
		/// </summary>
		public Rect		boundary	= new Rect( -20.0F, -20.0F, 40.0F, 40.0F );

		public Vector3			source;
		public RealtimePosition	target;

		public Transform positionLayer;

	//──────────────────────────────

		protected override void OnEaseIn( float t )
		{
			if( positionLayer != null ) {
				// For example, t=0.25 with source (0,0,0) and target (8,0,4) gives (2,0,1).
				positionLayer.localPosition = source * (1.0F - t) + target.Position * t;
				Clamp();
			}
		}
		
		protected override void OnKeep( float t )
		{
			if( positionLayer != null ) {
				// Position is read on every call, so a target that moves is followed.
				positionLayer.localPosition = target.Position;
				Clamp();
			}
		}

//──────────────────────────────

		public void StartMove( int entryId, RealtimePosition t, CameraEffectData ed )
		{
			// positionLayer must be assigned here. The start point is captured before StartWorking
			// so easing begins from the current position.
			source	= positionLayer.localPosition;
			target	= t;

			StartWorking( entryId, ed );
		}
		
		public void ForceStopAndSet( Vector3 newPosition )
		{	
			StopWorking();
			
			if( positionLayer )
			{
			positionLayer.localPosition = newPosition;
			Clamp();
			}
		}
		
		public void ForceStopAndMove( Vector3 newPosition )
		{	
			StopWorking();
			
			if( positionLayer)
			{
			// Adds newPosition to the current position as an offset instead of replacing it.
			positionLayer.localPosition += newPosition;
			Clamp();
			}
		}
		
		public void SetBoundary( Rect rc )
		{
			boundary = rc;
		}

		/// <summary>
		/// The y coordinate is never checked.
		/// </summary>
		private void Clamp()
		{
			Vector3 p = positionLayer.localPosition;
			bool isClipped = false;
			
			if( p.x < boundary.xMin )
			{
				p.x = boundary.xMin;
				isClipped = true;
			}
			else if( p.x > boundary.xMax )
			{
				p.x = boundary.xMax;
				isClipped = true;
			}
			
			if( p.z < boundary.yMin )
			{
				p.z = boundary.yMin;
				isClipped = true;
			}
			else if( p.z > boundary.yMax )
			{
				p.z = boundary.yMax;
				isClipped = true;
			}

			// Writes back only when a limit was hit. For example, x=25 with the default boundary
			// becomes 20.
			if( isClipped )
			{
				positionLayer.localPosition = p;
			}
		}
	}
}
