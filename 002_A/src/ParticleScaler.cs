/*
 * Scales particle start sizes by the screen's aspect ratio relative to 1280x720, once on Start.
 */
using UnityEngine;

/// <summary>
/// 사이즈에 따른 파티클 크기 조절 처리
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    /// <summary>
    /// 해당하는 이펙트 객체들
    /// </summary>
    [SerializeField]
    ParticleSystem[] array;

    void Start()
    {
        // At 1920x1080 the ratio is 1. At 2048x1536 it is 720*2048/(1280*1536) = 0.75.
        float sizeRatio = (float)(720 * Screen.width) / (float)(1280 * Screen.height);

        // An empty Inspector array falls back to every ParticleSystem in this object's children,
        // including itself.
        if (array.Length > 0)
        {
            foreach (ParticleSystem item in array)
            {
                if (item != null)
                    item.startSize *= sizeRatio;
            }
        }
        else
        {
            ParticleSystem[] particledArray = GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem item in particledArray)
            {
                item.startSize *= sizeRatio;
            }
        }
    }
}
