/*
 * Moves a level-up effect each frame so it follows the filled edge of an experience bar, offset by
 * OffsetX/OffsetY. It also makes sure a RenderQueueModifier draws the effect relative to the bar's
 * foreground widget.
 */
using UnityEngine;

public class LevelUpEffectPositionUpdater : MonoBehaviour
{
    /// <summary>
    /// Can be assigned in the Inspector. Otherwise Awake takes one from the children or adds a new
    /// one.
    /// </summary>
    [SerializeField] RenderQueueModifier RQmod;
    /// <summary>
    /// Added after the edge position is computed, so by default the effect sits 25 units behind the
    /// fill edge on X.
    /// </summary>
    public float OffsetX = -25f;
    public float OffsetY = 0f;
    /// <summary>
    /// 업데이트 프로그레스바
    /// </summary>
    public UIProgressBar ExpProgressBar;

    // Use this for initialization
    void Awake()
    {
        if( RQmod == null )
        {
            // An existing modifier in the children is kept as configured, and its target is not
            // set here.
            RQmod = gameObject.GetComponentInChildren<RenderQueueModifier>();
            if( RQmod == null )
            {
                RQmod = gameObject.AddComponent<RenderQueueModifier>();
                RQmod.m_type = RenderQueueModifier.RenderType.FRONT;
                // This Awake runs during Instantiate, before the level-up effect creator assigns
                // ExpProgressBar, so the target usually stays null here. It gets filled in later
                // from UpdateLevelUpEffectPosition.
                SetRQModTarget();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            UpdateLevelUpEffectPosition();
        }
    }

    /// <summary>
    /// RQmod.m_target에 값을 넣어주자
    /// </summary>
    void SetRQModTarget()
    {
        // The target is assigned only once and never overwritten after that.
        if (RQmod == null || RQmod.m_target != null)
        {
            return;
        }

        RQmod.m_target = ExpProgressBar != null ? ExpProgressBar.foregroundWidget : null;
    }

    public void UpdateLevelUpEffectPosition()
    {
        if (ExpProgressBar == null || ExpProgressBar.foregroundWidget == null)
        {
            return;
        }

        SetRQModTarget();

        // Example: LeftToRight, foreground width 200, mLerpValue 0.5. That gives -100 + 100 +
        // (-25) = -25 on X.
        transform.localPosition = GetBarStartPosition() + GetEffectPosition() + new Vector3( OffsetX, OffsetY );
    }
    /// <summary>
    /// 프로그레스바의 시작좌표를 리턴해준다.
    /// </summary>
    private Vector3 GetBarStartPosition()
    {
        // Returns the edge where filling starts, half the foreground size away from the centre,
        // for each of the four fill directions. Any other direction gives zero.
        switch( ExpProgressBar.fillDirection )
        {
            case UIProgressBar.FillDirection.LeftToRight:
                return -new Vector3(ExpProgressBar.foregroundWidget.width / 2, 0, 0);
            case UIProgressBar.FillDirection.RightToLeft:
                return new Vector3(ExpProgressBar.foregroundWidget.width / 2, 0, 0);
            case UIProgressBar.FillDirection.BottomToTop:
                return -new Vector3(0, ExpProgressBar.foregroundWidget.height / 2, 0);
            case UIProgressBar.FillDirection.TopToBottom:
                return new Vector3(0, ExpProgressBar.foregroundWidget.height / 2, 0);
            default:
                return Vector3.zero;
        }
    }
    /// <summary>
    /// LevelUp Effect의 위치를 계산한다
    /// BarStartPosition에서 진행방향 및 게이지 채움정도에 따른 위치
    /// </summary>
    private Vector3 GetEffectPosition()
    {
        switch( ExpProgressBar.fillDirection )
        {
            case UIProgressBar.FillDirection.LeftToRight:
                // mLerpValue is the fill fraction. Multiplying it by the widget size gives the
                // distance travelled from the start edge, in the fill direction.
                return new Vector3( ((float) ExpProgressBar.mLerpValue * ExpProgressBar.foregroundWidget.width), 0, 0);
            case UIProgressBar.FillDirection.RightToLeft:
                return new Vector3(-((float)ExpProgressBar.mLerpValue * ExpProgressBar.foregroundWidget.width), 0, 0);
            case UIProgressBar.FillDirection.BottomToTop:
                return new Vector3(0, ((float)ExpProgressBar.mLerpValue * ExpProgressBar.foregroundWidget.height), 0);
            case UIProgressBar.FillDirection.TopToBottom:
                return new Vector3(0, -((float)ExpProgressBar.mLerpValue * ExpProgressBar.foregroundWidget.height), 0);
            default:
                return Vector3.zero;
        }
    }
    public void OnLevelupGaugeEnd()
    {
        // Hides the effect once the gauge finishes.
        gameObject.SetActive(false);
    }
}
