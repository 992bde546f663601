/*
 * When the object named "button" is touched, notifies the floating menu on parentObj, tells
 * SceneMain to hide the tutorial building, hides this balloon and advances the tutorial.
 */
using UnityEngine;

public class SceneCommonTutorialBalloonObject : MonoBehaviour
{
    public GameObject parentObj;
    public GameObject handObj;
    public GameObject buttonObj;

    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null)
            return;

        string buttonName = UICamera.currentTouch.current.name;

        if (buttonName == "button")
        {
            // parentObj must carry a SceneMainFloatingMenu component.
            parentObj.GetComponent<SceneMainFloatingMenu>().OnTouch();
            SceneManager.SendMessage<SceneMain>("HideTutorialBuilding", null);
            gameObject.SetActive(false);
            TutorialManager.Instance.AdvanceStep(false);
        }
    }
}
