using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 닷지에서 화살표 눌렀을 때 나오는 영웅 통계 자세한 정보
/// </summary>
public class DetailedHeroStatisticsUI : PanelBase
{
    [SerializeField]
    HeroThumbLarge heroThumb;
    [SerializeField]
    UILabel[] RecentSet;
    [SerializeField]
    UILabel[] RecentSetJoined;
    [SerializeField]
    StatHeroDetailItemUI CurrentSeason;
    [SerializeField]
    StatHeroDetailItemUI AverageSeason;

    /// <summary>
    /// 이전 장면 UI 에서 불러오기 성공했을 때 들어옴
    /// 
    /// prefab 화한 UI panel 하나를 생성하기 떄문에... 어느정도 추상화되어 있음,
    /// 새로 만들 필요 없이 배치하기만 하면 됨
    /// </summary>
    public void Init(NetworkHandlerStatHeroDetail.Data data)
    {
        foreach (var hero in data.Hero)
        {
            // AlwaysHero에는 Hero Client CSV 리스트가 어떤 순서로도 들어갈 수 있다..
            int index = GamePlayer.Instance.HeroesComponent.FindIdxFromId(hero.Key);

            // 영웅 이미지
            heroThumb.Init(hero.Key, 0, 0);

            var heroClientCsv = HeroClientCSVRepository.Instance.Find(hero.Key);

            // UI 5칸을 모두 비워주며 초기화 이후 index가 유효하다면 유효한 값 집어넣어준다.
            for (int i = RecentSet.Length - 1; i >= 0; i--)
            {
                // index out of bounds를 방지
                var hist_index = hero.Value.LatestMatch.Count - RecentSet.Length + i;

                // 값이 없을 때 실행된다.
                if (hist_index < 0 || hist_index > hero.Value.LatestMatch.Count)
                {
                    RecentSet[i].text = string.Empty;
                    RecentSetJoined[i].text = string.Empty;
                }
                // 값이 있을 때 실행된다.
                else
                {
                    var matchInfo = hero.Value.LatestMatch[hist_index];

                    if (matchInfo != null)
                    {
                        RecentSet[i].text = string.Format(GameData.UITextRepository.Instance.GetText(30019), GetMatchTimeString(matchInfo.match, matchInfo.set));
                        // A negative join shows "-"; 1 and any other value pick the two texts.
                        RecentSetJoined[i].text = matchInfo.join < 0 ? "-" : GameData.UITextRepository.Instance.GetText(matchInfo.join == 1 ? 30051 : 30052);
                    }
                }
            }

            CurrentSeason.Init(hero.Value.ThisSeason);
            AverageSeason.Init(hero.Value.LastSeason);

            // Only the first hero in the data is shown.
            break; // 어차피 1회 반복이므로.
        }

        // panel 보여주기
        Show();
    }

    /// <summary>
    /// 이번 주의 n일의 m번째 경기, 해당 지표 하나의 시각적 출력만 다루는 것이므로 해당 Day의 경기일정이 없거나 그런 버그 상황은 고려하지 않는다.
    /// </summary>
    string GetMatchTimeString(int match, int set)
    {
        // Match is encoded as day*1000 + hour*100; e.g. 3200 gives day 3, hour 2.
        int day = match / 1000;
        int hour = (match % 1000) / 100;
        var h = GamePlayer.Instance.LeagueComponent.GetSchedule(day, hour);
        // Assumes the schedule exists and set is a valid index into Set.
        var dateTime = h.GetLeagueSet(set).LocalTime;

        return string.Format("{0}/{1} {2}", dateTime.Month, dateTime.Day, dateTime.ToString("HH:mm"));
    }
}
