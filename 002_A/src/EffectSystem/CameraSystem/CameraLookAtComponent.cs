/*
 * Keeps the camera aimed at a point, targetTransform, every frame while IsTargeting is set, and
 * moves that point along the shared timeline. StartLookAt and TurnTargetingOn first place the
 * point straight ahead of the camera so the view does not jump, then ease it toward a followed
 * transform. The point tracks that transform during keep and, on ease-out with restoreToPosition
 * set, slides back to the origin of its parent.
 */
using UnityEngine;
namespace EffectSystem.CameraSystem
{
    public class CameraLookAtComponent : CameraEffectComponent
    {
        public Vector3 source;
        public float distance = 10;
        public Vector3 up = Vector3.up;
        public bool restoreToPosition = false;
        public Transform positionLayer;

        /// <summary>
        /// The transform being followed; this differs from targetTransform, the point the camera
        /// actually looks at.
        /// </summary>
        Transform target { get; set; }
        public bool IsTargeting { get; private set; }
        public Transform targetTransform { get; set; }
        public Camera mainCamera { get; set; }

        private void OnEnable()
        {
            IsTargeting = true;
        }
        protected override void OnEaseIn(float t)
        {
            if (targetTransform == null || target == null)
            {
                return;
            }
            // Blends from the captured world position toward where the followed transform is now,
            // so the ease-in keeps up with a moving target.
            targetTransform.position = source * (1 - t) + target.transform.position * t;
        }
        protected override void OnKeep(float t)
        {
            if (targetTransform == null || target == null)
            {
                return;
            }
            targetTransform.position = target.transform.position;
        }
        protected override void OnEaseOutBegin()
        {
            if (targetTransform == null)
            {
                return;
            }
            if (restoreToPosition)
            {
                // The ease-out starts from wherever keep left the point, measured in its parent's
                // local space.
                source = targetTransform.localPosition;
            }
        }
        protected override void OnEaseOut(float t)
        {
            if (targetTransform == null)
            {
                return;
            }
            if (restoreToPosition)
            {
                // Example: starting from local (0, 0, 4), t 0.25 gives (0, 0, 3), and at t 1 the
                // point reaches its parent's origin.
                targetTransform.localPosition = source * (1 - t);
            }
        }
        protected override void OnEaseOutEnd()
        {
            if (targetTransform == null)
            {
                return;
            }
            if (restoreToPosition)
            {
                targetTransform.localPosition = Vector3.zero;
            }
        }
        /// <summary>
        /// Runs even when no effect is active, so the camera keeps facing the point between
        /// effects.
        /// </summary>
        protected override void OnUpdate()
        {
            if (IsTargeting && mainCamera != null && targetTransform != null)
            {
                mainCamera.transform.LookAt(targetTransform);
            }
        }
        public void UpdateAfterShaking()
        {
            OnUpdate();
        }
        public void StartLookAt(int entryId, Transform t, CameraEffectData camED)
        {
            if (mainCamera == null)
            {
                return;
            }
            if (targetTransform == null)
            {
                // Uses the holder's shared cameraTarget when there is one; otherwise it makes a
                // new point and registers it on the holder, if a holder exists.
                var holder = gameObject.GetComponent<CameraHolder>();
                if (holder != null && holder.cameraTarget != null)
                {
                    targetTransform = holder.cameraTarget;
                }
                else
                {
                    var go = new GameObject("cameraTarget");
                    targetTransform = go.transform;
                    if (holder != null)
                    {
                        holder.cameraTarget = targetTransform;
                    }
                }
            }
            if (positionLayer != null)
            {
                // Parenting under the position layer means a local position of zero puts the point
                // at the position layer's origin.
                targetTransform.parent = positionLayer;
            }
            InitTargetTransformWithCurrentCameraAngle();
            source = targetTransform.position;
            target = t;
            restoreToPosition = true;
            IsTargeting = true;
            StartWorking(entryId, camED);
        }
        public void TurnTargetingOn(int entryId, int easeInFrame)
        {
            if (mainCamera == null)
            {
                return;
            }
            if (easeInFrame > 0)
            {
                InitTargetTransformWithCurrentCameraAngle();
                if (targetTransform != null)
                {
                    source = targetTransform.position;
                }
                // The position layer itself becomes the followed transform, so the point eases to
                // the rig's base position.
                target = positionLayer;
                restoreToPosition = true;
                IsTargeting = true;
                StartWorking(entryId, 0, easeInFrame, 0, 0, false);
            }
            else
            {
                IsTargeting = true;
                // Without an ease-in, targeting turns on at once and any running look-at is
                // cancelled, leaving the point where it is.
                StopWorking();
            }
        }
        public void TurnTargetingOff()
        {
            IsTargeting = false;
        }
        public void StopLookAt(bool force)
        {
            if (force || restoreToPosition)
            {
                if (targetTransform != null)
                {
                    targetTransform.localPosition = Vector3.zero;
                }
            }
            InitTargetTransformWithCurrentCameraAngle();
            if (targetTransform != null)
            {
                source = targetTransform.position;
            }
        }
        void InitTargetTransformWithCurrentCameraAngle()
        {
            if (mainCamera == null || targetTransform == null)
            {
                return;
            }
            // Example: with the camera at the origin facing +z and the point at (3, 0, 4), the
            // distance is 5, so the point moves to (0, 0, 5). The camera keeps the same view
            // direction, but the point now lies on its forward axis.
            distance = Vector3.Distance(mainCamera.transform.position, targetTransform.position);
            var forward = mainCamera.transform.forward.normalized;
            targetTransform.position = mainCamera.transform.position + forward * distance;
        }
    }
}
