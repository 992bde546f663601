/*
 * Runs the popup for picking one strategy card for one slot. An Init method first builds the card
 * units, using the PvE list for PvE or Chase and the full list for League and Tournament, and
 * marks each unit locked or unavailable. Show opens it on a slot, starting on the color of that
 * slot's card and covering the color used by the other slot. Clicks go through TryChangeCard into
 * SetSelectedCard, which moves the selected mark and fills SelectedCard. Closing sends
 * SetSelectedStrategyCardMessage back to the slot display. MatchType and the day, hour and set
 * fields decide how use counts and availability are queried.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;

public class StrategyCardSelectList : MonoBehaviour
{
    [SerializeField]
    private GameObject StrategyCardPref;
    
    [SerializeField]
    private GameObject[] CardColorSelectedTabs;

    [SerializeField]
    private UIScrollView CardListScrollView;

    [SerializeField] private UIGrid CardListGrid;

    [SerializeField] private UISprite BackgroundByCardColor;
    
    [SerializeField]
    private StrategyCardUI SelectedCard;

    [SerializeField]
    private GameObject UnavailableColorCover;


    private MatchTypes MatchType { get; set; }

    private CardColor CurrentTab { get; set; }
    
    
    private int SelectedOpponent { get; set; }

    private int SelectedDay { get; set; }

    private int SelectedHour { get; set; }

    private int SelectedSetNo { get; set; }

    /// <summary>
    /// Slot index passed to Show and sent back on close; -1 until Show runs.
    /// </summary>
    private int currentSlot = -1;

    private List<TeamCompareCardListUnit> CardList = new List<TeamCompareCardListUnit>();

    /// <summary>
    /// Records which list is built, so InitPvE rebuilds only when the list is empty or holds the
    /// full list.
    /// </summary>
    private bool listBuiltForLeague = false;

    /// <summary>
    /// Color of the other slot's card; the tab of this color gets the unavailable cover.
    /// </summary>
    private CardColor unselectableCardColor = CardColor.None;

    public void InitPvE(MatchTypes matchType)
    {
        MatchType = matchType;

        if (CardList.Count == 0 || listBuiltForLeague)
        {
            BuildList(false);
        }
        
        SelectedCard.InitEmpty();
        
        foreach (var unit in CardList)
        {
            // In PvE only the lock state matters; unavailable is always false here.
            var locked = (GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(unit.CardId) == false);
            var unavailable = false;
            
            unit.RefreshUsability(locked, unavailable);
        }
    }

    private void SetSelectedCard(int cardId)
    {
        // Id 0 clears the current selection, the same id keeps the current mark, and any other id
        // moves the mark from the old card to the new one.
        if (cardId == 0)
        {
            // 기존 카드는 미선택 상태로 표시
            TeamCompareCardListUnit target = CardList.Find((unit) => unit.CardId == SelectedCard.cardId);
            if (target != null)
            {
                target.SetSelected(false);
            }
            
            // 표시되는 카드 카드 ID는 0으로 비어있는 상태로
            SelectedCard.InitEmpty();
        }
        else if (cardId == SelectedCard.cardId)
        {
            // 동일 카드가 선택되었으므로, 선택 표시만 유지
            TeamCompareCardListUnit target = CardList.Find((unit) => unit.CardId == SelectedCard.cardId);
            if (target != null)
            {
                target.SetSelected(true);
            }
        }
        else
        {
            // 전 카드는 미선택 표시
            TeamCompareCardListUnit beforeTarget = CardList.Find((unit) => unit.CardId == SelectedCard.cardId);
            if (beforeTarget != null)
            {
                beforeTarget.SetSelected(false);
            }
            
            // 새 카드로 갱신.
            if (MatchType == MatchTypes.League || 
                MatchType == MatchTypes.Tournament)
            {
                var availableCount = AvailableUseCount(cardId);
                var locked = (GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(cardId) == false);
                // Unavailable when locked or when no uses are left, e.g. an unlocked card with 0
                // uses left is still unavailable.
                var unavailable = (locked == true || availableCount == 0);
                SelectedCard.Init(cardId, true, locked, unavailable, availableCount);
            }
            else
            {
                var locked = (GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(cardId) == false);
                // Outside League and Tournament the use count is not queried; unavailable equals
                // locked and int.MaxValue is passed as the count.
                SelectedCard.Init(cardId, true, locked, locked, int.MaxValue);
            }
            
            // 새 카드로 선택 표시
            TeamCompareCardListUnit target = CardList.Find((unit) => unit.CardId == SelectedCard.cardId);

            if (target != null)
            {
                target.SetSelected(true);
            }
        }
    }

    private CardColor CardService_FindCardColor(int cardId)
    {
        // Both id 0 and an id missing from the repository give CardColor.None.
        if (0 == cardId)
        {
            return CardColor.None;
        }

        var card = CardDataRepository.Instance.Find(cardId);
        if (card != null)
        {
            return card.Color;
        }

        return CardColor.None;
    }

    public void InitTournament(int opponentId, int setNo)
    {
        MatchType = MatchTypes.Tournament;
        // League and Tournament rebuild the full list on every Init, unlike PvE, which reuses a
        // list already built for PvE.
        BuildList(true);

        // Stored before the usability loop.
        SelectedOpponent = opponentId;
        SelectedSetNo = setNo;
        
        foreach (var unit in CardList)
        {
            var locked = (GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(unit.CardId) == false);
            var unavailable = (AvailableUseCount(unit.CardId) == 0);
            
            unit.RefreshUsability(locked, unavailable);
        }
    }
    
    public void InitLeague(int day, int hour, int setNo)
    {
        MatchType = MatchTypes.League;
        BuildList(true);

        // Set before the loop below because AvailableUseCount reads them for League.
        SelectedDay = day;
        SelectedHour = hour;
        SelectedSetNo = setNo;

        foreach (var unit in CardList)
        {
            var locked = (GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(unit.CardId) == false);
            var unavailable = (AvailableUseCount(unit.CardId) == 0);
            
            unit.RefreshUsability(locked, unavailable);
        }
    }

    public void Show(int slot, int currentSlotId, int otherSlotCardId)
    {
        currentSlot = slot;
        
        // Opens on the color of the slot's current card, falling back to Red when the slot is
        // empty or the card is unknown.
        CurrentTab = CardService_FindCardColor(currentSlotId);
        if (CurrentTab == CardColor.None)
        {
            CurrentTab = CardColor.Red;
        }
        unselectableCardColor = CardService_FindCardColor(otherSlotCardId);
        gameObject.SetActive(true);
        RefreshTab();
        RefreshCardList();
        
        // Called after the list refresh; for an empty slot this clears any previous selection.
        SetSelectedCard(currentSlotId);
    }

    private void BuildList(bool bLeague)
    {
        // With no grid or prefab the old list and units stay untouched.
        if (CardListGrid == null)
        {
            return;
        }

        if (StrategyCardPref == null)
        {
            return;
        }

        NGUIService.DestroyAllChildUI(CardListGrid.transform);
        
        CardList.Clear();
        listBuiltForLeague = bLeague;

        // True builds the full list, false the PvE list.
        var cards = bLeague ? CardListService.GetCardList() : CardListService.GetPvECardList();
        var cardDecks = new List<int>(cards);
        
        foreach (var cardId in cardDecks)
        {
            var unit = CreateCardUnit(CardListGrid.gameObject, cardId);
            if (unit != null)
            {
                CardList.Add(unit);
            }
        }
    }


    // 컬러 탭 변경시 없는건 숨긴다.
    public void OnCardColorTab()
    {
        // Ignored while the tutorial balloon check reports a drag.
        if (TutorialManager.Instance.CheckBalloonDrag() == true)
        {
            return;
        }

        // The tapped tab's object name must exactly match a CardColor member, or Enum.Parse
        // throws.
        string colorString = UICamera.currentTouch.current.name;

        ChangeColorTab((CardColor)System.Enum.Parse(typeof(CardColor), colorString));
    }

    private void ChangeColorTab(CardColor cardColor)
    {
        CurrentTab = cardColor;

        RefreshTab();
        RefreshCardList();
    }

    // 닫기
    public void CloseLeagueCardSelectUI()
    {
        // Under the "strategycard_hardcode" tutorial meta, the user's selection is ignored: Red
        // sends a fixed card to slot 0, White sends a fixed card to slot 1, and other tabs send
        // nothing.
        if (TutorialManager.Instance.IsMetaActive("strategycard_hardcode") == true )
        {
            if (CurrentTab == CardColor.Red)
            {
                //항상 40001 붉은 카드.
                MessagingSystem.Instance.TriggerMessage(new SetSelectedStrategyCardMessage(0, 40001, true));
            }
            else if ( CurrentTab == CardColor.White )
            {
                //항상 42017
                MessagingSystem.Instance.TriggerMessage(new SetSelectedStrategyCardMessage(1, 42017, true));
            }
        }
        else
        {
            // Sends the chosen card with the availability for the current match type; id 0 clears
            // the slot on the receiving side.
            MessagingSystem.Instance.TriggerMessage(new SetSelectedStrategyCardMessage(currentSlot, SelectedCard.cardId, IsCardAvailable(SelectedCard.cardId)));
        }
        SoundEffectManager.Instance.PlayClip("sfx_click_closepopup");
        gameObject.SetActive(false);
    }
    
    private void RefreshTab()
    {
        //Change Tab Highlight
        for (var i = 0; i < CardColorSelectedTabs.Length; ++i)
        {
            if (CardColorSelectedTabs[i] == null)
            {
                continue;
            }
            
            // A highlight is shown only when its object name equals the current color's name.
            CardColorSelectedTabs[i].SetActive(CardColorSelectedTabs[i].name == CurrentTab.ToString());
        }
        
        var spriteName = "CBT_Base/";
        switch (CurrentTab)
        {
            case CardColor.Red: spriteName += "TeamManage_RedBG"; break;
            case CardColor.Blue: spriteName += "BlueBG"; break;
            case CardColor.White: spriteName += "WhiteBG"; break;
            case CardColor.Yellow: spriteName += "YellowBG"; break;
            // Colors without a case leave only the "CBT_Base/" prefix as the sprite name.
            default: break;
        }
        
        NGUIService.SetUISprite("NewGameUI", spriteName, BackgroundByCardColor);
        
        UnavailableColorCover.SetActive(unselectableCardColor == CurrentTab);
    }
    
    private void RefreshCardList()
    {
        // Shows only the cards of the current color, then lays out the grid and returns the scroll
        // view to its start.
        CardListGrid.gameObject.SetActive(false);
        foreach (var unit in CardList)
        {
            unit.gameObject.SetActive(unit.CardColor == CurrentTab);
        }

        CardListGrid.gameObject.SetActive(true);
        CardListGrid.Reposition();
        CardListScrollView.ResetPosition();
    }
    
    // 리그 카드 생성
    private TeamCompareCardListUnit CreateCardUnit(GameObject parent, int cardId)
    {
        if (StrategyCardPref == null)
        {
            return null;
        }

        // When the prefab lacks the list unit component, the child object is still created but
        // null is returned, and BuildList skips it.
        var unit = NGUITools.AddChild(parent, StrategyCardPref);

        var strategyCardUi = unit.GetComponent<TeamCompareCardListUnit>();
        if (strategyCardUi != null)
        {
            strategyCardUi.Init(cardId, this);
        }

        return strategyCardUi;
    }

    public bool TryChangeCard(int cardId)
    {
        // Clicking the card already selected deselects it; any other card becomes the selection.
        // Always returns true.
        if (cardId == SelectedCard.cardId)
        {
            // 선택 해제
            SetSelectedCard(0);            
        }
        else
        {
            // 전략 카드 선택
            SetSelectedCard(cardId);
        }

        return true;
    }

    private int AvailableUseCount(int cardId)
    {
        // Match types without a case report 0 uses left.
        switch (MatchType)
        {
            case MatchTypes.League:
                return GamePlayer.Instance.AvailableUseCountForLeague(cardId, SelectedDay, SelectedHour, SelectedSetNo);
            case MatchTypes.PvE:
            case MatchTypes.Chase:
                return GamePlayer.Instance.AvailableUseCount(cardId);
            case MatchTypes.Tournament:
                return GamePlayer.Instance.AvailableUseCountForTournament(cardId);
        }

        return 0;
    }

    private bool IsCardAvailable(int cardId)
    {
        // Match types without a case report the card as not available.
        switch (MatchType)
        {
            case MatchTypes.League:
                return GamePlayer.Instance.IsCardAvailableLeague(cardId, SelectedDay, SelectedHour, SelectedSetNo);
            case MatchTypes.PvE:
            case MatchTypes.Chase:
                return GamePlayer.Instance.IsCardAvailablePvE(cardId);
            case MatchTypes.Tournament:
                return GamePlayer.Instance.IsCardAvailableTournament(cardId);
        }

        return false;
    }
}
