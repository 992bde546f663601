/*
 * While ApplyOffset is set and both references exist, each update moves OffsetTransform by the
 * ground-plane gap between where a ray through ScreenCenter and a ray through the viewport centre
 * meet world y=0. WorldCenter keeps the last gap.
 */
namespace EffectSystem.CameraSystem
{
	public class CameraScreenOffsetComponent : CameraEffectComponent
	{
		public bool ApplyOffset;
		public UnityEngine.Camera TargetCamera;
		public UnityEngine.Transform OffsetTransform;
		
		public UnityEngine.Vector3 ScreenCenter = new UnityEngine.Vector3( 0.5f, 0.5f, 1f );
		public UnityEngine.Vector3 WorldCenter = UnityEngine.Vector3.zero;

		protected override void OnUpdate()
		{
			if( ApplyOffset && TargetCamera && OffsetTransform )
			{
				ApplyScreenOffset();
			}
		}

		private void ApplyScreenOffset()
		{
			float sceneDepth = TargetCamera.nearClipPlane;
			// Overwrites ScreenCenter.z, so only its x and y have any effect.
			ScreenCenter.z = sceneDepth;
	
			UnityEngine.Vector3 screenRay = TargetCamera.transform.position - TargetCamera.ViewportToWorldPoint( ScreenCenter );
			UnityEngine.Vector3 centerRay = TargetCamera.transform.position - TargetCamera.ViewportToWorldPoint( new UnityEngine.Vector3( 0.5f, 0.5f, sceneDepth ) );
			// Scaling each ray this way gives it a y of minus the camera height, so it reaches the
			// y=0 plane. The difference of the two is the gap between their ground hits.
			float screenRayRatio = - TargetCamera.transform.position.y / screenRay.y;
			float centerRayRatio = - TargetCamera.transform.position.y / centerRay.y;
			WorldCenter = screenRay * screenRayRatio - centerRay * centerRayRatio;
			OffsetTransform.localPosition = WorldCenter;
		}
	}
}
