using System;
using UnityEngine;

/// <summary>
/// 타자치는 이펙트 처리
/// </summary>
public class TypeWriterEffect : MonoBehaviour
{
    /// <summary>
    /// 원본 텍스트
    /// </summary>
    public string OriginalText;

    /// <summary>
    /// 출력 라벨
    /// </summary>
    private UILabel label;

    /// <summary>
    /// 출력중인 텍스트
    /// </summary>
    private string currentText;

    /// <summary>
    /// 원본 문자열의 문자열 리스트
    /// </summary>
    private char[] segments;

    /// <summary>
    /// 시작했는지 여부
    /// </summary>
    private bool bStarted;

    /// <summary>
    /// 완료했는지 여부
    /// </summary>
    private bool bCompleted;

    /// <summary>
    /// 현재 인덱스
    /// </summary>
    private int index;

    /// <summary>
    /// 글씨 간격 시간
    /// </summary>
    [SerializeField]
    private float IntervalTime = 0.1f;

    /// <summary>
    /// 라인간 시간
    /// </summary>
    [SerializeField]
    private float LineIntervalTime = 0.2f;

    /// <summary>
    /// 이전 시간
    /// </summary>
    private float prevTime;

    /// <summary>
    /// 라인 카운트
    /// </summary>
    private int lineCount = 0;

    /// <summary>
    /// 완료시 실행할 델리게이트
    /// </summary>
    public OnComplete onComplete;

    /// <summary>
    /// 완료시 콜백
    /// </summary>
    public delegate void OnComplete();

    void Start()
    {  
    }

    void Update()
    {
        if (bCompleted) return;

        if (!bStarted) return;        
        if (label == null) return;
        
        if (string.IsNullOrEmpty(OriginalText))
            return;

        // prevTime marks when the next character is due. It moves forward per character, so a slow
        // frame adds several characters at once.
        float bTime = Time.time - prevTime;

        //시작시간 이전이면 리턴
        if (bTime < 0f) return;
        
        //IntervalTime - 글자한개에 실행되는 시간
        int addStr = (int)(bTime / IntervalTime);
        for (int i = 0; i < addStr; ++i)
        {
            #region 2012 - 11 - 01
            // Bracketed runs such as NGUI colour tags are copied whole in one step, so a tag never
            // shows half written.
            if (segments[index] == '[')
            {
                while (segments[index] != ']')
                {
                    currentText += segments[index++];
                }

                currentText += segments[index++];
                if (index >= segments.Length)
                {
                    SetComplete();
                    break;
                }
            }
            else if (segments[index] == '\n')
            {
                // A newline delays the next character by LineIntervalTime instead of IntervalTime.
                prevTime += LineIntervalTime;
                currentText += segments[index++];

                //한줄개행 인식문제로 인해 등록.
                int lineCnt = currentText.Split('\n').Length;
                label.text = currentText;
                // Pads with newlines up to the full line count so the label keeps its final height
                // while typing, e.g. 3 lines with 1 shown adds 2.
                for (int j = 0; j < (lineCount - lineCnt); ++j)
                {
                    label.text += "\n";
                }

                if (index >= segments.Length)
                {
                    SetComplete();
                    break;
                }

                continue;
            }

            
            
            #endregion

            currentText += segments[index++];

            //한줄개행 인식문제로 인해 등록.
            int lineCount1 = currentText.Split('\n').Length;
            label.text = currentText;
            for (int j = 0; j < (lineCount - lineCount1); ++j)
            {
                label.text += "\n";
            }

            //시간설정.(+=) 현재 += Interval
            prevTime += IntervalTime;

            //끝에 도달 했으면 종료처리
            if (OriginalText.Equals(currentText))
            {
                SetComplete();
                break;
            }
        }
    }        

    /// <summary>
    /// 애니매이션 시작.
    /// </summary>
    public void StartAnimation()
    {       
        // Needs a UILabel on this object; without one, Update does nothing.
        label = GetComponent<UILabel>() as UILabel;
        currentText = string.Empty;
        bCompleted = false;
        
        index = 0;
        prevTime = Time.time;

        segments = OriginalText.ToCharArray();

        //한줄개행 인식문제로 인해 등록.
        lineCount = OriginalText.Split('\n').Length;

        bStarted = true;
    }

    /// <summary>
    /// 애니매이션 끝여부
    /// </summary>
    /// <returns>true=끝, false=안끝</returns>
    public bool IsCompleted()
    {
        return bCompleted;        
    }

    /// <summary>
    /// 애니매이션 시작했는지
    /// </summary>
    public bool IsStarted()
    {
        return bStarted;
    }

    /// <summary> 
    /// 완료됐을때 Reset
    /// </summary>
    public void SetComplete()
    {
        // Shows the full text at once, so an early call skips the rest of the typing.
        label.text = OriginalText;
        bCompleted = true;
        if (onComplete != null)
            onComplete();
    }             
}
