/*
 * Plays a two-phase result cutscene for one or more finished conquests. SetupSingleResult or
 * SetupMultipleResults clears the shared lists and stores the results with their conquest ids.
 * OnInit then merges every reward and hero XP entry before entering the First phase. In First,
 * each touch shows the next page of up to five conquest thumbnails; when none remain, Phase
 * switches to Second. That resets the page to 0 and starts SetupRewards, which pages rewards and
 * hero gauges twelve at a time. A touch in Second syncs hero XP, clears the lists and hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ConquestResultPanel : PanelBase
{
    //연출 Phase
    enum ResultCutscenePhase
    {
        First,
        Second,
    }
    ResultCutscenePhase _Phase;
    /// <summary>
    /// Setting Phase always resets CurrentPageNum to 0 and reapplies the roots; setting Second also
    /// starts the rewards coroutine through SetPhaseRoots.
    /// </summary>
    ResultCutscenePhase Phase
    {
        get
        {
            return _Phase;
        }
        set
        {
            _Phase = value;
            CurrentPageNum = 0;
            SetPhaseRoots();
        }
    }
    //터치스크린
    [SerializeField] GameObject TouchScreen;
    //페이즈별 루트 오브젝트
    [SerializeField] GameObject FirstPhaseRoot;
    [SerializeField] GameObject SecondPhaseRoot;
    [SerializeField] GameObject SecondPhase_Single_Success;
    [SerializeField] GameObject SecondPhase_Fail;
    [SerializeField] GameObject SecondPhase_MultiResults;
    //연출용 그리드와 섬네일들
    [SerializeField] UIGrid ConquestThumbGrid;
    string ConquestThumbPrefPath = "Prefab/UI/Scene/SceneConquest/ConquestResultWithBossThumb";
    /// <summary>
    /// Conquest thumbnails per First-phase page; TrySetupConquestThumb indexes ConquestThumbList up
    /// to this count, so that list needs at least five entries.
    /// </summary>
    int ConquestThumbCount = 5;
    [SerializeField] List<ConquestResultWithThumb> ConquestThumbList;

    //보상 연출용 그리드와 섬네일
    [SerializeField] UIGrid RewardIconGrid;
    [SerializeField] UIScrollView RewardScrollView;
    string ItemIconPrefPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";
    List<ItemIconUI> RewardIconList = new List<ItemIconUI>();
    [SerializeField] UIGrid HeroThumbGrid;
    [SerializeField] UIScrollView HeroThumbScrollView;
    string HeroPrefabPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbExp";
    List<HeroThumb> HeroThumbList = new List<HeroThumb>();
    List<HeroThumbExpController> ExpControllerList = new List<HeroThumbExpController>();
    //연출 딜레이
    [SerializeField] float FirstPhaseDelay = 4.65f;
    [SerializeField] float SecondPhaseDelay = 0.01f;
    /// <summary>
    /// Seconds between reward pages in SetupRewards.
    /// </summary>
    float ThumbDelay = 2.2f;
    //하나의 페이지에 들어갈 값 (섬네일, 보상 개수)
    int ThumbMax = 12;
    //현재 페이지
    public int CurrentPageNum;
    //Result 리스트(Succes, Reward)
    List<A.ConquestRewardResult> ResultList = new List<A.ConquestRewardResult>();
    /// <summary>
    /// Conquest ids kept index-aligned with ResultList; 0 marks a result whose conquest info was
    /// not found.
    /// </summary>
    List<int> ResultConquestIdList = new List<int>();
    //보상 아이템 리스트
    List<CommonObjectInfo> RewardList = new List<CommonObjectInfo>();
    //영웅 경험치
    List<HeroLevelExpInfo> HeroLevelExpInfoList = new List<HeroLevelExpInfo>();
    List<GameData.HeroData> HeroList = new List<GameData.HeroData>();

    //사운드
    string FirstPhaseSoundName { get { return GetFirstPhaseSoundName(); } }
    string SecondPhaseSoundName { get { return GetSecondPhaseSoundName(); } }

    //영웅 XP ratio
    struct HeroLevelExpInfo
    {
        /// <summary>
        /// Level and ExpRatio come from the reward data and are the values UpdateHeroExpGauge moves
        /// each gauge to.
        /// </summary>
        public int HeroIndex;
        public int Level;
        public float ExpRatio;
    }

    string GetFirstPhaseSoundName()
    {
        // Checks only the results on the current page: with 7 results on page 1, start is 5, last
        // is min(9, 6) = 6 and count is 2, so results 5 and 6 decide the clip.
        int startIndex = CurrentPageNum * ConquestThumbCount;
        int lastCount = Mathf.Min((CurrentPageNum + 1) * ConquestThumbCount - 1, ResultList.Count - 1);
        int count = lastCount - startIndex + 1;

        // Success holds "Y" for a won conquest; any winner on the page picks the success clip.
        if (ResultList.GetRange(startIndex, count).Any(result => result.Success.Equals("Y")))
            return "sfx_ui_conquest_result_succeed_1";
        else
            return "sfx_ui_conquest_result_fail_1";
    }

    string GetSecondPhaseSoundName()
    {
        if (ResultList.Count(result => result.Success.Equals("Y")) > 0)
            return "sfx_ui_conquest_result_succeed_2";
        else
            return string.Empty;
    }

    //UIPanel으로 Hide()를 통해서 창을 닫을 경우에 불린다.
    protected override void OnBackButtonPressed()
    {
        //do nothing.
    }

    /// <summary>
    /// 정복지 결과 1개
    /// </summary>
    /// <param name="result"></param>
    public void SetupSingleResult(A.ConquestRewardResult result)
    {
        ClearResult();

        ResultList.Add(result);
        // Must follow the Add so the id list matches ResultList index by index.
        SetResultConquestIdList();

        OnInit();
    }

    /// <summary>
    /// 정복지 결과 다수
    /// </summary>
    /// <param name="resultList"></param>
    public void SetupMultipleResults(List<A.ConquestRewardResult> resultList)
    {
        ClearResult();

        ResultList.AddRange(resultList);
        SetResultConquestIdList();

        OnInit();
    }

    void SetResultConquestIdList()
    {
        for (int i = 0; i < ResultList.Count; i++)
        {
            ConquestInfo conquestInfo = GamePlayer.Instance.ConquestComponent.GetConquestInfo(ResultList[i].Idx);
            ResultConquestIdList.Add(conquestInfo != null ? conquestInfo.ConquestId : 0);
        }
    }

    /// <summary>
    /// 결과 리스트 비우기
    /// </summary>
    void ClearResult()
    {
        ResultList.Clear();
        ResultConquestIdList.Clear();
        RewardList.Clear();
        HeroLevelExpInfoList.Clear();
        HeroList.Clear();
    }

    /// <summary>
    /// 연출 시작
    /// </summary>
    void OnInit()
    {
        // Every reward list and XP entry of all results is merged, so several conquests show their
        // rewards together.
        Show();

        //보상 합치기
        foreach (A.ConquestRewardResult resultData in ResultList)
        {
            if (resultData.Reward != null)
            {
                RewardList.AddRange(resultData.Reward);
            }

            if (resultData.RewardHeroXP != null)
            {
                //연출에서 사용할 Hero 레벨, 경험치 정보
                for (int i = 0; i < resultData.RewardHeroXP.Count; i++)
                {
                    int heroIndex = resultData.RewardHeroXP[i].Idx;
                    HeroLevelExpInfo heroLevelExpInfo = new HeroLevelExpInfo();
                    heroLevelExpInfo.HeroIndex = heroIndex;
                    heroLevelExpInfo.Level = resultData.RewardHeroXP[i].Level;
                    // The ratio is computed from the reward's hero data entry, while
                    // SetupHeroThumbs asks by hero index.
                    heroLevelExpInfo.ExpRatio = GamePlayer.Instance.HeroesComponent.GetExpRatio(resultData.RewardHeroXP[i]);
                    HeroLevelExpInfoList.Add(heroLevelExpInfo);
                }

                // HeroList is handed to SyncPlayerHeroExp on Close.
                HeroList.AddRange(resultData.RewardHeroXP);
            }
        }

        // The setter activates the First roots and resets the page; TrySetupConquestThumb then
        // shows page 0 and advances the page to 1.
        Phase = ResultCutscenePhase.First;
        CurrentPageNum = 0;
        TrySetupConquestThumb();
        // Thumbnail objects are created now, but their data is filled in only during Second.
        InitRewardThumbs();
        InitHeroThumbs();
    }

    /// <summary>
    /// 보상 정보 UI 세팅
    /// </summary>
    IEnumerator SetupRewards()
    {
        SetupRewardThumbs();
        SetupHeroThumbs();

        // Grid layout waits until the Second root is active, plus one extra frame, before
        // repositioning.
        while (!SecondPhaseRoot.activeInHierarchy)
            yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        SetupOtherThumbGrids();
        UpdateHeroExpGauge();

        // Stops once both lists fit in the pages shown: with 30 rewards and 5 heroes, pages 0, 1
        // and 2 give 12, 24 and 36, so three pages are shown 2.2 seconds apart.
        int count = (CurrentPageNum + 1) * ThumbMax;
        if (count >= HeroLevelExpInfoList.Count && count >= RewardList.Count)
            yield break;

        yield return new WaitForSeconds(ThumbDelay);

        CurrentPageNum++;
        // Each page starts a new coroutine instance rather than looping.
        StartCoroutine(SetupRewards());
    }

    /// <summary>
    /// 보상 정보 세팅
    /// </summary>
    void InitRewardThumbs()
    {
        // Objects are only added, never removed, so icons from an earlier result are reused; at
        // most ThumbMax exist, and SetupRewardThumbs hides those past the list.
        int needCnt = Mathf.Min(RewardList.Count, ThumbMax);
        if (RewardIconList.Count < needCnt)
        {
            GameObject pref = ResourceWrapper.Load<GameObject>(ItemIconPrefPath);
            for (int i = RewardIconList.Count; i < needCnt; ++i)
            {
                GameObject obj = NGUITools.AddChild(RewardIconGrid.gameObject, pref);
                RewardIconList.Add(obj.GetComponent<ItemIconUI>());
            }
        }
    }

    void InitHeroThumbs()
    {
        int needCnt = Mathf.Min(HeroLevelExpInfoList.Count, ThumbMax);
        if (HeroThumbList.Count < needCnt)
        {
            GameObject pref = ResourceWrapper.Load<GameObject>(HeroPrefabPath);
            for (int i = HeroThumbList.Count; i < needCnt; ++i)
            {
                var obj = NGUITools.AddChild(HeroThumbGrid.gameObject, pref);
                HeroThumbList.Add(obj.GetComponent<HeroThumb>());
                ExpControllerList.Add(obj.GetComponent<HeroThumbExpController>());
            }
        }

        //섬네일 패스의 multiFlash.
        //levelup 버튼만 페이즈시작과 함께 켜지는 옵젝이 이펙트베이스 옵젝을 따로 갖도록 구성했으니, 이펙트 베이스 옵젝을 비활성.
        for (int i = 0; i < HeroThumbList.Count; i++)
        {
            LevelUpFlashEffectHandler handler = HeroThumbList[i].gameObject.GetComponentInChildren<LevelUpFlashEffectHandler>();
            if (handler)
            {
                handler.gameObject.SetActive(false);
            }
        }
    }

    void SetupRewardThumbs()
    {
        // A page that starts past the end of the rewards leaves the earlier page's icons in place.
        if (CurrentPageNum > 0 && CurrentPageNum * ThumbMax >= RewardList.Count)
            return;

        for (int i = 0; i < RewardIconList.Count; i++)
        {
            int rewardIndex = CurrentPageNum * ThumbMax + i;
            if (rewardIndex < RewardList.Count)
            {
                RewardIconList[i].gameObject.SetActive(true);
                NGUIService.SetCommonIcon(RewardIconList[i].transform, RewardList[rewardIndex]);
                RewardIconList[i].AddTooltipHandler(RewardList[rewardIndex]);
            }
            else
            {
                RewardIconList[i].gameObject.SetActive(false);
            }
        }
    }

    void SetupHeroThumbs()
    {
        // With 5 heroes, page 1 starts at 12 and returns here, so page 0's hero thumbnails stay
        // shown while rewards keep paging.
        if (CurrentPageNum * ThumbMax > HeroLevelExpInfoList.Count)
            return;

        for (int i = 0; i < HeroThumbList.Count; i++)
        {
            int index = CurrentPageNum * ThumbMax + i;
            if (index < HeroLevelExpInfoList.Count)
            {
                int heroIndex = HeroLevelExpInfoList[index].HeroIndex;
                HeroThumbList[i].gameObject.SetActive(true);
                PlayerHero playerHero;
                GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out playerHero);
                HeroThumbList[i].SetMyHero(heroIndex, HeroThumb.HeroThumbType.Normal, true, true);
                // The gauge starts at the level and ratio HeroesComponent reports now;
                // UpdateHeroExpGauge later moves it to the reward values, and HeroesComponent is
                // synced only at Close.
                int level = GamePlayer.Instance.HeroesComponent.GetHeroLevel(heroIndex);
                float ratio = GamePlayer.Instance.HeroesComponent.GetExpRatio(heroIndex);
                ExpControllerList[i].SetInitialLevelAndExp(level, ratio);

                HeroThumbList[i].gameObject.name = heroIndex.ToString();

                var levelLabel = HeroThumbList[i].GetComponent<HeroLevelLabelUpdater>();
                if (levelLabel)
                {
                    levelLabel.Init(heroIndex, level);
                }
            }
            else
            {
                HeroThumbList[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateHeroExpGauge()
    {
        for (int i = 0; i < ExpControllerList.Count; i++)
        {
            int index = CurrentPageNum * ThumbMax + i;
            if (index < HeroLevelExpInfoList.Count)
            {
                ExpControllerList[i].UpdateLevelAndExp(HeroLevelExpInfoList[index].Level, HeroLevelExpInfoList[index].ExpRatio);
            }
        }
    }

    bool TrySetupConquestThumb()
    {
        // Returns false when not in First or when no results remain; OnTouchScreen takes false as
        // the cue to enter Second.
        if (Phase != ResultCutscenePhase.First)
            return false;

        if (HasNoConquestsToShow())
            return false;

        // Hides the touch screen while this page plays.
        StartCoroutine(ShowTouchScreen());
        PlayPhaseSound();

        //정복지 결과 세팅
        for (int i = 0; i < ConquestThumbCount; i++)
        {
            int idx = CurrentPageNum * ConquestThumbCount + i;
            var conquestThumb = ConquestThumbList[i];
            // Slots past the end of the results get null and hide themselves; the last argument
            // tells each thumbnail whether this is a single-result run.
            conquestThumb.Init(idx < ResultList.Count ? ResultList[idx] : null, idx < ResultConquestIdList.Count ? ResultConquestIdList[idx] : 0, ResultList.Count == 1);
        }
        // A single result keeps full size; several are scaled to 70 percent.
        ConquestThumbGrid.transform.localScale = ResultList.Count == 1 ? Vector3.one : new Vector3(0.7f, 0.7f, 1f);
        ConquestThumbGrid.Reposition();

        // Advances the page after showing it, so HasNoConquestsToShow then asks whether any later
        // page exists.
        CurrentPageNum++;
        return true;
    }

    bool HasNoConquestsToShow()
    {
        // True once CurrentPageNum * 5 reaches the result count: with 7 results, page 1 gives 5 -
        // 7 < 0, so more remain; page 2 gives 10 - 7 >= 0, so all are shown.
        return (CurrentPageNum * ConquestThumbCount) - ResultList.Count >= 0;
    }

    void SetupOtherThumbGrids()
    {
        RewardIconGrid.Reposition();
        RewardScrollView.ResetPosition();

        HeroThumbGrid.Reposition();
        HeroThumbScrollView.ResetPosition();
    }

    /// <summary>
    /// 페이즈에 따른 루트 세팅
    /// </summary>
    void SetPhaseRoots()
    {
        // FirstPhaseRoot stays on in Second when no conquest succeeded, so the conquest thumbnails
        // remain visible alongside the fail view.
        FirstPhaseRoot.SetActive(Phase == ResultCutscenePhase.First || ResultList.Count(result => result.Success.Equals("Y")) < 1);
        SecondPhaseRoot.SetActive(Phase == ResultCutscenePhase.Second);

        SetSecondPhaseSubObjects();

        if (Phase == ResultCutscenePhase.Second)
        {
            // Any assignment of Second, from OnTouchScreen or ShowTouchScreen, starts a new
            // rewards pass from page 0.
            StartCoroutine(SetupRewards());
        }
    }

    void PlayPhaseSound()
    {
        switch (Phase)
        {
            case ResultCutscenePhase.First:
                SoundEffectManager.Instance.PlayClip(FirstPhaseSoundName, true);
                break;
            case ResultCutscenePhase.Second:
                SoundEffectManager.Instance.PlayClip(SecondPhaseSoundName, true);
                break;
        }
    }

    /// <summary>
    /// 터치스크린 누르면 동작
    /// </summary>
	public void OnTouchScreen()
    {
        // In First a touch shows the next page or, when none is left, switches to Second; in
        // Second a touch closes the panel.
        if (Phase == ResultCutscenePhase.First)
        {
            if (!TrySetupConquestThumb())
            {
                Phase = ResultCutscenePhase.Second;
                PlayPhaseSound();
            }
        }
        else
        {
            Close();
        }
    }

    void SetSecondPhaseSubObjects()
    {
        // Exactly one of the three is active in Second: a single success, several results with at
        // least one success, or no success at all.
        SecondPhase_Single_Success.SetActive(Phase == ResultCutscenePhase.Second && ResultList.Count == 1 && ResultList[0].Success.Equals("Y"));
        SecondPhase_MultiResults.SetActive(Phase == ResultCutscenePhase.Second && ResultList.Count > 1 && ResultList.Any(result => result.Success.Equals("Y")));
        SecondPhase_Fail.SetActive(Phase == ResultCutscenePhase.Second && ResultList.Count(result => result.Success.Equals("Y")) == 0);
    }

    void Close()
    {
        // The sync must come before ClearResult, which empties HeroList.
        GamePlayer.Instance.HeroesComponent.SyncPlayerHeroExp(HeroList);
        ClearResult();

        Hide();
    }

    /// <summary>
    /// 터치스크린 Collider는 Phase.First에만 보인다(1라운드 결과 끝나면 숨김)
    /// </summary>
    IEnumerator ShowTouchScreen()
    {
        TouchScreen.SetActive(false);

        yield return new WaitForSeconds(Phase == ResultCutscenePhase.First ? FirstPhaseDelay : SecondPhaseDelay);

        TouchScreen.SetActive(true);
        // Checked after the delay: when the page just shown was the last, Second starts without a
        // touch; with 3 results, page 1 gives 5 - 3 >= 0, so Second follows 4.65 seconds after the
        // first page.
        if (HasNoConquestsToShow() == true)
        {
            Phase = ResultCutscenePhase.Second;
            PlayPhaseSound();
        }
    }
}
