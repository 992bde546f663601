/*
 * Turns touches on the main background into hero or camera actions. A click inside the hero's area
 * sends PlayHeroAniMessage. A drag that begins on the hero rotates it about the Y axis; any other
 * drag pans the main camera and the character camera horizontally, each clamped to its own X
 * range. The hero hit test compares the touch, converted to UI units relative to the screen
 * center, with the bounds of the HeroFollower widget, which SetMainHero makes follow the hero.
 * SceneBgCamera must be set, which also locates the sibling CharacterCamera, before panning works.
 */
using UnityEngine;
using System;

public class SceneMainDragHandler : MonoBehaviour {

    private Camera _BgCamera;
    /// <summary>
    /// Setting a camera also finds "CharacterCamera" among the siblings under that camera's parent.
    /// Setting null clears CameraTransform but leaves the character camera reference as it was.
    /// </summary>
    public Camera SceneBgCamera
    {
        set
        {
            _BgCamera = value;
            CameraTransform = (value != null ? value.transform : null);

            if (value != null)
            {
                _CharacterCamTransform = value.transform.parent.FindChild("CharacterCamera");
            }
        }
    }
    private Transform _CharacterCamTransform;
    private Transform CameraTransform { get; set; }

    private bool IsDragging;
    private bool IsTouchStartedWithHero;

    private Transform HeroTrasnform;
    /// <summary>
    /// cameraXMinDefault and cameraYPos default to 0. The main camera's X is therefore clamped to
    /// 0..300, and clamping also snaps Y to 0 and Z to -500.
    /// </summary>
    private float cameraXMinDefault;
    private float cameraXMaxDefault = 300f;
    private float cameraYPos;
    private float cameraZPos = -500f;
    private float characterCamXMin = -249.6f;
    private float characterCamXMax = -243.6f;
    private float characterCamYPos = -132.15f;
    private float characterCamZPos = 430f;
    private float HeroRotateRatio = 0.3f;
    private float MainCameraSlideRatio = 0.4f;
    [SerializeField]
    private float CharacterCameraSlideRatio = 0.02f;

    [SerializeField]
    private UIWidget HeroFollower;
    private Vector2 HeroPosOffsetByScreen = Vector2.zero;
    private Vector2 HeroPosOffsetRatio = Vector2.one;
    private float PrevUpdate;

    public void OnClick()
    {
        if (CheckTouchWithHero() == true)
        {
            MessagingSystem.Instance.TriggerMessage(new PlayHeroAniMessage());
        }
    }

    public void OnDragStart()
    {
        // Whether the touch began on the hero is decided once, at drag start. A drag that later
        // leaves the hero keeps rotating it.
        IsTouchStartedWithHero = CheckTouchWithHero();
        IsDragging = true;
    }

    public void OnDragEnd()
    {
        IsDragging = false;
    }

	public void OnDrag()
    {
        if (!IsDragging)
        {
            return;
        }

        if (IsTouchStartedWithHero)
        {
            RotateHero();
        }
        else
        {
            MoveCamera();
        }

    }

    private void RotateHero()
    {
        if(HeroTrasnform)
        {
            // A touch delta of 10 pixels to the right rotates the hero by -3 degrees about Y.
            HeroTrasnform.Rotate(new Vector3(0, -UICamera.currentTouch.delta.x * HeroRotateRatio, 0));
        }
    }

    private void MoveCamera()
    {
        // The delta is negated so the camera moves opposite to the finger.
        float x = -UICamera.currentTouch.delta.x;

        if(CameraTransform)
        {
            CameraTransform.Translate(new Vector3(x * MainCameraSlideRatio, 0, 0));
            if(CameraTransform.localPosition.x > cameraXMaxDefault)
            {
                CameraTransform.localPosition = new Vector3(cameraXMaxDefault, cameraYPos, cameraZPos);
            }
            if(CameraTransform.localPosition.x < cameraXMinDefault)
            {
                CameraTransform.localPosition = new Vector3(cameraXMinDefault, cameraYPos, cameraZPos);
            }
        }

        if(_CharacterCamTransform)
        {
            // The character camera moves 0.4 * 0.02 = 0.008 units per pixel. A 100-pixel drag
            // moves it 0.8 units, inside its 6-unit range of -249.6 to -243.6.
            _CharacterCamTransform.Translate(new Vector3(x * MainCameraSlideRatio * CharacterCameraSlideRatio, 0, 0));
            if (_CharacterCamTransform.localPosition.x > characterCamXMax)
            {
                _CharacterCamTransform.localPosition = new Vector3(characterCamXMax, characterCamYPos, characterCamZPos);
            }
            if (_CharacterCamTransform.localPosition.x < characterCamXMin)
            {
                _CharacterCamTransform.localPosition = new Vector3(characterCamXMin, characterCamYPos, characterCamZPos);
            }
        }
    }

    private bool CheckTouchWithHero()
    {
        if (HeroFollower == null)
        {
            return false;
        }

        // Moves the touch origin to the screen center and scales it to UI units, so it can be
        // compared with the widget's local position.
        Vector2 touchPos = UICamera.currentTouch.pos - HeroPosOffsetByScreen;
        // The box is centered on the widget's local position and sized by its width and height,
        // with zero depth. Since the test point has z 0, only X and Y decide the hit.
        Bounds bound = new Bounds(HeroFollower.transform.localPosition, new Vector3(HeroFollower.width, HeroFollower.height, 0));
        return bound.Contains(new Vector3(touchPos.x * HeroPosOffsetRatio.x, touchPos.y * HeroPosOffsetRatio.y, 0));
    }

    public void SetMainHero(Transform tr, Camera gameCamera)
    {
        // Integer division: on a screen 1921 pixels wide, the X offset is 960.
        HeroPosOffsetByScreen = new Vector2(Screen.width / 2, Screen.height / 2);
        // The UI root scales both axes alike: 720 units over the height on screens wider than
        // 16:9, 1280 over the width otherwise; on a 1920x1080 screen this gives (0.667, 0.667).
        float ratio = Mathf.Max(1280f / Screen.width, 720f / Screen.height);
        HeroPosOffsetRatio = new Vector2(ratio, ratio);

        HeroTrasnform = tr;

        UIFollowTarget followTarget = HeroFollower.GetComponent<UIFollowTarget>();

        // The follower is linked to the hero's parent and projected through the character camera
        // only when both the UIFollowTarget and the character camera were found.
        if (followTarget && _CharacterCamTransform)
        {
            followTarget.target = tr.parent;
            followTarget.gameCamera = _CharacterCamTransform.GetComponent<Camera>();
            followTarget.enabled = true;
        }
    }
}
