/*
 * Animates the camera field of view on the shared timeline: StartFoV records the current value and
 * a target, the ease-in blends between them, and when restore is set the ease-out blends back to
 * defaultFoV.
 */
using UnityEngine;
namespace EffectSystem.CameraSystem
{
    public class CameraFoVComponent : CameraEffectComponent
    {
        public Camera mainCamera;
        public float defaultFoV = 35f;
        public float sourceFoV;
        public float targetFoV;
        public bool restore;
        protected override void OnEaseIn(float t)
        {
            if (mainCamera != null)
            {
                // Linear blend; for example, going from 35 to 50 at t 0.2 gives 38.
                mainCamera.fieldOfView = sourceFoV * (1 - t) + targetFoV * t;
            }
        }
        protected override void OnEaseOut(float t)
        {
            if (mainCamera != null && restore)
            {
                mainCamera.fieldOfView = targetFoV * (1f - t) + defaultFoV * t;
            }
        }
        public void StartFoV(int entryId, CameraEffectData ed)
        {
            if (mainCamera == null)
            {
                return;
            }
            sourceFoV = mainCamera.fieldOfView;
            targetFoV = ed.FoV;
            restore = ed.Restore;
            StartWorking(entryId, ed);
        }
        public void SetFoV(float fov)
        {
            // Cancels any running blend first, so a later Update does not overwrite the value set
            // here.
            StopWorking();
            if (mainCamera != null)
            {
                mainCamera.fieldOfView = fov;
            }
        }
    }
}
