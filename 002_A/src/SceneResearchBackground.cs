/*
 * Finds research object controllers under this object by path, one per research type plus one for
 * reset, and forwards UI trigger names to them. The lookup runs once in Start; triggers for a type
 * without a controller are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneResearchBackground : MonoBehaviour
{
    Dictionary<GamePlayerResearchLab.ResearchType, ResearchObjectController> ControllerDict = new Dictionary<GamePlayerResearchLab.ResearchType, ResearchObjectController>();
    [SerializeField]
    ResearchObjectController ResetController;

    /// <summary>
    /// Formatted with each research type's enum name, or with "reset", to build child paths.
    /// </summary>
    [SerializeField]
    string TransformPath = "icon/lab_{0}";


    void Start()
    {
        CheckControllers();
    }

    void Update()
    {
    }

    void CheckControllers()
    {
        ControllerDict.Clear();
        // Clears the serialized reference so that only a controller found under the reset path is
        // used.
        ResetController = null;

        // Only enum values 0 to 4 are probed; any other research type never gets a controller.
        for (int i = 0; i < 5; ++i)
        {
            GamePlayerResearchLab.ResearchType type = (GamePlayerResearchLab.ResearchType)i;
            if (ControllerDict.ContainsKey(type))
                continue;

            Transform T = transform.FindChild(string.Format(TransformPath, type.ToString()));
            if (T != null)
            {
                ResearchObjectController Controller = T.GetComponent<ResearchObjectController>();
                if (Controller != null)
                    ControllerDict.Add(type, Controller);
            }
        }

        Transform resetTransform = transform.FindChild(string.Format(TransformPath, "reset"));
        if (resetTransform != null)
        {
            ResetController = resetTransform.GetComponent<ResearchObjectController>();
        }
    }

    public void SetControllerTriger(GamePlayerResearchLab.ResearchType type, string triggerName)
    {
        // Missing or null entries are skipped silently.
        if (ControllerDict.ContainsKey(type) && ControllerDict[type] != null)
            ControllerDict[type].OnTouchUI(triggerName);
    }

    public void SetPointResetControllerTrigger(string triggerName)
    {
        if (ResetController)
        {
            ResetController.OnTouchUI(triggerName);
        }
    }
}
