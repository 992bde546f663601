/*
 * Turns player input during a battle into camera moves on the CameraController's holder: a
 * two-finger pinch zooms, and a left-button drag pans the camera across the ground plane. Input is
 * ignored unless the SceneBattle found at Start is InBattle, though dragging also works in
 * CardTargetSelect. While two fingers are down, bCameraMode keeps the pinch baseline and blocks
 * drag panning. It clears once fewer than two touches remain. Each pan also calls UpdateDragState
 * so the controller queues its drag camera effect.
 */
using UnityEngine;
using EffectSystem.CameraSystem;

public class CameraControl : MonoBehaviour
{
    CameraController _controller;
	SceneBattle combat;

    private Vector3 zoomPosition = Vector3.zero;
    private Vector2 startZoom = Vector2.zero;

    private bool bCameraMode = false;
    private float zoomLength, ArcLength;

    private float startSlider;

    /// <summary>
    /// Finds the scene's CameraController on first use and caches it; MainCamera and
    /// MainCameraHolder below fill the same cache.
    /// </summary>
    CameraController Controller
    {
        get
        {
            if (_controller == null)
            {
                _controller = FindObjectOfType<CameraController>();
            }
            return _controller;
        }
    }

    Camera MainCamera
    {
        get {
            if (_controller == null) {
                _controller = FindObjectOfType<CameraController>();
            }
            return _controller.MainCamera;
        }
    }

    CameraHolder MainCameraHolder
    {
        get {
            if (_controller == null) {
                _controller = FindObjectOfType<CameraController>();
            }
            return _controller.MainCameraHolder;
        }
    }

    // Use this for initialization
    void Start () {
		combat = FindObjectOfType<SceneBattle> ();
	}

    void OnScroll(float delta)
    {
    }

    /// <summary>
    /// Maps the change in angle of the line between two touches to a slider value: 80 degrees of
    /// twist spans the whole 0 to 1 range, measured from the slider value captured when the pinch
    /// began.
    /// </summary>
    private void ProcessCamera(Vector2 vec1, Vector2 vec2)
    {
        float maxRange = 80.0f;
        float arcLength = Mathf.Atan2(vec1.y - vec2.y, vec1.x - vec2.x) * Mathf.Rad2Deg;
        float dragAngle = ArcLength - arcLength;

        // Atan2 wraps at ±180, so a gap of 270 degrees or more means the line crossed that seam,
        // and shifting the new angle by 360 restores the real change. Example: ArcLength 170 and a
        // new angle of -175 give a raw gap of 345, the angle becomes 185, dragAngle is -15, and
        // dest is startSlider minus 0.1875.
        if (Mathf.Abs(ArcLength - arcLength) >= 270.0f)
        {
            if (arcLength < 0)
                arcLength += 360.0f;
            else if (arcLength > 0)
                arcLength += -360.0f;

            dragAngle = ArcLength - arcLength;
        }

        float dest = Mathf.Clamp(startSlider + (dragAngle / maxRange), 0.0f, 1.0f);

        MainCameraHolder.sliderComponent.StartSlider(0, dest, 0, true);
    }

    void Update()
    {
        if (combat == null || combat.BattleState != BattleState.InBattle)
            return;

        if (Input.touchCount >= 2)
        {
            if (!bCameraMode)
            {
                // The first frame with two touches captures the baseline zoom, slider, finger
                // distance and angle that later moves are measured against.
                bCameraMode = true;

                startZoom = MainCameraHolder.zoomComponent.currentZoom;
                startSlider = MainCameraHolder.sliderComponent.slider;

                zoomLength = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

                Vector2 vec1 = Input.touches[0].position;
                Vector2 vec2 = Input.touches[1].position;

                ArcLength = Mathf.Atan2(vec1.y - vec2.y, vec1.x - vec2.x) * Mathf.Rad2Deg;
            }

            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
            {

                float maxRange = 800.0f;
                float curLength = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                // Positive when the fingers move together. Example: 500 px apart at start and 300
                // now gives 200, which adds 200*0.4/800 = 0.1 to both zoom values, then clamped to
                // 0.8–1.2 and 0.6–1.0.
                float Length = zoomLength - curLength;

                Length = Mathf.Clamp(Length, -maxRange, maxRange);

                float dest = Mathf.Clamp(startZoom.x + ((Length * (1.2f - 0.8f)) / maxRange), 0.8f, 1.2f);
                float dest2 = Mathf.Clamp(startZoom.y + ((Length * (1.0f - 0.6f)) / maxRange), 0.6f, 1.0f);

                MainCameraHolder.zoomComponent.StartDefaultZoom(dest, dest2, true, 0);
            }
        }
		else {
			// Leaving camera mode makes the next pinch take a fresh baseline and lets drag panning
			// run again.
			if (bCameraMode) {
				bCameraMode = false;
			}
		}

    }

    void OnPress (bool isPressed) {
		SceneBattle combat = FindObjectOfType<SceneBattle> ();
		if(combat == null || combat.BattleState != BattleState.InBattle)
			return;
	}

    void OnDrag (Vector2 delta)
    {
        SceneBattle combat = FindObjectOfType<SceneBattle>();
        if (combat == null || (combat.BattleState != BattleState.InBattle
            && combat.BattleState != BattleState.CardTargetSelect))
            return;

        if (Input.GetMouseButton(2))
        {
        }

        if (Input.GetMouseButton(0))
        {
            if (bCameraMode)
            {
                return;
            }

            float speed = 0.03f;
            // The screen-pixel delta is scaled and negated along the camera's right and up axes,
            // and y is zeroed so the pan stays level whatever the camera's tilt.
            var vector = MainCamera.transform.right * -delta.x * speed + MainCamera.transform.up * -delta.y * speed;
            vector.y = 0;

            this.MainCameraHolder.moveComponent.ForceStopAndMove(vector);

            Controller.UpdateDragState();
        }
    }
}
