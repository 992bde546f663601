/*
 * A full-screen fade overlay. Show activates it, restarts the alpha tween from the beginning and
 * decides whether its collider blocks input; OnTweenEnd deactivates it.
 */
using UnityEngine;

public class ScreenFadeOutAndIn : MonoBehaviour
{
    [SerializeField]
    TweenAlpha Tween;

    [SerializeField]
    Collider Collider;

    public void Show(bool bInteruptInteraction)
    {
        gameObject.SetActive(true);
        if (Tween)
        {
            Tween.ResetToBeginning();
            Tween.PlayForward();
        }

        if (Collider)
        {
            Collider.enabled = bInteruptInteraction;
        }
    }

    public void OnTweenEnd()
    {
        gameObject.SetActive(false);
    }
}
