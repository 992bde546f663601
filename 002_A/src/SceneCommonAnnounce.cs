/*
 * Shows an announcement as HTML text and replays its background and scroll fade tweens from the
 * start each time a new one is set.
 */
using UnityEngine;

public class SceneCommonAnnounce : MonoBehaviour
{
    [SerializeField]
    private TweenAlpha background;
    [SerializeField]
    private TweenAlpha scroll;
    [SerializeField]
    private NGUIHTML html;

    private void Start()
    {
        // Falls back to a child NGUIHTML when none was assigned.
        if (!html)
        {
            html = GetComponentInChildren<NGUIHTML>();
        }
    }

    public void SetAnnounce(string strAnnounce)
    {
        html.html = string.Format("<font size = 18>{0}</font>", strAnnounce);
        background.ResetToBeginning();
        background.PlayForward();
        scroll.ResetToBeginning();
        scroll.PlayForward();
    }
}
