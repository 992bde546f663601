using UnityEngine;
using DG.Tweening;

/// <summary>
/// 통계 정보 표시 scene GUI.
/// </summary>
public class SceneLeagueStatisticsUI : MonoBehaviour
{
    [SerializeField]
    LeagueStatisticsUI Panel_LeagueStatistics;

    [SerializeField]
    HeroStatisticsUI Panel_HeroStatistics;

    [SerializeField]
    GameObject Panel_TeamStatistics;

    [SerializeField]
    GameObject Panel_SeasonStatistics;

    /// <summary>
    /// GUI 초기화
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// 리그 통계 정보로 전환.
    /// </summary>
    public void OnTabLeagueStatistics()
    {
        // Each tab follows its own toggle state, so a toggle group turns one panel on and the
        // previous one off.
        Panel_LeagueStatistics.gameObject.SetActive(UIToggle.current.value);
    }

    /// <summary>
    /// 영웅 통계 정보로 전환.
    /// </summary>
    public void OnTabHeroStatistics()
    {
        Panel_HeroStatistics.gameObject.SetActive(UIToggle.current.value);
    }

    /// <summary>
    /// 동맹 통계 정보로 전환
    /// </summary>
    public void OnTabTeamStatistics()
    {
        Panel_TeamStatistics.SetActive(UIToggle.current.value);
    }

    /// <summary>
    /// 시즌 통계 정보로 전환
    /// </summary>
    public void OnTabSeasonStatistics()
    {
        Panel_SeasonStatistics.SetActive(UIToggle.current.value);
    }
}
