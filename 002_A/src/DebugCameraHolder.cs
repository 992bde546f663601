/*
 * Debug overlay for a CameraHolder. Every GUI pass shows the time scale in the top-left corner.
 * When camHolder is set, it also draws a panel in the lower left: a row of short flags for active
 * camera components, then lines for the profile pose, the camera's local transform and, if
 * present, zoom, priority and screen offset, with active items tinted green.
 * ToggleDebuggingComponent creates, shows or hides the overlay and binds it to the first
 * CameraHolder it finds.
 */
using UnityEngine;
using System.Collections.Generic;
using EffectSystem.CameraSystem;

public class DebugCameraHolder : MonoBehaviour
{
    /// <summary>
    /// Null until set in the inspector or by ToggleDebuggingComponent; while it is null, only the
    /// time scale is drawn.
    /// </summary>
    public CameraHolder camHolder;

    private string text;
    private Rect guiPosition;
    private GUIStyle style;

    /// <summary>
    /// Rect reused for every flag label; only its 33 by 25 size lasts, because DrawComponentsState
    /// resets its position on each call.
    /// </summary>
    private Rect guiComponentsState = new Rect(30, 5, 33, 25);
    /// <summary>
    /// Maps each flag name to its active state; it is filled on first draw and overwritten on every
    /// pass.
    /// </summary>
    private Dictionary<string, bool> componentsState;

    // Use this for initialization
    void Start()
    {
        // Panel 150 pixels tall whose bottom sits 10 pixels above the screen's lower edge,
        // spanning the left half of the screen.
        guiPosition = new Rect(10, Screen.height - 160, Screen.width/2 - 10, 150);
    }

    void OnEnabled()
    {
        guiPosition = new Rect(10, Screen.height - 160, Screen.width/2 - 10, 150);
    }

    // Update is called once per frame
    void Update()
    {
        if (camHolder != null)
        {
            // Cleared every frame, so the panel label draws as an empty box behind the detail
            // lines.
            text = string.Empty;
        }
    }

    void OnGUI()
    {
        // Drawn before the null check, so the time scale shows even when there is no camera
        // holder.
        DrawTimescaleInfo();

        if (camHolder == null)
        {
            return;
        }

        if (style == null)
        {
            // GUI.skin.box is the skin's own style object, so this alignment change also applies
            // to other boxes drawn with that skin.
            style = GUI.skin.box;
            style.alignment = TextAnchor.MiddleLeft;
        }

        GUI.contentColor = Color.white;
        GUI.backgroundColor = Color.gray;
        GUI.Label(guiPosition, text, style);

        DrawComponentsState(guiPosition.position);

        // Detail lines start 30 pixels below the panel top, under the flag row, and each later
        // line moves 18 pixels down; a missing zoom, priority or offset component takes no line.
        Rect rc = new Rect(20, guiPosition.position.y + 30, Screen.width/2 - 15, 25);

        if (camHolder.profile != null)
        {
            // The profile has only a position and a rotation, so its up vector shows as zero.
            DrawTransformBasicInfo(rc, "prof", camHolder.profile.position, camHolder.profile.rotation, Vector3.zero);
        }
        else
        {
            GUI.Label(rc, "profile is null");
        }
        
        rc.position += new Vector2(0f, 18f);

        if (camHolder.mainCamera != null)
        {
            // The tint is saved and restored so the green does not carry over to later labels.
            Color clr = GUI.contentColor;

            // Green marks a camera that has moved off its profile pose; skipped when
            // camHolder.profile is null.
            if (camHolder.profile != null && (camHolder.mainCamera.transform.localPosition != camHolder.profile.position || camHolder.mainCamera.transform.localEulerAngles != camHolder.profile.rotation))
            {
                GUI.contentColor = Color.green;
            }

            DrawTransformBasicInfo(rc, "cam", camHolder.mainCamera.transform);
            GUI.contentColor = clr;
        }
        else
        {
            GUI.Label(rc, "camera is null");
        }

        if (camHolder != null && camHolder.zoomComponent != null)
        {
            rc.position += new Vector2(0f, 18f);
            DrawZoomInfo(rc, "zoom");
        }

        if (camHolder != null && camHolder.priority != null)
        {
            rc.position += new Vector2(0f, 18f);
            DrawPriorityInfo(rc, "priority");
        }

        if (camHolder != null && camHolder.screenOffsetComponent != null)
        {
            rc.position += new Vector2(0f, 18f);
            DrawScreenOffsetInfo(rc, "screen offset");
        }
    }

    private void DrawComponentsState(Vector2 leftTop)
    {
        if (camHolder == null)
        {
            return;
        }

        if (componentsState == null)
        {
            componentsState = new Dictionary<string, bool>
                              {
                                  { "ani", false },
                                  { "mov", false },
                                  { "luk", false },
                                  { "o_o", false },
                                  { "zum", false },
                                  { "blu", false },
                                  { "fov", false },
                                  { "pro", false },
                                  { "shk", false },
                                  { "off", false },
                              };
        }

        componentsState["ani"] = (camHolder.cameraAnimation != null && camHolder.cameraAnimation.isPlaying);
        componentsState["mov"] = (camHolder.moveComponent != null && camHolder.moveComponent.IsWorking);
        componentsState["luk"] = (camHolder.lookAtComponent != null && camHolder.lookAtComponent.IsWorking);
        componentsState["o_o"] = (camHolder.lookAtComponent != null && camHolder.lookAtComponent.IsTargeting);
        componentsState["zum"] = (camHolder.zoomComponent != null && camHolder.zoomComponent.IsWorking);
        componentsState["blu"] = (camHolder.blurComponent != null && camHolder.blurComponent.IsWorking);
        componentsState["fov"] = (camHolder.fovComponent != null && camHolder.fovComponent.IsWorking);
        componentsState["pro"] = (camHolder.localPosComponent != null && camHolder.localPosComponent.IsWorking);
        componentsState["shk"] = (camHolder.shakeComponent != null && camHolder.shakeComponent.IsWorking);
        componentsState["off"] = (camHolder.screenOffsetComponent != null && camHolder.screenOffsetComponent.ApplyOffset);

        guiComponentsState.position = leftTop;

        GUILayout.BeginHorizontal();

        Color clr = GUI.contentColor;

        foreach(string k in componentsState.Keys)
        {
            // Green marks an active component and grey an inactive one.
            GUI.contentColor = componentsState[k] ? Color.green : Color.grey;
            
            GUI.Label(guiComponentsState, k);
            // Each flag moves right by its 33-pixel width plus a 5-pixel gap; starting from a left
            // edge of 10, the ten flags end at 10 + 9*38 + 33 = 375.
            guiComponentsState.position = guiComponentsState.position + new Vector2(guiComponentsState.size.x + 5, 0);
        }

        GUI.contentColor = clr;

        GUILayout.EndHorizontal();
    }

