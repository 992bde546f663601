/*
 * Drives a MotionBlur image effect on the camera through the shared phase timeline: Initialize
 * finds or adds the effect and leaves it off, StartBlur stores the peak strength and starts the
 * timeline, and the phase hooks switch the effect on, ramp it up and down, and switch it off.
 */
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace EffectSystem.CameraSystem
{
    public class CameraBlurComponent : CameraEffectComponent
    {
        public Camera mainCamera;
        public MotionBlur blur;
        public float blurAmount;
        protected override void OnEaseInBegin()
        {
            if (blur != null)
            {
                blur.enabled = true;
            }
        }
        protected override void OnEaseIn(float t)
        {
            if (blur != null)
            {
                // Strength rises with the eased progress; for example, with blurAmount 0.8 and t
                // 0.5 this writes 0.4.
                blur.blurAmount = t * blurAmount;
            }
        }
        protected override void OnEaseOut(float t)
        {
            if (blur != null)
            {
                blur.blurAmount = (1f - t) * blurAmount;
            }
        }
        /// <summary>
        /// Runs only after an ease-out longer than zero; OnStop, which the timeline calls on
        /// finishing, also switches the effect off.
        /// </summary>
        protected override void OnEaseOutEnd()
        {
            if (blur != null)
            {
                blur.enabled = false;
            }
        }
        protected override void OnStop()
        {
            if (blur != null)
            {
                blur.enabled = false;
            }
            base.OnStop();
        }
        public void StartBlur(int entryId, CameraEffectData camED)
        {
            // Stored before StartWorking so the ease-in hooks, which can run on the next Update,
            // already see the new peak.
            blurAmount = camED.MotionBlurAmount;
            StartWorking(entryId, camED);
        }
        public void Initialize(Camera cam)
        {
            if (cam == null)
            {
                return;
            }
            mainCamera = cam;
            blur = mainCamera.GetComponent<MotionBlur>();
            if (blur == null)
            {
                blur = mainCamera.gameObject.AddComponent<MotionBlur>();
            }
            // A shader already set is kept; lookup by name happens only when none is assigned.
            if (blur.shader == null)
            {
                blur.shader = Shader.Find("FM_Shader/FM_MotionBlur");
            }
            blur.enabled = false;
        }
    }
}
