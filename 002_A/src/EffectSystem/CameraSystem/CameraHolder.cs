/*
 * Builds and owns the camera rig: a chain of child transforms under this object, running position,
 * positionOffset, shake, slider and zoom, with the camera object at the bottom and a cameraTarget
 * point placed beside positionOffset. Each effect component is found or added on this object and
 * given the single layer it writes, so movement, offset, shake, slider and zoom stack through
 * parent-child transforms without overwriting one another. Start or SetCamera builds the rig and
 * wires the components, and SetProfile returns every layer and component to a profile's values.
 * The remaining methods switch cameras, reset for card selection and toggle the screen offset.
 */
using UnityEngine;

namespace EffectSystem.CameraSystem
{
    public class CameraHolder : MonoBehaviour
    {
        public bool createLayersWhenStart = true;
        /// <summary>
        /// Set by CreateLayers so the hierarchy is built only once, however many times Start,
        /// Initialize and SetCamera call it.
        /// </summary>
        public bool createdLayers;
        public CameraProfile profile;

        public GameObject cameraObject;
        public Camera mainCamera;
        public Transform positionLayer;
        public Transform positionOffsetLayer;
        public Transform cameraTarget;
        public Transform shakeLayer;
        public Transform zoomLayer;
        public Transform sliderLayer;
        public Animation cameraAnimation;
        public bool centerInterpolation;
        public bool sliderEnabled;
        public float slider;

        public CameraMoveComponent moveComponent;
        public CameraOffsetComponent offsetComponent;
        public CameraLookAtComponent lookAtComponent;
        public CameraSliderComponent sliderComponent;
        public CameraZoomComponent zoomComponent;
        public CameraFoVComponent fovComponent;
        public CameraBlurComponent blurComponent;
        public CameraLocalPositionComponent localPosComponent;
        public CameraShakeComponent shakeComponent;
        public CameraScreenOffsetComponent screenOffsetComponent;
        /// <summary>
        /// Created empty in Initialize when none was assigned; ResetForCardSelection uses it
        /// without a null check.
        /// </summary>
        public Priority priority;

        private void Start()
        {
            if (createLayersWhenStart)
            {
                CreateLayers();
            }
            Initialize();
        }

        private void Initialize()
        {
            // Guarded by createdLayers, so if the call in Start has already built the layers, this
            // call does nothing.
            CreateLayers();
            InitializeComponents();
            if (priority == null)
            {
                priority = new Priority();
            }
        }

        private void CreateLayers()
        {
            if (createdLayers)
            {
                return;
            }
            // Layers assigned in the inspector are kept; only missing ones are created, and each
            // new one is parented to the layer above it.
            if (positionLayer == null)
            {
                var go = new GameObject("position");
                positionLayer = go.transform;
                positionLayer.parent = transform;
            }
            if (cameraTarget == null)
            {
                var go = new GameObject("cameraTarget");
                cameraTarget = go.transform;
                // The look-at point hangs under the position layer, beside the offset chain, so
                // offset, shake, slider and zoom move the camera without moving the point it aims
                // at.
                cameraTarget.parent = positionLayer;
            }
            if (positionOffsetLayer == null)
            {
                var go = new GameObject("positionOffset");
                positionOffsetLayer = go.transform;
                positionOffsetLayer.parent = positionLayer;
            }
            if (shakeLayer == null)
            {
                var go = new GameObject("shake");
                shakeLayer = go.transform;
                shakeLayer.parent = positionOffsetLayer;
            }
            if (sliderLayer == null)
            {
                var go = new GameObject("slider");
                sliderLayer = go.transform;
                sliderLayer.parent = shakeLayer;
            }
            if (zoomLayer == null)
            {
                var go = new GameObject("zoom");
                zoomLayer = go.transform;
                zoomLayer.parent = sliderLayer;
            }
            // Putting the camera object under zoom places it at the end of the chain, so it
            // inherits the transform of every layer.
            if (cameraObject != null && cameraObject.transform.parent != zoomLayer)
            {
                cameraObject.transform.parent = zoomLayer;
            }
            createdLayers = true;
        }

