using UnityEngine;
/// <summary>
/// 히어로 경험치 게이지 관련 이펙트 제어를 합니다.
/// </summary>
public class HeroLevelLabelUpdater : MonoBehaviour
{
    /// <summary>
    /// 히어로 인덱스 
    /// </summary>
    private int HeroIndex;
    
    /// <summary>
    /// 초기 히어로 레벨 
    /// </summary>
    private int PrevLevel;

    /// <summary>
    /// 히어로 레벨 라벨 리스트 
    /// </summary>      
    [SerializeField] UILabel[] HeroLevelLabelList;
    
    /// <summary>
    /// 히어로 경험치 게이지 바
    /// </summary>
    [SerializeField] UIProgressBar HeroExpProgressbar;
    
    /// <summary>
    /// NGUI Panel 에서 Depth 적용을 위한 부모.
    /// </summary>
    [SerializeField] UIPanel ParentPanelForRenderQueueMod;
        
    [SerializeField] private string GaugePrefabPath;

	void Start ()
    {
	    
	}

    /// <summary>
    /// 히어로 인덱스 값으로 값 설정 
    /// </summary>
    /// <param name="heroIndex">히어로 인덱스 </param>
	public void Init(int heroIndex)
    {
        // Without an explicit start level, the hero's current level is used.
        int prevLevel = GamePlayer.Instance.HeroesComponent.GetHeroLevel(heroIndex);
        Init(heroIndex, prevLevel);
    }

    /// <summary>
    /// 히어로 레벨등 한번에 초기화 
    /// </summary>
    public void Init(int heroIndex, int prevLevel)
    {
        HeroIndex = heroIndex;
        PrevLevel = prevLevel;
        SetHeroLevelLabels(PrevLevel);
    }

    /// <summary>
    /// 이펙트 활성화
    /// </summary>
    public void ActivateEffect()
    {
        if (!string.IsNullOrEmpty(GaugePrefabPath))
        {
            // An empty path, or a load that is not a GameObject, skips the effect silently.
            GameObject GaugePrefab = ResourceWrapper.Load(GaugePrefabPath) as GameObject;
            if (GaugePrefab != null)
            {
                GameObject goLevelUpEffect = GameObject.Instantiate(GaugePrefab) as GameObject;
                // The effect must be a child of the bar, because its updater sets localPosition
                // from the bar's size.
                goLevelUpEffect.transform.parent = HeroExpProgressbar.gameObject.transform;
                // The prefab must carry a LevelUpEffectPositionUpdater, and the bar given here is
                // the one it tracks.
                goLevelUpEffect.GetComponent<LevelUpEffectPositionUpdater>().ExpProgressBar = HeroExpProgressbar;
            }
        }
    }

    /// <summary>
    /// 최대 레벨 확인 
    /// </summary>
    /// <returns>레벨 표시 문자열</returns>
    private string GetHeroLevelText(int level)
    {
        // At max level the fixed text replaces the number, whatever level is passed.
        if (GamePlayer.Instance.HeroesComponent.IsHeroMaxLevel(HeroIndex))
            return GameData.UITextRepository.Instance.GetText(10302);
        return GameData.UITextRepository.Instance.GetText(10301, new string[]{level.ToString()});
    }

    /// <summary>
    /// 히어로 레벨 라벨 설정
    /// </summary>
    private void SetHeroLevelLabels(int level)
    {
        if (HeroLevelLabelList == null) return;

        string levelText = GetHeroLevelText(level);

        for (int i = 0; i < HeroLevelLabelList.Length; i++)
        {
            // Empty slots in the label list are allowed.
            if (HeroLevelLabelList[i] == null) continue;
            HeroLevelLabelList[i].text = levelText;
        }
    }

    #region 게이지 채우기 이벤트 함수
    /// <summary>
    /// 히어로 레벨 업 이벤트 
    /// </summary>
    public void OnHeroExpLoopUp()
    {
        if (HeroExpProgressbar == null)
            return;

        // Each gauge loop counts as one level; the labels follow PrevLevel, not the hero's stored
        // level.
        PrevLevel++;
        SetHeroLevelLabels(PrevLevel);       
    }

    /// <summary>
    /// 히어로 경험치 게이지 끝날때 이벤트 Callback
    /// </summary>
    public void OnHeroExpLoopEnd()
    {
        if(HeroExpProgressbar == null)
        {
            return;
        }
    }
    #endregion
}
