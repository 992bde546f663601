/*
 * Shows developer messages in a closable panel: the first message opens it, later ones append on
 * new lines, and the text can be copied to the clipboard.
 */
using UnityEngine;

public class SceneCommonDevMessage : MonoBehaviour
{
    [SerializeField]
    private UILabel textLabel;

	public void SetText(string content)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            textLabel.text = content;
        }
        else
        {
            textLabel.text += "\n";
            textLabel.text += content;
        }
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void OnClickCopyToClipboard()
    {
        GUIUtility.systemCopyBuffer = textLabel.text;
    }
}
