/*
 * Displays a ticker message with its time, slides it in with a position tween one frame after
 * Show, and slides it back out on Hide.
 */
using UnityEngine;
using System.Collections;
using System;

public class TickerPanel : MonoBehaviour {

    [SerializeField]
    UISprite tickerBack;
    [SerializeField]
    UILabel tickerLabel;
    [SerializeField]
    UILabel tickerTime;
    [SerializeField]
    UISprite tickerCloseButton;
    [SerializeField]
    Transform Anchor;
    [SerializeField]
    TweenPosition tweener;

    /// <summary>
    /// Unlike Show, none of the four widgets is null-checked here, so each must be assigned.
    /// </summary>
    public void SetTickerVisible(bool bVisible)
    {
        float alpha;
        alpha = bVisible ? 1.0f : 0.0f;
        tickerBack.alpha = alpha;
        tickerLabel.alpha = alpha;
        tickerTime.alpha = alpha;
        tickerCloseButton.alpha = alpha;
    }

    void SetAnchor()
    {
        //Change anchor based on resolution
        if (Anchor && (float)(720 * Screen.width) / (float)(1280 * Screen.height) <= 1)
        {
            // 1280 * height / width is integer division, so the height is truncated before being
            // halved as a float.
            float normalHeight = 1280 * Screen.height / Screen.width;
            Anchor.localPosition = new Vector3(0, ((normalHeight) / 2) - 50, 0);
        }
    }

    public void Show(string message, DateTime time)
    {
        SetAnchor();
        if(tweener != null)
        {
            // The tween object is hidden first so the ticker does not show in its old position
            // until PlayTween restarts it.
            tweener.gameObject.SetActive(false);
        }
        if (tickerLabel != null)
        {
            tickerLabel.text = message;
        }

        if (tickerTime != null)
        {
            tickerTime.text = time.ToShortTimeString();
        }

        if (!isActiveAndEnabled)
        {
            gameObject.SetActive(true);
        }

        StartCoroutine(PlayTween());
    }
    IEnumerator PlayTween()
    {
        // Waiting until the end of the frame lets the anchor and text changes made in Show settle
        // before the tween restarts.
        yield return new WaitForEndOfFrame();
        if(tweener != null)
        {
            tweener.PlayForward();
            tweener.ResetToBeginning();
            tweener.gameObject.SetActive(true);
        }
        
    }
    public void Hide()
    {
        if(tweener != null)
            tweener.PlayReverse();
    }

    public void OnClickTickerClose()
    {
        GameLogic.Instance.CloseTicker();
    }
}
