/*
 * Reactivates a level-up flash and plays its sound. At the end of the frame it turns the object
 * off and on again, which fires OnDisable/OnEnable so its components restart from the beginning.
 */
using UnityEngine;
using System.Collections;


public class LevelUpFlashEffectHandler : MonoBehaviour {
    private string SoundName = "sfx_ui_hero_levelup";

    /// <summary>
    /// 다시 게임오브젝트를 공장초기화한다.
    /// Off&On
    /// </summary>
    public void OnLevelLoopUp()
    {
        this.gameObject.SetActive(true);

        // 사운드 추가
        SoundEffectManager.Instance.PlayClip(SoundName, true);

        StartCoroutine(OffAndOn());
        
    }

    IEnumerator OffAndOn()
    {
        // Waiting until the end of the frame lets the activation from OnLevelLoopUp take effect
        // before the toggle.
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        yield return true;
    }
}
