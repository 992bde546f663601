/*
 * Cycles through a widget array by activating only the current widget's GameObject and
 * deactivating the rest. Its timing rules are the same as the sprite flip-book's.
 */
using UnityEngine;

/// <summary>
/// 텍스처 다른추가
/// </summary>
public class FMWidgetAnimation : MonoBehaviour
{  

    public int frameRate = 30;
    /// <summary>
    /// 전역 타임스케일 무시
    /// </summary>
    public bool ignoreTimeScale = true;
   
    public float updateInterval;   
    public UIWidget[] widgets;
   
    int mIndex = 0;  
    float mUpdate = 0f;  

    void Start()
    {     
        if (frameRate > 0)
            mUpdate = (ignoreTimeScale ? RealTime.time : Time.time) + 1f / frameRate;
    }	 

    void Update()
    { 
        if (frameRate != 0 && widgets != null && widgets.Length > 0)
        {
            float time = ignoreTimeScale ? RealTime.time : Time.time;

            // A step happens once time passes mUpdate by more than updateInterval. At frameRate 10
            // with a 0.5 interval, steps come about 0.6 s apart.
            if (time - mUpdate > updateInterval)
            {
                mUpdate = time;
                mIndex = NGUIMath.RepeatIndex(frameRate > 0 ? mIndex + 1 : mIndex - 1, widgets.Length); 
                mUpdate = time + Mathf.Abs(1f / frameRate);
                for (int i = 0; i < widgets.Length; i++)
                {
                    // The widgets are toggled with SetActive rather than alpha, so inactive ones
                    // also stop running their own scripts.
                    widgets[i].gameObject.SetActive( (mIndex == i));
                }
            }
        }
    }   
} 
