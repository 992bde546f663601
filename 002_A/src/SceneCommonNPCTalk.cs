/*
 * Runs a two-sided NPC dialogue overlay. A caller asks for a line of talk, and after an optional
 * delay the text is split on '|' into pages: the first page is typed out by a typewriter effect
 * and the rest are queued for later clicks. Each side has two portrait slots with front and back
 * NPC ids, plus an index saying which texture is in front; portraits slide in, swap places, or dim
 * when the other side speaks. Clicks finish the typing, then show queued pages, and when no pages
 * are left they hide the overlay and advance the story, the tutorial or a message. The last seen
 * scene name is shared state: a scene change resets all portrait state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

/// <summary>
/// Each portrait texture array must hold at least two entries, because SetNPCPortrait uses slots 0
/// and 1 directly; the text panel, label and effect arrays are indexed by the caller's subType.
/// </summary>
public class SceneCommonNPCTalk : MonoBehaviour
{
    public GameObject GroupFront;
    public UISprite BackAlpha;
    public TweenPosition NPCTween;
    public GameObject ClickButtonGroup;

    [SerializeField]
    UITexture[] LeftNPCTextures;
    [SerializeField]
    UITexture[] RightNPCTextures;

    [SerializeField]
    GameObject GuideLeftObject;
    [SerializeField]
    Transform[] GuideLeftTextPanels;
    [SerializeField]
    UILabel LeftNPCTitle;
    [SerializeField]
    UILabel[] LeftNPCText;
    [SerializeField]
    TypewriterEffect[] LeftTypeEffect;
    [SerializeField]
    GameObject TitleBarObject;
    [SerializeField]
    UILabel TitleBarText;

    [SerializeField]
    GameObject GuideRightObject;
    [SerializeField]
    Transform[] GuideRightTextPanels;
    [SerializeField]
    UILabel RightNPCTitle;
    [SerializeField]
    UILabel[] RightNPCText;
    [SerializeField]
    TypewriterEffect[] RightTypeEffect;

    [SerializeField]
    GameObject HeroLeftObject;
    [SerializeField]
    GameObject HeroLeftBanner;
    [SerializeField]
    GameObject HeroLeftBannerDisable;
    [SerializeField]
    GameObject HeroLeftArrow;
    [SerializeField]
    GameObject HeroLeftOutline;

    [SerializeField]
    GameObject HeroRightObject;
    [SerializeField]
    GameObject HeroRightBanner;
    [SerializeField]
    GameObject HeroRightBannerDisable;
    [SerializeField]
    GameObject HeroRightArrow;
    [SerializeField]
    GameObject HeroRightOutline;

    [SerializeField]
    GameObject SkipButtonObj;

    /// <summary>
    /// NPC id shown in front on the left; 0 means the side is empty, and SetNPCPortrait tests for 0
    /// to detect a first appearance.
    /// </summary>
    int idLeftNPCFront;
    int idLeftNPCBack;
    
    int idRightNPCFront;
    int idRightNPCBack;

    /// <summary>
    /// Which of LeftNPCTextures (0 or 1) holds the front NPC; -1 means no portrait yet, and every
    /// animation and tint helper does nothing for a negative index.
    /// </summary>
    int leftNPCIndex = -1;
    int rightNPCIndex = -1;

    /// <summary>
    /// Set by SetText. It decides whether the skip button shows and whether a finished talk
    /// advances StoryManager or the tutorial and message path.
    /// </summary>
    bool isStory;

    /// <summary>
    /// Pages after the first one from the latest SetText call. SetText clears the queue each time,
    /// so a new talk drops any unread pages.
    /// </summary>
    public Queue<string> npcTalkQueue = new Queue<string>();

    /// <summary>
    /// True only while ShowNPCTalkCoroutine waits out its delay; both click handlers ignore input
    /// while it is set.
    /// </summary>
    public bool bPaused = false;

    /// <summary>
    /// Scene name last seen by SetText or ReTween. Both compare against it and overwrite it, so
    /// whichever of them runs first after a scene change uses up that change.
    /// </summary>
    string strCurScene;

    /// <summary>
    /// Label and typewriter picked by the last SetText; MsgClicked writes later pages into the same
    /// pair.
    /// </summary>
    UILabel NPCText;
    TypewriterEffect TypeEffect;

    /// <summary>
    /// True when the left side spoke last. Used when the current front NPC speaks again, to decide
    /// whether it must be brightened.
    /// </summary>
    private bool currentIsLeft = true;

    /// <summary>
    /// Clears each array entry whose UITexture has a texture assigned; entries without a texture
    /// are left as they are.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < LeftNPCTextures.Length; i++)
        {
            if (LeftNPCTextures[i].mainTexture != null)
                LeftNPCTextures[i] = null;
        }

        for (int i = 0; i < RightNPCTextures.Length; i++)
        {
            if (RightNPCTextures[i].mainTexture != null)
                RightNPCTextures[i] = null;
        }
    }

    /// <summary>
    /// Returns at once and runs the talk in a coroutine. npc_clear becomes SetText's _isNew and
    /// forces a portrait reset. idNPCBack is used only when that side has no front NPC yet.
    /// </summary>
    public void ShowNPCTalk(string strText, int idNPC, bool npc_leftside, bool npc_clear, float delay, bool bRemoveScreen = false, bool isStory = false, int idNPCBack = 0, string strTitle = "", int subType = 0, string sound = "")
    {
        StartCoroutine(ShowNPCTalkCoroutine(strText, idNPC, npc_leftside, npc_clear, delay, bRemoveScreen, isStory, idNPCBack, strTitle, subType, sound));
    }

    IEnumerator ShowNPCTalkCoroutine(string strText, int idNPC, bool npc_leftside, bool npc_clear, float delay, bool bRemoveScreen, bool isStory, int idNPCBack = 0, string strTitle = "", int subType = 0, string sound = "")
    {
        // With a positive delay the front group is hidden, the backdrop drops to alpha 0.01, UI
        // input is blocked and bPaused is set for the wait. Afterwards the backdrop becomes 0.01
        // if bRemoveScreen is set and 1 otherwise. With zero delay none of this runs, so these
        // objects keep their earlier state.
        if (delay > 0)
        {
            SceneManager.Instance.BlockUIInteraction();
            GroupFront.SetActive(false);
            BackAlpha.alpha = 0.01f;
            bPaused = true;
            yield return new WaitForSeconds(delay);
            SceneManager.Instance.CancelBlockUIInteraction();
            GroupFront.SetActive(true);
            BackAlpha.alpha = bRemoveScreen ? 0.01f : 1f;
            bPaused = false;
        }

        if (!string.IsNullOrEmpty(sound))
        {
            // Passes -0.7 for a left-side speaker and 0.7 for a right-side one.
            SoundEffectManager.Instance.PlayVoice(sound, npc_leftside == true ? -0.7f : 0.7f);
        }
        SetText(strText, idNPC, npc_leftside, npc_clear, isStory, idNPCBack, strTitle, subType);
    }

    void SetText(string strText, int _idNPC, bool _bLeftSide, bool _isNew = false, bool _isStory = false, int _idNPCBack = 0, string _strTitle = "", int _subType = 0)
    {
        // A null scene name also counts as new, so with no scene name every call resets the
        // portraits.
        string curSceneName = SceneManager.Instance.CurrentSceneName;
        if (curSceneName == null || !curSceneName.Equals(strCurScene))
        {
            _isNew = true;
            strCurScene = SceneManager.Instance.CurrentSceneName;
        }

        isStory = _isStory;

        if (string.IsNullOrEmpty(_strTitle) == false)
        {
            TitleBarObject.SetActive(true);
            TitleBarText.text = _strTitle;
        }
        else
        {
            TitleBarObject.SetActive(false);
        }

        if (SkipButtonObj != null)
        {
            // The skip button is shown only for story talk.
            SkipButtonObj.SetActive(isStory);
        }

        npcTalkQueue.Clear();

        // Unity runs a started coroutine up to its first yield before StartCoroutine returns. So
        // portrait setup normally finishes before the text is set; only the unknown-third-NPC case
        // waits a frame first.
        StartCoroutine(SetNPCPortrait(_idNPC, _bLeftSide, _isNew, _idNPCBack, _subType));

        // Example: "Hi|Ready?|Go" shows "Hi" now and queues "Ready?" then "Go". Split always
        // returns at least one element, so an empty string gives one empty page.
        string[] strTalkSplit = strText.Split('|');

        if (strTalkSplit.Length > 0)
        {
            // _subType must be a valid index into the chosen side's label and effect arrays.
            NPCText = _bLeftSide ? LeftNPCText[_subType] : RightNPCText[_subType];
            TypeEffect = _bLeftSide ? LeftTypeEffect[_subType] : RightTypeEffect[_subType];

            NPCText.text = strTalkSplit[0];

            if (TypeEffect != null)
            {
                // The handler is added only when onFinished is empty, so repeated talks do not
                // stack duplicates. It is bound by method name, so OnTypeWriterEffectComplete must
                // keep that name.
                if (TypeEffect.onFinished.Count < 1)
                    TypeEffect.onFinished.Add(new EventDelegate(this, "OnTypeWriterEffectComplete"));

                StartCoroutine(DelayTypeEffect(0.1f));
            }
            else
            {
                // Without a typewriter, MsgClicked treats the next click as the end, so queued
                // pages are never shown.
                SceneManager.Instance.BlockUIInteraction(1);
            }

            // The click prompt stays hidden until OnTypeWriterEffectComplete shows it again.
            ClickButtonGroup.SetActive(false);
            
            for (int i = 1; i < strTalkSplit.Length; i++)
            {
                npcTalkQueue.Enqueue(strTalkSplit[i]);
            }
        }
    }

    /// <summary>
    /// Blocks input 0.1 longer than the wait (0.2 for the 0.1 passed by SetText). It then switches
    /// the effect's object off and back on with a reset, so typing restarts from the first
    /// character of the new text.
    /// </summary>
    IEnumerator DelayTypeEffect(float delay)
    {
        SceneManager.Instance.BlockUIInteraction(delay + 0.1f);

        TypeEffect.gameObject.SetActive(false);
        TypeEffect.enabled = false;

        yield return new WaitForSeconds(delay);

        TypeEffect.gameObject.SetActive(true);
        TypeEffect.enabled = true;

        TypeEffect.ResetToBeginning();
    }

    /// <summary>
    /// Finds which texture slot holds the NPC. When the side's index is 1, the front NPC is in slot
    /// 1 and the back NPC in slot 0; otherwise front is 0 and back is 1. Example: leftNPCIndex 0
    /// and a back id give slot 1. The ids are not cleared, and the tutorial advances even if
    /// neither id matches.
    /// </summary>
    public void ProcessNPCDisappear(int _idNPC, bool _bLeftSide)
    {
        if (_bLeftSide)
        {
            if (_idNPC == idLeftNPCFront)
            {
                ShowNPCDisappearAnim(true, leftNPCIndex == 1 ? 1 : 0);
            }
            else if (_idNPC == idLeftNPCBack)
            {
                ShowNPCDisappearAnim(true, leftNPCIndex == 1 ? 0 : 1);
            }
        }
        else
        {
            if (_idNPC == idRightNPCFront)
            {
                ShowNPCDisappearAnim(false, rightNPCIndex == 1 ? 1 : 0);
            }
            else if (_idNPC == idRightNPCBack)
            {
                ShowNPCDisappearAnim(false, rightNPCIndex == 1 ? 0 : 1);
            }
        }

        TutorialManager.Instance.AdvanceStep(false);
    }

    /// <summary>
    /// Ids below 10000 load an NPC texture by id. Ids of 10000 and above are treated as heroes and
    /// resolved through the default skin's texture folder. If no skin is found, the texture is left
    /// unchanged and the previous image stays.
    /// </summary>
    void SetNPCTexture(UITexture npcTexture, int idNPC)
    {
        if (npcTexture == null) return;

        if( idNPC < 10000 )
        {
            string path = "Textures/NewNPC/NPC_" + idNPC.ToString();
            npcTexture.mainTexture = ResourceWrapper.Load(path, typeof(Texture)) as Texture;
        }
        else
        {
            SkinClientCSV classCache = SkinClientRepository.Instance.FindDefaultByHeroId(idNPC);

            if( classCache != null )
            {
                string path = "Textures/HeroUI/" + classCache.textureDir + "/Talk_large_thumb";
                npcTexture.mainTexture = ResourceWrapper.Load(path, typeof(Texture)) as Texture;
            }
        }
    }

    /// <summary>
    /// Uses the same 10000 split as SetNPCTexture. Id 5 shows the player's name when one is set. An
    /// NPC id the repository lacks sets the label to null, while an unknown hero id leaves the
    /// label unchanged.
    /// </summary>
    void SetNPCTitle(UILabel label, int idNPC)
    {
        if (label == null) return;

        if( idNPC < 10000 )
        {
            string name = GameData.NpcInfoRepository.Instance.Find(idNPC)?.Name;

            if (!string.IsNullOrEmpty(GamePlayer.Instance.PlayerName) && idNPC == 5)
                name = GamePlayer.Instance.PlayerName;

            label.text = name;
        }
        else
        {
            HeroClientCSV classCache = HeroClientCSVRepository.Instance.Find(idNPC);

            if( classCache != null )
                label.text = classCache.localname;
        }
    }

    /// <summary>
    /// Slides a portrait in from ±500. With a delay, which SetNPCPortrait uses for a back NPC, it
    /// stops at 130 on the left or -130 on the right; without one it stops at 0. Each run takes
    /// 0.2333 seconds.
    /// </summary>
    void ShowNPCAppearAnim(bool _bLeft, int _npcIndex, float _delay = 0f)
    {
        if (_npcIndex >= 0)
        {
            UITexture[] tex = _bLeft ? LeftNPCTextures : RightNPCTextures;

            TweenPosition tween = tex[_npcIndex].gameObject.GetComponent<TweenPosition>();

            if (tween != null)
            {
                tween.from.x = _bLeft == true ? -500 : 500;
                tween.to.x = _delay > 0f ? (_bLeft == true ? 130 : -130) : 0;

                tween.duration = 0.2333f;
                tween.delay = _delay;

                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// Reverse of ShowNPCAppearAnim: a portrait with no delay leaves from 0, one with a delay
    /// leaves from ±130, and both exit to ±500.
    /// </summary>
    void ShowNPCDisappearAnim(bool _bLeft, int _npcIndex, float _delay = 0f)
    {
        if (_npcIndex >= 0)
        {
            UITexture[] tex = _bLeft ? LeftNPCTextures : RightNPCTextures;

            TweenPosition tween = tex[_npcIndex].gameObject.GetComponent<TweenPosition>();

            if (tween != null)
            {
                tween.from.x = _delay > 0f ? (_bLeft == true ? 130 : -130) : 0;
                tween.to.x = _bLeft == true ? -500 : 500;

                tween.duration = 0.2333f;
                tween.delay = _delay;

                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// Moves a back portrait to the front in two 0.1333-second legs. First it goes from ±135 out to
    /// ±200; then it is brightened, raised to depth 12 (back portraits sit at 11) and moved to 0.
    /// </summary>
    IEnumerator ShowNPCGoFrontAnim(bool bLeft, int npcIndex)
    {
        if (npcIndex >= 0)
        {
            UITexture[] tex = bLeft ? LeftNPCTextures : RightNPCTextures;
            TweenPosition tween = tex[npcIndex].GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from.x = bLeft == true ? 135 : -135;
                tween.to.x = bLeft == true ? 200 : -200;

                tween.duration = 0.1333f;

                tween.ResetToBeginning();
                tween.PlayForward();

                // The wait equals the first leg's duration, so the second leg starts where the
                // first ended.
                yield return new WaitForSeconds(0.1333f);

                SetNPCEnable(bLeft, npcIndex);

                tween.GetComponent<UIWidget>().depth = 12;

                tween.from.x = bLeft == true ? 200 : -200;
                tween.to.x = 0;

                tween.duration = 0.1333f;
                tween.delay = 0f;

                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        yield break;
    }

    /// <summary>
    /// Sends the front portrait back: a 50-unit move outward, then it is dimmed, dropped to depth
    /// 11 under the new front, and moved to ±135.
    /// </summary>
    IEnumerator ShowNPCGoBackAnim(bool bLeft, int npcIndex)
    {
        if (npcIndex >= 0)
        {
            UITexture[] tex = bLeft ? LeftNPCTextures : RightNPCTextures;
            TweenPosition tween = tex[npcIndex].GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from.x = 0;
                tween.to.x = bLeft == true ? -50 : +50;

                tween.duration = 0.1333f;
                tween.ResetToBeginning();
                tween.PlayForward();

                yield return new WaitForSeconds(0.1333f);

                SetNPCDisable(bLeft, npcIndex);
                tween.GetComponent<UIWidget>().depth = 11;

                tween.from.x = bLeft == true ? -50 : +50;
                tween.to.x = bLeft == true ? 135 : -135;

                tween.duration = 0.1333f;
                tween.delay = 0f;

                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        yield break;
    }

    /// <summary>
    /// Single-step version used when a new NPC takes the front. It dims the portrait first, then
    /// moves it from 0 to ±135 in 0.2 seconds with no change of depth.
    /// </summary>
    void ShowNPCGoBackAnimImmediate(bool bLeft, int npcIndex)
    {
        if (npcIndex >= 0)
        {
            UITexture[] tex = bLeft ? LeftNPCTextures : RightNPCTextures;
            TweenPosition tween = tex[npcIndex].GetComponent<TweenPosition>();
            if (tween != null)
            {
                SetNPCDisable(bLeft, npcIndex);

                tween.from.x = 0;
                tween.to.x = bLeft == true ? 135 : -135;

                tween.duration = 0.2f;
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// Makes sure the side's root object is active, then shows the portrait at full colour.
    /// </summary>
    void SetNPCEnable(bool bLeft, int npcIndex)
    {
        if (npcIndex >= 0)
        {
            GameObject g = bLeft ? GuideLeftObject : GuideRightObject;
            if( !g.activeInHierarchy )
                g.SetActive(true);

            UITexture[] tex = bLeft ? LeftNPCTextures : RightNPCTextures;

            tex[npcIndex].color = Color.white;
        }
    }

    /// <summary>
    /// Like SetNPCEnable but tints the portrait to 25% grey; the side's root is still activated.
    /// </summary>
    void SetNPCDisable(bool bLeft, int npcIndex)
    {
        if (npcIndex >= 0)
        {
            GameObject g = bLeft ? GuideLeftObject : GuideRightObject;
            if (!g.activeInHierarchy)
                g.SetActive(true);

            UITexture[] tex = bLeft ? LeftNPCTextures : RightNPCTextures;

            tex[npcIndex].color = new Color(0.25f, 0.25f, 0.25f);
        }
    }

    /// <summary>
    /// Per side there are five cases. An empty side puts the speaker in slot 0, with an optional
    /// dimmed back NPC in slot 1 that slides in after 0.1 s. A repeat front speaker is brightened
    /// if the other side spoke last. A new speaker with no back NPC takes the free slot and pushes
    /// the old front back. The back NPC is swapped to the front with animation. Any other NPC
    /// leaves the portraits unchanged.
    /// </summary>
    IEnumerator SetNPCPortrait(int _idNPC, bool bLeftSide, bool _isNew, int _idNPCBack = 0, int _subType = 0)
    {
        if( _isNew )
        {
            idLeftNPCFront = 0;
            idLeftNPCBack = 0;

            idRightNPCFront = 0;
            idRightNPCBack = 0;

            leftNPCIndex = -1;
            rightNPCIndex = -1;

            currentIsLeft = !bLeftSide ? true : false;

            // Parks all four portraits at ±500, where the appear tweens start, and hides both
            // sides until SetNPCEnable or SetNPCDisable shows them.
            LeftNPCTextures[0].transform.localPosition = new Vector3(-500, 0, 0);
            LeftNPCTextures[1].transform.localPosition = new Vector3(-500, 0, 0);

            RightNPCTextures[0].transform.localPosition = new Vector3(500, 0, 0);
            RightNPCTextures[1].transform.localPosition = new Vector3(500, 0, 0);

            GuideLeftObject.SetActive(false);
            GuideRightObject.SetActive(false);
            
            HeroLeftObject.SetActive(false);
            HeroRightObject.SetActive(false);
        }

        if (bLeftSide)
        {
            if (idLeftNPCFront == 0)
            {
                idLeftNPCFront = _idNPC;
                SetNPCTexture(LeftNPCTextures[0], _idNPC);
                SetNPCTitle(LeftNPCTitle, _idNPC);
                if (_idNPCBack > 0)
                {
                    idLeftNPCBack = _idNPCBack;
                    SetNPCTexture(LeftNPCTextures[1], _idNPCBack);
                    SetNPCDisable(true, 1);
                    ShowNPCAppearAnim(true, 1, 0.1f);
                }

                leftNPCIndex = 0;
                SetNPCEnable(true, leftNPCIndex);
                ShowNPCAppearAnim(true, leftNPCIndex);
            }
            else if (idLeftNPCFront == _idNPC)
            {
                if (currentIsLeft == false)
                {
                    SetNPCEnable(true, leftNPCIndex);
                    currentIsLeft = true;
                }
                else
                {
                    // 이미 왼쪽에 대화중
                }
            }
            else
            {
                // The slot not in front: 1 when the front is slot 0, otherwise 0.
                int nextIndex = leftNPCIndex == 0 ? 1 : 0;

                if (idLeftNPCBack == 0)
                {
                    idLeftNPCBack = _idNPC;
                    SetNPCTexture(LeftNPCTextures[nextIndex], idLeftNPCBack);

                    ShowNPCGoBackAnimImmediate(true, leftNPCIndex);

                    leftNPCIndex = nextIndex;
                    SetNPCEnable(true, nextIndex);

                    ShowNPCAppearAnim(true, nextIndex);
                    // Depth 12 puts the new front above the pushed-back portrait.
                    LeftNPCTextures[nextIndex].GetComponent<UIWidget>().depth = 12;

                    // idLeftNPCBack already holds the new NPC, so the swap makes it the front.
                    // Example: front 3, new 7 gives back=7, then front=7 and back=3.
                    int temp = idLeftNPCFront;

                    idLeftNPCFront = idLeftNPCBack;
                    idLeftNPCBack = temp;
                    SetNPCTitle(LeftNPCTitle, _idNPC);
                }
                else if (idLeftNPCBack == _idNPC)
                {
                    StartCoroutine(ShowNPCGoBackAnim(true, leftNPCIndex));
                    leftNPCIndex = nextIndex;
                    StartCoroutine(ShowNPCGoFrontAnim(true, nextIndex));

                    int temp = idLeftNPCFront;

                    idLeftNPCFront = idLeftNPCBack;
                    idLeftNPCBack = temp;
                    SetNPCTitle(LeftNPCTitle, _idNPC);
                }
                else
                {
                    // A third NPC while both slots are filled waits one frame, then only the text
                    // panel steps below run; the portraits and title stay as they were.
                    yield return null;
                }
            }

            currentIsLeft = true;

            // Dims the right side's front portrait; this does nothing if the right side has no
            // portrait.
            SetNPCDisable(false, rightNPCIndex);

            for (int i = 0; i < GuideRightTextPanels.Length; i++)
            {
                GuideRightTextPanels[i].gameObject.SetActive(false);
            }

            // Hides every other left panel, then shows the subType panel and replays its
            // TweenScale, which each panel must have.
            for (int i = 0; i < GuideLeftTextPanels.Length; i++)
            {
                if (i != _subType && GuideLeftTextPanels[i].gameObject.activeInHierarchy == true)
                {
                    GuideLeftTextPanels[i].gameObject.SetActive(false);
                }
            }

            GuideLeftTextPanels[_subType].gameObject.SetActive(true);

            TweenScale tween = GuideLeftTextPanels[_subType].GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        else
        {
            // Mirror of the left branch, using the right arrays and ids with the x signs flipped.
            if (idRightNPCFront == 0)
            {
                idRightNPCFront = _idNPC;
                SetNPCTexture(RightNPCTextures[0], _idNPC);
                SetNPCTitle(RightNPCTitle, _idNPC);
                if (_idNPCBack > 0)
                {
                    idRightNPCBack = _idNPCBack;
                    SetNPCTexture(RightNPCTextures[1], _idNPCBack);
                    SetNPCDisable(false, 1);
                    ShowNPCAppearAnim(false, 1, 0.1f);
                }

                rightNPCIndex = 0;
                SetNPCEnable(false, rightNPCIndex);
                ShowNPCAppearAnim(false, rightNPCIndex);
            }
            else if (idRightNPCFront == _idNPC)
            {
                if (currentIsLeft == true)
                {
                    SetNPCEnable(false, rightNPCIndex);
                    currentIsLeft = false;
                }
                else
                {
                    // 이미 오른쪽에 대화중
                }
            }
            else
            {
                int nextIndex = rightNPCIndex == 0 ? 1 : 0;

                if (idRightNPCBack == 0)
                {
                    idRightNPCBack = _idNPC;
                    SetNPCTexture(RightNPCTextures[nextIndex], idRightNPCBack);

                    ShowNPCGoBackAnimImmediate(false, rightNPCIndex);

                    rightNPCIndex = nextIndex;
                    SetNPCEnable(false, nextIndex);

                    ShowNPCAppearAnim(false, nextIndex);
                    RightNPCTextures[nextIndex].GetComponent<UIWidget>().depth = 12;

                    int temp = idRightNPCFront;

                    idRightNPCFront = idRightNPCBack;
                    idRightNPCBack = temp;
                    SetNPCTitle(RightNPCTitle, _idNPC);
                }
                else if (idRightNPCBack == _idNPC)
                {
                    StartCoroutine(ShowNPCGoBackAnim(false, rightNPCIndex));
                    rightNPCIndex = nextIndex;
                    StartCoroutine(ShowNPCGoFrontAnim(false, nextIndex));

                    int temp = idRightNPCFront;

                    idRightNPCFront = idRightNPCBack;
                    idRightNPCBack = temp;
                    SetNPCTitle(RightNPCTitle, _idNPC);
                }
                else
                {
                    yield return null;
                }
            }

            currentIsLeft = false;

            SetNPCDisable(true, leftNPCIndex);

            for (int i = 0; i < GuideLeftTextPanels.Length; i++)
            {
                GuideLeftTextPanels[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < GuideRightTextPanels.Length; i++)
            {
                if (i != _subType && GuideRightTextPanels[i].gameObject.activeInHierarchy == true)
                {
                    GuideRightTextPanels[i].gameObject.SetActive(false);
                }
            }

            GuideRightTextPanels[_subType].gameObject.SetActive(true);

            TweenScale tween = GuideRightTextPanels[_subType].GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        yield return null;
    }

    /// <summary>
    /// Does anything only in story mode: it ends the story and hides the overlay.
    /// </summary>
    public void OnClickSkipTutorial()
    {
        if(isStory == true)
        {
            StoryManager.Instance.ProcessEndStory();
            gameObject.SetActive(false);
        }
    }

    public void OnClickBackAlpha()
    {
        if (bPaused) return;

        MsgClicked();
    }

    /// <summary>
    /// Needs a current touch on a named object. While typing, a click finishes the page; afterwards
    /// it shows the next queued page; with no page left it finishes the talk.
    /// </summary>
    public void MsgClicked()
    {
        if (UICamera.currentTouch.current == null) return;

        if (bPaused) return;

        string temp = UICamera.currentTouch.current.name;

        if (temp.Length > 0)
        {
            bool bFinished = false;

            if (TypeEffect != null)
            {
                if (TypeEffect.isActive == true)
                {
                    TypeEffect.Finish();
                }
                else
                {
                    if (npcTalkQueue.Count > 0)
                    {
                        string dequeue = npcTalkQueue.Dequeue();

                        NPCText.text = dequeue;
                        // The next page restarts typing directly, without DelayTypeEffect, so no
                        // input block is added here.
                        TypeEffect.ResetToBeginning();

                        ClickButtonGroup.SetActive(false);
                    }
                    else
                    {
                        bFinished = true;
                    }
                }
            }
            else
            {
                bFinished = true;
            }

            if (bFinished == true)
            {
                // GroupFront must have a child named "text" with a UILabel.
                GroupFront.transform.FindChild("text").GetComponent<UILabel>().text = string.Empty;

                gameObject.SetActive(false);

                // For non-story talk, routing goes in order: an active tutorial advances a step;
                // otherwise the SceneAccountCreate scene gets an AdvanceStepMessage; any other
                // scene gets a PVEResultPopupCompletedMessage.
                if (!isStory)
                {
                    if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
                    {
                        TutorialManager.Instance.AdvanceStep(false);
                    }
                    else if (SceneManager.Instance.CurrentSceneName.Equals("SceneAccountCreate"))
                    {
                        MessagingSystem.Instance.TriggerMessage(new AdvanceStepMessage());
                    }
                    else
                    {
                        MessagingSystem.Instance.TriggerMessage(new PVEResultPopupCompletedMessage());
                    }
                }
                else
                {
                    StoryManager.Instance.AdvanceStep();
                }
            }
        }
    }

    public void CancelSkipTutorial()
    {
        gameObject.SetActive(true);
	}

    /// <summary>
    /// Sends the command string through SendManager.SendCheat and shows a confirm popup. Its
    /// delegate calls CheatLogout by name, so that method must keep its name.
    /// </summary>
    public void SkipTutorial()
    {
        SendManager.SendCheat("tutorial update 10025");

        SceneManager.Instance.ShowConfirmPopup("튜토리얼 스킵 완료","확인을 누르시면 다시 로그인합니다.",new EventDelegate(this, "CheatLogout"),string.Empty, null, CurrencyType.CURRENCY_NONE, 0);
    }

    public void CheatLogout()
    {
        LoginService.LogoutGame();
    }

    /// <summary>
    /// Replays NPCTween only on the first call after a scene change, because it then records the
    /// new scene name.
    /// </summary>
    public void ReTween()
    {
        if (!SceneManager.Instance.CurrentSceneName.Equals(strCurScene))
        {
            NPCTween.ResetToBeginning();
            NPCTween.PlayForward();
            strCurScene = SceneManager.Instance.CurrentSceneName;
        }
    }

    /// <summary>
    /// Hides both sides but keeps the ids and indexes. A later talk in the same scene without
    /// npc_clear still treats those NPCs as present, and the tint helpers reactivate the roots.
    /// </summary>
    public void ResetNPCTalk()
    {
        GuideLeftObject.SetActive(false);
        GuideRightObject.SetActive(false);

        HeroLeftObject.SetActive(false);
        HeroRightObject.SetActive(false);
    }

    /// <summary>
    /// Shows the click prompt and replays the alpha tween on its "Label" child, which must exist.
    /// </summary>
    public void OnTypeWriterEffectComplete()
    {
        ClickButtonGroup.SetActive(true);

        ClickButtonGroup.transform.FindChild("Label").GetComponent<TweenAlpha>().ResetToBeginning();
        ClickButtonGroup.transform.FindChild("Label").GetComponent<TweenAlpha>().PlayForward();
    }
}