        private void InitializeComponents()
        {
            // Each component is reused if it is already on this object and added otherwise, so
            // running initialisation again does not stack duplicate components.
            moveComponent = gameObject.GetComponent<CameraMoveComponent>();
            if (moveComponent == null)
            {
                moveComponent = gameObject.AddComponent<CameraMoveComponent>();
            }
            moveComponent.positionLayer = positionLayer;
            moveComponent.ForceStopAndSet(Vector3.zero);
            offsetComponent = gameObject.GetComponent<CameraOffsetComponent>();
            if (offsetComponent == null)
            {
                offsetComponent = gameObject.AddComponent<CameraOffsetComponent>();
            }
            offsetComponent.positionOffsetLayer = positionOffsetLayer;
            sliderComponent = gameObject.GetComponent<CameraSliderComponent>();
            if (sliderComponent == null)
            {
                sliderComponent = gameObject.AddComponent<CameraSliderComponent>();
            }
            sliderComponent.sliderLayer = sliderLayer;
            sliderComponent.slider = 1f;
            sliderComponent.sliderTo = 1f;
            sliderComponent.SliderMode = SliderModes.XZ;
            zoomComponent = gameObject.GetComponent<CameraZoomComponent>();
            if (zoomComponent == null)
            {
                zoomComponent = gameObject.AddComponent<CameraZoomComponent>();
            }
            zoomComponent.zoomLayer = zoomLayer;
            lookAtComponent = gameObject.GetComponent<CameraLookAtComponent>();
            if (lookAtComponent == null)
            {
                lookAtComponent = gameObject.AddComponent<CameraLookAtComponent>();
            }
            lookAtComponent.positionLayer = positionLayer;
            lookAtComponent.targetTransform = cameraTarget;
            lookAtComponent.mainCamera = mainCamera;

            fovComponent = gameObject.GetComponent<CameraFoVComponent>();
            if (fovComponent == null)
            {
                fovComponent = gameObject.AddComponent<CameraFoVComponent>();
            }
            fovComponent.defaultFoV = 35f;
            // SetFoV stops any running FoV effect; it changes a camera only if the component
            // already held one, because mainCamera is assigned on the next line.
            fovComponent.SetFoV(35f);
            fovComponent.mainCamera = mainCamera;

            blurComponent = gameObject.GetComponent<CameraBlurComponent>();
            if (blurComponent == null)
            {
                blurComponent = gameObject.AddComponent<CameraBlurComponent>();
            }
            blurComponent.Initialize(mainCamera);

            localPosComponent = gameObject.GetComponent<CameraLocalPositionComponent>();
            if (localPosComponent == null)
            {
                localPosComponent = gameObject.AddComponent<CameraLocalPositionComponent>();
            }
            localPosComponent.camHolder = this;

            shakeComponent = gameObject.GetComponent<CameraShakeComponent>();
            if (shakeComponent == null)
            {
                shakeComponent = gameObject.AddComponent<CameraShakeComponent>();
            }
            shakeComponent.shakeLayer = shakeLayer;
            shakeComponent.keepCameraLookAt = true;
            shakeComponent.holder = this;

            screenOffsetComponent = gameObject.GetComponent<CameraScreenOffsetComponent>();
            // The screen offset component is always rebuilt: any existing one is removed
            // immediately, within this call, before a new one is added and wired to the camera and
            // this transform.
            if (screenOffsetComponent != null)
            {
                DestroyImmediate(screenOffsetComponent);
            }
            screenOffsetComponent = gameObject.AddComponent<CameraScreenOffsetComponent>();
            screenOffsetComponent.TargetCamera = mainCamera;
            screenOffsetComponent.OffsetTransform = transform;
        }

        public void SetProfile(CameraProfile profile, bool centerInterpolation, bool lookAtTargetting)
        {
            // Runs the layer and component wiring first, so SetProfile also works before Start has
            // run.
            Initialize();
            if (mainCamera == null)
            {
                DebugTools.Log("MainCamera is null");
                return;
            }
            this.profile = profile;
            profile.ApplyTo(mainCamera);
            // Clears any position and rotation that earlier effects left on the offset and
            // position layers before the profile's values are handed to the components below.
            if (this.positionOffsetLayer)
            {
                this.positionOffsetLayer.localPosition = Vector3.zero;
                this.positionOffsetLayer.localEulerAngles = Vector3.zero;
            }
            if (this.positionLayer)
            {
                this.positionLayer.localPosition = Vector3.zero;
            }
            if (moveComponent != null)
            {
                moveComponent.ForceStopAndSet(Vector3.zero);
            }
            if (zoomComponent != null)
            {
                zoomComponent.StopAndSetZoom(1f, 1f);
                zoomComponent.StartDefaultZoom(1f, 1f, true, 0);
            }
            if (fovComponent != null)
            {
                // The profile's field of view becomes the value that later FoV effects with
                // restore set ease back to.
                fovComponent.defaultFoV = profile.fov;
                fovComponent.SetFoV(profile.fov);
                fovComponent.mainCamera = mainCamera;
            }
            if (blurComponent != null)
            {
                blurComponent.Initialize(mainCamera);
            }
            if (lookAtComponent != null)
            {
                if (lookAtTargetting)
                {
                    lookAtComponent.TurnTargetingOn(0, 0);
                }
                else
                {
                    lookAtComponent.TurnTargetingOff();
                }
            }
            if (localPosComponent != null)
            {
                localPosComponent.Reset(0, 0);
            }
            if (shakeComponent != null)
            {
                shakeComponent.mainCamera = mainCamera;
            }
            if (offsetComponent != null)
            {
                offsetComponent.InitializePositionOffset(profile.position, profile.rotation);
                offsetComponent.SetCenterFix(centerInterpolation);
            }
            if (sliderComponent != null)
            {
                // Reads offsetComponent.positionOffset after InitializePositionOffset has run
                // above, and adds it to the profile position to give the slider its starting
                // point.
                sliderComponent.InitSlider(0f, profile.position + offsetComponent.positionOffset);
                sliderComponent.SliderMode = SliderModes.XZ;
            }
            if (this.screenOffsetComponent)
            {
                screenOffsetComponent.TargetCamera = mainCamera;
                // The screen offset is switched off after any profile change; EnableScreenOffset
                // switches it back on.
                screenOffsetComponent.ApplyOffset = false;
            }
        }

