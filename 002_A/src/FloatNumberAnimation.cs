using UnityEngine;
/// <summary>
/// Number값 애니메이션
/// </summary>
public class FloatNumberAnimation : MonoBehaviour {

    /// <summary>
    /// 애니메이션중인지 판별 여부
    /// </summary>
    bool bAnimation;

    /// <summary>
    /// 애니메이션 시작한 시간
    /// </summary>
    float startTime;

    /// <summary>
    /// 애니메이션 시작 딜레이
    /// </summary>
    public float startDelay;

    public bool isPercentage = false;
   
    /// <summary>
    /// 시작 숫자
    /// </summary>
    private float startValue=0f;
    /// <summary>
    /// 끝 숫자
    /// </summary>
    private float endValue=0f;

    /// <summary>
    /// 걍....그냥 float변수.. 제발..
    /// </summary>
    private float _value=0f;

    /// <summary>
    /// 지속시간
    /// </summary>
    public float duration = 1.5f;
    
    /// <summary>
    /// Value를 형식에 맞게 표현.
    /// </summary>
    public float Value
    {
        get { return _value; }
        set 
        {
            _value = value;
            
            if (targetLabel)
            {
                // P0 shows a fraction as a whole percent, e.g. 0.456 shows as 46 percent.
                targetLabel.text = _value.ToString(isPercentage ? "P0" : string.Empty );
            }
        }
    }

    [SerializeField]
    private UILabel targetLabel;

    void Start()
    {
        if (targetLabel == null)
        {
            targetLabel = GetComponent<UILabel>();
        }        
    }

    /// <summary>
    /// Float Number 애니매이션 스타트
    /// </summary>
    public void StartNumberAnimation(float _startValue, float _endValue, float _startDelay, bool _isPercentage)
    {
        bAnimation = true;
        isPercentage = _isPercentage;      
        startValue = _startValue;
        endValue = _endValue;

        // Equal values skip the delay and show the end value at once.
        if (startValue != endValue)
        {
            startDelay = _startDelay;
            startTime = Time.time;          
        }
        else
        {
            startDelay = 0f;
            Value = endValue;
        }
    }

    /// <summary>
    /// Float Number 애니매이션 스타트
    /// </summary>
    public void StartNumberAnimation(float _endValue, float _startDelay, bool _isPercentage)
    {
        // Starts from the previous end value, so calls chain on from where the last run stopped.
        StartNumberAnimation(endValue, _endValue, _startDelay, _isPercentage);
    }

    void Update()
    {
        if (bAnimation)
        {
            float bTime = Time.time - startTime;      
            float offsetTime = bTime - startDelay;
            
            // During the delay the label keeps its earlier value.
            if(bTime < startDelay)
            {
                return;
            } 
            
            if (offsetTime <= duration)
            {
                // Ease-out on scaled Time.time: sin goes from 0 to 1 over duration, e.g. halfway
                // gives about 0.71 of the distance.
                Value = (Mathf.Sin(offsetTime * Mathf.PI / (duration * 2f)) * (endValue - startValue)) + startValue;
            }
            else
            {
                // Past the duration the exact end value is set.
                bAnimation = false;
                Value = endValue;                
            }
        }
    } 
}
