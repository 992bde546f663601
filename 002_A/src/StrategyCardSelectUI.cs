/*
 * The strategy card panel, which has two slots. Awake creates the card list from its prefab as a
 * hidden child. Open (PvE, Chase, Tournament) or InitLeague stores the match context, and then
 * Init passes that context to the list. Init also gives the status UI that mode's current deck:
 * the player's decks, the league set's cards or the tournament entry's cards. Clicking a slot
 * opens the list with that slot's card and the other slot's card.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class StrategyCardSelectUI : MonoBehaviour
{
    [SerializeField]
    SelectedStrategyCardUI CardStatusUI;

    [SerializeField]
    GameObject CardListUIPrefab;

    StrategyCardSelectList cardSelector;
    /// <summary>
    /// The league fields are read only for League. opponentId and setNo are read only for
    /// Tournament.
    /// </summary>
    int leagueDay, leagueHour, leagueSetNo, opponentId, setNo;
    MatchTypes matchType;

    private void Awake()
    {
        // The list is created once and kept hidden until a slot is clicked.
        if (cardSelector == null)
        {
            GameObject go = NGUITools.AddChild(gameObject, CardListUIPrefab);
            cardSelector = go.GetComponent<StrategyCardSelectList>();
            go.SetActive(false);
        }
    }

    void Start()
    {
        CardStatusUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Used for PvE, Chase and Tournament; League uses InitLeague, because its deck is keyed by day,
    /// hour and set number.
    /// </summary>
    public void Open(MatchTypes mode, int opponentId, int setNo = 0)
    {
        this.opponentId = opponentId;
        this.setNo = setNo;

        Init(mode);
    }

    public void InitLeague(int day, int hour, int setNo)
    {
        leagueDay = day;
        leagueHour = hour;
        leagueSetNo = setNo;

        Init(MatchTypes.League);
    }

    void Init(MatchTypes mode)
    {
        // If the prefab has no StrategyCardSelectList or CardStatusUI is unassigned, an error
        // popup is shown and nothing is initialised.
        if (cardSelector == null || CardStatusUI == null)
        {
            SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);

            return;
        }

        matchType = mode;

        // Match types not listed here skip initialising the list but still reach
        // CardStatusUI.Init, with a null deck.
        switch (mode)
        {
            case MatchTypes.PvE:
            case MatchTypes.Chase:
                cardSelector.InitPvE(mode);
                break;
            case MatchTypes.League:
                cardSelector.InitLeague(leagueDay, leagueHour, leagueSetNo);
                break;
            case MatchTypes.Tournament:
                cardSelector.InitTournament(opponentId, setNo);
                break;
        }

        cardSelector.gameObject.SetActive(false);

        CardStatusUI.Init(mode, GetCardDecks(mode));
    }

    IEnumerable<int> GetCardDecks(MatchTypes matchType)
    {
        switch (matchType)
        {
            case MatchTypes.PvE:
            case MatchTypes.Chase:
                return GamePlayer.Instance.CardDecks;
            case MatchTypes.League:
                return GetLeagueCardDecks(leagueDay, leagueHour, leagueSetNo);
            case MatchTypes.Tournament:
                return TournamentCardDecks;
            default:
                // This is null for other modes. The tournament and league paths also give null
                // when the player's entry or the set is not found.
                return null;
        }
    }

    IEnumerable<int> TournamentCardDecks
    {
        get
        {
            TournamentSchedulePlayerInfoExtended myPlayerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();
            return myPlayerInfo != null ? myPlayerInfo.StrategyCard : null;
        }
    }

    IEnumerable<int> GetLeagueCardDecks(int day, int hour, int setNo)
    {
        LeagueSet set = GamePlayer.Instance.LeagueComponent.GetSetInfo(day, hour, setNo);
        return set != null ? set.MY_STRATEGYCARD : null;
    }

    public int GetCard(int slot)
    {
        return CardStatusUI.GetCardId(slot);
    }

    public void OnClickSlot1()
    {
        ShowCardList(0);
    }

    public void OnClickSlot2()
    {
        ShowCardList(1);
    }

    void ShowCardList(int slot)
    {
        // For example, slot 0 passes the cards of slot 0 and slot 1, so the list knows which card
        // the other slot already holds.
        if (cardSelector)
            cardSelector.Show(slot, GetCard(slot), GetCard(GetOtherSlot(slot)));
    }

    int GetOtherSlot(int slot)
    {
        // Any slot other than 0 maps to 0.
        return slot == 0 ? 1 : 0;
    }
}
