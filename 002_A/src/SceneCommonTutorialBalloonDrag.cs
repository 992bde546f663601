/*
 * A drag variant of the tutorial balloon. While the arrow is active in the hierarchy, it resets
 * the arrow's progress bar to zero and shows the target object on every frame. A touch on any
 * named object closes the balloon the way the click balloon does: the named child is destroyed,
 * the hand hidden and the original toggle switched on, then the tutorial advances.
 */
using UnityEngine;

public class SceneCommonTutorialBalloonDrag : MonoBehaviour
{
    public string strButtonName;
    public string originalButtonPath;
    public GameObject handObj;
    public GameObject targetObj;
    public GameObject arrowObj;

    public float dragStartTime;

    void Update()
    {
        if (arrowObj != null && arrowObj.activeInHierarchy == true)
        {
            // The reset runs on every frame, so the bar stays at zero for as long as the arrow is
            // visible.
            arrowObj.GetComponent<UIProgressBar>().value = 0.0f;
            targetObj.SetActive(true);
        }
    }

    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null)
            return;

        string buttonName = UICamera.currentTouch.current.name;

        // Any touched object with a non-empty name counts, not only the target.
        if (buttonName.Length > 0 )
        {
            Transform tWorldChat = gameObject.transform.Find(this.strButtonName);
            if (tWorldChat != null) 
            {
                GameObject.Destroy(tWorldChat.gameObject);
            }
            if (handObj != null)
            {
                handObj.SetActive(false);
            }
            
            GameObject orgButton = GameObject.Find(originalButtonPath);
            if (orgButton != null && orgButton.GetComponent<UIToggle>() != null)
            {
                orgButton.GetComponent<UIToggle>().value = true;
            }
            gameObject.SetActive(false);
            TutorialManager.Instance.AdvanceStep(false);
        }
    }
}