        public void ChangeBattleProfile(CameraProfile p, BattleDirectionData bdd)
        {
            // SetProfile zeroes the position layer, so its local position is saved here and
            // restored afterwards; this keeps the camera where earlier movement left it while the
            // new profile's offsets and slider take effect.
            var pos = positionLayer.localPosition;
            SetProfile(p, bdd.CenterInterpolation, true);
            sliderComponent.SetSlider(0);
            positionLayer.localPosition = pos;
            // The x and y of ViewportCenter become the screen centre given to the screen offset
            // component.
            EnableScreenOffset(bdd.ViewportCenter.x, bdd.ViewportCenter.y);
        }

        public void SetCamera(GameObject newCameraObject)
        {
            CreateLayers();
            // The previous camera object and each of its direct children are destroyed only when a
            // different object is passed in; passing the same object keeps it.
            if (cameraObject != null && cameraObject != newCameraObject)
            {
                foreach (Transform child in cameraObject.transform)
                {
                    DestroyObject(child.gameObject);
                }
                DestroyObject(cameraObject);
            }
            cameraObject = newCameraObject;
            var cam = cameraObject.GetComponentInChildren<Camera>();
            // If the new object holds no Camera, cameraObject is still replaced, but mainCamera
            // and the components keep the old camera.
            if (cam == null)
            {
                return;
            }
            if (cam == mainCamera)
            {
                return;
            }
            if (mainCamera != null)
            {
                Destroy(mainCamera.gameObject);
            }
            // Zeroing the local transform under the zoom layer leaves the rig's layers as the only
            // source of the camera's position and rotation.
            cameraObject.transform.parent = zoomLayer;
            cameraObject.transform.localEulerAngles = Vector3.zero;
            cameraObject.transform.localPosition = Vector3.zero;
            mainCamera = cam;
            // Rewires every component to the new camera; the look-at, shake and screen offset
            // components are handed it again below.
            InitializeComponents();
            if (lookAtComponent != null)
            {
                lookAtComponent.mainCamera = mainCamera;
            }
            // For object names starting with "1.Default_", the Animation is read from the camera's
            // own GameObject; for any other name it is read from the root of the new camera
            // object.
            if (cameraObject.name.StartsWith("1.Default_"))
            {
                cameraAnimation = mainCamera.GetComponent<Animation>();
            }
            else
            {
                cameraAnimation = cameraObject.GetComponent<Animation>();
            }
            if (shakeComponent != null)
            {
                shakeComponent.mainCamera = mainCamera;
            }
            if (this.screenOffsetComponent)
            {
                screenOffsetComponent.TargetCamera = mainCamera;
            }
        }

        public void ResetForCardSelection()
        {
            // Every component and priority are used without null checks, so Start or SetProfile
            // must have run first. Running effects stop at once, while zoom and the camera's local
            // position ease back over 5 frames each.
            priority.Reset();
            transform.localPosition = Vector3.zero;
            moveComponent.Stop();
            lookAtComponent.Stop();
            fovComponent.Stop();
            blurComponent.Stop();
            zoomComponent.StartDefaultZoom(zoomComponent.defaultZoom.x, zoomComponent.defaultZoom.y, true, 5);
            localPosComponent.Reset(0, 5);
            shakeComponent.Stop();
        }

        public void InactivateSubCameras()
        {
            if (mainCamera != null)
            {
                // GetComponentsInChildren also returns the main camera, which the check skips;
                // only other cameras that are active and enabled are switched off, by deactivating
                // their GameObjects.
                foreach (var cam in mainCamera.gameObject.GetComponentsInChildren<Camera>())
                {
                    if (cam != mainCamera && cam.isActiveAndEnabled)
                    {
                        cam.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void Update()
        {
            // Pins the holder to its parent's origin every frame, so any camera movement has to
            // come from the child layers.
            transform.localPosition = Vector3.zero;
        }

        public void EnableScreenOffset(float x, float y)
        {
            if (this.screenOffsetComponent)
            {
                this.screenOffsetComponent.ApplyOffset = true;
                // z is fixed at 1; x and y are the screen centre passed in.
                this.screenOffsetComponent.ScreenCenter = new Vector3(x, y, 1f);
            }
        }

        public void DisableScreenOffset()
        {
            if (this.screenOffsetComponent)
            {
                this.screenOffsetComponent.ApplyOffset = false;
            }
        }
    }
}
