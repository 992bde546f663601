/*
 * Lets the player pick up to ten experience books for one hero, previews the resulting level and
 * experience, and sends the choice to the server. Start creates one HeroInfoPopupExpBookUI cell
 * per hero-XP book type, and Init binds the hero, the cancel triggers and the display. The
 * selection is kept in selectedBookObjectIdList: ten slots, where 0 means empty and each filled
 * slot holds one book's ObjectId. Every add or cancel reruns three refreshes: remaining book
 * counts, selected-slot icons and the gauge preview. The preview gauge animates level by level,
 * and the OnExpSlider callbacks move the level shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using A;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class HeroInfoPopupExpUpUI : PanelBase
{
    [SerializeField]
    UILabel heroName;

    [SerializeField]
    UISprite heroFrame;

    [SerializeField]
    UITexture heroTexture;

    [SerializeField]
    UISprite heroClass;

    [SerializeField]
    GameObject[] GradeStarOn;

    [SerializeField]
    GameObject[] GradeStarOff;

    [SerializeField]
    UILabel LevelText;

    [SerializeField]
    UISlider ExpGauge;

    [SerializeField]
    UISlider ExpBackGauge;

    [SerializeField]
    UILabel ExpLeft;

    [SerializeField]
    UIScrollView scrollView;

    [SerializeField]
    UIGrid ExpBookGrid;

    [SerializeField]
    GameObject ButtonApply;

    [SerializeField]
    GameObject ButtonApplyDisabled;

    [SerializeField]
    UISprite[] SelectedExpBooks;

    [SerializeField]
    GameObject ExpUpIconPrefab;

    [SerializeField]
    private string SoundName = "sfx_ui_hero_levelup";

    /// <summary>
    /// Target level computed by the latest CalculateExpGauge.
    /// </summary>
    int previousLevel = 0;
    
    /// <summary>
    /// Level shown in LevelText while the back gauge animates; the loop callbacks step it by one.
    /// </summary>
    int currentLevelWithExpChange = 0;

    List<HeroInfoPopupExpBookUI> ExpBookGameObjects = new List<HeroInfoPopupExpBookUI>();

    const int maxSelectableBookCount = 10;  // 한번에 선택 가능한 경험치 책 수
    /// <summary>
    /// Holds ten slots once InitSelectedBooks runs; 0 marks an empty slot, and an ObjectId appears
    /// once per selected copy.
    /// </summary>
    List<int> selectedBookObjectIdList = new List<int>();

    int currentHeroIndex = -1;
    

    void Start()
    {
        InitOwnedBooks();
    }

    /// <summary>
    /// With the list emptied, OnClickExpBook and OnClickCancelExpBook do nothing until Init refills
    /// it.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        selectedBookObjectIdList.Clear();
    }

    public void Init(PlayerHero playerHero)
    {
        currentHeroIndex = playerHero.HeroIndex;

        // The trigger on each selected-slot sprite's parent is bound to OnClickCancelExpBook with
        // that slot's index, so tapping slot i clears entry i.
        for (int i = 0; i < SelectedExpBooks.Length; ++i)
        {
            UIEventTrigger uiEvent = SelectedExpBooks[i].transform.parent.GetComponent<UIEventTrigger>();
            EventDelegate ed = GameDataUtility.MakeIntParameterEventDelegate(this, "OnClickCancelExpBook", i);
            EventDelegate.Set(uiEvent.onClick, ed);
        }

        currentLevelWithExpChange = playerHero.Level;

        CalculateExpGauge(true);
        SetHero(playerHero.HeroId, playerHero.Grade);
        RefreshOwnedBooks();
        InitSelectedBooks();

        Show();
    }

    void InitOwnedBooks()
    {
        List<CommonObjectTableCSV> expBooks = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindAll((int)ObjectKind.KIND_HERO_XP);
        Dictionary<int, CommonItemObject> itemCollection = GamePlayer.Instance.InvenCommonItemComponent.GetInvenItems((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP);

        for (int i = 0; i < expBooks.Count; ++i)
        {
            GameObject expUpIconObj = NGUITools.AddChild(ExpBookGrid.gameObject, ExpUpIconPrefab);
            expUpIconObj.name = "HeroInfoExpUpIcon_" + i;   // 튜토리얼에서 참조 예정
            int amount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, expBooks[i].ObjectId);

            var itemUI = expUpIconObj.GetComponent<HeroInfoPopupExpBookUI>();
            ExpBookGameObjects.Add(itemUI);
            itemUI.Init(expBooks[i], amount, this);
        }

        ExpBookGrid.Reposition();
        scrollView.ResetPosition();
    }

    void InitSelectedBooks()
    {
        selectedBookObjectIdList.Clear();
        for (int i = 0; i < maxSelectableBookCount; ++i)
        {
            selectedBookObjectIdList.Add(0);
        }

        for (int i = 0; i < SelectedExpBooks.Length; ++i)
        {
            SelectedExpBooks[i].gameObject.SetActive(false);
        }
    }

    void SetHero(int heroId, int grade)
    {
        SkinClientCSV skinData = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(heroId));
        if (skinData != null)
        {
            string texturePath = "Textures/HeroUI/" + skinData.textureDir + "/thumb";
            heroTexture.mainTexture = ResourceWrapper.Load(texturePath) as Texture;
            heroName.text = skinData.localname;
        }

        HeroData heroData = HeroDataRepository.Instance.Find(heroId);
        if (heroData != null)
        {
            NGUIService.SetHeroClassUISprite(heroClass, heroData.HeroType);
        }

        // The frame sprite uses the grade as two digits and the stars fill up to it, e.g. grade 3
        // gives HeroFaceFrame_03 with stars 0–2 on and 3–5 off.
        var frameSpriteName = "CBT_Base/HeroFaceFrame_" + grade.ToString("D2");
        NGUIService.SetUISprite("NewGameUI", frameSpriteName, heroFrame);

        for (var i = 0; i < 6; i++)
        {
            GradeStarOn[i].SetActive(i < grade);
            GradeStarOff[i].SetActive(i >= grade);
        }
    }

    void RefreshOwnedBooks()
    {
        foreach (HeroInfoPopupExpBookUI expBook in ExpBookGameObjects)
        {
            int ownedAmount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, expBook.ItemObjectId);
            int usedAmount = CountOfSelectedExpBook(expBook.ItemObjectId);

            // The shown count is owned minus selected, e.g. 5 owned with 2 in slots shows 3.
            expBook.SetAmount(ownedAmount - usedAmount);
        }
    }

    void RefreshSelectedBooks()
    {
        for (int i = 0; i < selectedBookObjectIdList.Count; ++i)
        {            
            if (SelectedExpBooks[i] == null)
            {
                continue;
            }

            if (selectedBookObjectIdList[i] != 0)
            {
                // The icon is only set when a slot switches from hidden to shown. A slot gets a
                // new ObjectId only after being set to 0, which hides it, so the sprite cannot go
                // stale.
                if (SelectedExpBooks[i].gameObject.activeSelf == false)
                {
                    SelectedExpBooks[i].gameObject.SetActive(true);

                    CommonObjectTableCSV csv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, selectedBookObjectIdList[i]);
                    NGUIService.SetUISprite("ItemUI", csv.IconName, SelectedExpBooks[i]);
                }
            }
            else
            {
                SelectedExpBooks[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClickApply()
    {
        // 중복되는 ObjectId를 모은 HashSet 생성
        HashSet<int> objectIdSet = new HashSet<int>();
        for (int i = 0; i < selectedBookObjectIdList.Count; ++i)
        {
            if (selectedBookObjectIdList[i] != 0)
            {
                objectIdSet.Add(selectedBookObjectIdList[i]);
            }
        }

        if (objectIdSet.Count > 0)
        {
            // Ids and counts are written in the same loop, so their nth entries pair up, e.g.
            // slots [101, 101, 102, 0, ...] give "101,102" and "2,1". With nothing selected, no
            // request is sent and the popup stays open.
            System.Text.StringBuilder listOfObjectId = new System.Text.StringBuilder();
            System.Text.StringBuilder listOfAmount = new System.Text.StringBuilder();
            foreach (int objectId in objectIdSet)
            {
                listOfObjectId.Append (objectId);
                listOfObjectId.Append (",");

                listOfAmount.Append(CountOfSelectedExpBook (objectId));
                listOfAmount.Append(",");
            }

            listOfObjectId.Remove (listOfObjectId.Length - 1, 1);    // Remove last ","
            listOfAmount.Remove (listOfAmount.Length - 1, 1);        // Remove last ","
        
            SendManager.SendHeroExpUp(currentHeroIndex, listOfObjectId.ToString(), listOfAmount.ToString());
            SceneManager.Instance.ShowNetLoading (true, false, string.Empty);

            Hide();
        }
    }

    /// <summary>
    /// A book is added only if a slot is free, CanAddExpBook still allows more, and one more copy
    /// stays within the usable amount. It fills the lowest empty slot, and the refreshes run even
    /// when nothing was added.
    /// </summary>
    public void OnClickExpBook(int itemObjectId)
    {
        if (CountOfSelectedExpBook(0) == 0)
        {
            // 최대치에 도달한 경우 새로운 버튼 눌러도 추가되지 않도록 처리
            return;
        }

        if (CanAddExpBook() == false)
        {
            return;
        }

        int selctedExpBook = CountOfSelectedExpBook(itemObjectId);
        int ownedExpBook = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, itemObjectId);
        
        if (selctedExpBook + 1 <= ownedExpBook)
        {
            int objectIdEmptyIndex = IndexOfFirstInvalidObjectId();
            if (objectIdEmptyIndex >= 0)
            {
                selectedBookObjectIdList[objectIdEmptyIndex] = itemObjectId;
            }
        }

        RefreshOwnedBooks();
        RefreshSelectedBooks();
        CalculateExpGauge();
    }

    /// <summary>
    /// Adds up the Option1 experience of the selected books and compares it with what is still
    /// needed to reach the grade's max level. E.g. level 5 with 30 XP, max level 7, and
    /// requirements of 100 and 150 give 70 + 150 = 220. Books can be added while the total is under
    /// 220, so the last one may go past it.
    /// </summary>
    bool CanAddExpBook()
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);
        if (playerHero == null)
        {
            return false;
        }
        
        int totalAddExp = 0;
        foreach (int objectId in selectedBookObjectIdList)
        {
            if (objectId != 0)
            {
                var csv = GamePlayer.Instance.GetCommonObjectTable((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, objectId);
                if (csv != null)
                {
                    totalAddExp += csv.Option1;
                }
            }
        }
        
        int tempLevel = playerHero.Level + 1;
        int maxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(playerHero.Grade);
        int maxExp = 0;
        for (; tempLevel <= maxLevel; tempLevel++)
        {
            HeroLevelupTable hero = A.HeroLevelupRepository.Instance.Find(tempLevel);
            if (hero != null)
            {
                if (tempLevel == playerHero.Level + 1)
                    maxExp += hero.ExpForGrade[playerHero.Grade] - playerHero.XP;
                else
                    maxExp += hero.ExpForGrade[playerHero.Grade];
            }
        }
        return (maxExp > totalAddExp);
    }

    /// <summary>
    /// 선택한 영웅의 경험치 슬라이더를 보여준다.
    /// </summary>
    void CalculateExpGauge(bool isInit = false)
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);
        if (playerHero == null)
        {
            return;
        }

        HeroLevelupTable heroLevelUpTable = A.HeroLevelupRepository.Instance.Find(playerHero.Level + 1);
        HeroLevelupTable tempHeroLevelUpTable = heroLevelUpTable;
        if (heroLevelUpTable == null)
        {
            return;
        }

        int totalAddExpTemp = 0;
        foreach (int objectId in selectedBookObjectIdList)
        {
            if (objectId != 0)
            {
                CommonObjectTableCSV csv = GamePlayer.Instance.GetCommonObjectTable((int)Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_XP, objectId);
                if (csv != null)
                {
                    totalAddExpTemp += csv.Option1;
                }
            }
        }

        ButtonApply.SetActive(selectedBookObjectIdList.Count((item) => item != 0) > 0);

        int tempLevel = playerHero.Level;
        int tempCurrentExp = playerHero.XP;
        int expUpMaxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(playerHero.Grade);
        // Each pass spends the shortfall to the next level and raises the level. E.g. level 5 at
        // 30 XP with 200 added: 70 reaches level 6 and leaves 130, which is short of the 150
        // needed next, so the preview ends at level 6 with 130 of 150.
        while (tempCurrentExp + totalAddExpTemp >= tempHeroLevelUpTable.ExpForGrade[playerHero.Grade])
        {
            totalAddExpTemp -= tempHeroLevelUpTable.ExpForGrade[playerHero.Grade] - tempCurrentExp;
            tempLevel++;
            if (tempLevel == expUpMaxLevel)
            {
                // At max level the leftover becomes the full requirement, so the preview sits at
                // or past the end of the bar; a missing next-level table drops the leftover
                // instead.
                totalAddExpTemp = tempHeroLevelUpTable.ExpForGrade[playerHero.Grade];
                break;
            }

            tempCurrentExp = 0;
            tempHeroLevelUpTable = A.HeroLevelupRepository.Instance.Find(tempLevel + 1);
            if (tempHeroLevelUpTable == null)
            {
                totalAddExpTemp = 0;
                break;
            }
        }

        tempCurrentExp += totalAddExpTemp;

        // On Init the shown level jumps straight to the result, with no bar animation.
        ExpBackGauge.barAnimation = !isInit;
        if (isInit == true)
        {
            currentLevelWithExpChange = tempLevel;
        }
        else
        {
            // The back gauge loops once per level between the shown level and the new target, and
            // runs backward when a cancel lowers it; e.g. shown 6 with target 8 gives two forward
            // loops.
            ExpBackGauge.loopBackward = (tempLevel - currentLevelWithExpChange) < 0;

            ExpBackGauge.loopCount = Mathf.Abs(tempLevel - currentLevelWithExpChange);
            if (tempLevel == expUpMaxLevel
                || (currentLevelWithExpChange == expUpMaxLevel))
            {
                if (ExpBackGauge.loopCount > 0)
                {
                    ExpBackGauge.loopCount--;
                }
            }

            if (ExpBackGauge.loopCount <= 0)
            {
                // With no loop to play, no callback will move the shown level, so it is set here
                // to previousLevel, which still holds the prior target until the line below.
                currentLevelWithExpChange = previousLevel;
            }

            if (previousLevel == expUpMaxLevel && (tempLevel - previousLevel) < 0)
            {
                currentLevelWithExpChange--;
            }
        }

        previousLevel = tempLevel;

        // The front gauge shows the hero's real XP within the current level, and the back gauge
        // shows the preview.
        ExpGauge.value = (float)playerHero.XP / (float)heroLevelUpTable.ExpForGrade[playerHero.Grade];
        float oldValue = ExpBackGauge.value;
        ExpBackGauge.value = (float)tempCurrentExp / (float)tempHeroLevelUpTable.ExpForGrade[playerHero.Grade];

        int nextLevelExp = (tempHeroLevelUpTable.ExpForGrade[playerHero.Grade] - tempCurrentExp);
        // At max level tempCurrentExp ends at or above the requirement, so the difference can be
        // negative and is clamped to 0.
        ExpLeft.text = Mathf.Clamp(nextLevelExp, 0, int.MaxValue).ToString() + GameData.UITextRepository.Instance.GetText(11007);    // 11007 : 경험치 남음
        if (oldValue == ExpBackGauge.value && isInit == false)
        {
            // A change that shifts whole levels but lands on the same fraction leaves the value
            // equal, so the slider is pushed through ForceUpdate.
            ExpBackGauge.ForceUpdate();
        }

        ShowExpGaugeByLevel();
    }

    public void OnExpSliderAnimationEnd()
    {
        // Snaps the shown level to the latest target and refreshes the label and front gauge.
        currentLevelWithExpChange = previousLevel;

        ShowExpGaugeByLevel();
    }

    public void OnExpSliderLoopUp()
    {
        ++currentLevelWithExpChange;

        ShowExpGaugeByLevel();
        SoundEffectManager.Instance.PlayClip(SoundName, true);
    }

    public void OnExpSliderLoopDown()
    {
        --currentLevelWithExpChange;

        ShowExpGaugeByLevel();
    }

    void ShowExpGaugeByLevel()
    {
        LevelText.text = currentLevelWithExpChange.ToString();

        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);

        UISprite frontSprite = ExpGauge.GetComponent<UISprite>();
        if (frontSprite != null)
        {
            // The front gauge's fill describes only the hero's real level, so it is shown only
            // while the displayed level equals it.
            if (playerHero.Level == currentLevelWithExpChange)
            {
                frontSprite.enabled = true;
            }
            else
            {
                frontSprite.enabled = false;
            }
        }
    }

    int CountOfSelectedExpBook(int objectId)
    {
        // Counting id 0 gives the number of free slots; OnClickExpBook uses this to detect a full
        // selection.
        return selectedBookObjectIdList.Where(id => id == objectId).Count();
    }

    int IndexOfFirstInvalidObjectId()
    {
        return selectedBookObjectIdList.IndexOf(0);
    }

    public void OnClickCancelExpBook(int param)
    {
        // param is the slot index bound in Init; indices past the list, such as after OnDisable
        // empties it, are ignored.
        if (param >= selectedBookObjectIdList.Count)
        {
            return;
        }

        // This leaves a gap, which the next added book fills because IndexOfFirstInvalidObjectId
        // finds the lowest 0.
        selectedBookObjectIdList[(int)param] = 0;

        RefreshOwnedBooks();
        RefreshSelectedBooks();
        CalculateExpGauge();
    }
}