    private void DrawTransformBasicInfo(Rect rc, string label, Transform t)
    {
        DrawTransformBasicInfo(rc,
                               label,
                               t.localPosition,
                               t.localEulerAngles,
                               t.up);
    }

    private void DrawTransformBasicInfo(Rect rc, string label, Vector3 pos, Vector3 angles, Vector3 u)
    {
        // p is the local position, a the local Euler angles and u the world-space up vector from
        // Transform.up.
        string str = string.Format("{0:10} : p[ {1:0.00}, {2:0.00}, {3:0.00} ], a[ {4:0.00}, {5:0.00}, {6:0.00} ], u[ {7:0.00}, {8:0.00}, {9:0.00} ]",
            label, pos.x, pos.y, pos.z, angles.x, angles.y, angles.z, u.x, u.y, u.z);

        GUI.Label(rc, str);
    }

    private void DrawZoomInfo(Rect rc, string label)
    {
        if (camHolder == null)
        {
            return;
        }

        CameraZoomComponent comp = camHolder.zoomComponent;
        if (comp == null)
        {
            return;
        }

        Color clr = GUI.contentColor;

        if (comp.IsWorking)
        {
            GUI.contentColor = Color.green;
        }

        string str = string.Format("{0}: {1}  cur ({2:0.00},{3:0.00}) def ({4:0.00},{5:0.00})",
                                   label, comp.IsWorking ? "O" : "X",
                                   comp.currentZoom.x, comp.currentZoom.y,
                                   comp.defaultZoom.x, comp.defaultZoom.y);

        GUI.Label(rc, str);

        GUI.contentColor = clr;
    }

    private void DrawPriorityInfo(Rect rc, string label)
    {
        if (camHolder == null)
        {
            return;
        }

        if (camHolder.priority == null)
        {
            return;
        }

        string str = string.Format("{0}: cur : [ {1} ] id : [ {2} ]",
                                   label,
                                   camHolder.priority.CurrentPriority,
                                   camHolder.priority.CurrentOwner);

        GUI.Label(rc, str);
    }

    private void DrawTimescaleInfo()
    {
        float ts = TimeManager.Instance.TimeScale;
        string str = string.Format("timescale: {0:0.00}", ts);
        Rect rc = new Rect(10, 10, 200, 25);

        Color clr = GUI.contentColor;

        // Uses exact comparisons: white at normal speed 1, grey when paused at 0, and red for any
        // other scale, such as 0.5 or 2.
        GUI.contentColor = (ts == 1) ? Color.white : (ts == 0) ? Color.grey : Color.red;

        GUI.Label(rc, str);

        GUI.contentColor = clr;
    }

    private void DrawScreenOffsetInfo(Rect rc, string label)
    {
        // There is no null check here, because OnGUI calls this only after checking
        // screenOffsetComponent.
        CameraScreenOffsetComponent comp = camHolder.screenOffsetComponent;

        string str = string.Format("{0} : {1} [ {2:0.00},{3:0.00} ]",
                                   label, comp.ApplyOffset, comp.ScreenCenter.x, comp.ScreenCenter.y);

        Color clr = GUI.contentColor;

        if (comp.ApplyOffset)
        {
            GUI.contentColor = Color.green;
        }

        GUI.Label(rc, str);
        GUI.contentColor = clr;
    }

    public static void ToggleDebuggingComponent()
    {
        // Does nothing outside play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        DebugCameraHolder dch = FindObjectOfType(typeof(DebugCameraHolder)) as DebugCameraHolder;
        if (dch == null)
        {
            GameObject obj = new GameObject("_DebugCameraHolder");
            dch = obj.AddComponent(typeof(DebugCameraHolder)) as DebugCameraHolder;
        }
        else
        {
            // toggle is true unless the overlay is both enabled and on an active object. A
            // disabled component or an inactive object is therefore shown again, while a visible
            // overlay has its object deactivated.
            bool toggle = !(dch.isActiveAndEnabled && dch.gameObject.activeSelf);

            if (toggle)
            {
                dch.gameObject.SetActive(true);
                dch.enabled = true;
            }
            else
            {
                dch.gameObject.SetActive(false);
            }
        }

        // Runs on every call, even while hiding, and only fills an empty camHolder.
        // FindObjectOfType returns only an active CameraHolder; if none is found, the overlay
        // shows the time scale alone.
        if (dch != null && dch.camHolder == null)
        {
            CameraHolder ch = FindObjectOfType(typeof(CameraHolder)) as CameraHolder;

            if (ch != null)
            {
                dch.camHolder = ch;
            }
        }
    }
}
