using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Record panel listing one row per owned hero, paged over three stat groups; each page keeps its
/// own sort category, and rows are reused across refreshes.
/// </summary>
public class HeroStatisticsUI : MonoBehaviour
{
	// Left Right 인디케이터 숨김 처리용. 숨김으로써 터치를 blocking하지 않음.
	[SerializeField] private GameObject LeftScrollIndicator;
	[SerializeField] private GameObject RightScrollIndicator;

	[SerializeField] private GameObject[] PageHeader;

	[SerializeField] private UIGrid Grid;
	[SerializeField] private UIScrollView ScrollView;

	[SerializeField] private DetailedHeroStatisticsUI DetailPopup;

	// 그리드에 차일드로 배치할 개별 유닛 프리팹
	[SerializeField] private GameObject HeroStatisticsUnitPrefab;

	private DateTime LastUpdateTime;

    private bool needUpdate = false;
	/// <summary>
	/// One sort category per page, indexed by currentPage - 1; Awake fills the three defaults.
	/// </summary>
	private GamePlayerHistory.HeroStatCategory[] sortCategory = new GamePlayerHistory.HeroStatCategory[3];
	private List<HeroStatisticsUnitUI> HeroList = new List<HeroStatisticsUnitUI>();

	// 내림차순, 오름차순 선택.
	// true이면 내림차순으로 위 뷰에
	private bool bSortLargeFirst = true;
	/// <summary>
	/// One-based page number, kept between 1 and maxPage.
	/// </summary>
	private int currentPage = 1;
	private const int maxPage = 3;

	void OnDestroy()
	{
		// Skips detaching when the messaging singleton is already gone, as happens during
		// shutdown.
		if (!SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			return;
		}

		MessagingSystem.Instance.DetachListener(typeof(StatHeroMessage), HandleStatHeroMessage);
		MessagingSystem.Instance.DetachListener(typeof(StatHeroDetailMessage), HandleStatHeroDetailMessage);
	}

	void Awake()
	{
		// Rows reach this panel through a static handler, so only one instance should be live at a
		// time.
		HeroStatisticsUnitUI.heroStatisticsHandler = this;

		sortCategory[0] = GamePlayerHistory.HeroStatCategory.Join;
		sortCategory[1] = GamePlayerHistory.HeroStatCategory.Attack;
		sortCategory[2] = GamePlayerHistory.HeroStatCategory.Defence;

		MessagingSystem.Instance.AttachListener(typeof(StatHeroMessage), HandleStatHeroMessage);
		MessagingSystem.Instance.AttachListener(typeof(StatHeroDetailMessage), HandleStatHeroDetailMessage);
	}

	void OnEnable()
	{
		DetailPopup.gameObject.SetActive(false);

		// Requests fresh data only when the interval has passed since the last request; otherwise
		// the rows keep what they showed before.
		if (LastUpdateTime.AddSeconds(GlobalConstants.dwLeagueUpdateInterval) < GamePlayer.Instance.serverTime)
		{
			SendManager.SendStatHero();
			SceneManager.Instance.ShowNetLoading();
			LastUpdateTime = GamePlayer.Instance.serverTime;
			needUpdate = true;
		}
	}

	// GlobalEvent 처리 //
	// ---------------- //
	private bool HandleStatHeroMessage(BaseMessage msg)
	{
		StatHeroMessage _msg = msg as StatHeroMessage;
		if (_msg != null)
		{
			RefreshUI();
			needUpdate = false;
			return true;
		}

		return false;
	}

	private bool HandleStatHeroDetailMessage(BaseMessage msg)
	{
		StatHeroDetailMessage _msg = msg as StatHeroDetailMessage;
		if (_msg != null)
		{
			DetailPopup.Init(_msg.mData);
			return true;
		}

		return false;
	}

