/*
 * Drives a rendering test scene. Each frame it handles camera input, then accumulates frame rates;
 * every updateInterval seconds it writes the current, rolling average and lowest fps plus model
 * counts to an NGUI label, colored by speed. UI callbacks spawn and remove two kinds of animated
 * character, remembering each by its unique name in one stack per kind so later code can look it
 * up with GameObject.Find. Shader, quality, effect type and effect share selections read the
 * current popup value and apply it to every tracked model; each add, remove or effect change
 * rebuilds the attached effects. Toggles switch scene lights, terrain, reflection and props, and a
 * touch pinch or mouse drag moves the main camera.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SceneRenderTest : MonoBehaviour {

    public float updateInterval;

    private float accum = 0f;
    private int frames = 0;
    /// <summary>
    /// Seconds left in the current measuring window. It is set from updateInterval in Start and
    /// again after each report.
    /// </summary>
    private float timeleft;
    private float total_Time = 0f;
    private int total_Frame = 0;
    /// <summary>
    /// Upper bound used when trimming past windows for avg_fps; see the eviction in Update for the
    /// exact window count.
    /// </summary>
    private int fpsQueueSize = 50;
    /// <summary>
    /// Starts far above any real rate so the first report replaces it; ResetFPS restores this
    /// value.
    /// </summary>
    private float low_fps = 10000f;
    /// <summary>
    /// Per-window rate sums and frame counts, enqueued in step so the oldest pair can be subtracted
    /// from total_Time and total_Frame together.
    /// </summary>
    private Queue<float> cAccumTimeQueue = new Queue<float>();
    private Queue<int> cAccumFrameQueue = new Queue<int>();

    public Cubemap cubeMap;

	// Use this for initialization
	void Start () {

        updateInterval = 0.1f;

        DebugTools.Log("SceneRenderTest Start.");

        // Frame rate is capped at 120, which bounds every figure this script reports.
        Application.targetFrameRate = 120;

        timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {

        //========== Input Detect
        CheckInput();

        MoveLight();

        timeleft -= Time.deltaTime;
		// Adds this frame's instantaneous rate. Dividing the sum by the frame count later gives
		// the mean of per-frame rates: six frames at 1/60 s with timeScale 1 add 360 and report
		// 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

        // The label is looked up by path under the UIRoot on every frame, so it must exist
        // whenever Update runs.
        UILabel fpslabel = FindObjectOfType<UIRoot>().transform.FindChild("Panel/Label_fps").gameObject.GetComponent<UILabel>();

        //Interval ended - update GUI text and start new level
        if (timeleft <= 0.0)
        {
			float fps = accum/frames;
			string format = System.String.Format("fps : {0:F2}",fps) + "\n";

            // Total fps
            total_Time += accum;
            total_Frame += frames;

            // Eviction is checked before enqueueing. The queues grow to 51 entries; after that,
            // each report drops one entry and adds one, so avg_fps covers the last 51 windows
            // including the current one.
            if (cAccumTimeQueue.Count > fpsQueueSize)
            {
                total_Time -= cAccumTimeQueue.Dequeue();
                total_Frame -= cAccumFrameQueue.Dequeue();
            }

            cAccumTimeQueue.Enqueue(accum);
            cAccumFrameQueue.Enqueue(frames);

            format += System.String.Format("avg_fps : {0:F2}", (total_Time / total_Frame)) + "\n";

            // low_fps is the lowest windowed average since start or since the last ResetFPS, not
            // the slowest single frame.
            if (fps < low_fps)
                low_fps = fps;

            format += System.String.Format("low_fps : {0:F2}", (low_fps)) + "\n";
            // Counts come from the name stacks, so they reflect only models added through the add
            // methods.
            format += "Viking Count : " + cVikingObjNameStack.Count.ToString() + "\n";
            format += "Nurse Count : " + cNurseObjNameStack.Count.ToString() + "\n";

            fpslabel.text = format;

            // Below 10 fps the label is red, from 10 to under 30 it is yellow, otherwise green.
            if (fps < 10)
                fpslabel.color = Color.red;
            else if (fps < 30)
                fpslabel.color = Color.yellow;
            else
                fpslabel.color = Color.green;

			// Starts a fresh window; any overshoot of timeleft below zero is discarded.
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}

    void MoveLight()
    {
    }

    /// <summary>
    /// Clears the rolling average and the low value, while the current window's accum, frames and
    /// timeleft carry on.
    /// </summary>
    public void ResetFPS()
    {
        total_Time = 0f;
        total_Frame = 0;
        low_fps = 10000f;
        cAccumTimeQueue.Clear();
        cAccumFrameQueue.Clear();
    }

    #region Model
    
    /// <summary>
    /// Appended to every spawned model's name and increased after each spawn. Both kinds share it,
    /// so names stay unique and a lookup by name returns the intended instance.
    /// </summary>
    private int dwModelIndex = 1;
    private Stack<string> cVikingObjNameStack = new Stack<string>();
    private Stack<string> cNurseObjNameStack = new Stack<string>();
    /// <summary>
    /// Share of models per kind that receive an effect, from 0 to 100.
    /// </summary>
    private int dwEffectPercent = 100;

    public void AddVikingModel()
    {
        string prefabPath = "Prefab_Hero/";
        prefabPath += "001_viking_00";

        // Loads the prefab and places the clone at a random x in -4..4 and z in 3..6, turned 180
        // degrees about y.
        GameObject model = ResourceWrapper.Load(prefabPath, typeof(GameObject)) as GameObject;  
        GameObject instancedModel = GameObject.Instantiate(model, new Vector3(UnityEngine.Random.Range(-4f, 4f), 0f, UnityEngine.Random.Range(3f, 6f)), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
        instancedModel.name = "char_" + model.name + "_" + dwModelIndex.ToString();

        List<string> animationNames = new List<string>();

        foreach (AnimationState state in instancedModel.GetComponent<Animation>())
        {
            animationNames.Add(state.clip.name);
        }

        // Random.Range with integer bounds excludes the upper bound, so any index it returns is
        // valid when the Animation holds at least one state.
        string animationName = animationNames[UnityEngine.Random.Range(0, animationNames.Count)];

        // The chosen clip is set to loop so the model keeps animating.
        instancedModel.GetComponent<Animation>()[animationName].wrapMode = WrapMode.Loop;
        instancedModel.GetComponent<Animation>().Play(animationName);

        // Only the name is stored; removal, shader changes and effect rebuilds find the object
        // again by this name.
        cVikingObjNameStack.Push(instancedModel.name);

        dwModelIndex++;

        // Effect counts depend on model counts, so effects are rebuilt after each add.
        RegenerateEffects();
    }

    public void RemoveVikingModel()
    {
        if (cVikingObjNameStack.Count > 0)
        {
            // Pop takes the most recently added viking.
            GameObject removeObj = GameObject.Find(cVikingObjNameStack.Pop());
            
            GameObject.Destroy(removeObj);
        }

        RegenerateEffects();
    }

    public void AddNurseModel()
    {
        string prefabPath = "Prefab_Hero/";
        prefabPath += "002_nurse_00";

        GameObject model = ResourceWrapper.Load(prefabPath, typeof(GameObject)) as GameObject;  
        // Nurses go to z -6..-3 with identity rotation, on the opposite side of the vikings' band.
        GameObject instancedModel = GameObject.Instantiate(model, new Vector3(UnityEngine.Random.Range(-4f, 4f), 0f, UnityEngine.Random.Range(-6f, -3f)), new Quaternion(0, 0, 0, 1)) as GameObject;
        instancedModel.name = "char_" + model.name + "_" + dwModelIndex.ToString();

        List<string> animationNames = new List<string>();

        foreach (AnimationState state in instancedModel.GetComponent<Animation>())
        {
            animationNames.Add(state.clip.name);
        }

        string animationName = animationNames[UnityEngine.Random.Range(0, animationNames.Count)];

        instancedModel.GetComponent<Animation>()[animationName].wrapMode = WrapMode.Loop;
        instancedModel.GetComponent<Animation>().Play(animationName);

        cNurseObjNameStack.Push(instancedModel.name);

        dwModelIndex++;

        RegenerateEffects();
    }

    public void RemoveNurseModel()
    {
        if (cNurseObjNameStack.Count > 0)
        {
            GameObject removeObj = GameObject.Find(cNurseObjNameStack.Pop());

            GameObject.Destroy(removeObj);
        }

        RegenerateEffects();
    }

    /// <summary>
    /// Applies the popup's chosen shader name to every renderer of every tracked model and echoes
    /// it in the selection label. With no current popup it only clears the label.
    /// </summary>
    public void OnSelectResult()
    {
        if (UIPopupList.current != null)
        {
            UILabel lbelShader = FindObjectOfType<UIRoot>().transform.FindChild("Panel/Shader_Select/Label").gameObject.GetComponent<UILabel>();
            lbelShader.text = UIPopupList.current.value;

            foreach (string objectName in cVikingObjNameStack)
            {
                GameObject findObject = GameObject.Find(objectName);
                foreach (Renderer r in findObject.GetComponentsInChildren<Renderer>())
                {
                    // r.material gives this renderer its own material instance. The main texture
                    // is read before the shader swap, then written back under _Texture, _Diffuse
                    // and the main texture slot, with the cube map under _CubeMap, so whichever of
                    // these names the new shader uses receives it.
                    Texture texture = r.material.mainTexture;
                    r.material.shader = Shader.Find(lbelShader.text);

                    r.material.SetTexture("_Texture", texture);
                    r.material.SetTexture("_Diffuse", texture);
                    r.material.SetTexture("_CubeMap", cubeMap);

                    r.material.mainTexture = texture;
                }
            }

            foreach (string objectName in cNurseObjNameStack)
            {
                GameObject findObject = GameObject.Find(objectName);
                foreach (Renderer r in findObject.GetComponentsInChildren<Renderer>())
                {
                    Texture texture = r.material.mainTexture;
                    r.material.shader = Shader.Find(lbelShader.text);

                    r.material.SetTexture("_Texture", texture);
                    r.material.SetTexture("_Diffuse", texture);
                    r.material.SetTexture("_CubeMap", cubeMap);

                    r.material.mainTexture = texture;
                }
            }
        }
        else
        {
            UILabel lbelShader = FindObjectOfType<UIRoot>().transform.FindChild("Panel/Shader_Select/Label").gameObject.GetComponent<UILabel>();
            lbelShader.text = string.Empty;
        }
    }

    public void OnSelectQuality()
    {
        if (UIPopupList.current != null)
        {
            UILabel lbelQuality = FindObjectOfType<UIRoot>().transform.FindChild("Panel/Quality_Select/Label").gameObject.GetComponent<UILabel>();
            lbelQuality.text = UIPopupList.current.value;

            // QualitySettings.names is in level order, so the matched name's position is the level
            // to set. A value that matches no name leaves the quality unchanged.
            int nLevel = 0;
            foreach (string quality in QualitySettings.names)
            {
                if (UIPopupList.current.value.Equals(quality) == true)
                {
                    QualitySettings.SetQualityLevel(nLevel);
                    break;
                }

                ++nLevel;
            }
        }
        else
        {
            UILabel lbelQuality = FindObjectOfType<UIRoot>().transform.FindChild("Panel/Quality_Select/Label").gameObject.GetComponent<UILabel>();
            lbelQuality.text = string.Empty;
        }
    }

    /// <summary>
    /// Effect prefabs indexed by dwEffectIndex. The effect type selection maps Low to 3, Medium to
    /// 1 and High to 2, so the array needs at least four entries for Low to work.
    /// </summary>
    public GameObject[] cEffects;
    /// <summary>
    /// Stays 0 until an effect type is chosen.
    /// </summary>
    private int dwEffectIndex;

    public void OnSelectEffectType()
    {
        if (UIPopupList.current != null)
        {
            UILabel lbelEffect = FindObjectOfType<UIRoot>().transform.FindChild("Panel/EffectType_Select/Label").gameObject.GetComponent<UILabel>();
            lbelEffect.text = UIPopupList.current.value;

            // Any text other than these three keeps the previous index.
            switch (lbelEffect.text)
            {
                case "Low":
                    dwEffectIndex = 3;
                    break;
                case "Medium":
                    dwEffectIndex = 1;
                    break;
                case "High":
                    dwEffectIndex = 2;
                    break;
            }

            RegenerateEffects();
        }
        else
        {
            UILabel lbelEffect = FindObjectOfType<UIRoot>().transform.FindChild("Panel/EffectType_Select/Label").gameObject.GetComponent<UILabel>();
            lbelEffect.text = string.Empty;
        }
    }

    public void OnSelectEffectPercent()
    {
        if (UIPopupList.current != null)
        {
            UILabel lbelEffect = FindObjectOfType<UIRoot>().transform.FindChild("Panel/EffectPercent_Select/Label").gameObject.GetComponent<UILabel>();
            lbelEffect.text = UIPopupList.current.value;

            // Unlisted text keeps the previous percentage.
            switch (lbelEffect.text)
            {
                case "100%":
                    dwEffectPercent = 100;
                    break;
                case "50%":
                    dwEffectPercent = 50;
                    break;
                case "20%":
                    dwEffectPercent = 20;
                    break;
                case "0%":
                    dwEffectPercent = 0;
                    break;
            }

            RegenerateEffects();
        }
        else
        {
            UILabel lbelEffect = FindObjectOfType<UIRoot>().transform.FindChild("Panel/EffectPercent_Select/Label").gameObject.GetComponent<UILabel>();
            lbelEffect.text = string.Empty;
        }
    }

    /// <summary>
    /// Removes each model's child named effect, then gives a new one to the first count*percent/100
    /// models of each stack, using integer division: 3 vikings at 50% gives 1. A Stack enumerates
    /// newest first, so the most recently added models get the effects.
    /// </summary>
    private void RegenerateEffects()
    {
        int nEffectCount = cVikingObjNameStack.Count * dwEffectPercent / 100;   // Percent
        foreach (string objectName in cVikingObjNameStack)
        {
            GameObject findObject = GameObject.Find(objectName);

            if (findObject.transform.FindChild("effect") != null)
            {
                DestroyObject(findObject.transform.FindChild("effect").gameObject);
            }

            if (nEffectCount > 0)
            {
                GameObject newEffect = GameObject.Instantiate(cEffects[dwEffectIndex], findObject.transform.position, findObject.transform.rotation) as GameObject;
                newEffect.name = "effect";
                // Named effect and parented under the model so the next rebuild can find and
                // remove it.
                newEffect.transform.parent = findObject.transform;
                --nEffectCount;
            }
      
        }

        nEffectCount = cNurseObjNameStack.Count * dwEffectPercent / 100;   // Percent
        foreach (string objectName in cNurseObjNameStack)
        {
            GameObject findObject = GameObject.Find(objectName);

            if (findObject.transform.FindChild("effect") != null)
            {
                DestroyObject(findObject.transform.FindChild("effect").gameObject);
            }

            if (nEffectCount > 0)
            {
                GameObject newEffect = GameObject.Instantiate(cEffects[dwEffectIndex], findObject.transform.position, findObject.transform.rotation) as GameObject;
                newEffect.name = "effect";
                newEffect.transform.parent = findObject.transform;
                --nEffectCount;
            }
        }
    }

    public void OnToggleLight()
    {
        // Reads the toggle's state and applies it to everything under the object named light.
        UIToggle toggleLight = FindObjectOfType<UIRoot>().transform.FindChild("Panel/CheckBox_Light").gameObject.GetComponent<UIToggle>();

        bool bCheck = toggleLight.value;

        // Passing true includes inactive children, so switching back on reaches objects turned off
        // earlier. The list also holds the root's own Transform, which is skipped so the root
        // stays active and GameObject.Find can still locate it.
        Transform[] allLights = GameObject.Find("light").GetComponentsInChildren<Transform>(true);
        foreach (Transform light in allLights)
        {
            if (light.gameObject != GameObject.Find("light"))
                light.gameObject.SetActive(bCheck);
        }
    }

    public void OnToggleTerrain()
    {
        UIToggle toggleTerrain = FindObjectOfType<UIRoot>().transform.FindChild("Panel/CheckBox_Terrain").gameObject.GetComponent<UIToggle>();

        bool bCheck = toggleTerrain.value;

        // Same pattern as the lights: all descendants of Terrain follow the toggle while Terrain
        // itself stays active.
        Transform[] allTerrains = GameObject.Find("Terrain").GetComponentsInChildren<Transform>(true);
        foreach (Transform terrain in allTerrains)
        {
            if (terrain.gameObject != GameObject.Find("Terrain"))
                terrain.gameObject.SetActive(bCheck);
        }
    }

    public void OnToggleReflection()
    {
        UIToggle toggleReflection = FindObjectOfType<UIRoot>().transform.FindChild("Panel/CheckBox_Reflection").gameObject.GetComponent<UIToggle>();

        bool bCheck = toggleReflection.value;

        // Only the MeshRenderer of Terrain/env_01 is switched; the object itself stays active.
        GameObject.Find("Terrain/env_01").GetComponent<MeshRenderer>().enabled = bCheck;
    }

    public void OnToggleProp()
    {
        UIToggle toggleProp = FindObjectOfType<UIRoot>().transform.FindChild("Panel/CheckBox_Prop").gameObject.GetComponent<UIToggle>();

        bool bCheck = toggleProp.value;

        Transform[] allProps = GameObject.Find("prop").GetComponentsInChildren<Transform>(true);
        foreach (Transform prop in allProps)
        {
            if (prop.gameObject != GameObject.Find("prop"))
                prop.gameObject.SetActive(bCheck);
        }
    }

    public void OnToggleParticle()
    {
    }

    public int speed = 4;

    public float MINSCALE = 2f;
    public float MAXSCALE = 5f;

    Vector2 prevDist = new Vector2(0,0);
    Vector2 curDist = new Vector2(0,0);

    public float minPinchSpeed = 5.0F;
    public float varianceInDistances = 5.0F;

    private float touchDelta;
    private float speedTouch0;
    private float speedTouch1;

    private Vector3 hit_position = Vector3.zero;
    private Vector3 current_position = Vector3.zero;
    private Vector3 camera_position = Vector3.zero;

    void CheckInput()
    {
        // The main camera is found by object name on every frame.
        Camera MainCamera = GameObject.Find("MainCamera").gameObject.GetComponent<Camera>();
        if (Input.touchCount == 2)
        {
            // 터치 시작 판단
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Zoom is evaluated only in a frame where both touches begin together.
                if (Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    // 화면 터치 지점 간격.
                    curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // 1프레임 이전의 터치간격. dataPosition 은 터치 변위량.
                     
                     prevDist = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));

                    // (prevDist 와 calDist의 부호가 다르면 서로 다른 방향으로 터치한 것.
                    // 부호가 같고 prevDist 보다 calDist의 크기값이 크면 확대.)
                    touchDelta = curDist.magnitude - prevDist.magnitude;

                    // Finger speed is pixel distance over the touch's delta time. Both speeds must
                    // exceed minPinchSpeed for either zoom branch to apply.
                    speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
                    speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
                
                    // 핀치속도가 너무 느리면 무시합니다.
                    if (touchDelta + varianceInDistances <= 1 && speedTouch0 > minPinchSpeed
                        && speedTouch1 > minPinchSpeed)
                    {
                        // If the finger gap shrank by at least varianceInDistances minus 1, the
                        // field of view widens by speed; otherwise it narrows by speed. Both
                        // results are clamped to 15..90, so with speed 4 a field of view of 60
                        // becomes 64 or 56.
                        MainCamera.fieldOfView = Mathf.Clamp(MainCamera.fieldOfView + 1 * speed, 15, 90);
                    }

                    // 핀치속도가 너무 느리면 무시합니다.
                    if (touchDelta + varianceInDistances > 1 && speedTouch0 > minPinchSpeed
                        && speedTouch1 > minPinchSpeed)
                    {
                        MainCamera.fieldOfView = Mathf.Clamp(MainCamera.fieldOfView - 1 * speed, 15, 90);
                    }
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press stores the cursor and camera positions as the origin of the drag.
            hit_position = Input.mousePosition;
            camera_position = GameObject.Find("MainCamera").gameObject.transform.position;
        }
        if (Input.GetMouseButton(0))
        {
            current_position = Input.mousePosition;
 
            // While the button is held, the camera is placed each frame relative to the press-time
            // origin rather than moved step by step.
            LeftMouseDrag();
        }
    }

    void LeftMouseDrag()
    {
        // Both screen points get the camera's height as depth, so ScreenToWorldPoint maps them
        // onto the same plane at that distance. The world offset between them, negated, moves the
        // camera against the drag.
        current_position.z = hit_position.z = camera_position.y;
        Camera MainCamera = GameObject.Find("MainCamera").gameObject.GetComponent<Camera>();
 
        Vector3 direction = MainCamera.ScreenToWorldPoint(current_position) - MainCamera.ScreenToWorldPoint(hit_position);
        direction *= -1;

        Vector3 position = camera_position + direction;

        MainCamera.transform.position = position;
    }

    #endregion
}
