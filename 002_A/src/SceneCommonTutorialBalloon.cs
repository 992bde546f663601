/*
 * A tutorial balloon that waits for the player to act on a highlighted button. MsgClicked reacts
 * to any touched object with a name. It destroys the child named strButtonName, hides the hand,
 * switches on the toggle found at originalButtonPath, hides the balloon, destroys the registered
 * highlight copies and advances the tutorial. OnClickBackAlpha closes the balloon the same way,
 * but only when it is not blocked and has no target button. AddHighlightUI registers objects to be
 * destroyed on close.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneCommonTutorialBalloon : MonoBehaviour
{
    public string strButtonName;
    public string originalButtonPath;
    public GameObject handObj;
    public GameObject textPanel;
    public UILabel textLabel;
    public Transform highlightParent;
    public UILabel titleLabel;
    public UISprite thumbSprite;
    public UITexture thumbTexture;
    public bool IsBlocked;

    private List<GameObject> highlightUIList = new List<GameObject>();

    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null)
            return;

        string buttonName = UICamera.currentTouch.current.name;

        // Any touched object with a non-empty name counts here, not only the target button.
        if (buttonName.Length > 0 )
        {
            Transform tWorldChat = gameObject.transform.FindChild(this.strButtonName);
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
                // Setting the toggle's value selects the real button the balloon pointed at.
                orgButton.GetComponent<UIToggle>().value = true;
            }
            gameObject.SetActive(false);

            RemoveAllHighlightUI();
            TutorialManager.Instance.AdvanceStep(false);
        }
    }

    public void OnClickBackAlpha()
    {
        if (IsBlocked)
            return;

        // A tap on the background closes the balloon only when it has no target button. Balloons
        // with a target must be closed through MsgClicked.
        if (string.IsNullOrEmpty(strButtonName))
        {
            gameObject.SetActive(false);

            RemoveAllHighlightUI();
            TutorialManager.Instance.AdvanceStep(false);
        }
    }

    public void AddHighlightUI(GameObject _obj)
    {
        // The colliders are disabled so the highlighted object stays visible but cannot catch
        // touches meant for the balloon. Only active children are found.
        BoxCollider[] colliders = _obj.GetComponentsInChildren<BoxCollider>();
        foreach(var one in colliders)
        {
            one.enabled = false;
        }


        highlightUIList.Add(_obj);
    }

    private void RemoveAllHighlightUI()
    {
        foreach(var one in highlightUIList)
        {
            GameObject.Destroy(one);
        }

        // The list is cleared so that a later close does not destroy the same objects again.
        highlightUIList.Clear();
    }
}
