using UnityEngine;

/// <summary>
/// Number 애니매이션 클래스
/// </summary>
public class NumberAnimation : MonoBehaviour
{
    /// <summary>
    /// 애니매이션중인지
    /// </summary>
    public bool bAnimate = false;

    /// <summary>
    /// 시간
    /// </summary>
    float startTime;

    /// <summary>
    /// 초기값
    /// </summary>
    public int startValue = 0;

    /// <summary>
    /// 최종값
    /// </summary>
    public int endValue = 0;

    /// <summary>
    /// 값 출력용 라벨
    /// </summary>
    public UILabel outputLabel;

    /// <summary>
    /// 시간
    /// </summary>
    public float duration = 1.5f;

    /// <summary>
    /// 포맷
    /// </summary>
    public string FormatString = "{0}";

    /// <summary>
    /// 값
    /// </summary>
    public int Value { get; set; }

    /// <summary>
    /// 넘버 애니매이션 시작
    /// </summary>
    /// <param name="_startValue">시작값</param>
    /// <param name="_endValue">끝값</param>
    public void StartAnimation(int _startValue, int _endValue)
    {
        startValue = _startValue;
        endValue = _endValue;
        StartAnimation();
    }

    public void StartAnimation()
    {        
        bAnimate = true;
        // Restarts from startValue even if a run is still going.
        startTime = Time.time;
    }

    void Update()
    {
        if (bAnimate)
        {
            int prevValue = Value;
            if (Time.time - startTime <= duration)
            {
                float bTime = Time.time - startTime;
                // Sine ease-out cut down to an int, e.g. 0 to 100 over 1.5 s reads about 70 at
                // 0.75 s.
                Value = (int)(Mathf.Sin(bTime * Mathf.PI / (duration * 2f)) * (endValue - startValue)) + startValue;
            }
            else
            {
                bAnimate = false;
                Value = endValue;
            }

            // The label is rewritten only when the integer changes.
            if (outputLabel != null && prevValue != Value)
            {
                // FormatString needs a {0} placeholder for Value.
                outputLabel.text = string.Format(FormatString, Value);
            }
        }
    }
}
