/*
 * Keeps references to two directional lights and exposes lookups into the main background's child
 * hierarchy. Awake finds the lights by exact child name. The pooling callbacks Spawned and
 * Despawned switch those lights on and off. Other methods return menu button transforms, their
 * Animators and the character anchor, all by fixed child paths, and apply one viewport rect to two
 * cameras. Every lookup goes through Transform.FindChild, so renaming a child in the prefab
 * silently breaks the matching call.
 */
using UnityEngine;

public class SceneMainBackground : MonoBehaviour, IPoolableComponent {
    GameObject mainDirectionalLight;
    GameObject flareDirectionalLight;

    public GameObject TutorialRoot;
    public GameObject[] TutorialBuildings;

    private void Awake()
    {
        //Main Directionall light
        Transform mainlight = this.gameObject.transform.FindChild("Main Directionall light");
        if (mainlight != null)
        {
            mainDirectionalLight = mainlight.gameObject;
        }

        Transform flarelight = this.gameObject.transform.FindChild("Flare_Directionall light");
        if (flarelight != null)
        {
            flareDirectionalLight = flarelight.gameObject;
        }
    }

    private void OnDestroy()
    {
        // Drops the light references when this component is destroyed.
        mainDirectionalLight = null;
        flareDirectionalLight = null;
    }

    public void Spawned() 
    {
        // A light is only switched on when it is not already active in the hierarchy. An unfound
        // light (null) is skipped.
        if (mainDirectionalLight != null && mainDirectionalLight.activeInHierarchy == false)
        {
            mainDirectionalLight.SetActive(true);
        }
        if (flareDirectionalLight != null && flareDirectionalLight.activeInHierarchy == false)
        {
            flareDirectionalLight.SetActive(true);
        }
    }

    public void Despawned() 
    {
        // Despawned turns each found light off unconditionally, with no active check.
        if (mainDirectionalLight != null)
        {
            mainDirectionalLight.SetActive(false);
        }
        if (flareDirectionalLight != null)
        {
            flareDirectionalLight.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the "_touch" child under each menu node under "Button". ResearchLab maps to UI_altar
    /// and Spector to UI_btower. An unlisted type, or a path missing from the hierarchy, yields
    /// null.
    /// </summary>
    public Transform GetBgObject(SceneMainBackgroundObjectType type)
    {
        switch (type)
        {
            case SceneMainBackgroundObjectType.Arena:
                return this.transform.FindChild("Button/UI_arena/UI_arena_touch");
            case SceneMainBackgroundObjectType.Conquest:
                return this.transform.FindChild("Button/UI_conquest/UI_conquest_touch");
            case SceneMainBackgroundObjectType.Raid:
                return this.transform.FindChild("Button/UI_raid/UI_raid_touch");
            case SceneMainBackgroundObjectType.ResearchLab:
                return this.transform.FindChild("Button/UI_altar/UI_altar_touch");
            case SceneMainBackgroundObjectType.SpecialDungeon:
                return this.transform.FindChild("Button/UI_sdungeon/UI_sdungeon_touch");
            case SceneMainBackgroundObjectType.Spector:
                return this.transform.FindChild("Button/UI_btower/UI_btower_touch");
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the Animator on the menu node itself, which is one level above the transform that
    /// GetBgObject returns for the same type.
    /// </summary>
    public Animator GetMenuAnimator(SceneMainBackgroundObjectType type)
    {
        switch (type)
        {
            case SceneMainBackgroundObjectType.Arena:
                return this.transform.FindChild("Button/UI_arena").GetComponent<Animator>();
            case SceneMainBackgroundObjectType.Conquest:
                return this.transform.FindChild("Button/UI_conquest").GetComponent<Animator>();
            case SceneMainBackgroundObjectType.Raid:
                return this.transform.FindChild("Button/UI_raid").GetComponent<Animator>();
            case SceneMainBackgroundObjectType.ResearchLab:
                return this.transform.FindChild("Button/UI_altar").GetComponent<Animator>();
            case SceneMainBackgroundObjectType.SpecialDungeon:
                return this.transform.FindChild("Button/UI_sdungeon").GetComponent<Animator>();
            case SceneMainBackgroundObjectType.Spector:
                return this.transform.FindChild("Button/UI_btower").GetComponent<Animator>();
            default:
                return null;
        }
    }

    public Transform GetCharacterPos()
    {
        return transform.FindChild("Character_Position");
    }

    /// <summary>
    /// Both the main camera and the character camera get the same normalized rect. A missing child,
    /// or a child without a Camera, is skipped silently.
    /// </summary>
    public void InitCameraViewPort(Rect rect)
    {
        // This name has to match the child object's name character for character, including the
        // numeric prefix and the spacing.
        SetCameraView("1.  MainCamera", rect);
        SetCameraView("CharacterCamera", rect);
    }

    void SetCameraView(string strChildName, Rect rect)
    {
        var cameraObj = transform.FindChild(strChildName);

        if (cameraObj != null)
        {
            var cameraComponent = cameraObj.GetComponent<Camera>();

            if (cameraComponent != null)
            {
                cameraComponent.rect = rect;
            }
        }
    }
}
