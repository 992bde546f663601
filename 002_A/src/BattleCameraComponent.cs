using UnityEngine;

/// <summary>
/// 전투 시스템의 카메라를 담당
/// </summary>
public class BattleCameraComponent : MonoBehaviour
{
    SceneBattle parent;

    [SerializeField]
    CameraController cameraController;

    [HideInInspector]
    public CombatReplayState State { get { return this.CameraController.State; } }

    /// @brief 시네마틱을 위해 숨기는 UI의 카운트
    internal int hideFlagCount;

    /// <summary>
    /// GameCamera의 CameraController.
    /// </summary>
    public CameraController CameraController
    {
        get { return cameraController; }
    }

    public Camera GameCamera
    {
        get
        {
            return (cameraController != null) ? cameraController.MainCamera : null;
        }
    }

    public Camera UICamera
    {
        get
        {
            return (cameraController != null) ? cameraController.UICamera : null;
        }
    }

    /// @brief 3D게임에서 카메라 뷰포트를 조정한다 (후면에 블랙바 후레이밍 된 Ultra-Wide해상도 대응.)
    void Init3DCameraViewport()
    {
        // Screen aspect relative to 1280x720. E.g. 1280x1024 gives 720*1280/(1280*1024) = 0.703.
        // Any value of 1 or less means the screen is taller than 16:9.
        float normaledWidth = (720 * Screen.width) / (float)(1280 * Screen.height);
        if (normaledWidth <= 1f)
        {
            // Keeps a 720-pixel band centred vertically. For 1024 high: y = (304/2)/1024 = 0.148
            // and height = 0.703. The (height-720)/2 step is integer division.
            cameraController.MainCamera.rect = new Rect(0, ((Screen.height - 720) / 2) / (float)Screen.height, 1.0f, 720.0f / Screen.height);
        }
    }

    public void Initialize(SceneBattle _parent, VALMEBEX.GameLogic.Data.BattleGroundData _data)
    {
        parent = _parent;

        // 카메라 컨트롤러 하위의 카메라 기준으로
        cameraController.SetBattleDirection(_parent.GetDirectionId());

        //CameraController의 Boundary는 씬생성 이후 이때 지정해준다.
        Vector2 size = new Vector2(_data.Width, _data.Height);
        // Battle grounds are centred on (0,0), so the boundary's origin is minus half the size.
        cameraController.SetBoundary(new Rect(-(size / 2), size));

        // Reset for every battle so the count of UI hides starts at zero.
        hideFlagCount = 0;
        cameraController.MainCamera.backgroundColor = Color.black;
    }
}
