/*
 * Eases the main camera's local position back to the profile position, using only the ease-in
 * phase of the shared timeline; the keep and ease-out phases have zero length and write nothing.
 */
using UnityEngine;
namespace EffectSystem.CameraSystem
{
    public class CameraLocalPositionComponent : CameraEffectComponent
    {
        public CameraHolder camHolder;
        private Vector3 sourcePos;
        private Vector3 targetPos;
        protected override void OnEaseIn(float t)
        {
            if (camHolder != null && camHolder.mainCamera != null)
            {
                camHolder.mainCamera.transform.localPosition = t * targetPos + (1f - t) * sourcePos;
            }
        }
        /// <summary>
        /// When frame is above zero, the move starts from the current position and ignores time
        /// scale; when it is zero or less, the camera snaps and any running move is cancelled.
        /// Without a holder, profile or camera, nothing happens.
        /// </summary>
        public void Reset(int entryId, int frame)
        {
            if (camHolder != null && camHolder.profile != null && camHolder.mainCamera != null)
            {
                if (frame > 0)
                {
                    sourcePos = camHolder.mainCamera.transform.localPosition;
                    targetPos = camHolder.profile.position;
                    StartWorking(entryId, 0, frame, 0, 0, true);
                }
                else
                {
                    camHolder.mainCamera.transform.localPosition = camHolder.profile.position;
                    StopWorking();
                }
            }
        }
    }
}
