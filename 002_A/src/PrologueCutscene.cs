/*
 * Drives the prologue cutscene. Start fits the UI camera to the screen and keeps the skip button
 * hidden for SkipEnableTime seconds. Init is called from outside; it waits a second, starts the
 * background music and runs PlayStep, which shows a chapter object together with its label and
 * alpha tweens. Pressing skip and OnCutsceneFinished both queue a PrologueSkipPressedMessage, so a
 * listener gets the same signal whether the player skipped or the cutscene ended. The skip path
 * also starts a one second fade to black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PrologueCutscene : CutsceneBase
{
    /////////////////////////////////////////////
    //  Unity Editor
    /////////////////////////////////////////////

    [SerializeField] 
    private GameObject ButtonSkip;
    [SerializeField] 
    private TweenAlpha FadeOutTween;
    [SerializeField] 
    private UILabel textLabel;

    [SerializeField] 
    private GameObject[] chapters;

    /////////////////////////////////////////////

    private int i, subIndex = 0;

    /// <summary>
    /// Seconds before the skip button appears; a value set in the Inspector replaces the 8 second
    /// default.
    /// </summary>
    [SerializeField]
    private float SkipEnableTime = 8.0f;

    void Start()
    {
        ShaderRemapper.RemapChildrenShaders(this.transform);

        var scaledWidth = 720f * Screen.width;
        var scaledHeight = 1280f * Screen.height;
        // True when 720·width is at most 1280·height, that is, for any screen whose
        // width-to-height ratio is at most 1280:720, which includes every portrait screen.
        if (scaledWidth / scaledHeight <= 1f)
        {
            int scaledScreenHeight = (Screen.height * 1280) / Screen.width;
            Camera uiCamera = GameObject.Find("PrologueCutsceneRoot(Clone)/UI Root/UI_Camera").GetComponent<Camera>();
            // Example for a 1080x2400 screen: scaledScreenHeight = 2400*1280/1080 = 2844, y =
            // ((2844-720)/2)/2844 = 1062/2844 ≈ 0.373 and height = 720/2844 ≈ 0.253, a vertically
            // centred band; the subtraction and halving use integer math.
            uiCamera.rect = new Rect(0f, (float)((scaledScreenHeight - 720) / 2) / (float)scaledScreenHeight, 1f, 720f / (float)scaledScreenHeight);
        }

        ButtonSkip.SetActive(false);
        StartCoroutine(WaitAndEnableSkip());
    }

    //스킵버튼 지연 활성화를 위해서
    private IEnumerator WaitAndEnableSkip()
    {
        yield return new WaitForSeconds(SkipEnableTime);
        ButtonSkip.SetActive(true);
        yield break;
    }

    ////////////////////////////////////////////////////

    public void Init()
    {
        StartCoroutine(Process());
    }

    private IEnumerator Process()
    {
        yield return new WaitForSeconds(1.0f);
        SoundEffectManager.Instance.PlayBGM();
        StartCutScene();
    }


    private void StartCutScene()
    {
        i = 0;
        subIndex = 0;
        // Started by name, so StopCoroutine("PlayStep") can stop it.
        this.StartCoroutine("PlayStep");
    }

    private IEnumerator PlayStep()
    {
        var delay = 4f; //페이드인, 유지, 페이드아웃 3초 + 여유 1초

        this.textLabel.text = string.Empty;

        // 게임 배경 설정을 한 줄씩 출력하는 코드라서 세줄 문장 출력은 한줄씩 출력형식으로 처리
        var texts = new string[] { string.Empty, string.Empty, string.Empty };
        var subTexts = new string[] { string.Empty, string.Empty, string.Empty };

        // In the subIndex 0 branch chapter i is shown and its label fades in; in the subIndex 1
        // branch the second label fades in and the chapter is then hidden. Both branches index
        // texts, subTexts and chapters with i, so i has to stay below three and below
        // chapters.Length.
        if (this.subIndex == 0)
        {
            this.textLabel.text = (texts[i]);
            // Resetting before PlayForward restarts the alpha tween from its start value, even if
            // it has already played.
            this.textLabel.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
            this.textLabel.gameObject.GetComponent<TweenAlpha>().PlayForward();

            chapters[i].SetActive(true);
            // Legacy
            var animation = chapters[i].GetComponent<Animation>();
            if (animation != null)
            {
                // Plays the Animation component's default clip, looked up by the clip's name.
                animation.Play(animation.clip.name);
            }
            TweenAlpha tweenAlpha = chapters[i].GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }

            yield return new WaitForSeconds(delay);
        }
        else if (this.subIndex == 1)
        {
            this.textLabel.text = (subTexts[i]);
            this.textLabel.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
            this.textLabel.gameObject.GetComponent<TweenAlpha>().PlayForward();
            yield return new WaitForSeconds(delay);
            chapters[i].SetActive(false);
        }

        // After each step i moves on to the next chapter; the second branch also sets subIndex
        // back to 0.
        if (this.subIndex == 0)
        {
            this.i++;
        }
        else if (this.subIndex == 1)
        {
            this.i++;
            this.subIndex = 0;
        }
    }

    public void OnClickPrologue()
    {
    }

    public void OnClickSkipButton()
    {
        ButtonSkip.SetActive(false);

        // Fades to black over one second with no fade back, which covers the switch to the next
        // scene.
        var fade = new Prime31.TransitionKit.FadeTransition
        {
            fadeToColor = Color.black,
            IncrementDuration = 1.0f,
            DecrementDuration = 0.0f,
        };
        
        Prime31.TransitionKit.TransitionKit.instance.StartTransition(fade);

        MessagingSystem.Instance.QueueMessage(new PrologueSkipPressedMessage());
    }

    //컷신 끝났을때
    public override void OnCutsceneFinished()
    {
        // Queues the same message as the skip button, but without the fade.
        MessagingSystem.Instance.QueueMessage(new PrologueSkipPressedMessage());
    }
}