	// Method //
	// -------//
	private void RefreshUI()
	{
		for (int i = 0; i < maxPage; ++i)
		{
			// PageHeader must hold at least maxPage entries.
			PageHeader[i].SetActive(currentPage == i+1);
		}

		if (LeftScrollIndicator)
		{
			LeftScrollIndicator.SetActive(currentPage > 1);
		}

		if (RightScrollIndicator)
		{
			RightScrollIndicator.SetActive(currentPage < maxPage);
		}

		// HeroList가 보유한 최소 유닛 개수 미만일 시
		if (HeroList.Count < GamePlayer.Instance.HeroesComponent.GetHeroCount())
		{
			// HeroList가 보유한 개수와 HeroesComponent가 보유한 영웅 개수의 차이만큼
			int diff = GamePlayer.Instance.HeroesComponent.GetHeroCount() - HeroList.Count;
			// Rows only ever grow; extras from a larger hero count stay hidden and are never
			// destroyed.
			for (int i = 0; i < diff; ++i)
			{
				// 프리팹을 그리드에 차일드 삼아 인스턴스 생성한 후
				GameObject unitInst = NGUITools.AddChild(Grid.gameObject, HeroStatisticsUnitPrefab);
				// 그 프리팹에서의 HeroStatisticsUnitUI 컴포넌트를 List에 넣은 다음
				HeroStatisticsUnitUI un = unitInst.GetComponent<HeroStatisticsUnitUI>();
				HeroList.Add(un);
				// 생성 시 잠깐 보였다가 사라지는 유저가 있을 것이므로 숨김 처리.
				unitInst.SetActive(false);
			}
		}

		List<KeyValuePair<int, int>> temp = new List<KeyValuePair<int, int>>();
        List<int> placedHero = new List<int>();

		// 먼저 가져온 데이터로 순서를 온전히 배치해준다.
		var heroes = GamePlayer.Instance.HistoryComponent.statHeroData.Hero;
		foreach (KeyValuePair<int, GamePlayerHistory.HeroHistoryInfo> pair in heroes)
		{
			// 현재 페이지에 맞춰서 정보를 가져옴.
			// 이 부분이 형편없이 하드코딩 되어 있음. 애초에 3개로 된 enum을 어떻게 처리해야하나 문제였어서.
			int reserveValue = -1;
			// Survival rate has no stored value, so it is derived as a whole percent. Example: 7
			// survivals over 20 joins gives 35.
			if (sortCategory[currentPage-1] != GamePlayerHistory.HeroStatCategory.SurvivalRate)
			{
				reserveValue = pair.Value.GetStat(sortCategory[currentPage-1]);
			}
			else
			{
				// 이 계산식은 HeroStatisticsUnitUI의 생존률 표시할 때와 같아야 합니다.
				int curjoin = pair.Value.GetStat(GamePlayerHistory.HeroStatCategory.Join);
				if (curjoin != 0)
				{
					reserveValue = (int)(((float)pair.Value.GetStat(GamePlayerHistory.HeroStatCategory.Survival) / (float)curjoin) * 100);
				}
				else
				{
					reserveValue = 0;
				}
			}
			// 넣어서
			temp.Add(new KeyValuePair<int, int>(reserveValue, pair.Key));
            // Keeps track of heroes with statistics so owned heroes without any can be appended
            // after the sort.
            placedHero.Add(pair.Key);
		}

		// Only heroes with statistics are sorted; heroes without any are added afterwards with 0
		// and always sit at the bottom, even in ascending order.
		temp.Sort(new KeyValuePairSorter( (bSortLargeFirst ? true : false) ) );

        // 보유한 모든 영웅 데이터를 테스트 해야 합니다. 기본 테스트는 모든 스탯에 0으로 설정.
        foreach (int heroIndex in GamePlayer.Instance.HeroesComponent.HeroIndexList)
        {
            if (!placedHero.Contains(heroIndex))
            {
                temp.Add(new KeyValuePair<int, int>(0, heroIndex));
            }
        }

		// 모든 value값이 동일한 유저도 안심하고 배치.
		int counter = 0;
		foreach (KeyValuePair<int, int> pair in temp)
		{
			if (counter < HeroList.Count)
			{
				// Rows beyond the number of entries keep their old content and visibility.
				HeroList[counter++].Init(currentPage, pair.Value);
			}
		}

		// 그리드 위치 조정하고, 스크롤뷰 원점 복귀.
		Grid.Reposition();
		ScrollView.ResetPosition();
	}

	// 버튼으로 스탯 카테고리 변경 시
	public void OnClickCategory()
	{
		if (UIButton.current)
		{
			// HeroHistoryInfo와 HeroStatCategory가 서로 같은 변수명 및 형식을 지니므로, 이렇게 쉬운 변환 가능
			sortCategory[currentPage-1] = (GamePlayerHistory.HeroStatCategory)Enum.Parse(typeof(GamePlayerHistory.HeroStatCategory), UIButton.current.name);
			RefreshUI();
		}
	}

	public void MovePage(int move)
	{
		// A move that crosses a bound is clamped without a refresh, so the current page stays as
		// it is.
		currentPage += move;
		if (currentPage > maxPage)
		{
			currentPage = maxPage;
		}
		else if (currentPage < 1)
		{
			currentPage = 1;
		}
		else
		{
			RefreshUI();
		}
	}

	public void OpenHeroDetailStatisticsPopup(NetworkHandlerStatHeroDetail.Data data)
	{
		DetailPopup.Init(data);
	}
}
