/*
 * Flip-book animation that steps through a sprite array, showing only the current sprite by
 * setting its alpha to 1 and every other sprite to 0. Timing runs on unscaled real time unless
 * ignoreTimeScale is off.
 */
using UnityEngine;

/// <summary>
/// 스프라이트 애니메이션
/// </summary>
public class FMSpriteAnimation : MonoBehaviour
{
    public int frameRate = 30;
    public bool ignoreTimeScale = true;

    public string atlasName;
    public float updateInterval;
    public UISprite[] sprites ;

    int mIndex = 0;
    float mUpdate = 0f;

    void Start()
    {
        // An empty atlas name falls back to a default.
        if (string.IsNullOrEmpty(atlasName))
        {
            atlasName = "NewGameUI";
        }
        if (frameRate > 0)
            mUpdate = (ignoreTimeScale ? RealTime.time : Time.time) + 1f / frameRate;
    }

    void Update()
    {
        if (frameRate != 0 && sprites != null && sprites.Length > 0)
        {
            float time = ignoreTimeScale ? RealTime.time : Time.time;

            // mUpdate points one frame period ahead, so each step waits 1/|frameRate| plus
            // updateInterval. With 30 fps and an interval of 0, that is about 0.033 s.
            if (time - mUpdate > updateInterval)
            {
                mUpdate = time;
                // RepeatIndex wraps the index. A negative frameRate plays backwards.
                mIndex = NGUIMath.RepeatIndex(frameRate > 0 ? mIndex + 1 : mIndex - 1, sprites.Length);
                mUpdate = time + Mathf.Abs(1f / frameRate);
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i].alpha = (mIndex == i) ? 1f : 0f;
                }
            }
        }
    }   
} 
