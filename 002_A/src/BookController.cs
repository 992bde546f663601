/*
 * Drives the 3D explore book. Each frame it watches the book Animator, and once the idle state of
 * the page named by the TargetPage parameter is reached, it asks SceneExploreBook to show that
 * page's area UI. After the tutorial is complete, a single touch on a collider whose name contains
 * "Open" can start a page drag. The drag distance is mapped onto the page-turn animation time
 * through AnimationTimeController until a threshold commits the turn by changing TargetPage. A tap
 * on a collider whose name contains "chap" jumps straight to the page given in that name. While
 * spawned, HideExploreBookMessage switches the book camera off and on.
 */
using VALMEBEX.GameLogic.Data;
using System;
using UnityEngine;

public class BookController : MonoBehaviour, IPoolableComponent
{
    /// <summary>
    /// Receives ShowAreaUI calls from CheckAnimation, which uses it without a null check once a
    /// page idle state is reached.
    /// </summary>
    public SceneExploreBook SceneHandler;

    [SerializeField]
    private Animator BookAnimator;

    [SerializeField]
    private Animator CameraAnimator;

    [SerializeField]
    private AnimationTimeController AniTimeController;

    [SerializeField]
    private Camera ExploreBookCamera;

    [SerializeField]
    private BookBlendingValueUpdater BlendingValueUpdater;

    /// <summary>
    /// Screen x where a touch began on an "Open" collider. GetDelta measures from here, and which
    /// half of the screen it lies in sets the drag direction.
    /// </summary>
    private float StartTouchX;

    /// <summary>
    /// True from OnDragStart until the touch ends. It decides whether a Moved touch tries to start
    /// a drag or feeds PlayAnimatorOnDragging.
    /// </summary>
    private bool isDragStarted;

    /// <summary>
    /// Commit point for a page turn. While dragging it is compared with the fraction of
    /// MaxDraggingLength covered; on release it is compared with the animation's normalized time.
    /// </summary>
    private float DragThresholdRatio = 0.5f;

    /// <summary>
    /// Twice the distance from the drag start to the screen centre, so dragging to the mirrored
    /// point on the other side gives a ratio of 1.
    /// </summary>
    private float MaxDraggingLength;

    /// <summary>
    /// Drag delta in pixels that commits the turn regardless of the ratio.
    /// </summary>
    private float ForceDragEndDelta = 150f;

    /// <summary>
    /// Drag delta in pixels beyond which dragging hides the PvE area UI.
    /// </summary>
    private float IgnoreDragDelta = 20f;

    /// <summary>
    /// Inclusive page range. With the defaults, CheckAnimation looks for open_1_idle through
    /// open_6_idle, and drags never move TargetPage outside this range.
    /// </summary>
    public int BookPageMin = 1;

    public int BookPageMax = 6;

    /// <summary>
    /// TargetPage captured at drag start. PlayAnimatorOnDragEnd only advances the page if
    /// TargetPage still equals this value.
    /// </summary>
    private int CurrentPage;

    // Use this for initialization
    void Awake()
    {
        // Locates the animators and camera among the children before Update or touch handling
        // needs them.
        InitSerializedFields();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the tutorial check, so the area UI still follows the book animation while
        // the tutorial is incomplete; only input is held back.
        CheckAnimation();

        if (!TutorialManager.Instance.IsTutorialCompleted())
        {
            return;
        }

        ProcessTouchForDrag();
    }

    void OnDestroy()
    {
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(HideExploreBookMessage), HandleHideExploreBookMessage);
        }
    }

    public void Spawned()
    {
        // The listener's lifetime follows pooling: it is attached here and removed in Despawned
        // and OnDestroy.
        MessagingSystem.Instance.AttachListener(typeof(HideExploreBookMessage), HandleHideExploreBookMessage);
    }

    public void Despawned()
    {
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(HideExploreBookMessage), HandleHideExploreBookMessage);
        }
    }

    private bool HandleHideExploreBookMessage(BaseMessage msg)
    {
        HideExploreBookMessage hideExploreBookMessage = msg as HideExploreBookMessage;
        // A hide message disables the book camera and a show message re-enables it; PanelStage
        // sends these when it is enabled and disabled. Returns false for other message types or
        // when the camera is missing.
        if (hideExploreBookMessage != null && GameObjectService.IsComponentNotNull(ExploreBookCamera))
        {
            ExploreBookCamera.enabled = !hideExploreBookMessage.bHide;
            return true;
        }

        return false;
    }

    private void CheckAnimation()
    {
        if (BookAnimator == null)
        {
            return;
        }

        AnimatorStateInfo animInfo = BookAnimator.GetCurrentAnimatorStateInfo(0);

        // Checked every frame. While layer 0 rests in an Idle-tagged state named for the page
        // TargetPage points to, the area UI for that page is shown; for example, open_3_idle with
        // TargetPage 3 shows page 3. Mid-turn states or a mismatched TargetPage show nothing.
        if (animInfo.IsTag("Idle"))
        {
            for (int index = BookPageMin; index <= BookPageMax; index++)
            {
                string animationName = string.Format("open_{0}_idle", index);

                if (animInfo.IsName(animationName)
                    && BookAnimator.GetInteger("TargetPage") == index)
                {
                    SceneHandler.ShowAreaUI(index);
                    break;
                }
            }
        }
    }

    public void SetTargetPage(int page)
    {
        if (BookAnimator)
        {
            BookAnimator.SetInteger("TargetPage", page);
        }
    }

    /// <summary>
    /// Sets the same SkipOpenAni flag on the book and camera animators so they stay in step. The
    /// opening sound plays only when the animation is not skipped.
    /// </summary>
    public void SetSkipOpenAniForInit(bool skip)
    {
        if (BookAnimator)
        {
            BookAnimator.SetBool("SkipOpenAni", skip);
        }

        if (CameraAnimator)
        {
            CameraAnimator.SetBool("SkipOpenAni", skip);
        }
        
        if (!skip)
        {
            SoundEffectManager.Instance.PlayClip("sfx_explore_book", true);
        }
    }

    private void ProcessTouchForDrag()
    {
        // Only single-finger input is handled. Any other touch count ignores the frame, so the
        // loop below runs once.
        if (Input.touches.Length != 1)
        {
            return;
        }

        for (int index = 0; index < Input.touches.Length; index++)
        {
            if (Input.touches[index].phase == TouchPhase.Began)
            {
                if (IsOverUI())
                {
                    return;
                }

                RaycastHit hit;
                if (!CheckBox(new Vector3(Input.touches[index].position.x, Input.touches[index].position.y, 0), out hit))
                {
                    return;
                }

                // Only a press that hits an "Open" collider records a start position.
                if (hit.collider != null && hit.collider.name.Contains("Open"))
                {
                    StartTouchX = Input.touches[index].position.x;
                }
            }
            else if (Input.touches[index].phase == TouchPhase.Moved)
            {
                if (IsOverUI())
                {
                    return;
                }
                
                if (isDragStarted == false)
                {
                    RaycastHit hit;
                    if (!CheckBox(new Vector3(Input.touches[index].position.x, Input.touches[index].position.y, 0), out hit))
                    {
                        return;
                    }

                    if (hit.collider != null && hit.collider.name.Contains("Open"))
                    {
                        // Requires real movement from the recorded start before a drag begins.
                        // OnDragStart may still refuse the drag at the first or last page.
                        if (StartTouchX != Input.touches[index].position.x)
                        {
                            OnDragStart(Input.touches[index].position.x);
                        }
                    }
                }
                else
                {
                    // Once a drag has started, only the horizontal delta matters; the finger no
                    // longer needs to stay over the book.
                    PlayAnimatorOnDragging(GetDelta(Input.touches[index].position.x));
                }
            }
            else if (Input.touches[index].phase == TouchPhase.Ended)
            {
                if (isDragStarted == true)
                {
                    // Cleared before finishing the turn so the next touch starts a fresh drag.
                    isDragStarted = false;

                    PlayAnimatorOnDragEnd(false, GetDelta(Input.touches[index].position.x));
                }
                else
                {
                    if (IsOverUI())
                    {
                        return;
                    }

                    RaycastHit hit;
                    if (!CheckBox(new Vector3(Input.touches[index].position.x, Input.touches[index].position.y, 0), out hit))
                    {
                        return;
                    }

                    // A touch that ends without a drag counts as a tap. A collider whose name
                    // contains "chap" jumps directly to a page.
                    if (hit.collider != null && hit.collider.name.Contains("chap"))
                    {
                        TrySetTargetPageForPageButton(hit.collider.name);
                    }
                }
            }
        }
    }

    private void ProcessMouseClickForDrag()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (IsOverUI())
            {
                return;
            }

            RaycastHit hit;
            if (!CheckBox(Input.mousePosition, out hit))
            {
                return;
            }

            if (hit.collider != null && hit.collider.name.Contains("Open"))
            {
                StartTouchX = Input.mousePosition.x;
            }
        }

        if (Input.GetMouseButton(0) == true)
        {
            if (IsOverUI())
            {
                return;
            }

            if (isDragStarted == false)
            {
                RaycastHit hit;
                if (!CheckBox(Input.mousePosition, out hit))
                {
                    return;
                }

                if (hit.collider != null && hit.collider.name.Contains("Open"))
                {
                    if (Input.mousePosition.x != StartTouchX)
                    {
                        OnDragStart(Input.mousePosition.x);
                    }   
                }
            }
            else
            {
                PlayAnimatorOnDragging(GetDelta(Input.mousePosition.x));
            }
        }

        if (Input.GetMouseButtonUp(0) == true)
        {
            if (isDragStarted == true)
            {
                isDragStarted = false;

                PlayAnimatorOnDragEnd(false, GetDelta(Input.mousePosition.x));
            }
            else
            {
                if (IsOverUI())
                {
                    return;
                }

                RaycastHit hit;
                if (!CheckBox(Input.mousePosition, out hit))
                {
                    return;
                }

                if (hit.collider != null && hit.collider.name.Contains("chap"))
                {
                    TrySetTargetPageForPageButton(hit.collider.name);
                }
            }
        }
    }

    /// <summary>
    /// Refuses input while layer 0 is in a Push-tagged state, the same tag PlayAnimatorOnDragging
    /// requires for scrubbing. Otherwise it casts a ray from the book camera up to 100 units and
    /// reports what it hit.
    /// </summary>
    private bool CheckBox(Vector3 position, out RaycastHit hit)
    {
        hit = new RaycastHit();
        AnimatorStateInfo animInfo = BookAnimator.GetCurrentAnimatorStateInfo(0);
        if (animInfo.IsTag("Push"))
        {
            return false;
        }

        if (ExploreBookCamera == null)
        {
            return false;
        }

        Ray ray = ExploreBookCamera.ScreenPointToRay(position);
        return Physics.Raycast(ray, out hit, 100);
    }

    private void TrySetTargetPageForPageButton(string name)
    {
        // Expects exactly four underscore-separated parts with the page number third; for example,
        // "x_y_4_z" targets page 4. Other shapes are ignored, and int.Parse throws if the third
        // part is not a number.
        string[] nameSplit = name.Split('_');
        if (nameSplit.Length != 4)
        {
            return;
        }

        int prePage = BookAnimator.GetInteger("TargetPage");
        int newPage = int.Parse(nameSplit[2]);
        BookAnimator.SetInteger("TargetPage", newPage);

        // Jumps of more than one page pass both pages to BookBlendingValueUpdater. For example,
        // going from 1 to 4 plays a blend, while going from 2 to 3 does not.
        if (BlendingValueUpdater
            && Mathf.Abs(newPage - prePage) > 1)
        {
            BlendingValueUpdater.Play(prePage, newPage);
        }

        MessagingSystem.Instance.TriggerMessage(new HidePvEAreaMessage());
    }

    private void OnDragStart(float posX)
    {
        // Screen.width / 2 is integer division. Example: with width 1000 and posX 800 this gives
        // 600, so with DragThresholdRatio 0.5 a 300-pixel drag commits the turn.
        MaxDraggingLength = Mathf.Abs(posX - Screen.width / 2) * 2;
        CurrentPage = BookAnimator.GetInteger("TargetPage");

        // A drag from the right half turns forward and one from the left half turns back. At the
        // first or last page the drag is refused and isDragStarted stays false.
        if (posX >= Screen.width / 2)
        {
            if (CurrentPage < BookPageMax)
            {
                isDragStarted = true;
                BookAnimator.SetBool("TryNext", true);
            }
        }
        else
        {
            if (CurrentPage > BookPageMin)
            {
                isDragStarted = true;
                BookAnimator.SetBool("TryPrev", true);
            }
        }
    }

    /// <summary>
    /// The result is positive when the finger moves toward the other half of the screen. Example:
    /// with width 1000, a start at 800 and the finger now at 650 give -150 * -1 = 150.
    /// </summary>
    private float GetDelta(float currentPos)
    {
        float deltaValue = currentPos - StartTouchX;

        float delta = deltaValue;
        int sign;
        if (StartTouchX >= Screen.width / 2)
        {
            sign = -1;
        }
        else
        {
            sign = 1;
        }

        return delta * sign;
    }

    private void PlayAnimatorOnDragging(float delta)
    {
        // Small jitter below this delta leaves the area UI visible.
        if (Mathf.Abs(delta) > IgnoreDragDelta)
        {
            MessagingSystem.Instance.TriggerMessage(new HidePvEAreaMessage());
        }

        if (BookAnimator == null)
        {
            return;
        }

        AnimatorStateInfo animInfo = BookAnimator.GetCurrentAnimatorStateInfo(0);

        // Scrubbing happens only once the animator is in a Push-tagged state; until then the call
        // sends at most the hide message.
        if (!animInfo.IsTag("Push"))
        {
            return;
        }

        if ( ((BookAnimator.GetBool("TryNext") && CurrentPage < BookPageMax)
            || (BookAnimator.GetBool("TryPrev") && CurrentPage > BookPageMin)) )
        {
            // Backward motion is clamped to 0. Example with MaxDraggingLength 600: a delta of 120
            // sets normalized time 0.2, while a delta of 160 commits the turn because it exceeds
            // ForceDragEndDelta, even though 160/600 is below 0.5.
            delta = Mathf.Max(delta, 0);
            float clipPosRatio = delta / MaxDraggingLength;
            float flippedRatio = clipPosRatio;

            if (flippedRatio >= DragThresholdRatio || delta > ForceDragEndDelta)
            {
                // A forced end clears TryNext and TryPrev. Later Moved events then fail the check
                // above, and the call on touch-up cannot advance the page a second time.
                PlayAnimatorOnDragEnd(true, 0);
            }
            else
            {
                AniTimeController.TargetNormalizedTime = flippedRatio;
            }
        }
    }

    private void PlayAnimatorOnDragEnd(bool forceEnd, float delta)
    {
        if (BookAnimator == null)
        {
            return;
        }

        AnimatorStateInfo animInfo = BookAnimator.GetCurrentAnimatorStateInfo(0);

        BookAnimator.speed = 1f;

        // Commits in three cases: the animation is past the threshold in a Push state, the final
        // delta exceeds ForceDragEndDelta, or the call comes from a forced end. Otherwise the
        // flags are cleared without changing TargetPage.
        if (((animInfo.normalizedTime >= DragThresholdRatio) && animInfo.IsTag("Push"))
            || (delta > ForceDragEndDelta)
            || forceEnd)
        {
            MessagingSystem.Instance.TriggerMessage(new HidePvEAreaMessage());

            // Prevents advancing twice for one drag and clamps the new page to the allowed range.
            if (CurrentPage == BookAnimator.GetInteger("TargetPage"))
            {
                if (BookAnimator.GetBool("TryNext"))
                {
                    BookAnimator.SetInteger("TargetPage", Mathf.Min(CurrentPage + 1, BookPageMax));
                }
                else if (BookAnimator.GetBool("TryPrev"))
                {
                    BookAnimator.SetInteger("TargetPage", Mathf.Max(CurrentPage - 1, BookPageMin));
                }
            }
        }
        
        BookAnimator.SetBool("TryNext", false);
        BookAnimator.SetBool("TryPrev", false);

        if (AniTimeController)
        {
            AniTimeController.DragEnd();
        }
    }

    /// <summary>
    /// The child lookups run on every call and replace any serialized references. The two helper
    /// components are added and wired only when none is assigned, so repeated calls do not stack
    /// duplicates.
    /// </summary>
    public void InitSerializedFields()
    {
        BookAnimator = transform.FindChild("Explore_Book").GetComponent<Animator>();
        CameraAnimator = transform.FindChild("Book_Camera").GetComponent<Animator>();

        if (AniTimeController == null)
        {
            AniTimeController = gameObject.AddComponent<AnimationTimeController>();
            AniTimeController.Anim = BookAnimator;
            AniTimeController.PlaySound = true;
            AniTimeController.SoundFileName = "sfx_click_explore_page";
            AniTimeController.SoundPlayThreshold = 0.55f;
            AniTimeController.IsSoundPlayed = false;
        }

        ExploreBookCamera = transform.FindChild("Book_Camera").GetComponent<Camera>();

        if (BlendingValueUpdater == null)
        {
            BlendingValueUpdater = gameObject.AddComponent<BookBlendingValueUpdater>();
            BlendingValueUpdater.BookControl = this;
            BlendingValueUpdater.BookAnimator = BookAnimator;
        }
    }

    private bool IsOverUI()
    {
        // Any panel on top of the scene counts as covering the book, wherever the touch actually
        // is.
        return SceneManager.Instance.TopPanel != null;
    }
}
